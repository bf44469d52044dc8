using Brimerel.Luna.ReportLayout.Interfaces.Model;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
   /// <summary>
   /// Interface for report tables with grouping options
   /// </summary>
   public interface IReportTableGroupingOptions
   {
      /// <summary>
      /// Gets or sets a value indicating whether the table shall be sorted by time or by <see cref="SortFormula"/>.
      /// </summary>
      bool DefaultSorting { get; set; }

      /// <summary>
      /// Gets or sets the formula to use for sorting.
      /// </summary>
      string SortFormula { get; set; }

      /// <summary>
      /// Gets or sets the default sorting formula.
      /// </summary>
      string DefaultSortingFormula { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to ignore case when ordering text results.
      /// </summary>
      bool IgnoreCaseComparingTextResults { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether only the last row of each group is reported.
      /// </summary>
      bool ReportOnlyLastRowOfGroup { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the chromeleon 6 behavior for sorting is used or not.
      /// </summary>
      bool UseChromeleon6SortOrder { get; set; }
   }
}
