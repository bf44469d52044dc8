using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;

namespace MethodEditorHost
{
    /// <summary>
    /// Does the method editor's part for an editor plug-in: loads the plug-in assembly and a device description,
    /// creates the plug-in of each device whose driver it serves, shows its wizard pages and device views, and on
    /// Finish prints the method's steps.
    /// Usage: MethodEditorHost plugin.dll devices.xml [values.txt] [--auto] [--mode Wizard|Edit|...]
    /// --auto walks the wizard pages without a person (enter, validate, leave each page, then Finish; a page that fails its
    /// validation stops it there) and prints what it did.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var files = args.Where(a => !a.StartsWith("--")).ToList();
            if (files.Count < 2)
            {
                Console.Error.WriteLine("Usage: MethodEditorHost plugin.dll devices.xml [values.txt] [--auto] [--mode Wizard|Edit]");
                return 1;
            }
            bool auto = args.Contains("--auto");
            int modeIndex = Array.IndexOf(args, "--mode");
            var mode = modeIndex >= 0 && modeIndex + 1 < args.Length ? (EditMode)Enum.Parse(typeof(EditMode), args[modeIndex + 1], true) : EditMode.Wizard;
            if (modeIndex >= 0 && modeIndex + 1 < args.Length) files.Remove(args[modeIndex + 1]);
            string plugInPath = Path.GetFullPath(files[0]);
            // The plug-in's own dependencies lie beside it.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var path = Path.Combine(Path.GetDirectoryName(plugInPath), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
            if (args.Contains("--transfer")) return MethodTransferRun.Transfer(args);
            return Run(Assembly.LoadFrom(plugInPath), DeviceDescription.Load(files[1]), mode, auto, Console.Out, files.Count > 2 ? files[2] : null);
        }

        /// <summary>Hosts the editor plug-ins of the assembly; when it has none, its SmartX or diagnostics plug-ins
        /// (valuesFile: the current property values a diagnostics plug-in is asked with, "path=value" lines).</summary>
        public static int Run(Assembly plugInAssembly, SymbolTable symbolTable, EditMode mode, bool auto, TextWriter output, string valuesFile = null)
        {
            var session = new MethodEditorSession(symbolTable, mode);
            var plugIns = session.LoadEditorPlugIns(plugInAssembly);
            if (plugIns.Count == 0 && (RunSmartX(plugInAssembly, session, output) || RunDiagnostics(plugInAssembly, symbolTable, valuesFile, output)))
                return 0;
            if (plugIns.Count == 0)
            {
                output.WriteLine("No editor plug-in in {0} serves a device of {1} (drivers: {2}).", plugInAssembly.GetName().Name, symbolTable.Name,
                    string.Join(", ", symbolTable.Descendants().OfType<DeviceSymbol>().Select(d => d.DriverID).Where(d => d != null)));
                return 2;
            }
            foreach (var plugIn in plugIns)
                output.WriteLine("Loaded {0} for {1} ({2})", plugIn.Instance.GetType().FullName, plugIn.Symbol.Path, plugIn.DriverID);
            session.InitializePages();
            // Outside the wizard the user works in the device views.
            session.Method.IsDeviceViewSessionOpen = mode != EditMode.Wizard;
            foreach (var view in session.DeviceViews)
                output.WriteLine("Device view {0} of {1}: {2}", view.Value.Order, view.Key.DeviceName, string.Join(", ", view.Value.Pages.Select(p => p.Caption)));
            using (var form = new WizardForm(session, output))
            {
                form.AutoRun = auto;
                Application.Run(form);
                return form.Finished ? 0 : 3;
            }
        }

        /// <summary>Runs the SmartX plug-ins of the devices: startup, shutdown and standby settings and their steps.</summary>
        private static bool RunSmartX(Assembly assembly, MethodEditorSession session, TextWriter output)
        {
            bool found = false;
            foreach (var plugIn in MethodEditorSession.FindPlugIns(session.SymbolTable, assembly, typeof(IInitSmartXPlugIn)))
            {
                var context = new SmartXPlugInContext(plugIn.Item1, session.Method);
                ((IInitSmartXPlugIn)Activator.CreateInstance(plugIn.Item2)).Initialize(context);
                output.WriteLine("Loaded {0} for {1} ({2})", plugIn.Item2.FullName, plugIn.Item1.Path, plugIn.Item1.DriverID);
                output.Write(context.Describe());
                found = true;
            }
            return found;
        }

        /// <summary>Runs the diagnostics plug-ins of the devices and prints the availability of their tests.</summary>
        private static bool RunDiagnostics(Assembly assembly, SymbolTable symbolTable, string valuesFile, TextWriter output)
        {
            bool found = false;
            var values = valuesFile != null ? DiagnosticsPlugInContext.ReadPropertyValues(valuesFile) : new Dictionary<string, string>();
            foreach (var plugIn in MethodEditorSession.FindPlugIns(symbolTable, assembly, typeof(IInitDiagnosticsPlugIn)))
            {
                var context = new DiagnosticsPlugInContext(symbolTable, plugIn.Item1);
                ((IInitDiagnosticsPlugIn)Activator.CreateInstance(plugIn.Item2)).Initialize(context);
                context.EndInitialize();
                output.WriteLine("Loaded {0} for {1} ({2})", plugIn.Item2.FullName, plugIn.Item1.Path, plugIn.Item1.DriverID);
                foreach (var entry in context.QueryTestAvailability(values).OrderBy(e => e.Key))
                    output.WriteLine("{0} = {1}", entry.Key, entry.Value);
                found = true;
            }
            return found;
        }
    }
}
