/*
 * Builds the shutdown and standby settings trees and tasks for one pump device in a SmartX
 * plug-in. The constructor checks the device once; the resulting flag decides whether any
 * SmartStroke node or task is created. CreateComponents runs the steps in a fixed order. The
 * SmartStroke property nodes are created first because the component and task steps attach them.
 * The shutdown component step must also come before the shutdown task step, since the custom
 * gradient task wraps the node made there.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.ShutdownComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using DeviceHelper = Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper;
using Mivotor.DDK.V2.VPump.SmartXPlugIn.Properties;

namespace Mivotor.DDK.V2.VPump.SmartXPlugIn
{
	/// <summary>
	/// Plugin component for Pump shutdown and standby pump flow.
	/// </summary>
	public class ShutdownStandbyPumpFlowDeviceComponent : ShutdownStandbyDeviceBase
	{
		/// <summary>
		/// True only when the model number is non-empty, starts with "VH" and a "SmartStroke" child
		/// symbol exists. A "VH" model without that child gives false.
		/// </summary>
		private readonly bool m_IsHorizonWithSmartStroke;

		/// <summary>
		/// Assigned in CreateShutdownComponents and read by CreateShutdownTasks, so it is null
		/// until the components exist.
		/// </summary>
		private ISmartXCustomGradientNode CustomGradientNode { get; set; }
		/// <summary>
		/// Both SmartStroke nodes stay null unless m_IsHorizonWithSmartStroke is true; every use of
		/// them sits behind the same check.
		/// </summary>
		private ISmartXPropertyNode SmartStrokeShutdownSettingsNode { get; set; }
		private ISmartXPropertyNode SmartStrokeStandbySettingsNode { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public ShutdownStandbyPumpFlowDeviceComponent(ISmartXPlugIn plugIn, ISymbol deviceSymbol,
			ISmartXSettingsNode shutdownParentSettingsNode, ISmartXSettingsNode standbyParentSettingsNode)
			: base(plugIn, deviceSymbol, shutdownParentSettingsNode, standbyParentSettingsNode)
		{
			var deviceName = DeviceHelper.GenericDevice.GetModelNo(deviceSymbol);
			ISymbol smartStrokeSymbol = deviceSymbol.Child("SmartStroke");
			// StartsWith here is case-sensitive, so a model number beginning "vh" yields false.
			m_IsHorizonWithSmartStroke = !string.IsNullOrEmpty(deviceName) && deviceName.StartsWith("VH") && smartStrokeSymbol != null;
		}

		/// <summary>
		/// Creates all settings nodes under the parent settings nodes.
		/// </summary>
		public override void CreateComponents()
		{
			// Must run first: the shutdown and standby component methods add the SmartStroke nodes
			// this call assigns.
			CreateSmartStrokeSettingComponents();
			this.CreateShutdownComponents();
			this.CreateStandbyComponents();
			this.CreateShutdownTasks();
			this.CreateStandbyTasks();
		}

		/// <summary>
		/// Ramp down flow component for standby mode.
		/// </summary>
		public PumpRampDownFlowComponent StandbyFlowComponent { get; private set; }

		#region components

		/// <summary>
		/// Creates smart standby ramp down flow component.
		/// </summary>
		private void CreateStandbyComponents()
		{
			// The null fourth argument means the standby ramp-down gets no custom gradient node,
			// unlike the shutdown one.
			StandbyFlowComponent = new PumpRampDownFlowComponent(this.PlugIn.SmartStandby, this.DeviceSymbol, this.StandbyParentNode, null);
			// Standby pressure limits are linked to the ramp-down's final flow settings, whereas
			// the shutdown pressure component gets null.
			var pressureComponent = new PumpPressureComponent(this.PlugIn.SmartStandby, this.DeviceSymbol,
				this.StandbyParentNode, StandbyFlowComponent.FinalFlowSettings);
			pressureComponent.LowerLimitSettings.HelpText = Resources.StandbyPressureLowerLimitHelpText;
			pressureComponent.UpperLimitSettings.HelpText = Resources.StandbyPressureUpperLimitHelpText;

			if (m_IsHorizonWithSmartStroke)
			{
				// The category node wraps the SmartStroke node so it can be offered as a
				// selectable advanced group that starts unselected.
				var parentSettingsNode = StandbySettings.CreateCategoryNode(new SettingsID(DeviceSymbol, "SmartStrokeCategory"), Resources.StartupSettingsSmartStroke);
				parentSettingsNode.Children.Add(SmartStrokeStandbySettingsNode);
				StandbyParentNode.Children.Add(parentSettingsNode);
				parentSettingsNode.HelpText = Resources.ShutdownSettingsSmartStrokeHelpText;
				parentSettingsNode.IsAdvancedSetting = true;
				parentSettingsNode.SetSelectable(true);
				parentSettingsNode.UpdateDefaultSelected(false); //do not select this device
			}
		}

		/// <summary>
		/// Adds ramp down flow component for smart shutdown mode.
		/// </summary>
		private void CreateShutdownComponents()
		{
			SettingsID customGradientSettingID = new SettingsID(this.DeviceSymbol, "CustomGradient");

			CustomGradientNode = this.ShutdownSettings.CreateCustomGradientNode(customGradientSettingID, this.DeviceSymbol,
				Resources.ShutdownSettingsDefineFlowGradient);

			CustomGradientNode.HelpText = Resources.ShutdownSettingsDefineFlowGradientHelpText;
			// The node stays in the tree though not selectable, because both the ramp-down
			// component and the custom gradient task use it.
			CustomGradientNode.SetSelectable(false); //do not visible to the end user
			CustomGradientNode.IsAdvancedSetting = false; 
			ShutdownParentNode.Children.Add(CustomGradientNode);
			// The instance is not kept in a field, unlike StandbyFlowComponent; it receives
			// CustomGradientNode so its ramp-down is tied to that gradient.
			new PumpRampDownFlowComponent(this.PlugIn.SmartShutdown, this.DeviceSymbol, this.ShutdownParentNode, CustomGradientNode);

			var pressureComponent = new PumpPressureComponent(this.PlugIn.SmartShutdown, this.DeviceSymbol,
				this.ShutdownParentNode, null);
			pressureComponent.LowerLimitSettings.HelpText = Resources.ShutdownPressureLowerLimitHelpText;
			pressureComponent.UpperLimitSettings.HelpText = Resources.ShutdownPressureUpperLimitHelpText;

			if (m_IsHorizonWithSmartStroke)
			{
				var parentSettingsNode = ShutdownSettings.CreateCategoryNode(new SettingsID(DeviceSymbol, "SmartStrokeCategory"), Resources.StartupSettingsSmartStroke);
				parentSettingsNode.Children.Add(SmartStrokeShutdownSettingsNode);
				ShutdownParentNode.Children.Add(parentSettingsNode);
				parentSettingsNode.HelpText = Resources.ShutdownSettingsSmartStrokeHelpText;
				parentSettingsNode.IsAdvancedSetting = true;
				parentSettingsNode.SetSelectable(true);
				parentSettingsNode.UpdateDefaultSelected(false); //do not select this device
			}
		}

		/// <summary>
		/// Shutdown/Standby SmartStroke Setting Components
		/// </summary>
		private void CreateSmartStrokeSettingComponents()
		{
			if (m_IsHorizonWithSmartStroke)
			{
				var property = DeviceSymbol.Child("SmartStrokeOutsideQueueRun") as IProperty;

				// The same device property backs both the shutdown and the standby node, each with
				// 0.0 as the value passed at creation.
				SmartStrokeShutdownSettingsNode = ShutdownSettings.CreatePropertyNode(property, Resources.SmartStrokeOutsideQueue, 0.0d);
				SmartStrokeShutdownSettingsNode.IsAdvancedSetting = true; //advanced;
				SmartStrokeShutdownSettingsNode.HelpText = Resources.ShutdownSettingsSmartStrokeHelpText;

				SmartStrokeStandbySettingsNode = StandbySettings.CreatePropertyNode(property, Resources.SmartStrokeOutsideQueue, 0.0d);
				SmartStrokeStandbySettingsNode.IsAdvancedSetting = true; //advanced
				SmartStrokeStandbySettingsNode.HelpText = Resources.ShutdownSettingsSmartStrokeHelpText;
			}
		}
		#endregion components

		#region tasks
		/// <summary>
		/// Creates all shutdown tasks.
		/// </summary>
		private void CreateShutdownTasks()
		{
			//create pump flow custom gradient task
			this.ShutdownTasks.Add(new CustomGradientTask(CustomGradientNode), DeviceCategory.Pump);

			if (m_IsHorizonWithSmartStroke)
			{
				// Adds the SmartStroke property setting as a pump task, passing the Ready stage
				// name as a string.
				this.ShutdownTasks.Add(new Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components.SimplePropertyTask(
					this.SmartStrokeShutdownSettingsNode, SmartShutdownStage.Ready.ToString()), DeviceCategory.Pump);
			}
		}

		/// <summary>
		/// Creates standby tasks.
		/// </summary>
		private void CreateStandbyTasks()
		{
			// Standby gets no custom gradient task; its only task is the SmartStroke one, and only
			// for qualifying devices.
			if (m_IsHorizonWithSmartStroke)
			{
				this.StandbyTasks.Add(new Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX.Components.SimplePropertyTask(
					this.SmartStrokeStandbySettingsNode, SmartShutdownStage.Ready.ToString()), DeviceCategory.Pump);
			}
		}
		#endregion tasks
	}
}
