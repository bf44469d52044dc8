using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="IPeakFilterSettings"/> interface.
   /// </summary>
   public interface IPeakFilterSettings
   {
      /// <summary>
      /// Gets or sets a value indicating whether to include identified peaks.
      /// </summary>
      bool IncludeIdentifiedPeaks { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include unidentified peaks.
      /// </summary>
      bool IncludeUnidentifiedPeaks { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether to include undetected components.
      /// </summary>
      bool IncludeUndetectedComponents { get; set; }

      /// <summary>
      /// Gets or sets special conditions (a Chromeleon 6.80 filter for example) that are applied to filter peaks.
      /// </summary>
      string CustomConditions { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether special conditions (a Chromeleon 6.80 filter for example) should be applied.
      /// </summary>
      bool CustomConditionsEnabled { get; set; }
   }
}
