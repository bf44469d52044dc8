/*
 * Builds everything an editor component needs for one device from the inline instrument
 * description. A MethodEditorSession is made from the parsed description in the chosen edit mode,
 * and its symbol table, method and system are exposed. The named device gets a plug-in and a
 * device model. Tests create or Show a page, then drive it through the session's enter, leave and
 * validate calls, always in the navigation context. Two static helpers reach into WinForms: one
 * finds a single nested control by name, the other auto-answers the next modal message box.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    /// <summary>
    /// Plays the host's part for one device: the symbol table, the edit method, the chromatography system and a
    /// device model whose pages the tests show, enter, validate and leave as the editor does.
    /// </summary>
    internal sealed class TestHost
    {
        /// <summary>
        /// Instrument description as XML: three devices, Pump, Sampler and UV. Their properties,
        /// structs, commands and channels carry ranges, units, precisions, choice lists and start
        /// values, and the tests read them back through the symbol table.
        /// </summary>
        public const string Instrument = @"
<Instrument name='HPLC'>
  <Device name='Pump' driverId='Pump'>
    <Property name='Flow' min='0' max='10' unit='ml/min' precision='3' value='1'/>
    <Struct name='%A'><Property name='Equate' type='string' value='Water'/><Property name='Type' type='string' choices='Aqueous;Organic'/></Struct>
    <Struct name='%B'><Property name='Equate' type='string' value='ACN'/><Property name='Type' type='string' choices='Aqueous;Organic'/></Struct>
    <Struct name='%C'><Property name='Equate' type='string'/></Struct>
    <Struct name='Pressure'><Property name='LowerLimit' min='0' max='400' unit='bar' precision='1' value='0'/><Property name='UpperLimit' min='0' max='400' unit='bar' precision='1' value='400'/></Struct>
    <Property name='MaximumFlowRamp' values='Slow=1;Normal=2;Fast=5'/>
    <Struct name='Oven'><Property name='Temperature' min='5' max='80' unit='°C' precision='1' value='30'/><Property name='LowerLimit' min='0' max='100' precision='1'/><Property name='UpperLimit' min='0' max='100' precision='1'/><Property name='Nominal' min='0' max='100' precision='1'/><Property name='MaxDeviation' min='0' max='100' precision='1'/></Struct>
    <Property name='Volume' min='0.05' max='10' precision='2' value='1'/>
    <Property name='TempCtrl' values='Off=0;On=1' value='0'/>
  </Device>
  <Device name='Sampler' driverId='Sampler'>
    <Property name='Ready' values='NotReady=0;Ready=1'/>
    <Command name='Inject'><Parameter name='Volume' min='0' max='100' unit='µl'/></Command>
    <Command name='Wash'><Parameter name='Cycles' min='1' max='5'/></Command>
    <Command name='Mix'><Parameter name='Mode' values='Gentle=0;Strong=1'/></Command>
  </Device>
  <Device name='UV' driverId='UV'>
    <Property name='Ready' values='NotReady=0;Ready=1'/>
    <Channel name='UV_VIS_1'><Property name='Wavelength' min='190' max='900' unit='nm' precision='0' value='254'/><Property name='Bandwidth' min='1' max='20' unit='nm' precision='0' value='4'/><Command name='AcqOn'/><Command name='AcqOff'/></Channel>
    <Channel name='UV_VIS_2'><Property name='Wavelength' min='190' max='900' unit='nm' precision='0' value='280'/><Command name='AcqOn'/><Command name='AcqOff'/></Channel>
    <Channel name='Temp'><Command name='AcqOn'/><Command name='AcqOff'/></Channel>
  </Device>
</Instrument>";

        /// <summary>
        /// Edit mode defaults to Instrument. The device is taken from the symbol table by
        /// deviceName and cast to IDevice, so the name must be that of a device element above, such
        /// as "Pump".
        /// </summary>
        public TestHost(string deviceName, EditMode mode = EditMode.Instrument)
        {
            Session = new MethodEditorSession(DeviceDescription.Parse(XDocument.Parse(Instrument)), mode);
            Symbols = Session.SymbolTable;
            Method = Session.Method;
            System = Session.System;
            Device = (IDevice)Symbols.Child(deviceName);
            // The last constructor argument is passed as null.
            PlugIn = new EditorPlugIn(Method, System, Device, deviceName, null);
            // The device model is registered with the generic icon; pages made from Model belong
            // to this device.
            Model = (DeviceModel)PlugIn.DeviceModels.Add(Device, DeviceIcon.Generic);
        }

        public MethodEditorSession Session { get; private set; }
        public SymbolTable Symbols { get; private set; }
        public EditMethod Method { get; private set; }
        public ChromatographySystem System { get; private set; }
        public IDevice Device { get; private set; }
        public EditorPlugIn PlugIn { get; private set; }
        public DeviceModel Model { get; private set; }

        /// <summary>Wraps the control as a page, initializes every IInitPage control on it and it, and enters it.</summary>
        public Page Show(Control control)
        {
            // The page caption is the control's type name.
            var page = (Page)Model.CreatePage(control, control.GetType().Name, Device);
            // Initialization runs before Enter, so the controls are wired to the method when the
            // page is first entered.
            MethodEditorSession.InitializeControl(control, page, Method);
            Enter(page);
            return page;
        }

        public void Enter(Page page)
        {
            Session.EnterPage(page, PageEventContext.Navigation);
        }

        public void Leave(Page page)
        {
            Session.LeavePage(page, PageEventContext.Navigation);
        }

        public PageValidationArgs Validate(Page page)
        {
            return Session.ValidatePage(page, PageEventContext.Navigation);
        }

        /// <summary>The property steps of the initial conditions, as "path = value".</summary>
        public string[] InitialSteps()
        {
            // The false argument is passed through unchanged. When the initial conditions have no
            // time step, the result is an empty array rather than null.
            var timeStep = Method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, false);
            // Each property step becomes text such as "Pump.Flow = 1": the symbol path and its
            // binding value.
            return timeStep == null ? new string[0] : timeStep.SymbolSteps.OfType<IPropertyStep>().Select(s => s.Symbol.Path + " = " + s.SymbolValue.BindingValue).ToArray();
        }

        /// <summary>While the result is not disposed, clicks the button of that text on the next message box.</summary>
        public static System.IDisposable AnswerMessageBox(string button)
        {
            // A WinForms timer ticks on the UI thread's message loop, and a modal message box runs
            // such a loop, so the handler fires while the box is shown. The interval is 50 ms.
            var timer = new Timer { Interval = 50 };
            // The counter is shared by all open forms and grows once per form without a matching
            // button on each tick. About 100 misses at 50 ms give roughly 5 s before that form is
            // closed.
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                // The list is copied first, because clicking or closing a form changes
                // Application.OpenForms while it is being walked.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Ampersands are removed because they mark mnemonics in button text, so "&Yes"
                    // matches "Yes".
                    Button answer = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", string.Empty) == button);
                    if (answer != null)
                        answer.PerformClick();
                    else if (++ticks > 100)
                        form.Close(); // no such button: end the box rather than hang the test run
                }
            };
            timer.Start();
            // The timer itself is returned as the disposable, so the caller's using block ends the
            // answering once the click returns.
            return timer;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers all nested controls. Single throws when no control or more than
            // one has that name, and the cast throws when the control is of another type.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
