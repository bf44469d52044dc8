using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Peak_Group
{
   /// <summary>
   /// Interface that provides change actions for peak group data report table
   /// </summary>
   public interface IPeakGroupTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related filter settings
      /// </summary>
      IPeakGroupFilterSettingsInteractor FilterSettingsInteractor { get; }

      /// <summary>
      /// Gets interactor for related grouping options 
      /// </summary>
      IPeakGroupTableGroupingOptionsInteractor GroupingOptionsInteractor { get; }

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
