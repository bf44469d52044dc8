using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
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

        public static MethodEditorSession Open(string file, EditMode mode, Action<XElement> edit = null)
        {
            var document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            if (edit != null) edit(document.Root.Element("Device"));
            var session = new MethodEditorSession(DeviceDescription.Parse(document), mode);
            session.LoadEditorPlugIns(typeof(PlugIn).Assembly);
            session.InitializePages();
            return session;
        }

        public static Page PageOf(this MethodEditorSession session, string caption)
        {
            return session.Pages.Single(p => p.Caption == caption);
        }

        /// <summary>Shows the page on a form (so its controls can be clicked) and enters it.</summary>
        public static Page Enter(this MethodEditorSession session, string caption)
        {
            var page = session.PageOf(caption);
            var form = new Form();
            form.Controls.Add(page.Control);
            form.Show();
            session.EnterPage(page, PageEventContext.Navigation);
            return page;
        }

        public static T Get<T>(this Page page, string name) where T : Control
        {
            return (T)page.Control.Controls.Find(name, true).Single();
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
