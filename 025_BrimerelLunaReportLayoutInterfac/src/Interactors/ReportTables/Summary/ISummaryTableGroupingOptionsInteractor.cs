namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Summary
{
   /// <summary>
   /// Interface that provides change actions for summary table grouping options
   /// </summary>
   public interface ISummaryTableGroupingOptionsInteractor
   {
      /// <summary>
      /// Gets whether to use sorting by injection number
      /// </summary>
      bool DefaultSortingByInjectionNumber { get; }

      /// <summary>
      /// Gets formula to use for sorting
      /// </summary>
      string SortFormula { get; }

      /// <summary>
      /// Gets whether to ignore case comparing text results
      /// </summary>
      bool IgnoreCaseComparingTextResults { get; }

      /// <summary>
      /// Gets whether to only use last result of each group
      /// </summary>
      bool ReportOnlyLastRowOfGroup { get;}

      /// <summary>
      /// Gets whether to use Chromeleon 6 sort order
      /// </summary>
      bool UseChromeleon6SortOrder { get; }

      /// <summary>
      /// Changes whether to use sorting by injections
      /// </summary>
      /// <param name="value"> Injection sorting to set </param>
      void ChangeDefaultSortingByInjections( bool value );

      /// <summary>
      /// Changes whether to ignore case for text results when sorting
      /// </summary>
      /// <param name="value"> Whether to ignore case </param>
      void ChangeIgnoreCaseForTextResults( bool value );

      /// <summary>
      /// Changes whether to only use last result of each group
      /// </summary>
      /// <param name="value"> Whether to only use last result of each group  </param>
      void ChangeReportOnlyLastRowOfGroup( bool value );

      /// <summary>
      /// Changes sorting formula
      /// </summary>
      /// <param name="value"> Sorting formula to set </param>
      void ChangeSortEvaluationFormula( string value );

      /// <summary>
      /// Changes whether to use Chromeleon 6 sort order
      /// </summary>
      /// <param name="value"> Whether to use Chromeleon 6 sort order </param>
      void ChangeUseChromeleon6SortOrder( bool value );
   }
}
