using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.DDK.V2.VPump.EditorPlugIn;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.Tests
{
    /// <summary>Joins the plug-in to the host stand-ins as the method editor and the transfer dialog do.</summary>
    internal static class Host
    {
        public static string TargetXml { get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VPump.device.xml")); } }
        public static string HpgXml { get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HPG3400RS.device.xml")); } }

        public static SymbolTable Table(string xml) { return DeviceDescription.Parse(XDocument.Parse(xml)); }

        public static MethodEditorSession Editor(string targetXml)
        {
            var session = new MethodEditorSession(Table(targetXml), EditMode.Edit);
            session.LoadEditorPlugIns(typeof(VPumpPlugIn).Assembly);
            return session;
        }

        /// <summary>Steps "Stage time path [value]", read as the example host reads a method file.</summary>
        public static EditMethod Method(SymbolTable table, params string[] lines)
        {
            return MethodEditorHost.MethodTransferRun.LoadMethod(table, lines);
        }

        /// <summary>A source instrument: main device Pump of the driver holding the given devices (and relays etc.).</summary>
        public static SymbolTable Source(string driverId, string devices)
        {
            return Table("<Instrument name='LC1'><Device name='Pump' driverId='" + driverId + "'><Property name='DriverID' type='string' value='" + driverId + "'/>" + devices + "</Device></Instrument>");
        }

        /// <summary>A source pump device with flow, %B to %D, curve and pressure limits (in unit).</summary>
        public static string Pump(string name, string unit = "psi", int maxFlow = 10)
        {
            return "<Device name='" + name + "'><Struct name='Flow'><Property name='Nominal' min='0' max='" + maxFlow + "' unit='ml/min'/></Struct>"
                + "<Struct name='%A'><Property name='Equate' type='string'/></Struct><Property name='%A_Level' min='0' max='10'/>"
                + string.Concat(new[] { "B", "C", "D" }.Select(s => "<Struct name='%" + s + "'><Property name='Value' min='0' max='100'/><Property name='Equate' type='string'/></Struct><Property name='%" + s + "_Level' min='0' max='10'/>"))
                + "<Property name='Curve' min='0' max='9'/><Struct name='Pressure'><Property name='LowerLimit' min='0' max='20000' unit='" + unit + "'/><Property name='UpperLimit' min='0' max='20000' unit='" + unit + "'/></Struct>"
                + "<Property name='MaximumFlowRampUp' min='0' max='20'/><Command name='AlarmOff'/><Command name='Standby'/><Property name='SealWashMode' min='0' max='1' auditLevel='Disabled'/></Device>";
        }

        /// <summary>The transfer dialog up to the page: plug-in info, capability, device mapping, page.</summary>
        public static Transfer Start(string targetXml, SymbolTable source, EditMethod sourceMethod)
        {
            var run = new Transfer { Session = Editor(targetXml) };
            var plugIn = run.Session.PlugIns.Single();
            run.Source = source.Descendants().OfType<DeviceSymbol>().First(d => d.DriverID != null);
            run.Dialog = new TransferDialog((ISupportPlugInInfo)plugIn.Instance, plugIn.Symbol, plugIn.DriverID);
            run.Dialog.MapDevices(run.Source, run.Source.DriverID);
            run.Page = run.Dialog.CreatePage(run.Source.DriverID, sourceMethod, run.Source, run.Session.SymbolTable);
            run.SourceMethod = sourceMethod;
            return run;
        }
    }

    internal class Transfer
    {
        public MethodEditorSession Session;
        public DeviceSymbol Source;
        public TransferDialog Dialog;
        public MethodTransferPage Page;
        public EditMethod SourceMethod;

        public string[] Messages { get { return Page.Messages.Items.Select(m => m.ToString()).ToArray(); } }
        public string[] Actions { get { return Page.StoredActions.Items.Select(a => a.ToString()).ToArray(); } }

        /// <summary>Translates the steps and carries out the stored actions; returns the translated method as text.</summary>
        public string Finish()
        {
            var component = Session.PlugIns.Single().DeviceModelsImpl.Models.First().ComponentImpl;
            Dialog.TranslateSteps(Source.DriverID, SourceMethod, Source, Session.Method, component);
            Dialog.ExecuteActions(Session.Method, component);
            return Session.Method.Describe();
        }
    }
}
