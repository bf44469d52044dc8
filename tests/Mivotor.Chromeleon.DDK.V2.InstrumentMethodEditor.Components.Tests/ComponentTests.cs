/*
 * Tests the basic injector, detector and data acquisition components, each on a test host for one
 * device. The injector and detector components register their device with the host system's
 * injector subsystem or data acquisition. They enable or disable components as selections change.
 * The acquisition component binds on-time and off-time text boxes and an activation check box to a
 * channel's editor while its page is entered, and drops those bindings when the page is left.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class ComponentTests
    {
        [Fact]
        public void BasicInjectorComponent_RegistersTheInjector_AndFollowsItsSelection()
        {
            var host = new TestHost("Sampler");
            var injector = new BasicInjectorComponent(host.Model, host.Device);

            // Constructing the component is enough to add the injector device and a
            // ready-for-inject entry for the device.
            Assert.Same(injector.InjectorDevice, host.System.InjectorSubsystem.InjectorDevices.Single());
            Assert.Same(host.Device, host.System.InjectorSubsystem.ReadyForInjectDevices.Single().Symbol);
            Assert.Same(host.Device.Child("Inject"), injector.InjectCommandHandler.InjectCommand);

            host.System.ApplySelections(DeviceSelectionChangeContext.ApplySelection, true);
            Assert.True(host.Model.Component.Enabled);
            // Index -1 means no injector is selected; the model's component turns disabled without
            // another ApplySelections call.
            host.System.InjectorSubsystemImpl.InjectorDevicesImpl.SelectedInjectorIndex = -1;
            Assert.False(host.Model.Component.Enabled);

            var pumpHost = new TestHost("Pump");
            // A pump is refused as an injector, and the failed constructor leaves no injector
            // registered.
            Assert.Throws<ArgumentException>(() => new BasicInjectorComponent(pumpHost.Model, pumpHost.Device));
            Assert.Equal(0, pumpHost.System.InjectorSubsystem.InjectorDevices.Count);
        }

        [Fact]
        public void BasicDetectorComponent_AddsDetectorReadyEntryAndAuxiliaryChannels()
        {
            var host = new TestHost("UV");
            var detector = new BasicDetectorComponent(host.Model);

            Assert.Same(detector.Detector, host.System.DataAcquisition.Detectors.Single());
            var ready = host.System.InjectorSubsystem.ReadyForInjectDevices.Single();
            Assert.Same(host.Device, ready.Symbol);
            // After this call the channels are the detector's two UV_VIS channels followed by the
            // auxiliary Temp channel.
            detector.AddAuxiliaryChannels(AuditLevel.None);
            Assert.Equal(new[] { "UV_VIS_1", "UV_VIS_2", "Temp" }, host.System.DataAcquisition.Channels.Select(c => c.Symbol.Name));

            // Deselecting the detector disables its ready entry once selections are applied.
            detector.Detector.Selected = false;
            host.System.ApplySelections(DeviceSelectionChangeContext.ApplySelection, true);
            Assert.False(ready.Component.Enabled);
        }

        [Fact]
        public void DataAcquisitionComponent_BindsOnOffTimes_ActivationAndSetToDefault()
        {
            var host = new TestHost("UV");
            var form = new Form();
            var on = new TextBox();
            var off = new TextBox();
            var active = new CheckBox();
            form.Controls.AddRange(new Control[] { on, off, active });
            form.CreateControl();
            var page = (Page)host.Model.CreatePage(form, "Acquisition", host.Device);
            var channel = host.System.DataAcquisition.CreateChannelDescription(host.Device.Child("UV_VIS_1"));
            var acquisition = new DataAcquisitionComponent(page.Component, channel, on, off, active);
            host.Enter(page);

            Assert.True(active.Checked);
            // Default times are shown with three decimals: on at 0.000 and off at 10.000.
            Assert.Equal("0.000", on.Text);
            Assert.Equal("10.000", off.Text);

            var onTime = acquisition.Editor.AcquisitionOnEditor.AcquisitionTimeValue;
            Assert.Same(onTime, ((Symbols.DataBinding.SymbolValueTextBinding)on.DataBindings[0]).SymbolValue);
            onTime.Value = 2;
            Assert.Equal("2.000", on.Text);
            // The first context menu item is Set to default, which returns the on time to 0 and
            // refreshes the box.
            on.ContextMenu.MenuItems[0].PerformClick();
            Assert.Equal(0.0, onTime.Value);
            Assert.Equal("0.000", on.Text);
            Assert.Equal(Properties.Resources.SetToDefault, on.ContextMenu.MenuItems[0].Text);

            // Unchecking deactivates the channel in the method and disables both time boxes.
            active.Checked = false;
            Assert.False(acquisition.Editor.Activated);
            Assert.False(on.Enabled);
            Assert.False(off.Enabled);
            Assert.False(host.Method.Queries.IsChannelActivated(channel.Symbol));

            // Leaving the page removes the text bindings.
            host.Leave(page);
            Assert.Empty(on.DataBindings);
        }
    }
}
