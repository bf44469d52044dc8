using System;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests
{
    /// <summary>Joins the ASAP plug-in to the host as the example host does, with the shipped device descriptions.</summary>
    internal static class AsapTestHost
    {
        public const string Plain = "ASAP.device.xml";
        public const string CappedPh = "ASAP.CappedPh.device.xml";

        /// <param name="edit">Changes the Device element of the description before it is read.</param>
        public static MethodEditorSession Open(string file, EditMode mode, Action<XElement> edit = null)
        {
            return EditorPlugInHost.Open(typeof(PlugIn).Assembly, file, mode, document => { if (edit != null) edit(document.Root.Element("Device")); });
        }

        /// <summary>The method's steps of a stage, as the host prints them.</summary>
        public static string[] Steps(this MethodEditorSession session, SeparationMethodStage stage)
        {
            var timeStep = session.Method.Stages.GetFirstTimeStepOfStage(stage, false);
            return timeStep == null ? new string[0] : timeStep.SymbolSteps.Select(s => s.ToString()).ToArray();
        }

        public const SeparationMethodStage SyncStage = (SeparationMethodStage)(-40000);
    }
}
