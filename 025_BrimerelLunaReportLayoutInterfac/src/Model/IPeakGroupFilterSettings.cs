using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   /// <summary>
   /// Defines the <see cref="IPeakGroupFilterSettings"/> interface.
   /// </summary>
   public interface IPeakGroupFilterSettings
   {
      /// <summary>
      /// Gets or sets channel selection mode
      /// </summary>
      PeakGroupTableChannelMode SelectionMode { get; set; }

      /// <summary>
      /// Gets or sets  fixed channel selection
      /// </summary>
      string FixedChannel { get; set; }

      /// <summary>
      /// Gets or sets peak group type selection
      /// </summary>   
      GroupTypeSelection GroupType { get; set; }
   }
}
