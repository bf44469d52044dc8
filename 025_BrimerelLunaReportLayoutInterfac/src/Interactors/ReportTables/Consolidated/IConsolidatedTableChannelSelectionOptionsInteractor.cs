using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Consolidated
{
   /// <summary>
   /// Interactor for the channel selection options of a consolidated data report table
   /// </summary>
   public interface IConsolidatedTableChannelSelectionOptionsInteractor : IIntegrationTableChannelSelectionOptionsInteractor
   {
   }
}
