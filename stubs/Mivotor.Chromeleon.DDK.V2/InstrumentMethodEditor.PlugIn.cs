// Stand-in for the host system's DDK V2 editor plug-in contracts (namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor):
// the plug-in context, device models, pages, wizard pages, device views, editor components, page events and the
// chromatography system (data acquisition, injector and pump subsystems).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    public enum DeviceIcon
    {
        Generic,
        Sampler,
        Pump,
        Detector,
        FractionCollector,
        ColumnCompartment,
    }

    /// <summary>Where a page goes in the wizard; may be combined.</summary>
    [Flags]
    public enum WizardPageOrder
    {
        Position0 = 0x1,
        InjectorPage = 0x2,
        DeviceSpecificPages = 0x4,
        Device = 0x8,
        Special = 0x10,
        ProviderOptions = 0x20,
        FluidicSetup = 0x40,
        Fraction = 0x80,
        AcquisitionSettings = 0x100,
        InstrumentMethod = 0x200,
    }

    /// <summary>Where a device view goes in the editor.</summary>
    public enum EditorViewOrder
    {
        Position0,
        EditorView,
        Device,
        AutoSampler,
        Providers,
        Special,
        Acquisition,
        Fraction,
    }

    /// <summary>Why a page event fires.</summary>
    public enum PageEventContext
    {
        /// <summary>The user moves to another page.</summary>
        Navigation,
        /// <summary>The user accepts the method (Finish / OK).</summary>
        Acceptance,
        Ok = Acceptance,
        /// <summary>The user cancels.</summary>
        Cancel,
    }

    public partial class PageEnterArgs : EventArgs
    {
        public PageEnterArgs(PageEventContext context) { Context = context; }
        public PageEventContext Context { get; private set; }
    }

    public partial class PageLeaveArgs : EventArgs
    {
        public PageLeaveArgs(PageEventContext context) { Context = context; }
        public PageEventContext Context { get; private set; }
    }

    /// <summary>Page validation; a handler calls Fail to keep the user on the page.</summary>
    public partial class PageValidationArgs : EventArgs
    {
        private readonly List<string> m_Errors = new List<string>();
        public PageValidationArgs(PageEventContext context) { Context = context; }
        public PageEventContext Context { get; private set; }
        public bool Failed { get { return m_Errors.Count > 0; } }
        public IList<string> Errors { get { return m_Errors; } }
        public void Fail(string message) { m_Errors.Add(message ?? string.Empty); }
    }

    public partial class ActiveChangedEventArgs : EventArgs
    {
        public ActiveChangedEventArgs(bool? isActive) { IsActive = isActive; }
        public bool? IsActive { get; private set; }
    }

    public enum DeviceSelectionChangeContext
    {
        /// <summary>The selection was set up when the method was opened.</summary>
        Initialization,
        /// <summary>The selection was applied by the system.</summary>
        ApplySelection,
        /// <summary>The user changed the selection.</summary>
        ApplySelectionManually,
    }

    public partial class DeviceSelectionChangeArgs : EventArgs
    {
        public DeviceSelectionChangeArgs(bool updateScript, DeviceSelectionChangeContext context) { UpdateScript = updateScript; Context = context; }
        /// <summary>True when the steps of a deselected device should be removed from the method.</summary>
        public bool UpdateScript { get; private set; }
        public DeviceSelectionChangeContext Context { get; private set; }
    }

    public partial class InjectorSelectionChangeArgs : DeviceSelectionChangeArgs
    {
        public InjectorSelectionChangeArgs(IInjectorDevice selectedInjector, bool updateScript, DeviceSelectionChangeContext context)
            : base(updateScript, context)
        {
            SelectedInjector = selectedInjector;
        }

        public IInjectorDevice SelectedInjector { get; private set; }
    }

    public partial class DetectorSelectionChangedArgs : EventArgs
    {
        public DetectorSelectionChangedArgs(bool updateScript) { UpdateScript = updateScript; }
        public bool UpdateScript { get; private set; }
    }

    /// <summary>Entry point of an editor plug-in: the host creates the class whose DriverID matches and calls Initialize.</summary>
    public partial interface IInitEditorPlugIn
    {
        void Initialize(IEditorPlugIn plugIn);
    }

    /// <summary>Implemented by a page (or a control on it) that wants the page and the method before it is shown.</summary>
    public partial interface IInitPage
    {
        void Initialize(IPage page, IEditMethod editMethod);
    }

    /// <summary>Information the host gives a plug-in that is loaded for another purpose than editing (e.g. method transfer).</summary>
    public partial interface IEditorPlugInInfo
    {
        ISymbol Symbol { get; }
        string DriverID { get; }
    }

    public partial interface ISupportPlugInInfo
    {
        void InitializePlugInInfo(IEditorPlugInInfo editorPlugInInfo);
    }

    /// <summary>What the host gives an editor plug-in.</summary>
    public partial interface IEditorPlugIn
    {
        /// <summary>The device symbol of the driver instance the plug-in edits.</summary>
        IDevice Symbol { get; }
        string DriverID { get; }
        IEditMethod EditMethod { get; }
        IDeviceModelCollection DeviceModels { get; }
        IChromatographySystem System { get; }
    }

    public partial interface IDeviceModelCollection : IEnumerable<IDeviceModel>
    {
        int Count { get; }
        IDeviceModel Add(ISymbol symbol, DeviceIcon icon);
        IDeviceModel Add(ISymbol symbol, Icon icon);
        IDeviceModel Add(ISymbol symbol, Image image);
    }

    /// <summary>One device in the editor, with its pages.</summary>
    public partial interface IDeviceModel
    {
        ISymbol Symbol { get; }
        IEditorComponent Component { get; }
        string DeviceName { get; set; }
        string DeviceType { get; set; }
        IWizardPageCollection WizardPages { get; }
        IEditorDeviceViewCollection EditorDeviceViews { get; }
        /// <summary>Wraps a control as a page of this device; the page's component is bound to symbol.</summary>
        IPage CreatePage(Control control, string caption, ISymbol symbol);
    }

    public partial interface IWizardPageCollection : IEnumerable<IPage>
    {
        int Count { get; }
        void Add(IPage page, WizardPageOrder order);
    }

    public partial interface IEditorDeviceViewCollection : IEnumerable<IEditorDeviceView>
    {
        int Count { get; }
        IEditorDeviceView Add(EditorViewOrder order);
    }

    public partial interface IPageCollection : IList<IPage>
    {
    }

    /// <summary>One view of a device in the editor: a set of pages (tabs).</summary>
    public partial interface IEditorDeviceView
    {
        EditorViewOrder Order { get; }
        IPageCollection Pages { get; }
        IPage DefaultPage { get; set; }
    }

    public partial interface IPage
    {
        Control Control { get; }
        string Caption { get; }
        string Description { get; set; }
        IEditorComponent Component { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }

    public partial interface IEditorComponentCollection : IEnumerable<IEditorComponent>
    {
        int Count { get; }
        void Add(IEditorComponent component);
        /// <summary>A new child component bound to symbol, named name.</summary>
        IEditorComponent Add(ISymbol symbol, string name);
    }

    /// <summary>A part of the method that a page or a control owns: its steps are kept, removed or restored together.</summary>
    public partial interface IEditorComponent
    {
        string Name { get; }
        ISymbol Symbol { get; }
        IEditMethod EditMethod { get; }
        IEditorComponent Parent { get; }
        IEditorComponentCollection Children { get; }
        IChromatographySystem SystemComponent { get; }
        bool Enabled { get; set; }
        /// <summary>Enables or disables; with updateScript the steps of a disabled component are taken out of the method, and put back when enabled.</summary>
        void SetEnabled(bool enabled, bool updateScript);
        /// <summary>Whether the component was active when the method was last saved; null on a new method.</summary>
        bool? IsActive { get; }
        event EventHandler<ActiveChangedEventArgs> IsActiveChanged;
        IEditorComponent CreateComponent(ISymbol symbol);
        ISymbolStep CreateStep(ISymbol symbol);
        event EventHandler<PageEnterArgs> PageEnterEvent;
        event EventHandler<PageLeaveArgs> PageLeaveEvent;
        event EventHandler<PageValidationArgs> PageValidationEvent;
        event EventHandler WizardFinishEvent;
    }

    /// <summary>The instrument as one chromatography system.</summary>
    public partial interface IChromatographySystem
    {
        IDataAcquisition DataAcquisition { get; }
        IInjectorSubsystem InjectorSubsystem { get; }
        IPumpSubsystem PumpSubsystem { get; }
    }

    public partial interface IChannelEditor
    {
        IChannelDescription ChannelDescription { get; }
        bool Activated { get; set; }
        event EventHandler ActivatedChanged;
        IEditorComponent Component { get; }
        IAcquisitionStepEditor AcquisitionOnEditor { get; }
        IAcquisitionStepEditor AcquisitionOffEditor { get; }
    }

    /// <summary>The AcquisitionOn or AcquisitionOff time of a channel.</summary>
    public partial interface IAcquisitionStepEditor
    {
        INumericSymbolValue AcquisitionTimeValue { get; }
        void SetDefault();
    }

    public partial interface IChannelDescription
    {
        string Name { get; }
        ISymbol Symbol { get; }
        IEditorComponent Component { get; }
        bool InitiallyActivated { get; set; }
        IChannelEditor CreateChannelEditor(IEditorComponent parentComponent);
    }

    public partial interface IChannelDescriptionCollection : IEnumerable<IChannelDescription>
    {
        int Count { get; }
        IChannelDescription this[int index] { get; }
        IChannelDescription Add(ISymbol channel);
    }

    /// <summary>A channel recorded beside the detectors' own (e.g. a pump pressure).</summary>
    public partial interface IAuxiliaryChannel
    {
        ISymbol Symbol { get; }
        IEditorComponent Component { get; }
        string Name { get; }
    }

    public partial interface IAuxiliaryChannelCollection : IEnumerable<IAuxiliaryChannel>
    {
        int Count { get; }
        IAuxiliaryChannel Add(ISymbol channel);
        IAuxiliaryChannel Add(ISymbol channel, IEditorComponent component);
        /// <summary>Adds every channel of the device whose audit level is at least minimumAuditLevel.</summary>
        void AddChannelsOfDevice(ISymbol device, AuditLevel minimumAuditLevel);
        void AddChannelsOfDevice(ISymbol device, IEditorComponent component, AuditLevel minimumAuditLevel);
    }

    public partial interface IDetector
    {
        ISymbol Symbol { get; }
        IChannelDescriptionCollection Channels { get; }
        bool Selected { get; set; }
        event EventHandler<EventArgs> SelectedChanged;
        event EventHandler<DetectorSelectionChangedArgs> OnApplyDetectorSelection;
    }

    public partial interface IDetectorCollection : IEnumerable<IDetector>
    {
        int Count { get; }
        IDetector Add(ISymbol symbol);
        IDetector Add(ISymbol symbol, bool addInWizardModeOnly);
    }

    public partial interface IDataAcquisition
    {
        IAuxiliaryChannelCollection Channels { get; }
        IDetectorCollection Detectors { get; }
        IChannelDescription CreateChannelDescription(ISymbol channel);
        /// <summary>A channel whose acquisition is switched by the two commands, within the time range.</summary>
        IChannelDescription CreateChannelDescription(ISymbol channel, ICommand acquisitionOn, ICommand acquisitionOff, MethodTimeRange range);
    }

    public partial interface IInjectorDevice
    {
        ISymbol Symbol { get; }
        bool Selected { get; }
        event EventHandler<DeviceSelectionChangeArgs> OnApplyDeviceSelection;
    }

    public partial interface IInjectorDeviceCollection : IEnumerable<IInjectorDevice>
    {
        int Count { get; }
        IInjectorDevice SelectedInjector { get; }
        IInjectorDevice Add(ISymbol symbol);
        event EventHandler InjectorSelectionChanged;
        event EventHandler<InjectorSelectionChangeArgs> OnApplyInjectorSelection;
    }

    /// <summary>A device the injection waits for (its Ready property).</summary>
    public partial interface IReadyForInjectDevice
    {
        ISymbol Symbol { get; }
        IEditorComponent Component { get; }
    }

    public partial interface IReadyForInjectDeviceCollection : IEnumerable<IReadyForInjectDevice>
    {
        int Count { get; }
        IReadyForInjectDevice Add(ISymbol symbol);
        IReadyForInjectDevice Add(ISymbol symbol, IEditorComponent component);
    }

    public partial interface IInjectorSubsystem
    {
        IInjectorDeviceCollection InjectorDevices { get; }
        IReadyForInjectDeviceCollection ReadyForInjectDevices { get; }
    }

    /// <summary>A composition property of a pump (%A, %B ...).</summary>
    public partial interface ISolventProperty
    {
        INumericProperty Symbol { get; }
        string DisplayName { get; }
        /// <summary>The pump head that delivers this solvent (-1 when not set).</summary>
        int PumpHeadId { get; set; }
    }

    /// <summary>The curves of a pump's gradient: flow and each composition property over time (minutes).</summary>
    public partial interface IGradientPlot
    {
        IDictionary<string, IList<PointF>> GetCurves();
    }

    public partial interface IPumpDescription
    {
        ISymbol DeviceSymbol { get; }
        /// <summary>The properties a gradient sets over time: the flow, then the composition (%B, %C, %D).</summary>
        IList<INumericProperty> GradientProperties { get; }
        IEditMethod EditMethod { get; }
        bool IsSynchronizable { get; set; }
        IList<ISolventProperty> SolventProperties { get; }
        IGradientPlot CreateGradientPlot();
    }

    public partial interface IPumpDescriptionCollection : IEnumerable<IPumpDescription>
    {
        int Count { get; }
        void Add(IPumpDescription pump);
    }

    public partial interface IPumpSubsystem
    {
        IPumpDescriptionCollection Pumps { get; }
        IPumpDescription CreatePumpDescription(ISymbol pumpDevice);
    }

    /// <summary>A validation rule on the method.</summary>
    public partial interface IRule
    {
        string Message { get; }
        bool Check();
    }

    /// <summary>Lets a plug-in change the method while it runs.</summary>
    public partial interface IMethodRuntimeEditor
    {
        bool IsRuntimeEditing { get; }
    }
}
