/*
 * Describes the SettingType lookup table, which pairs an int Id with a Name. Unlike the other
 * table classes here, it does not derive from DbTableBase.
 */
using SQLite;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class SettingTypeTable
   {
      #region Public Fields

      public const string TableName = "SettingType";

      #endregion Public Fields

      #region Public Properties

      [PrimaryKey]
      public int Id { get; set; }

      public string Name { get; set; }

      #endregion Public Properties
   }
}
