using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Sst
{
   /// <summary>
   /// Interface that provides change actions for SST table grouping options
   /// </summary>
   public interface ISstTableGroupingOptionsInteractor
   {
      /// <summary>
      /// Gets SST grouping
      /// </summary>
      SstGrouping SstGrouping { get; }

      /// <summary>
      /// Changes SST grouping
      /// </summary>
      /// <param name="value"> SST grouping to set </param>
      void ChangeSstGrouping( SstGrouping value );
   }
}
