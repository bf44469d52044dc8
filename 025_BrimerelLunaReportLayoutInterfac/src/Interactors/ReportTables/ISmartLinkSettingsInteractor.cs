using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Interactors.ReportTables
{
   /// <summary>
   /// Interface that provides change actions for chromatogram smartlink settings
   /// </summary>
   public interface ISmartLinkSettingsInteractor
   {
      /// <summary>
      /// Gets whether to link by chromatogram zoom area
      /// </summary>
      bool LinkByChromatogramZoomArea { get; }

      /// <summary>
      /// Gets whether to link by multiple peak selection
      /// </summary>
      bool LinkByMultiplePeakSelection { get; }

      /// <summary>
      /// Gets whether to link by chromatogram overlays
      /// </summary>
      bool LinkByChromatogramOverlays { get; }

      /// <summary>
      /// Gets linked source id
      /// </summary>
      string LinkedSourceId { get; }

      /// <summary>
      /// Changes whether to link by chromatogram overlays
      /// </summary>
      void ChangeLinkingByChromatogramOverlays( bool value );

      /// <summary>
      /// Changes whether to link by chromatogram zoom area
      /// </summary>
      void ChangeLinkingByChromatogramZoomArea( bool value );

      /// <summary>
      /// Changes whether to link by multiple peak selection
      /// </summary>
      void ChangeLinkingByMultiplePeakSelection( bool value );

      /// <summary>
      /// Changes linked source ID
      /// </summary>
      void ChangeLinkedSourceId( string value );

      /// <summary>
      /// Gets settings clone
      /// </summary>
      IChromatogramSmartLinkSettings GetCopyOfSettings();
   }
}
