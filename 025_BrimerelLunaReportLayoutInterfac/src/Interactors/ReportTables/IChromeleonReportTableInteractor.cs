using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables
{
   /// <summary>
   /// Interface that marks interactors for Chromeleon report tables
   /// </summary>
   public interface IChromeleonReportTableInteractor : IReportTableInteractor
   {
      /// <summary>
      /// Gets interactor for chromatogram smartlink settings
      /// </summary>
      ISmartLinkSettingsInteractor SmartLinkSettingsInteractor { get; }
   }
}
