using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Consolidated
{
   /// <summary>
   /// Interactor for the grouping options of a consolidated data report table
   /// </summary>
   public interface IConsolidatedTableGroupingOptionsInteractor : IIntegrationTableGroupingOptionsInteractor
   {
   }
}
