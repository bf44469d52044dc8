using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2
{
    /// <summary>Joins an editor plug-in to the host as the example host does, with a device description shipped to
    /// the output folder. Linked into the editor plug-ins' test projects, whose namespaces lie inside this one.</summary>
    internal static class EditorPlugInHost
    {
        /// <summary>The device description in that file of the output folder.</summary>
        /// <param name="edit">Changes the device description before it is read.</param>
        public static SymbolTable Description(string file, Action<XDocument> edit = null)
        {
            var document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), LoadOptions.SetLineInfo);
            if (edit != null) edit(document);
            return DeviceDescription.Parse(document);
        }

        /// <summary>A session of that device description with the editor plug-ins of the assembly loaded and their
        /// pages initialized.</summary>
        /// <param name="edit">Changes the device description before it is read.</param>
        /// <param name="prepare">Sees the session before the plug-ins are loaded, e.g. to store the method's steps.</param>
        public static MethodEditorSession Open(Assembly plugIns, string file, EditMode mode, Action<XDocument> edit = null, Action<MethodEditorSession> prepare = null)
        {
            var session = new MethodEditorSession(Description(file, edit), mode);
            if (prepare != null) prepare(session);
            session.LoadEditorPlugIns(plugIns);
            session.InitializePages();
            return session;
        }

        /// <summary>Stores a step that sets the property to the value in the method's TimeTable at that time.</summary>
        public static void Store(this MethodEditorSession session, double minutes, string path, string value)
        {
            var step = (IPropertyStep)session.Method.CreateStep(session.SymbolTable.Child(path), null);
            step.SymbolValue.BindingValue = value;
            session.Method.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps
                .GetOrCreateTimeStep(MethodTime.FromMinutes(minutes)).SymbolSteps.Add(step);
        }

        public static Page Page(this MethodEditorSession session, string caption)
        {
            return session.Pages.Single(p => p.Caption == caption);
        }

        public static T Get<T>(this Page page, string name) where T : Control
        {
            return (T)page.Control.Controls.Find(name, true).Single();
        }

        /// <summary>Shows the page on a new form (the visibility of its controls needs a shown parent) and enters it.</summary>
        public static Form Show(this MethodEditorSession session, Page page)
        {
            var form = new Form();
            form.Controls.Add(page.Control);
            form.Show();
            session.EnterPage(page, PageEventContext.Navigation);
            return form;
        }

        /// <summary>Shows the page with that caption on a new form and enters it.</summary>
        public static Page Enter(this MethodEditorSession session, string caption)
        {
            var page = session.Page(caption);
            session.Show(page);
            return page;
        }
    }
}
