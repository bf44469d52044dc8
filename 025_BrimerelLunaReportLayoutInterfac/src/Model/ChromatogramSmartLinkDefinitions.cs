namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model
{
   using System;

   /// <summary>
   /// Defines the <see cref="IChromatogramSmartLinkSettings"/> interface.
   /// </summary>
   public interface IChromatogramSmartLinkSettings
   {
      /// <summary>
      /// Gets the supported link options.
      /// </summary>
      ChromatogramLinkOptions SupportedLinkOptions { get; }

      /// <summary>
      /// Gets or sets a value indicating whether regions of the chromatogram are to be linked.
      /// </summary>
      bool LinkByChromatogramZoomArea { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether multiple selection of peaks are to be linked.
      /// </summary>
      bool LinkByMultiplePeakSelection { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether chromatogram overlays are to be linked.
      /// </summary>
      bool LinkByChromatogramOverlays { get; set; }

      /// <summary>
      /// Gets or sets the linked source identifier.
      /// </summary>
      string LinkedSourceId { get; set; }

      /// <summary>
      /// Creates a copy of the current <see cref="IChromatogramSmartLinkSettings"/> instance.
      /// </summary>
      /// <returns>A <see cref="IChromatogramSmartLinkSettings"/> instance.</returns>
      IChromatogramSmartLinkSettings Clone();
   }

   /// <summary>
   /// Describes the various chromatogram link options.
   /// </summary>
   [Flags]
   public enum ChromatogramLinkOptions
   {
      /// <summary>
      /// The result set is dynamically linked to the underlying chromatograms' Zoom area.
      /// </summary>
      ChromatogramZoomArea = 1,

      /// <summary>
      /// The result set can be linked to the baseline overlays.
      /// </summary>
      ChromatogramOverlays = 2,

      /// <summary>
      /// The result set is dynamically linked with a multi-selected peak/integration event in the chromatogram.
      /// </summary>
      MultiplePeakSelection = 2 << 1
   }
}
