/*
 * Registers a detector for an editor component and, if the detector's symbol has a numeric "Ready"
 * child, also adds a wait-ready child component that the injector subsystem lists among its
 * ready-for-inject devices. All three constructors lead into Initialize, which stores the detector
 * and component and subscribes to the detector's selection-apply event. That handler keeps the
 * wait-ready component's enabled state in step with the detector's Selected flag. Auxiliary
 * channels are added through the chromatography system reached from the stored component's
 * SystemComponent.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
   /// <summary>
   /// Contains standardized steps to add a detector to an editor view component.
   /// </summary>
   public class BasicDetectorComponent
   {
      public BasicDetectorComponent(IDeviceModel deviceModel)
      {
         if (deviceModel == null)
         {
            throw new ArgumentNullException("deviceModel");
         }
         // Adds the component's symbol to the system's detector list with the wizard-mode-only
         // flag false; the returned detector is what Initialize wires up.
         IDetector detector = deviceModel.Component.SystemComponent.DataAcquisition.Detectors.Add(deviceModel.Component.Symbol, false);
         Initialize(detector, deviceModel.Component);
      }

      public BasicDetectorComponent(IDeviceModel deviceModel, bool addToDetectorCollectionInWizardModeOnly)
      {
         if (deviceModel == null)
         {
            throw new ArgumentNullException("deviceModel");
         }
         // Same as the single-argument constructor, but the caller decides whether the detector is
         // added only in wizard mode.
         IDetector detector = deviceModel.Component.SystemComponent.DataAcquisition.Detectors.Add(deviceModel.Component.Symbol, addToDetectorCollectionInWizardModeOnly);
         Initialize(detector, deviceModel.Component);
      }

      /// <summary>
      /// Uses an existing detector instead of adding one, so the component given here is the one
      /// Children and System are taken from.
      /// </summary>
      public BasicDetectorComponent(IDetector detector, IEditorComponent detectorComponent)
      {
         if (detector == null )
         {
            throw new ArgumentNullException("detector");
         }
         if (detectorComponent == null)
         {
            throw new ArgumentNullException("detectorComponent");
         }
         Initialize(detector, detectorComponent);
      }

      private void Initialize(IDetector detector, IEditorComponent detectorComponent)
      {
         m_DetectorComponent = detectorComponent;
         m_Detector = detector;
         // A null symbol is reported against the "detector" parameter, even when a device model
         // constructor made the call.
         ISymbol deviceSymbol = m_Detector.Symbol;
         if (deviceSymbol == null)
         {
            throw new ArgumentException("The component of device model must have a valid symbol.", "detector");
         }

         // Add wait device if available.
         INumericProperty numericProperty = deviceSymbol.Child("Ready") as INumericProperty;
         m_HasReadyProperty = (numericProperty != null);

         if (numericProperty != null)
         {
            // The child component is created first because the injector registration on the next
            // line takes it as its argument.
            m_WaitReadyComponent = detectorComponent.Children.Add(m_Detector.Symbol, "Injector_Ready_Property");
            System.InjectorSubsystem.ReadyForInjectDevices.Add(m_Detector.Symbol, m_WaitReadyComponent);
         }

         m_Detector.OnApplyDetectorSelection += OnApplyDetectorSelection;
      }

      /// <summary>
      /// Provides access to the detector.
      /// </summary>
      public IDetector Detector
      {
         get { return m_Detector; }
      }

      /// <summary>
      /// Provides access to the component. Use it to attach editors, steps etc.
      /// </summary>
      public IEditorComponent DeviceComponent
      {
         get { return m_DetectorComponent; }
      }

      /// <summary>
      /// Adds an auxiliary channel.
      /// </summary>
      /// <remarks>Channels are convenient here, because they provide auto import capabilities.</remarks>
      public IAuxiliaryChannel AddAuxiliaryChannel(ISymbol deviceSymbol)
      {
         // Adds a channel for the given symbol, which need not be the detector's own, attached to
         // the detector's component.
         return System.DataAcquisition.Channels.Add(deviceSymbol, m_DetectorComponent);
      }

      /// <summary>
      /// Adds auxiliary channels with minimum audit level. 
      /// </summary>
      /// <param name="minimumAuditLevel">Minimum level to add channel</param>
      public void AddAuxiliaryChannels(AuditLevel minimumAuditLevel)
      {
         // Adds every channel of the detector's device whose audit level reaches the given
         // minimum.
         System.DataAcquisition.Channels.AddChannelsOfDevice(m_Detector.Symbol, m_DetectorComponent, minimumAuditLevel);
      }

      private IChromatographySystem System
      {
         get { return m_DetectorComponent.SystemComponent; }
      }

      private void OnApplyDetectorSelection(object sender, DetectorSelectionChangedArgs e)
      {
         if (m_WaitReadyComponent != null)
         {
            // Stays null when the symbol has no Ready property, so the handler then does nothing;
            // otherwise the flag from the event decides whether the script is updated.
            m_WaitReadyComponent.SetEnabled(m_Detector.Selected, e.UpdateScript);
         }
      }

      private IDetector m_Detector;
      private bool m_HasReadyProperty;
      private IEditorComponent m_WaitReadyComponent;
      private IEditorComponent m_DetectorComponent;
   }
}
