namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Peak_Group
{
   /// <summary>
   /// Interface that provides change actions for peak group table grouping options
   /// </summary>
   public interface IPeakGroupTableGroupingOptionsInteractor
   {
      /// <summary>
      /// Gets whether to use sorting by peak group number
      /// </summary>
      bool DefaultSortingByPeakGroupNumber { get; }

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
      /// Changes whether to use sorting by peak group number
      /// </summary>
      /// <param name="value"> PeakGroupNumber sorting to set </param>
      void ChangeDefaultSortingByPeakGroupNumber( bool value );

      /// <summary>
      /// Changes sorting formula
      /// </summary>
      /// <param name="value"> Sorting formula to set </param>
      void ChangeSortFormula( string value );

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
   }
}
