/*
 * Describes the ServiceInfo table. Each row is one service, with its computer and type ids, a
 * deleted flag and an optional LastUpdate. ServiceInfoView extends it with further columns.
 */
using SQLite;
using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources
{
   [Table(TableName)]
   internal class ServiceInfoTable : DbTableBase
   {
      #region Public Fields

      public const string TableName = "ServiceInfo";

      #endregion Public Fields

      #region Public Properties

      /// <summary>
      /// DomainResourcesMapperProfile reads CaseSensitiveName, not Name, into ServiceInfo.Name.
      /// </summary>
      public string CaseSensitiveName { get; set; }

      public int ComputerId { get; set; }

      [AutoIncrement]
      [PrimaryKey]
      public int Id { get; set; }

      public bool IsDeleted { get; set; }

      /// <summary>
      /// LastUpdate is nullable, so a row may have no update time.
      /// </summary>
      public DateTimeOffset? LastUpdate { get; set; }

      public string Name { get; set; }

      public int ServiceTypeId { get; set; }

      #endregion Public Properties
   }
}
