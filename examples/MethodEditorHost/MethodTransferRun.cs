/*
 * Transfer turns the command line into Run's inputs, with LoadMethod building the source method
 * against the source table. Run opens an Edit session on the target table and takes the editor
 * plug-in that answers ISupportPlugInInfo. It then drives one TransferDialog through five calls in
 * this order: capability query, device mapping, page creation, step translation and stored
 * actions. Translated steps and actions land in the session's method, which is printed last, and
 * the return value tells where the run stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace MethodEditorHost
{
    /// <summary>
    /// Does the method transfer dialog's part: loads the editor plug-in of the target instrument's device, a source
    /// instrument and a method written for it, raises the transfer events and prints the device mapping, the transfer
    /// page's messages and stored actions, what became of each step, and the translated method.
    /// Usage: MethodEditorHost plugin.dll target.xml --transfer source.xml source-method.txt
    /// The method file has one step a line: stage, time (minutes or Initial), symbol path and, for a property, its value.
    /// </summary>
    public static class MethodTransferRun
    {
        public static int Transfer(string[] args)
        {
            // Arguments starting with -- are dropped, so for "plugin.dll target.xml --transfer
            // source.xml m.txt" the list is plugin.dll, target.xml, source.xml, m.txt at indexes 0
            // to 3.
            var files = args.Where(a => !a.StartsWith("--")).ToList();
            if (files.Count < 4)
            {
                Console.Error.WriteLine("Usage: MethodEditorHost plugin.dll target.xml --transfer source.xml source-method.txt");
                return 1;
            }
            var source = DeviceDescription.Load(files[2]);
            return Run(Assembly.LoadFrom(Path.GetFullPath(files[0])), DeviceDescription.Load(files[1]), source, LoadMethod(source, File.ReadAllLines(files[3])), Console.Out);
        }

        /// <summary>Exit code 0 done, 2 no plug-in with transfer support, 4 the plug-in cannot translate the source driver's methods.</summary>
        public static int Run(Assembly plugInAssembly, SymbolTable target, SymbolTable source, EditMethod sourceMethod, TextWriter output)
        {
            var session = new MethodEditorSession(target, EditMode.Edit);
            // Only the first loaded plug-in whose instance implements ISupportPlugInInfo is used;
            // any further ones are ignored.
            var plugIn = session.LoadEditorPlugIns(plugInAssembly).FirstOrDefault(p => p.Instance is ISupportPlugInInfo);
            if (plugIn == null)
            {
                output.WriteLine("No editor plug-in in {0} supports method transfer for a device of {1}.", plugInAssembly.GetName().Name, target.Name);
                return 2;
            }
            // The source device is the first device symbol with a driver id; First throws
            // InvalidOperationException when the source table has none.
            var sourceDevice = source.Descendants().OfType<DeviceSymbol>().First(d => d.DriverID != null);
            var transfer = new TransferDialog((ISupportPlugInInfo)plugIn.Instance, plugIn.Symbol, plugIn.DriverID);
            var capability = transfer.QueryCapability(sourceDevice.DriverID);
            output.WriteLine("Translation of {0} methods by {1}: {2}", sourceDevice.DriverID, plugIn.DriverID, capability);
            // Only Incompatible stops the run, before any mapping or page; every other capability
            // goes on.
            if (capability == TranslationCapability.Incompatible) return 4;
            // The mapping is only printed and is not passed to the later calls; the warning is
            // appended only when there is one.
            foreach (var map in transfer.MapDevices(sourceDevice, sourceDevice.DriverID))
                output.WriteLine("Map {0} -> {1} ({2}; choices: {3}){4}", map.SourceDevice.Path, map.DefaultTargetDevicePath, map.MatchLevel,
                    string.Join(", ", map.MatchingTargetDevicePaths), map.IncompatibilityWarning == null ? "" : " " + map.IncompatibilityWarning);
            var page = transfer.CreatePage(sourceDevice.DriverID, sourceMethod, sourceDevice, target);
            // A null page skips only the printing of messages and actions; translation and
            // ExecuteActions still run.
            if (page != null)
            {
                foreach (var message in page.Messages.Items) output.WriteLine("Message {0}", message);
                foreach (var action in page.StoredActions.Items) output.WriteLine("Action {0}", action);
            }
            // The editor component is the first device model's component; when the plug-in has no
            // models, a new EditorComponent over the session's method and the plug-in's symbol is
            // made instead.
            var component = plugIn.DeviceModelsImpl.Models.Select(m => (IEditorComponent)m.ComponentImpl).FirstOrDefault()
                ?? new EditorComponent(session.Method, session.System, plugIn.Symbol, plugIn.Symbol.Name, null);
            foreach (var step in transfer.TranslateSteps(sourceDevice.DriverID, sourceMethod, sourceDevice, session.Method, component))
                output.WriteLine("Step {0}", step);
            transfer.ExecuteActions(session.Method, component);
            output.WriteLine("Translated method:");
            output.Write(session.Method.Describe());
            return 0;
        }

        public static EditMethod LoadMethod(SymbolTable table, IEnumerable<string> lines)
        {
            var method = new EditMethod(table, EditMode.Edit);
            // Lines are trimmed first, so blank lines and indented # comments are both skipped.
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                // At most four parts: the fourth keeps the rest of the line with its blanks, so a
                // value or parameter list may hold spaces. A line with fewer than three parts
                // throws IndexOutOfRangeException below.
                var parts = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                var stage = (SeparationMethodStage)Enum.Parse(typeof(SeparationMethodStage), parts[0]);
                // Minutes use the invariant culture, so "2.5" is two and a half minutes under any
                // locale; only the exact word Initial gives MethodTime.Initial.
                var time = parts[1] == "Initial" ? MethodTime.Initial : MethodTime.FromMinutes(double.Parse(parts[1], CultureInfo.InvariantCulture));
                var symbol = table.Child(parts[2]);
                if (symbol == null) throw new FormatException("No symbol " + parts[2] + " in " + table.Name + ".");
                var step = method.CreateStep(symbol, null);
                // A fourth part goes to a property step's value expression, else the step is cast
                // to ICommandStep for its parameter list; without a fourth part the step is added
                // with no value.
                if (parts.Length > 3 && step is IPropertyStep) ((IPropertyStep)step).ValueExpression.Parse(parts[3]);
                else if (parts.Length > 3) ((ICommandStep)step).ParameterListExpression.Parse(parts[3], false);
                method.Stages.GetStage(stage, true).TimeSteps.GetOrCreateTimeStep(time).SymbolSteps.Add(step);
            }
            return method;
        }
    }
}
