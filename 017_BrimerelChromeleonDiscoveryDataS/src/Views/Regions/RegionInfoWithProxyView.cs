/*
 * Reads the RegionsWithProxy_view view: every RegionInfoTable column plus the proxy computer's Id
 * and aliases. The LastUpdate and Version columns share their names with columns of the computer
 * table.
 */
using SQLite;

using System;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.Regions
{
   [Table(TableName)]
   internal class RegionInfoWithProxyView : RegionInfoTable
   {
      #region Public Fields

      public const string TableName = "RegionsWithProxy_view";

      #endregion Public Fields

      #region Public Properties

      public DateTimeOffset LastUpdate { get; set; }

      public string ProxyComputerAliases { get; set; }

      public string ProxyComputerId { get; set; }

      public string Version { get; set; }

      #endregion Public Properties
   }
}
