using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;
using Brimerel.Luna.ReportLayout.Interfaces.Model;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables
{
   /// <summary>
   /// Interface for report tables with channel settings
   /// </summary>
   public interface IReportTableChannelSelectionOptions
   {
      /// <summary>
      /// Gets or sets the channel mode to be used for the table generation.
      /// </summary>
      TableChannelMode SelectionMode { get; set; }

      /// <summary>
      /// Gets or sets the name of the single channel for the table creation process.
      /// </summary>
      string SingleChannelSelection { get; set; }

      /// <summary>
      /// Gets or sets the names of multiple channels for the table creation process.
      /// </summary>
      string[] EvaluationChannelsSelection { get; set; }

      /// <summary>
      /// Gets or sets the names of multiple detectors for the table creation process.
      /// </summary>
      string[] EvaluationDetectorsSelection { get; set; }
   }
}
