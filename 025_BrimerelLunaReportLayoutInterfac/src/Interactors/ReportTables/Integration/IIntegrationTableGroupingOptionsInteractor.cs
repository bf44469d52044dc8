namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Integration
{
   /// <summary>
   /// Interface that provides change actions for integration table grouping options
   /// </summary>
   public interface IIntegrationTableGroupingOptionsInteractor
   {
      /// <summary>
      /// Gets whether to use sorting by retention time
      /// </summary>
      bool DefaultSortingByRetentionTime { get; }

      /// <summary>
      /// Gets formula to use for sorting
      /// </summary>
      string SortFormula { get; }

      /// <summary>
      /// Gets which channel to use for sorting
      /// </summary>
      string SortChannel { get; }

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
      /// Changes whether to use sorting by retention time
      /// </summary>
      /// <param name="value"> Retention time sorting to set </param>
      void ChangeDefaultSortingByRetentionTime( bool value );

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

      /// <summary>
      /// Changes which channel to use for sorting
      /// </summary>
      /// <param name="value"> Sort channel to set </param>
      void ChangeSortingChannnel( string value );
   }
}
