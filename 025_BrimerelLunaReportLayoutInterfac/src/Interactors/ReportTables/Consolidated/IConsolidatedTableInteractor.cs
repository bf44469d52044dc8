using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Consolidated
{
   /// <summary>
   /// Interface that provides change actions for consolidated data report table
   /// </summary>
   public interface IConsolidatedTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related filter settings
      /// </summary>
      IConsolidatedTableFilterSettingsInteractor FilterSettingsInteractor { get; }

      /// <summary>
      /// Gets interactor for related grouping options 
      /// </summary>
      IConsolidatedTableGroupingOptionsInteractor GroupingOptionsInteractor { get; }

      /// <summary>
      /// Gets interactor for related channel selection options
      /// </summary>
      IConsolidatedTableChannelSelectionOptionsInteractor ChannelSelectionOptionsInteractor { get; }

      /// <summary>
      /// Changes column data according to value and sets given number format for all columns
      /// </summary>
      /// <param name="data"> Data to use to change column data </param>
      /// <param name="numberFormat"> Number format to set for all columns </param>
      void ChangeColumnData( IConsolidatedReportTableColumnData data, string numberFormat );

      /// <summary>
      /// Gets copy of column data (like formula) of first column
      /// </summary>
      /// <returns> Copy of column data </returns>
      IConsolidatedReportTableColumnData GetCopyOfColumnData();

      /// <summary>
      /// Whether injection additional header row is visible
      /// </summary>
      bool IsInjectionHeaderRowVisible();

      /// <summary>
      /// Changes whether column is only used for first injection
      /// </summary>
      /// <param name="onlyForFirstInjection"> True if column should be used only for first injection </param>
      void ChangeOnlyForFirstInjection( bool onlyForFirstInjection );

      /// <summary>
      /// Changes fixed injection for use in additional header rows
      /// </summary>
      /// <param name="injectionFormula"> Injection formula </param>
      void ChangeColumnInjectionFormula( string injectionFormula );
   }
}
