/*
 * Describes the ServiceAddress table, which links address strings to a service row through the int
 * ServiceInfoId.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ServiceAddressTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ServiceAddress";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// Address itself is the primary key, so an address string can appear in only one row.
      /// </summary>
      [PrimaryKey]
      public string Address { get; set; }

      public int ServiceInfoId { get; set; }

      #endregion Public Properties
   }
}
