/*
 * Describes the SQLite Region table, with an Id, Name and Description for each row.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DiscoveryLogger
{
   [Table(TableName)]
   internal class LogRegionTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "Region";

      #endregion Public Fields

      #region Public Properties

      public string Description { get; set; }

      /// <summary>
      /// Id has no AutoIncrement, so the value set by the caller is the stored key.
      /// </summary>
      [PrimaryKey]
      public int Id { get; set; }

      public string Name { get; set; }

      #endregion Public Properties
   }
}
