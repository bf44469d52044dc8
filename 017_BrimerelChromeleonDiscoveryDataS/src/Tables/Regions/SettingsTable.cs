/*
 * Describes the Settings table. Each row holds a SettingTypeId, a Version, a LastUpdate time and
 * the setting itself as text.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class SettingsTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "Settings";

      #endregion Public Fields

      #region Public Properties

      [AutoIncrement]
      [PrimaryKey]
      public int Id { get; set; }

      public DateTimeOffset LastUpdate { get; set; }

      public int SettingTypeId { get; set; }

      /// <summary>
      /// RegionsMapperProfile parses Value as JSON into ClientSettings. A null, empty or invalid
      /// Value leaves those members as the member mapping set them.
      /// </summary>
      public string Value { get; set; }

      public string Version { get; set; }

      #endregion Public Properties
   }
}
