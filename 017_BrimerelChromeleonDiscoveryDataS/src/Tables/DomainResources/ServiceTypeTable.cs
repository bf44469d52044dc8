/*
 * Describes the ServiceType lookup table, which pairs a string Id with a Name.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ServiceTypeTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ServiceType";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// The string key has no AutoIncrement, so each row's Id is set by the caller.
      /// </summary>
      [PrimaryKey]
      public string Id { get; set; }

      public string Name { get; set; }

      #endregion Public Properties
   }
}
