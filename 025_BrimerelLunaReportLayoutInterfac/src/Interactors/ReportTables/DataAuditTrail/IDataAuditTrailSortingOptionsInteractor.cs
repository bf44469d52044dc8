namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.DataAuditTrail
{
   /// <summary>
   /// Interface that provides change actions for saved data audit trail sorting settings
   /// </summary>
   public interface IDataAuditTrailSortingOptionsInteractor
   {
      /// <summary>
      /// Gets value for sorting by time (formula or description)
      /// </summary>
      string SortByTime { get; }

      /// <summary>
      /// Changes value for sorting by time (formula or property that just describes the sorting)
      /// </summary>
      /// <param name="value"> New value to set </param>
      void ChangeSortByTime( string value );
   }
}
