/*
 * Drives the VWD configuration dialog in tests. Configuration holds a configuration XML, and
 * InstrumentFolder builds a temp folder that describes an instrument with different values. Get
 * and Call reach private fields and methods by reflection. Run shows the dialog modally and uses a
 * WinForms timer on the UI thread: it answers message boxes, runs the steps once the virtual-mode
 * worker is idle, then presses OK. BrokenExchange throws from both send methods, so the dialog's
 * queries to the instrument fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DriverHost;
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.VWD.Config.Tests
{
    /// <summary>Opens the configuration dialog as the configuration program does, works it like a user, and presses OK.</summary>
    internal static class DialogDriver
    {
        /// <summary>
        /// This is model type 1 at USB-1 with the UV lamp on and the VIS lamp off. UV_2 and Ref
        /// carry only the ModelType_1 pattern, UV_1 carries both patterns, Ref is hidden and
        /// Debug_1 has no pattern.
        /// </summary>
        public const string Configuration = @"<Configuration>
  <Driver><Parameter Name='ConfigVersion'>2</Parameter><Parameter Name='Default Config'>true</Parameter>
    <Parameter Name='DemoModeState'>off</Parameter><Parameter Name='DemoFile'>demo.vvwd</Parameter>
    <Parameter Name='BrowseForHardware'>true</Parameter><Parameter Name='DownloadFirmware'>true</Parameter></Driver>
  <Communication><Parameter Name='Address'>USB-1</Parameter></Communication>
  <Devices><Device Type='MainDevice'><Parameter Name='Device Name'>VWD</Parameter>
    <Parameter Name='Subtype' coBo_Names='VF-D40-A;VC-D40-A'>VF-D40-A</Parameter><Parameter Name='ModelType'>1</Parameter>
    <Parameter Name='UVLamp'>true</Parameter><Parameter Name='VISLamp'>false</Parameter><Parameter Name='DACBoard'>false</Parameter></Device></Devices>
  <Channels>
    <Channel Pattern='ModelType_0 ModelType_1'><Parameter Name='Name'>UV_1</Parameter><Parameter Name='Enabled'>true</Parameter>
      <Parameter Name='Type' ReadOnly='true'>UV</Parameter><Parameter Name='Factor' DataType='Double'>1</Parameter></Channel>
    <Channel Pattern='ModelType_1'><Parameter Name='Name'>UV_2</Parameter><Parameter Name='Enabled'>false</Parameter>
      <Parameter Name='Type' ReadOnly='true'>UV</Parameter><Parameter Name='Factor' DataType='Double'>2</Parameter></Channel>
    <Channel Pattern='ModelType_1' Hidden='true'><Parameter Name='Name'>Ref</Parameter><Parameter Name='Enabled'>true</Parameter>
      <Parameter Name='Type' ReadOnly='true'>Reference</Parameter><Parameter Name='Factor' DataType='Double'>1</Parameter></Channel>
    <Channel><Parameter Name='Name'>Debug_1</Parameter><Parameter Name='Enabled'>false</Parameter><Parameter Name='Type'>DEBUG</Parameter></Channel>
  </Channels>
  <Relays><Relay><Parameter Name='Name'>Relay_1</Parameter><Parameter Name='Enabled'>true</Parameter></Relay>
    <Relay><Parameter Name='Name'>Relay_2</Parameter><Parameter Name='Enabled'>false</Parameter></Relay></Relays>
  <Inputs><Input><Parameter Name='Name'>Input_1</Parameter><Parameter Name='Enabled'>true</Parameter></Input></Inputs>
</Configuration>";

        /// <summary>A folder for the stand-in instrument: at USB-2, two virtual-mode files, one firmware file.</summary>
        public static string InstrumentFolder()
        {
            // The instrument described here differs from Configuration in address (USB-2), model
            // (VC-D40-A), model type (0), lamps and DAC board.
            string folder = Path.Combine(Path.GetTempPath(), "VWDTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "VirtualModeFiles"));
            Directory.CreateDirectory(Path.Combine(folder, "Firmware"));
            File.WriteAllText(Path.Combine(folder, "VirtualModeFiles", "demo.vvwd"), "x");
            File.WriteAllText(Path.Combine(folder, "VirtualModeFiles", "other.vvwd"), "x");
            File.WriteAllText(Path.Combine(folder, "Firmware", "vwd.fw"), "x");
            File.WriteAllText(Path.Combine(folder, "instrument.xml"),
                "<Instrument Address='USB-2'><Model>VC-D40-A</Model><ModelType>0</ModelType><UVLamp>false</UVLamp><VISLamp>true</VISLamp><DACBoard>true</DACBoard></Instrument>");
            return folder;
        }

        public static T Get<T>(object form, string field)
        {
            // GetField returns null for an unknown name, so a wrong field name ends in
            // NullReferenceException; T must match the field's type for the cast.
            return (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static object Call(object form, string method, params object[] args)
        {
            // Invoke wraps any exception the method throws in TargetInvocationException.
            return form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        /// <summary>
        /// Shows the dialog; once the virtual-mode file list is in, runs the steps on the dialog, then presses OK
        /// (a message box that comes up is answered with its first button and its text kept in messages).
        /// </summary>
        public static bool Run(VanquishVWD_Config dialog, IConfigDriverExchange exchange, List<string> messages, params Action<VanquishVWD_Config>[] steps)
        {
            // A System.Windows.Forms.Timer ticks on the UI thread, whose message loop keeps
            // running inside the modal ShowConfigurationDialog, so ticks fire while the dialog is
            // open.
            Timer timer = new Timer { Interval = 100 };
            bool done = false;
            int okPresses = 0;
            timer.Tick += (s, e) =>
            {
                // The last visible open form is taken as the one on top; anything other than the
                // dialog is handled as a message box.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null) return;
                if (top != dialog)
                {
                    // Mono's message box keeps its text in a field of its own.
                    object text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(top);
                    // The text comes from msgbox_text when the form has that field, and otherwise
                    // from the text of all its controls.
                    messages.Add(top.Text + ": " + (text ?? string.Join(" ", AllControls(top).Select(c => c.Text))));
                    IButtonControl button = AllControls(top).OfType<Button>().FirstOrDefault();
                    // The click is posted, so it runs after this tick returns; a box without a
                    // button is closed instead.
                    top.BeginInvoke((Action)(() => { if (button != null) button.PerformClick(); else top.Close(); }));
                    return;
                }
                // The steps and OK wait while the virtual-mode worker is busy.
                if (Get<System.ComponentModel.BackgroundWorker>(dialog, "m_VirtualModeWorker").IsBusy) return;
                // Each action is posted, so that a message box it opens is not waited for inside this tick.
                if (!done)
                {
                    // done is set before posting, so the steps run only once even though the timer
                    // keeps ticking.
                    done = true;
                    dialog.BeginInvoke((Action)(() => { foreach (Action<VanquishVWD_Config> step in steps) step(dialog); }));
                    return;
                }
                // OK is pressed on up to three ticks, for okPresses 0, 1 and 2; from 3 on, Cancel
                // is pressed, so a dialog that stays open after OK is still closed and Run
                // returns.
                Button press = Get<Button>(dialog, okPresses++ < 3 ? "bu_OK" : "bu_Cancel");
                dialog.BeginInvoke((Action)(() => press.PerformClick()));
            };
            timer.Start();
            try
            {
                // The timer is disposed in finally, even when the dialog throws.
                return dialog.ShowConfigurationDialog(exchange);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Walks the control tree depth-first with each parent before its children, so the first
        /// Button found is the first in that order.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c)
        {
            yield return c;
            foreach (Control child in c.Controls)
                foreach (Control d in AllControls(child)) yield return d;
        }
    }

    /// <summary>An exchange whose instrument cannot list its virtual-mode files.</summary>
    internal class BrokenExchange : IConfigDriverExchange, IConfigSendReceive
    {
        public bool DebugMode { get { return false; } }
        public IWin32Window ParentWindow { get { return null; } }
        /// <summary>
        /// Every call throws, so any instrument query made through this exchange fails.
        /// </summary>
        public void SendReceive(string inputString, out string outputString) { throw new InvalidOperationException("no driver"); }
        public void SendReceiveEx(string inputString, out string outputString) { throw new InvalidOperationException("no driver"); }
    }
}
