/*
 * Describes the Computer table, keyed by an int Id that matches the int ComputerId columns of
 * ComputerAliasTable and ServiceInfoTable.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ComputerTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "Computer";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// AutoIncrement lets SQLite assign Id when a row is inserted.
      /// </summary>
      [AutoIncrement]
      [PrimaryKey]
      public int Id { get; set; }

      public DateTimeOffset LastUpdate { get; set; }

      public string MachineId { get; set; }

      #endregion Public Properties
   }
}
