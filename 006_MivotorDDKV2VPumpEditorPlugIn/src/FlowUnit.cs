/*
 * Registers one pump device with the instrument method editor, all inside the constructor. It
 * builds a pump description and adds it to the pump subsystem, then creates the general and
 * flow/gradient pages and adds the device's data channels. The ModelVariant value read at the
 * start decides both the pump-head mapping and which general page class is used.
 */
using System;
using System.Linq;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.DDK.V2.VPump.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn
{
	/// <summary> The creator of pump flow unit. </summary>
	/// <remarks>
	/// A pump flow unit is a device module that describes,
	///	 - the device features of a pump flow unit and
	///	 - the UI of a pump flow unit.
	/// </remarks>
	internal class FlowUnit
	{
		/// <summary>
		/// Driver IDs whose pump descriptions are marked synchronizable; Contains matches them
		/// exactly against the plug-in's DriverID.
		/// </summary>
		public static string[] s_SynchronizablePumps = new string[] {
			"Brimerel.Vanquish.BinaryPump",
		};

		private readonly IEditorPlugIn m_PlugIn;
		private readonly IDevice m_DeviceSymbol;
		private readonly PumpSystemSolutionSupport m_SystemSolutionSupport;
		private IPumpDescription m_PumpDescription;

        /// <summary> A constructor. </summary>
        /// <param name="plugIn"> The plugin. </param>
        /// <param name="systemSupport"> The system supporgt. </param>
        /// <param name="deviceSymbol"> The symbol of the device. </param>
		public FlowUnit(IEditorPlugIn plugIn, PumpSystemSolutionSupport systemSupport, IDevice deviceSymbol)
		{
			m_PlugIn = plugIn;
			m_DeviceSymbol = deviceSymbol;
			m_SystemSolutionSupport = systemSupport;

			// Read once and reused below, both for the pump-head mapping and for the choice of
			// general page.
			var varient = GetModelVariant();
			m_PumpDescription = m_PlugIn.System.PumpSubsystem.CreatePumpDescription(m_DeviceSymbol);
			if (varient == PumpModelVariants.HighPressureGradient)
			{
				// Must follow CreatePumpDescription, because it edits the solvent entries of
				// m_PumpDescription.
				AssignPumpHeads();
			}
			m_PlugIn.System.PumpSubsystem.Pumps.Add(m_PumpDescription);
			// Only devices that expose a Ready child are listed as devices the injector waits for.
			if (m_DeviceSymbol.Child("Ready") != null)
			{
				m_PlugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(m_DeviceSymbol);
			}
			if (s_SynchronizablePumps.Contains(m_PlugIn.DriverID))
			{
				m_PumpDescription.IsSynchronizable = true;
			}

			IDeviceModel deviceModel = m_PlugIn.DeviceModels.Add(m_DeviceSymbol, DeviceIcon.Pump);
			IPage generalPage = null;
			if (varient == PumpModelVariants.HighPressureGradient)
			{
				var genDual = new GeneralPageBinary();				
				generalPage = deviceModel.CreatePage(genDual, Resources.PageCaptionGeneralSettings, m_DeviceSymbol);
				new PumpGeneralPageSystemSolutionSupport(m_SystemSolutionSupport, generalPage, genDual.GetEluentNameControllers);
			}
			else
			{
				Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PumpGeneralPage gen = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PumpGeneralPage();			
				generalPage = deviceModel.CreatePage(gen, Resources.PageCaptionGeneralSettings, m_DeviceSymbol);
				new PumpGeneralPageSystemSolutionSupport(m_SystemSolutionSupport, generalPage, gen.GetEluentNameControllers);
			}

			// The gradient page is always created, but it is shown only when ShowGradientPage
			// allows it below.
			var pumpGradientPage = new PumpGradientPage(m_PumpDescription) { CreateDefaultGradient = true, AllowEmptyGradientCells = true };
			var gradientPage = deviceModel.CreatePage(pumpGradientPage, Resources.PageCaptionFlowGradient, m_DeviceSymbol);

			var editorDeviceView = deviceModel.EditorDeviceViews.Add(Chromeleon.DDK.V2.InstrumentMethodEditor.EditorViewOrder.Special);
			editorDeviceView.Pages.Add(generalPage);

			// The general page always goes into both the editor view and the wizard. The gradient
			// page, when shown, becomes the view's default page.
			deviceModel.WizardPages.Add(generalPage, WizardPageOrder.Special);

			if (m_SystemSolutionSupport.ShowGradientPage())
			{
				deviceModel.WizardPages.Add(gradientPage, WizardPageOrder.Special);
				editorDeviceView.Pages.Add(gradientPage);
				editorDeviceView.DefaultPage = gradientPage;
			}

			//
			// Add channels to instrument method editor.
			//
            deviceModel.Component.SystemComponent.DataAcquisition.Channels.AddChannelsOfDevice(m_DeviceSymbol, Chromeleon.DDK.V2.Symbols.AuditLevel.None);
		}

		private PumpModelVariants GetModelVariant()
		{
			// Rounds the numeric value to the nearest integer before casting, so 2.0 becomes
			// variant 2; Math.Round sends a midpoint such as 2.5 to the even value 2. The
			// ModelVariant property must exist and hold a value.
			return (PumpModelVariants)(int)Math.Round((m_DeviceSymbol.Child("ModelVariant") as INumericProperty).Value.Value);
		}

		private void AssignPumpHeads()
		{
			// Maps solvent %A to pump head 0 and %B to head 1, matching display names without
			// regard to case; a missing solvent is skipped.
			var A = m_PumpDescription.SolventProperties.FirstOrDefault(s => s.DisplayName.Equals("%A", StringComparison.InvariantCultureIgnoreCase));
			if (A != null) A.PumpHeadId = 0;

			var B = m_PumpDescription.SolventProperties.FirstOrDefault(s => s.DisplayName.Equals("%B", StringComparison.InvariantCultureIgnoreCase));
			if (B != null) B.PumpHeadId = 1;
        }
	}
}
