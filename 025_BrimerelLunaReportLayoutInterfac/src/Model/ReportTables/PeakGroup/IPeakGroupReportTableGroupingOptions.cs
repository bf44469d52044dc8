namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup
{
   /// <summary>
   /// Grouping options of a peak group table
   /// </summary>
   public interface IPeakGroupReportTableGroupingOptions : IReportTableGroupingOptions
   {
   }
}
