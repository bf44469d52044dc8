/*
 * Describes a ComputerAlias table whose Id and ComputerId are strings. The DomainResources class
 * with the same table name uses int columns for these.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class ComputerAliasTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ComputerAlias";

      #endregion Public Fields

      #region Public Properties

      public string CaseSensitiveName { get; set; }

      public string ComputerId { get; set; }

      /// <summary>
      /// With a string primary key and no AutoIncrement, each alias row needs its Id set before
      /// insert.
      /// </summary>
      [PrimaryKey]
      public string Id { get; set; }

      public string Name { get; set; }

      #endregion Public Properties
   }
}
