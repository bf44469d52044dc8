/*
 * Describes the SchemaInfo table, with one row for each string Id holding a Version, a Status text
 * and the LastUpdate time.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class SchemaInfoTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "SchemaInfo";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// The string Id is the only key, so two rows with the same Id cannot coexist.
      /// </summary>
      [PrimaryKey]
      public string Id { get; set; }

      public DateTimeOffset LastUpdate { get; set; }

      public string Status { get; set; }

      public string Version { get; set; }

      #endregion Public Properties
   }
}
