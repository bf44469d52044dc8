namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables
{
   /// <summary>
   /// Interface that provides change actions for injection filter settings
   /// </summary>
   public interface IInjectionSettingsInteractor
   {
      /// <summary>
      /// Gets whether to include unknown injections in report
      /// </summary>
      bool IncludeUnknownInjections { get; }

      /// <summary>
      /// Gets whether to include standard injections in report
      /// </summary>
      bool IncludeStandardInjections { get; }

      /// <summary>
      /// Gets whether to include validation injections in report
      /// </summary>
      bool IncludeValidationInjections { get; }

      /// <summary>
      /// Gets whether to include matrix blank injections in report
      /// </summary>
      bool IncludeMatrixBlankInjections { get; }

      /// <summary>
      /// Gets whether to include blank run injections in report
      /// </summary>
      bool IncludeBlankRunInjections { get; }
      
      /// <summary>
      /// Gets whether to include spiked injections in report
      /// </summary>
      bool IncludeSpikedInjections { get; }

      /// <summary>
      /// Gets whether to include unspiked injections in report
      /// </summary>
      bool IncludeUnspikedInjections { get; }

      /// <summary>
      /// Gets custom conditions for injections that can override all conditions above 
      /// </summary>
      string InjectionCustomConditions { get; }

      /// <summary>
      /// Changes whether to include unknown injections in report
      /// </summary>
      /// <param name="value"> Whether to include unknown injections </param>
      void ChangeIncludeUnknownInjections( bool value );

      /// <summary>
      /// Changes whether to include standard injections in report
      /// </summary>
      /// <param name="value"> Whether to include standard injections </param>
      void ChangeIncludeStandardInjections( bool value );

      /// <summary>
      /// Changes whether to include validation injections in report
      /// </summary>
      /// <param name="value"> Whether to include validation injections </param>
      void ChangeIncludeValidationInjections( bool value );

      /// <summary>
      /// Changes whether to include matrix blank injections in report
      /// </summary>
      /// <param name="value"> Whether to include matrix blank injections </param>
      void ChangeIncludeMatrixBlankInjections( bool value );

      /// <summary>
      /// Changes whether to include blank run injections in report
      /// </summary>
      /// <param name="value"> Whether to include blank run injections </param>
      void ChangeIncludeBlankRunInjections( bool value );

      /// <summary>
      /// Changes whether to include spiked injections in report
      /// </summary>
      /// <param name="value"> Whether to include spiked injections </param>
      void ChangeIncludeSpikedInjections( bool value );

      /// <summary>
      /// Changes whether to include unspiked injections in report
      /// </summary>
      /// <param name="value"> Whether to include unspiked injections </param>
      void ChangeIncludeUnspikedInjections( bool value );

      /// <summary>
      /// Changes special conditions (a Chromeleon 6.80 filter for example) that can override all conditions above
      /// </summary>
      /// <param name="value"> Custom conditions to set </param>
      void ChangeInjectionCustomConditions(string value);
   }
}
