using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    /// <summary>The plug-in joined to the host stand-in with one of the GC descriptions of 022's folder.</summary>
    internal sealed class GcSession
    {
        public GcSession(string description, EditMode mode = EditMode.Wizard)
        {
            Session = new MethodEditorSession(DeviceDescription.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, description)), mode);
            Session.LoadEditorPlugIns(typeof(MelraRexPlugIn).Assembly);
            Session.InitializePages();
        }

        public MethodEditorSession Session { get; private set; }
        public MelraRexPlugIn PlugIn { get { return (MelraRexPlugIn)Session.PlugIns.Single().Instance; } }
        public string Method { get { return Session.Method.Describe(); } }

        public Page Page(string caption) { return Session.Pages.First(p => p.Caption == caption); }

        public T Control<T>(string caption) where T : Control { return (T)Page(caption).Control; }

        public Page Enter(string caption)
        {
            var page = Page(caption);
            Session.EnterPage(page, PageEventContext.Navigation);
            return page;
        }

        public PageValidationArgs Validate(string caption) { return Session.ValidatePage(Page(caption), PageEventContext.Navigation); }

        public static TControl Find<TControl>(Control root, Func<TControl, bool> match) where TControl : Control
        {
            foreach (Control child in root.Controls)
            {
                var found = child as TControl;
                if (found != null && match(found)) return found;
                found = Find(child, match);
                if (found != null) return found;
            }
            return null;
        }
    }
}
