namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables
{
   /// <summary>
   /// Interface that provides change actions for peak filter settings
   /// </summary>
   public interface IPeakFilterSettingsInteractor
   {
      /// <summary>
      /// Gets whether to include identified peaks in report
      /// </summary>
      bool IncludeIdentifiedPeaks { get; }

      /// <summary>
      /// Gets whether to include unidentified peaks in report
      /// </summary>
      bool IncludeUnidentifiedPeaks { get; }

      /// <summary>
      /// Gets whether to include undetected components in report
      /// </summary>
      bool IncludeUndetectedComponents { get; }

      /// <summary>
      /// Gets custom conditions for peaks that can override all conditions above 
      /// </summary>
      string PeakCustomConditions { get; }

      /// <summary>
      /// Gets whether custom conditions for peaks are active
      /// </summary>
      bool PeakCustomConditionsEnabled { get; }

      /// <summary>
      /// Changes whether to include identified peaks in report
      /// </summary>
      /// <param name="value"> Whether to include identified peaks </param>
      void ChangeIncludeIdentifiedPeaks( bool value );

      /// <summary>
      /// Changes whether to include unidentified peaks in report
      /// </summary>
      /// <param name="value"> Whether to include unidentified peaks </param>
      void ChangeIncludeUnidentifiedPeaks( bool value );

      /// <summary>
      /// Changes whether to include undetected components in report
      /// </summary>
      /// <param name="value"> Whether to include undetected components </param>
      void ChangeIncludeUndetectedComponents( bool value );

      /// <summary>
      /// Changes special conditions (a Chromeleon 6.80 filter for example) that can override all conditions above
      /// </summary>
      /// <param name="value"> Custom conditions to set </param>
      void ChangePeakCustomConditions(string value);

      /// <summary>
      /// Changes whether to filter peaks by custom conditions
      /// </summary>
      /// <param name="value"> Whether custom conditions should be enabled </param>
      void ChangeCustomConditionsEnabled(bool value);
   }
}
