/*
 * Reads the ComputersHosts_view view. Each row has every LogMessageTable column, plus
 * Target-prefixed copies of the computer, key, id, action, message, time and region columns, and a
 * PropagationTime. Because [Table] is set again here, queries on this class go to the view, not to
 * LogMessage.
 */
using SQLite;

using System;

using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DiscoveryLogger;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DiscoveryLogger
{
   [Table(TableName)]
   internal class ComputersHostsView : LogMessageTable
   {
      #region Public Fields

      public const string TableName = "ComputersHosts_view";

      #endregion Public Fields

      #region Public Properties

      public TimeSpan PropagationTime { get; set; }

      public string TargetComputerId { get; set; }

      public string TargetComputerName { get; set; }

      public string TargetId { get; set; }

      public string TargetKey { get; set; }

      public LogAction TargetLogAction { get; set; }

      public string TargetMessage { get; set; }

      public DateTimeOffset TargetMessageDateTime { get; set; }

      public string TargetRegionId { get; set; }

      #endregion Public Properties
   }
}
