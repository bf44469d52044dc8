using Brimerel.Luna.ReportLayout.Interfaces.Extensions;
using Brimerel.Luna.ReportLayout.Interfaces.Model;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
   /// <summary>
   /// Interface that marks extended report tables
   /// </summary>
   public interface IChromeleonReportTable : IReportTable, IBinarySerializable, IChromeleonReportObject
   {
      /// <summary>
      /// Gets the smart link properties.
      /// </summary>
      ISmartLinkReportTableProperties SmartLinkProperties { get; }
   }
}
