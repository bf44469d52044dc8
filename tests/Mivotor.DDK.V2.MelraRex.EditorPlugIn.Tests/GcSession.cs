/*
 * Test helper that wraps a method editor session for the GC plug-in. It builds the session from a
 * description file in the test output folder or from inline XML, loads the plug-in assembly and
 * initializes the pages. Tests then look up pages by caption, property controls by path suffix, or
 * any control by name. Enter puts a page on a shown form when it has no parent yet, so that
 * control visibility can be read, and then enters it as navigation.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    /// <summary>The plug-in joined to the host stand-in with one of the GC descriptions of 022's folder.</summary>
    internal sealed class GcSession
    {
        /// <summary>
        /// The path is resolved against the AppDomain base directory, so description files must be
        /// present in the test output folder.
        /// </summary>
        public GcSession(string description, EditMode mode = EditMode.Wizard)
            : this(DeviceDescription.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, description)), mode)
        {
        }

        public GcSession(SymbolTable table, EditMode mode)
        {
            // The session is created first, then the plug-in assembly is loaded, then the pages
            // are initialized; every lookup below reads `Session.Pages` after these steps.
            Session = new MethodEditorSession(table, mode);
            Session.LoadEditorPlugIns(typeof(MelraRexPlugIn).Assembly);
            Session.InitializePages();
        }

        public MethodEditorSession Session { get; private set; }
        /// <summary>
        /// `Single` throws unless exactly one plug-in was loaded, and the cast throws if that
        /// plug-in's instance is of another type.
        /// </summary>
        public MelraRexPlugIn PlugIn { get { return (MelraRexPlugIn)Session.PlugIns.Single().Instance; } }
        public string Method { get { return Session.Method.Describe(); } }

        /// <summary>
        /// Returns the first page with that caption and throws InvalidOperationException if none
        /// has it.
        /// </summary>
        public Page Page(string caption) { return Session.Pages.First(p => p.Caption == caption); }

        public T Control<T>(string caption) where T : Control { return (T)Page(caption).Control; }

        /// <summary>Enters the page shown on a form, so that the visibility of its controls can be read.</summary>
        public Page Enter(string caption)
        {
            var page = Page(caption);
            // A control that already has a parent is already on a form, so entering the same page
            // again does not create another form.
            if (page.Control.Parent == null)
            {
                var form = new Form { Size = new System.Drawing.Size(800, 600) };
                page.Control.Dock = DockStyle.Fill;
                form.Controls.Add(page.Control);
                form.Show();
            }
            Session.EnterPage(page, PageEventContext.Navigation);
            return page;
        }

        public PageValidationArgs Validate(string caption) { return Session.ValidatePage(Page(caption), PageEventContext.Navigation); }

        /// <summary>A GC (TQTrace driver) with the given children, in the device description's form.</summary>
        public static GcSession Of(string children, EditMode mode = EditMode.Wizard)
        {
            // Builds an instrument "T" with one GC device that always has Temperature.Nominal
            // (range 0 to 450, value 50). The given children are appended inside the Device
            // element.
            return new GcSession(DeviceDescription.Parse(XDocument.Parse("<Instrument name='T'><Device name='GC' driverId='Brimerel.Brimerel.TQTrace'>"
                + "<Property name='Temperature'><Property name='Nominal' min='0' max='450' value='50'/></Property>" + children + "</Device></Instrument>")), mode);
        }

        /// <summary>The property control of that property on the page.</summary>
        public PropertyControlBase Property(string caption, string name)
        {
            // The match adds a leading dot, so "Mode" matches "GC.BackInlet.Mode" but not a path
            // ending "InjectMode". A name such as "SplitFlow.Nominal" pins the parent too. Returns
            // null when nothing matches.
            return Find<PropertyControlBase>(Page(caption).Control, c => c.Property.Path.EndsWith("." + name));
        }

        public TControl Find<TControl>(string caption, string name) where TControl : Control
        {
            return Find<TControl>(Page(caption).Control, c => c.Name == name);
        }

        public static TControl Find<TControl>(Control root, Func<TControl, bool> match) where TControl : Control
        {
            // Depth-first, pre-order search: each child is tested before its descendants, and
            // earlier siblings' subtrees are searched before later siblings. The root itself is
            // never tested, and the method returns null if nothing matches.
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
