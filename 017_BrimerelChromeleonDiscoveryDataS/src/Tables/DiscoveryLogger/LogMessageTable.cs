/*
 * Describes the SQLite LogMessage table of log entries. sqlite-net maps each public property to a
 * column of the table named by TableName.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DiscoveryLogger
{
   [Table(TableName)]
   internal class LogMessageTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "LogMessage";

      #endregion Public Fields

      #region Public Properties

      public string ComputerId { get; set; }

      public string ComputerName { get; set; }

      public string Host { get; set; }

      public string Id { get; set; }

      /// <summary>
      /// Key, not Id, is the primary key. Two messages with the same Key cannot both be stored,
      /// while Id values carry no such constraint.
      /// </summary>
      [PrimaryKey]
      public string Key { get; set; }

      public string Level { get; set; }

      public LogAction LogAction { get; set; }

      public string Message { get; set; }

      public DateTimeOffset MessageDateTime { get; set; }

      public string ProcessId { get; set; }

      public string Type { get; set; }

      public string User { get; set; }

      public string RegionId { get; set; }

      #endregion Public Properties
   }
}
