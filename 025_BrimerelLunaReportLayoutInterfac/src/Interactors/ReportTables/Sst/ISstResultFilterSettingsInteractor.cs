namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables.Sst
{
   /// <summary>
   /// Interface that provides change actions for SST result filter settings
   /// </summary>
   public interface ISstResultFilterSettingsInteractor
   {
      /// <summary>
      /// Gets whether to include not executed tests
      /// </summary>
      bool IncludeNotExecutedTests { get; }

      /// <summary>
      /// Gets whether to include detailed results 
      /// </summary>
      bool IncludeDetailedResults { get; }

      /// <summary>
      /// Changes whether to include not executed tests
      /// </summary>
      /// <param name="value"> Whether to include not executed tests </param>
      void ChangeIncludeNotExecutedTests( bool value );

      /// <summary>
      /// Changes whether to include detailed results 
      /// </summary>
      /// <param name="value"> Whether to include detailed results </param>
      void ChangeIncludeDetailedResults( bool value );
   }
}
