using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.DataAuditTrail
{
   /// <summary>
   /// Interface that provides change actions for saved data audit trail report table
   /// </summary>
   public interface IDataAuditTrailTableInteractor : IChromeleonReportTableInteractor, ITableInteractor
   {
      /// <summary>
      /// Gets interactor for related filter settings
      /// </summary>
      IDataAuditTrailFilterSettingsInteractor FilterSettingsInteractor { get; }

      /// <summary>
      /// Gets interactor for related sorting options 
      /// </summary>
      IDataAuditTrailSortingOptionsInteractor SortingOptionsInteractor { get; }

      /// <summary>
      /// Changes column data according to value and sets given number format for all columns
      /// </summary>
      /// <param name="data"> Data to use to change column data </param>
      /// <param name="numberFormat"> Number format to set for all columns </param>
      void ChangeColumnData( IReportTableColumnData data, string numberFormat );

      /// <summary>
      /// Gets copy of column data (like formula) of first column
      /// </summary>
      /// <returns> Copy of column data </returns>
      IReportTableColumnData GetCopyOfColumnData();
   }
}
