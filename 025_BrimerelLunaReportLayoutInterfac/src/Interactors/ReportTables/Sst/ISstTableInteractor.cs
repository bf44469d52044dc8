using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Sst
{
   /// <summary>
   /// Interface that provides change actions for SST report table
   /// </summary>
   public interface ISstTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related grouping options 
      /// </summary>
      ISstTableGroupingOptionsInteractor GroupingOptionsInteractor { get; }
      
      /// <summary>
      /// Gets interactor for related sst result filter settings
      /// </summary>
      ISstResultFilterSettingsInteractor ResultFilterSettingsInteractor { get; }
      
      /// <summary>
      /// Gets interactor for related sst case filter settings
      /// </summary>
      ISstCaseFilterSettingsInteractor CaseFilterSettingsInteractor { get; }
      
      /// <summary>
      /// Changes column data according to value and sets given number format for all columns
      /// </summary>
      /// <param name="data"> Data to use to change column data </param>
      /// <param name="numberFormat"> Number format to set for all columns </param>
      void ChangeColumnData( IReportTableColumnData data, string numberFormat);
      
      /// <summary>
      /// Gets copy of column data (like formula) of first column
      /// </summary>
      /// <returns> Copy of column data </returns>
      IReportTableColumnData GetCopyOfColumnData();
   }
}
