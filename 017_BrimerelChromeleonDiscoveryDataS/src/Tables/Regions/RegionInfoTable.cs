/*
 * Describes the RegionInfo table. Each row is one region, with its proxy polling and publishing
 * seconds, a notifications flag, a description and the LastChange time.
 */
using SQLite;

using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class RegionInfoTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "RegionInfo";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// RegionsMapperProfile stores the name as given here and its invariant lowercase form in
      /// Name, and reads this column back into RegionInfo.Name.
      /// </summary>
      public string CaseSensitiveName { get; set; }

      public string Description { get; set; }

      /// <summary>
      /// SQLite assigns the int Id, which entities carry as a string.
      /// </summary>
      [AutoIncrement]
      [PrimaryKey]
      public int Id { get; set; }

      public DateTimeOffset LastChange { get; set; }

      public string Name { get; set; }

      public bool NotificationsEnabled { get; set; }

      public int ProxyPollingSeconds { get; set; }

      public int ProxyPublishingSeconds { get; set; }

      #endregion Public Properties
   }
}
