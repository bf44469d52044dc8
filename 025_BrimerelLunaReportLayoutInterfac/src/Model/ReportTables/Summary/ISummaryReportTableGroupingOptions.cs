namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary
{
   /// <summary>
   /// Grouping options of a summary table
   /// </summary>
   public interface ISummaryReportTableGroupingOptions : IReportTableGroupingOptions
   {
   }
}
