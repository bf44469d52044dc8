namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Consolidated
{
   /// <summary>
   /// Interactor for the peak filter settings of a consolidated data report table
   /// </summary>
   public interface IConsolidatedTableFilterSettingsInteractor : IPeakFilterSettingsInteractor
   {
   }
}
