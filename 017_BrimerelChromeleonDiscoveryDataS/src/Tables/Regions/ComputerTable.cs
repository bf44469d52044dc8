/*
 * Describes a Computer table keyed by a string Id, with a Version and a LastUpdate time for each
 * computer. ComputerView extends it with an Aliases column.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions
{
   [Table(TableName)]
   internal class ComputerTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "Computer";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// The string Id has the same type as the string ComputerId columns of RegionMemberTable and
      /// ComputerAliasTable here.
      /// </summary>
      [PrimaryKey]
      public string Id { get; set; }

      public DateTimeOffset LastUpdate { get; set; }

      public string Version { get; set; }

      #endregion Public Properties
   }
}
