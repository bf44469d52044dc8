/*
 * Reads the ServiceInfo_view view: every ServiceInfoTable column plus Data, MachineId and
 * ServiceAddresses. DomainResourcesMapperProfile maps Data to ServiceData and ServiceAddresses to
 * Address.
 */
using SQLite;

using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DomainResources
{
   [Table(TableName)]
   internal class ServiceInfoView : ServiceInfoTable
   {
      #region Public Fields

      public const string TableName = "ServiceInfo_view";

      #endregion Public Fields

      #region Public Properties

      public string Data { get; set; }

      public string MachineId { get; set; }

      public string ServiceAddresses { get; set; }

      #endregion Public Properties
   }
}
