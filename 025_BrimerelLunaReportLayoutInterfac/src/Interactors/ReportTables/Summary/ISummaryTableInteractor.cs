using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Summary
{
   /// <summary>
   /// Interface that provides change actions for summary data report table
   /// </summary>
   public interface ISummaryTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related filter settings
      /// </summary>
      IInjectionSettingsInteractor FilterSettingsInteractor { get; }

      /// <summary>
      /// Gets interactor for related grouping options 
      /// </summary>
      ISummaryTableGroupingOptionsInteractor GroupingOptionsInteractor { get; }

      /// <summary>
      /// Whether component additional header row is visible
      /// </summary>
      bool IsComponentHeaderRowVisible();

      /// <summary>
      /// Changes fixed component for use in additional header rows
      /// </summary>
      /// <param name="columnComponent"> Column component </param>
      void ChangeFixedColumnComponent( string columnComponent );

      /// <summary>
      /// Changes column component formula
      /// </summary>
      /// <param name="componentFormula"> Component formula </param>
      void ChangeColumnComponentFormula( string componentFormula );

      /// <summary>
      /// Changes column data according to value and sets given number format for all columns
      /// </summary>
      /// <param name="data"> Data to use to change column data </param>
      /// <param name="numberFormat"> Number format to set for all columns </param>
      void ChangeColumnData( ISummaryReportTableColumnData data, string numberFormat );

      /// <summary>
      /// Gets copy of column data (like formula) of first column
      /// </summary>
      /// <returns> Copy of column data </returns>
      ISummaryReportTableColumnData GetCopyOfColumnData();
   }
}
