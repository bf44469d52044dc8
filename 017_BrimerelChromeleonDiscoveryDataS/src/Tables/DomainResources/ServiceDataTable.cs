/*
 * Describes the ServiceData table, with one Data text for each row, tied to a service through the
 * int ServiceInfoId.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ServiceDataTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ServiceData";

      #endregion Public Fields

      #region Public Properties

      public string Data { get; set; }

      /// <summary>
      /// Id has no AutoIncrement, so the caller must supply a unique value.
      /// </summary>
      [PrimaryKey]
      public int Id { get; set; }

      public int ServiceInfoId { get; set; }

      #endregion Public Properties
   }
}
