/*
 * Describes the ComputerAlias table. Each row holds a Name and a CaseSensitiveName tied to a
 * computer through the int ComputerId.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ComputerAliasTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ComputerAlias";

      #endregion Public Fields

      #region Public Properties

      public string CaseSensitiveName { get; set; }

      public int ComputerId { get; set; }

      /// <summary>
      /// With AutoIncrement, SQLite picks Id on insert, so a new row's Id need not be set.
      /// </summary>
      [AutoIncrement]
      [PrimaryKey]
      public int Id { get; set; }

      public string Name { get; set; }

      #endregion Public Properties
   }
}
