// Stand-in for the host system's editor plug-in context: device models with their pages, wizard pages and device
// views, editor components (which own steps and take them out of the method when disabled), page events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    /// <summary>What the host hands one editor plug-in instance.</summary>
    public partial class EditorPlugIn : IEditorPlugIn, IEditorPlugInInfo, IEditorPlugInExtensions
    {
        public EditorPlugIn(EditMethod method, ChromatographySystem system, IDevice symbol, string driverId, ICommonPlugInData plugInData)
        {
            EditMethodImpl = method;
            SystemImpl = system;
            Symbol = symbol;
            DriverID = driverId;
            PlugInData = plugInData;
            DeviceModelsImpl = new DeviceModelCollection(this);
        }

        public EditMethod EditMethodImpl { get; private set; }
        public ChromatographySystem SystemImpl { get; private set; }
        public DeviceModelCollection DeviceModelsImpl { get; private set; }
        public IDevice Symbol { get; private set; }
        ISymbol IEditorPlugInInfo.Symbol { get { return Symbol; } }
        public string DriverID { get; private set; }
        public IEditMethod EditMethod { get { return EditMethodImpl; } }
        public IDeviceModelCollection DeviceModels { get { return DeviceModelsImpl; } }
        public IChromatographySystem System { get { return SystemImpl; } }
        public ICommonPlugInData PlugInData { get; private set; }

        /// <summary>The plug-in object the host created.</summary>
        public object Instance { get; set; }

        public IEnumerable<Page> Pages { get { return DeviceModelsImpl.Models.SelectMany(m => m.Pages); } }
    }

    public partial class DeviceModelCollection : IDeviceModelCollection
    {
        private readonly EditorPlugIn m_PlugIn;
        private readonly List<DeviceModel> m_Models = new List<DeviceModel>();

        public DeviceModelCollection(EditorPlugIn plugIn) { m_PlugIn = plugIn; }

        public IList<DeviceModel> Models { get { return m_Models; } }
        public int Count { get { return m_Models.Count; } }
        public IDeviceModel Add(ISymbol symbol, DeviceIcon icon) { return Add(symbol, icon.ToString(), null); }
        public IDeviceModel Add(ISymbol symbol, Icon icon) { return Add(symbol, "Icon", icon == null ? null : icon.ToBitmap()); }
        public IDeviceModel Add(ISymbol symbol, Image image) { return Add(symbol, "Image", image); }

        private IDeviceModel Add(ISymbol symbol, string iconName, Image image)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            var model = new DeviceModel(m_PlugIn, symbol, iconName, image);
            m_Models.Add(model);
            return model;
        }

        public IEnumerator<IDeviceModel> GetEnumerator() { return m_Models.Cast<IDeviceModel>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class DeviceModel : IDeviceModel
    {
        private readonly EditorPlugIn m_PlugIn;
        private readonly List<Page> m_Pages = new List<Page>();

        public DeviceModel(EditorPlugIn plugIn, ISymbol symbol, string iconName, Image image)
        {
            m_PlugIn = plugIn;
            Symbol = symbol;
            IconName = iconName;
            Image = image;
            DeviceName = symbol.Name;
            ComponentImpl = new EditorComponent(plugIn.EditMethodImpl, plugIn.SystemImpl, symbol, symbol.Name, null);
            WizardPagesImpl = new WizardPageCollection();
            EditorDeviceViewsImpl = new EditorDeviceViewCollection();
        }

        public ISymbol Symbol { get; private set; }
        public string IconName { get; private set; }
        public Image Image { get; private set; }
        public EditorComponent ComponentImpl { get; private set; }
        public IEditorComponent Component { get { return ComponentImpl; } }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public WizardPageCollection WizardPagesImpl { get; private set; }
        public IWizardPageCollection WizardPages { get { return WizardPagesImpl; } }
        public EditorDeviceViewCollection EditorDeviceViewsImpl { get; private set; }
        public IEditorDeviceViewCollection EditorDeviceViews { get { return EditorDeviceViewsImpl; } }
        public IList<Page> Pages { get { return m_Pages; } }

        public IPage CreatePage(Control control, string caption, ISymbol symbol)
        {
            if (control == null) throw new ArgumentNullException("control");
            var component = (EditorComponent)ComponentImpl.ChildrenImpl.Add(symbol ?? Symbol, caption);
            var page = new Page(this, control, caption, component);
            m_Pages.Add(page);
            return page;
        }
    }

    /// <summary>The wizard pages of one device model, each with its place.</summary>
    public partial class WizardPageCollection : IWizardPageCollectionExtensions
    {
        private readonly List<KeyValuePair<IPage, int>> m_Pages = new List<KeyValuePair<IPage, int>>();

        public int Count { get { return m_Pages.Count; } }

        public void Add(IPage page, WizardPageOrder order)
        {
            if (page == null) throw new ArgumentNullException("page");
            m_Pages.Add(new KeyValuePair<IPage, int>(page, 1000 + (int)order));
        }

        /// <summary>System groups come before the device groups, in the enum's order.</summary>
        public void Add(IPage page, SystemWizardPageOrder order)
        {
            if (page == null) throw new ArgumentNullException("page");
            m_Pages.Add(new KeyValuePair<IPage, int>(page, (int)order));
        }

        /// <summary>The pages with their sort keys (lower first).</summary>
        public IEnumerable<KeyValuePair<IPage, int>> OrderedEntries { get { return m_Pages; } }

        public IEnumerator<IPage> GetEnumerator() { return m_Pages.Select(p => p.Key).GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class EditorDeviceViewCollection : IEditorDeviceViewCollection
    {
        private readonly List<EditorDeviceView> m_Views = new List<EditorDeviceView>();
        public int Count { get { return m_Views.Count; } }

        public IEditorDeviceView Add(EditorViewOrder order)
        {
            var view = new EditorDeviceView(order);
            m_Views.Add(view);
            return view;
        }

        public IEnumerator<IEditorDeviceView> GetEnumerator() { return m_Views.Cast<IEditorDeviceView>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class PageCollection : System.Collections.ObjectModel.Collection<IPage>, IPageCollection
    {
    }

    public partial class EditorDeviceView : IEditorDeviceView
    {
        public EditorDeviceView(EditorViewOrder order) { Order = order; Pages = new PageCollection(); }
        public EditorViewOrder Order { get; private set; }
        public IPageCollection Pages { get; private set; }
        public IPage DefaultPage { get; set; }
    }

    /// <summary>A control shown as a wizard page or device view tab, with its editor component.</summary>
    public partial class Page : IPage, IPageHelpSupport
    {
        public Page(DeviceModel model, Control control, string caption, EditorComponent component)
        {
            Model = model;
            Control = control;
            Caption = caption;
            ComponentImpl = component;
            Enabled = true;
            Visible = true;
        }

        public DeviceModel Model { get; private set; }
        public Control Control { get; private set; }
        public string Caption { get; private set; }
        public string Description { get; set; }
        public EditorComponent ComponentImpl { get; private set; }
        public IEditorComponent Component { get { return ComponentImpl; } }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
        public HelpTopicId TopicId { get; set; }

        public override string ToString() { return Caption; }
    }

    public partial class EditorComponentCollection : IEditorComponentCollection
    {
        private readonly EditorComponent m_Owner;
        private readonly List<EditorComponent> m_Components = new List<EditorComponent>();

        public EditorComponentCollection(EditorComponent owner) { m_Owner = owner; }

        public int Count { get { return m_Components.Count; } }

        public void Add(IEditorComponent component)
        {
            var child = component as EditorComponent;
            if (child == null) throw new ArgumentException("Only components that the host created can be added.", "component");
            if (!m_Components.Contains(child)) m_Components.Add(child);
        }

        public IEditorComponent Add(ISymbol symbol, string name)
        {
            var child = new EditorComponent(m_Owner.Method, m_Owner.System, symbol, name, m_Owner);
            m_Components.Add(child);
            return child;
        }

        public IEnumerator<IEditorComponent> GetEnumerator() { return m_Components.Cast<IEditorComponent>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// A part of the method that a page or a control owns. Disabled with updateScript, its steps (and its
    /// children's) leave the method and are kept, as are the steps put into the method for them meanwhile; enabled
    /// again, they go back to where they were.
    /// </summary>
    public partial class EditorComponent : IEditorComponent
    {
        private readonly List<KeyValuePair<TimeStepPlace, SymbolStepBase>> m_RemovedSteps = new List<KeyValuePair<TimeStepPlace, SymbolStepBase>>();
        private bool m_Enabled = true;
        private bool m_KeepsStepsOut;
        private bool? m_IsActive;

        public EditorComponent(EditMethod method, ChromatographySystem system, ISymbol symbol, string name, EditorComponent parent)
        {
            Method = method;
            System = system;
            Symbol = symbol;
            Name = name;
            ParentImpl = parent;
            ChildrenImpl = new EditorComponentCollection(this);
        }

        public EditMethod Method { get; private set; }
        public ChromatographySystem System { get; private set; }
        public string Name { get; private set; }
        public ISymbol Symbol { get; private set; }
        public IEditMethod EditMethod { get { return Method; } }
        public EditorComponent ParentImpl { get; private set; }
        public IEditorComponent Parent { get { return ParentImpl; } }
        public EditorComponentCollection ChildrenImpl { get; private set; }
        public IEditorComponentCollection Children { get { return ChildrenImpl; } }
        public IChromatographySystem SystemComponent { get { return System; } }

        public bool Enabled
        {
            get { return m_Enabled && (ParentImpl == null || ParentImpl.Enabled); }
            set { SetEnabled(value, true); }
        }

        public bool? IsActive { get { return m_IsActive; } }
        public event EventHandler<ActiveChangedEventArgs> IsActiveChanged;
        public event EventHandler<PageEnterArgs> PageEnterEvent;
        public event EventHandler<PageLeaveArgs> PageLeaveEvent;
        public event EventHandler<PageValidationArgs> PageValidationEvent;
        public event EventHandler WizardFinishEvent;

        /// <summary>This component and all below it.</summary>
        public IEnumerable<EditorComponent> SelfAndDescendants()
        {
            yield return this;
            foreach (EditorComponent child in ChildrenImpl)
                foreach (var descendant in child.SelfAndDescendants()) yield return descendant;
        }

        public void SetEnabled(bool enabled, bool updateScript)
        {
            m_Enabled = enabled;
            if (updateScript)
            {
                m_KeepsStepsOut = !enabled;
                if (!enabled)
                {
                    var owners = new HashSet<EditorComponent>(SelfAndDescendants());
                    foreach (var step in Method.AllSteps().OfType<SymbolStepBase>().Where(s => s.Component is EditorComponent && owners.Contains((EditorComponent)s.Component)).ToList())
                    {
                        var timeStep = step.TimeStepOwner;
                        m_RemovedSteps.Add(new KeyValuePair<TimeStepPlace, SymbolStepBase>(new TimeStepPlace(((Stage)timeStep.Stage).SeparationStage, timeStep.Time, timeStep.SymbolSteps.IndexOf(step)), step));
                        step.Remove();
                    }
                }
                else
                {
                    foreach (var entry in m_RemovedSteps)
                    {
                        if (!entry.Value.Removed) continue;
                        var timeStep = Method.Stages.GetStage(entry.Key.Stage, true).TimeSteps.GetOrCreateTimeStep(entry.Key.Time);
                        timeStep.SymbolSteps.Insert(Math.Min(entry.Key.Index, timeStep.SymbolSteps.Count), entry.Value);
                    }
                    m_RemovedSteps.Clear();
                }
            }
            if (m_IsActive != enabled)
            {
                m_IsActive = enabled;
                var handler = IsActiveChanged;
                if (handler != null) handler(this, new ActiveChangedEventArgs(enabled));
            }
        }

        /// <summary>Keeps a step that goes into the method at that place when this component or one above it keeps
        /// its steps out; false when none does.</summary>
        internal bool KeepOut(SymbolStepBase step, TimeStep timeStep, int index)
        {
            if (!m_KeepsStepsOut) return ParentImpl != null && ParentImpl.KeepOut(step, timeStep, index);
            m_RemovedSteps.Add(new KeyValuePair<TimeStepPlace, SymbolStepBase>(new TimeStepPlace(((Stage)timeStep.Stage).SeparationStage, timeStep.Time, index), step));
            return true;
        }

        public IEditorComponent CreateComponent(ISymbol symbol)
        {
            return new EditorComponent(Method, System, symbol, symbol == null ? Name : symbol.Name, this);
        }

        public ISymbolStep CreateStep(ISymbol symbol) { return Method.CreateStep(symbol, this); }

        /// <summary>Every component below this one, innermost first, then this one.</summary>
        public IEnumerable<EditorComponent> DescendantsThenSelf()
        {
            foreach (EditorComponent child in ChildrenImpl)
                foreach (var descendant in child.DescendantsThenSelf()) yield return descendant;
            yield return this;
        }

        /// <summary>Raises the event on every component below this one (innermost first), then on this one, so that a
        /// page's handler sees what its controls' components set up.</summary>
        public void RaisePageEnter(PageEnterArgs args)
        {
            foreach (var c in DescendantsThenSelf().ToList()) { var h = c.PageEnterEvent; if (h != null) h(c, args); }
        }

        public void RaisePageLeave(PageLeaveArgs args)
        {
            foreach (var c in DescendantsThenSelf().ToList()) { var h = c.PageLeaveEvent; if (h != null) h(c, args); }
        }

        public void RaisePageValidation(PageValidationArgs args)
        {
            foreach (var c in DescendantsThenSelf().ToList()) { var h = c.PageValidationEvent; if (h != null) h(c, args); }
        }

        public void RaiseWizardFinish()
        {
            foreach (var c in SelfAndDescendants().ToList()) { var h = c.WizardFinishEvent; if (h != null) h(c, EventArgs.Empty); }
        }

        public override string ToString() { return Name; }

        private struct TimeStepPlace
        {
            public TimeStepPlace(SeparationMethodStage stage, Symbols.MethodTime time, int index) { Stage = stage; Time = time; Index = index; }
            public SeparationMethodStage Stage;
            public Symbols.MethodTime Time;
            public int Index;
        }
    }
}
