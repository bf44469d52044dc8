using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Integration
{
   /// <summary>
   /// Interface that provides change actions for integration data report table
   /// </summary>
   public interface IIntegrationTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related filter settings
      /// </summary>
      IPeakFilterSettingsInteractor FilterSettingsInteractor { get; }

      /// <summary>
      /// Gets interactor for related grouping options 
      /// </summary>
      IIntegrationTableGroupingOptionsInteractor GroupingOptionsInteractor { get; }

      /// <summary>
      /// Gets interactor for related channel selection options
      /// </summary>
      IIntegrationTableChannelSelectionOptionsInteractor ChannelSelectionOptionsInteractor { get; }

      /// <summary>
      /// Changes column data according to value and sets given number format for all columns
      /// </summary>
      /// <param name="data"> Data to use to change column data </param>
      /// <param name="numberFormat"> Number format to set for all columns </param>
      void ChangeColumnData( IIntegrationReportTableColumnData data, string numberFormat );

      /// <summary>
      /// Gets copy of column data (like formula) of first column
      /// </summary>
      /// <returns> Copy of column data </returns>
      IIntegrationReportTableColumnData GetCopyOfColumnData();
   }
}
