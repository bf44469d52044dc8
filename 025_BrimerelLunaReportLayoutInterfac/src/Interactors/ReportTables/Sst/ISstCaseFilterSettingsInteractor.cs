using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Sst
{
  /// <summary>
  /// Interface that provides change actions for SST case filter settings
  /// </summary>
   public interface ISstCaseFilterSettingsInteractor
   {
      /// <summary>
      /// Gets which test cases case to show (all, failed or passed)
      /// </summary>
      CaseTypesToShowEnum CaseTypesToShow { get; }

      /// <summary>
      /// Changes which test cases case to show (all, failed or passed)
      /// </summary>
      /// <param name="value"> Test cases to set </param>
      void ChangeCaseTypesToShow( CaseTypesToShowEnum value );
  }
}
