// Stand-in for the host system's view of the whole instrument that the plug-ins register with: data acquisition
// (detectors, channels, channel editors writing AcqOn/AcqOff steps), the injector subsystem (injectors, their
// selection, devices the injection waits for) and the pump subsystem (pump descriptions, gradient curves).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class ChromatographySystem : IChromatographySystem
    {
        public ChromatographySystem(EditMethod method)
        {
            Method = method;
            DataAcquisitionImpl = new DataAcquisition(this);
            InjectorSubsystemImpl = new InjectorSubsystem();
            PumpSubsystemImpl = new PumpSubsystem(this);
        }

        public EditMethod Method { get; private set; }
        public DataAcquisition DataAcquisitionImpl { get; private set; }
        public InjectorSubsystem InjectorSubsystemImpl { get; private set; }
        public PumpSubsystem PumpSubsystemImpl { get; private set; }
        public IDataAcquisition DataAcquisition { get { return DataAcquisitionImpl; } }
        public IInjectorSubsystem InjectorSubsystem { get { return InjectorSubsystemImpl; } }
        public IPumpSubsystem PumpSubsystem { get { return PumpSubsystemImpl; } }

        /// <summary>Applies the injector and detector selections to the method (the host does this once the plug-ins
        /// are set up, and again whenever the user changes a selection).</summary>
        public void ApplySelections(DeviceSelectionChangeContext context, bool updateScript)
        {
            InjectorSubsystemImpl.InjectorDevicesImpl.Apply(context, updateScript);
            foreach (Detector detector in DataAcquisitionImpl.DetectorsImpl) detector.Apply(updateScript);
        }
    }

    public partial class DataAcquisition : IDataAcquisition
    {
        private readonly ChromatographySystem m_System;

        public DataAcquisition(ChromatographySystem system)
        {
            m_System = system;
            ChannelsImpl = new AuxiliaryChannelCollection();
            DetectorsImpl = new DetectorCollection(system);
        }

        public AuxiliaryChannelCollection ChannelsImpl { get; private set; }
        public DetectorCollection DetectorsImpl { get; private set; }
        public IAuxiliaryChannelCollection Channels { get { return ChannelsImpl; } }
        public IDetectorCollection Detectors { get { return DetectorsImpl; } }

        public IChannelDescription CreateChannelDescription(ISymbol channel)
        {
            return new ChannelDescription(m_System, channel, null, null, null);
        }

        public IChannelDescription CreateChannelDescription(ISymbol channel, ICommand acquisitionOn, ICommand acquisitionOff, MethodTimeRange range)
        {
            return new ChannelDescription(m_System, channel, acquisitionOn, acquisitionOff, range);
        }
    }

    public partial class AuxiliaryChannel : IAuxiliaryChannel
    {
        public AuxiliaryChannel(ISymbol symbol, IEditorComponent component) { Symbol = symbol; Component = component; }
        public ISymbol Symbol { get; private set; }
        public IEditorComponent Component { get; private set; }
        public string Name { get { return Symbol.Name; } }
    }

    public partial class AuxiliaryChannelCollection : IAuxiliaryChannelCollection
    {
        private readonly List<AuxiliaryChannel> m_Channels = new List<AuxiliaryChannel>();

        public int Count { get { return m_Channels.Count; } }
        public IAuxiliaryChannel Add(ISymbol channel) { return Add(channel, null); }

        public IAuxiliaryChannel Add(ISymbol channel, IEditorComponent component)
        {
            if (channel == null) throw new ArgumentNullException("channel");
            var existing = m_Channels.FirstOrDefault(c => c.Symbol == channel);
            if (existing != null) return existing;
            var created = new AuxiliaryChannel(channel, component);
            m_Channels.Add(created);
            return created;
        }

        public void AddChannelsOfDevice(ISymbol device, AuditLevel minimumAuditLevel) { AddChannelsOfDevice(device, null, minimumAuditLevel); }

        public void AddChannelsOfDevice(ISymbol device, IEditorComponent component, AuditLevel minimumAuditLevel)
        {
            if (device == null) throw new ArgumentNullException("device");
            foreach (var channel in device.Children.Where(c => (c.Type == SymbolType.Channel || c.Type == SymbolType.NumericChannel) && c.AuditLevel >= minimumAuditLevel))
                Add(channel, component);
        }

        public IEnumerator<IAuxiliaryChannel> GetEnumerator() { return m_Channels.Cast<IAuxiliaryChannel>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class Detector : IDetector
    {
        private bool m_Selected = true;

        public Detector(ChromatographySystem system, ISymbol symbol)
        {
            Symbol = symbol;
            ChannelsImpl = new ChannelDescriptionCollection(system);
            if (symbol.Type == SymbolType.Channel || symbol.Type == SymbolType.NumericChannel) ChannelsImpl.Add(symbol);
        }

        public ISymbol Symbol { get; private set; }
        public ChannelDescriptionCollection ChannelsImpl { get; private set; }
        public IChannelDescriptionCollection Channels { get { return ChannelsImpl; } }
        public event EventHandler<EventArgs> SelectedChanged;
        public event EventHandler<DetectorSelectionChangedArgs> OnApplyDetectorSelection;

        public bool Selected
        {
            get { return m_Selected; }
            set
            {
                if (m_Selected == value) return;
                m_Selected = value;
                var handler = SelectedChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        internal void Apply(bool updateScript)
        {
            var handler = OnApplyDetectorSelection;
            if (handler != null) handler(this, new DetectorSelectionChangedArgs(updateScript));
        }
    }

    public partial class DetectorCollection : IDetectorCollection
    {
        private readonly List<Detector> m_Detectors = new List<Detector>();
        private readonly ChromatographySystem m_System;

        public DetectorCollection(ChromatographySystem system) { m_System = system; }

        public int Count { get { return m_Detectors.Count; } }
        public IDetector Add(ISymbol symbol) { return Add(symbol, false); }

        /// <summary>With addInWizardModeOnly, the detector joins the collection only when the method is edited by the wizard.</summary>
        public IDetector Add(ISymbol symbol, bool addInWizardModeOnly)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            var detector = new Detector(m_System, symbol);
            if (!addInWizardModeOnly || m_System.Method.Mode == EditMode.Wizard) m_Detectors.Add(detector);
            return detector;
        }

        public IEnumerator<IDetector> GetEnumerator() { return m_Detectors.Cast<IDetector>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class ChannelDescriptionCollection : IChannelDescriptionCollection
    {
        private readonly List<IChannelDescription> m_Channels = new List<IChannelDescription>();
        private readonly ChromatographySystem m_System;

        public ChannelDescriptionCollection(ChromatographySystem system) { m_System = system; }

        public int Count { get { return m_Channels.Count; } }
        public IChannelDescription this[int index] { get { return m_Channels[index]; } }

        public IChannelDescription Add(ISymbol channel)
        {
            if (channel == null) throw new ArgumentNullException("channel");
            var description = new ChannelDescription(m_System, channel, null, null, null);
            m_Channels.Add(description);
            return description;
        }

        public IEnumerator<IChannelDescription> GetEnumerator() { return m_Channels.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>A channel whose acquisition the method switches on and off (AcqOn/AcqOff commands of the channel, or
    /// the instrument's AcqOn/AcqOff with the channel as parameter).</summary>
    public partial class ChannelDescription : IChannelDescription
    {
        private readonly ChromatographySystem m_System;

        public ChannelDescription(ChromatographySystem system, ISymbol channel, ICommand acquisitionOn, ICommand acquisitionOff, MethodTimeRange range)
        {
            m_System = system;
            Symbol = channel;
            AcquisitionOnCommand = acquisitionOn ?? (channel.Child("AcqOn") as ICommand) ?? (system.Method.SymbolTable.Child("AcqOn") as ICommand);
            AcquisitionOffCommand = acquisitionOff ?? (channel.Child("AcqOff") as ICommand) ?? (system.Method.SymbolTable.Child("AcqOff") as ICommand);
            // Without a range of its own, a channel's acquisition times lie within 0 to 999.99 min.
            Range = range ?? new MethodTimeRange(MethodTime.Zero, MethodTime.FromMinutes(999.99));
            InitiallyActivated = true;
        }

        public string Name { get { return Symbol.Name; } }
        public ISymbol Symbol { get; private set; }
        public IEditorComponent Component { get; private set; }
        public bool InitiallyActivated { get; set; }
        public ICommand AcquisitionOnCommand { get; private set; }
        public ICommand AcquisitionOffCommand { get; private set; }
        public MethodTimeRange Range { get; private set; }

        public IChannelEditor CreateChannelEditor(IEditorComponent parentComponent)
        {
            if (parentComponent == null) throw new ArgumentNullException("parentComponent");
            Component = parentComponent;
            return new ChannelEditor(this, m_System.Method, parentComponent);
        }
    }

    /// <summary>The acquisition time of a channel, as a number of minutes within the channel's range.</summary>
    public partial class AcquisitionStepEditor : IAcquisitionStepEditor
    {
        private readonly double m_Default;
        private readonly NumericSymbolValue m_Value;

        public AcquisitionStepEditor(ISymbol command, MethodTimeRange range, double defaultMinutes)
        {
            m_Default = defaultMinutes;
            var type = new NumericType(new RangeValue(range.Start.Minutes, range.End.Minutes), "min", 3, null);
            var expression = new ValueExpression(null, new NumericParameter(command == null ? "Time" : command.Name, type, true));
            m_Value = new NumericSymbolValue(expression.Target, expression);
            SetDefault();
        }

        public INumericSymbolValue AcquisitionTimeValue { get { return m_Value; } }
        public event EventHandler Changed { add { m_Value.Expression.Changed += value; } remove { m_Value.Expression.Changed -= value; } }
        public void SetDefault() { m_Value.Value = m_Default; }
    }

    /// <summary>Writes the AcqOn and AcqOff steps of a channel into the time table while the channel is activated.</summary>
    public partial class ChannelEditor : IChannelEditor
    {
        private readonly ChannelDescription m_Description;
        private readonly EditMethod m_Method;
        private readonly AcquisitionStepEditor m_On;
        private readonly AcquisitionStepEditor m_Off;
        private ICommandStep m_OnStep;
        private ICommandStep m_OffStep;
        private bool m_Activated;

        public ChannelEditor(ChannelDescription description, EditMethod method, IEditorComponent component)
        {
            m_Description = description;
            m_Method = method;
            Component = component;
            m_On = new AcquisitionStepEditor(description.AcquisitionOnCommand, description.Range, Math.Max(0, description.Range.Start.Minutes));
            m_Off = new AcquisitionStepEditor(description.AcquisitionOffCommand, description.Range, Math.Min(10, description.Range.End.Minutes));
            m_On.Changed += (s, e) => WriteSteps();
            m_Off.Changed += (s, e) => WriteSteps();
            Activated = description.InitiallyActivated;
        }

        public IChannelDescription ChannelDescription { get { return m_Description; } }
        public IEditorComponent Component { get; private set; }
        public IAcquisitionStepEditor AcquisitionOnEditor { get { return m_On; } }
        public IAcquisitionStepEditor AcquisitionOffEditor { get { return m_Off; } }
        public event EventHandler ActivatedChanged;

        public bool Activated
        {
            get { return m_Activated; }
            set
            {
                if (m_Activated == value && (m_OnStep != null) == value) return;
                m_Activated = value;
                WriteSteps();
                var handler = ActivatedChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        private void WriteSteps()
        {
            if (m_OnStep != null) m_OnStep.Remove();
            if (m_OffStep != null) m_OffStep.Remove();
            m_OnStep = m_OffStep = null;
            if (!m_Activated) return;
            m_OnStep = Write(m_Description.AcquisitionOnCommand, m_On.AcquisitionTimeValue.Value);
            m_OffStep = Write(m_Description.AcquisitionOffCommand, m_Off.AcquisitionTimeValue.Value);
        }

        private ICommandStep Write(ICommand command, double? minutes)
        {
            if (command == null || !minutes.HasValue) return null;
            var step = (ICommandStep)m_Method.CreateStep(command, Component);
            if (command.Parent != m_Description.Symbol && step.Parameters.Count > 0)
                step.Parameters[0].ValueExpression.Parse(m_Description.Symbol.Path);
            m_Method.Stages.GetStage(SeparationMethodStage.TimeTable, true).TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(minutes.Value)).SymbolSteps.Add(step);
            return step;
        }
    }

    public partial class InjectorDevice : IInjectorDevice
    {
        private readonly InjectorDeviceCollection m_Collection;

        public InjectorDevice(InjectorDeviceCollection collection, ISymbol symbol) { m_Collection = collection; Symbol = symbol; }

        public ISymbol Symbol { get; private set; }
        public bool Selected { get { return m_Collection.SelectedInjector == this; } }
        public event EventHandler<DeviceSelectionChangeArgs> OnApplyDeviceSelection;

        internal void Apply(DeviceSelectionChangeContext context, bool updateScript)
        {
            var handler = OnApplyDeviceSelection;
            if (handler != null) handler(this, new DeviceSelectionChangeArgs(updateScript, context));
        }
    }

    /// <summary>The injectors of the instrument; one of them (the first added, until the user picks another) injects.</summary>
    public partial class InjectorDeviceCollection : IInjectorDeviceCollection, IInjectorDeviceCollectionExtensions
    {
        private readonly List<InjectorDevice> m_Devices = new List<InjectorDevice>();
        private int m_SelectedIndex = -1;

        public int Count { get { return m_Devices.Count; } }
        public IInjectorDevice SelectedInjector { get { return m_SelectedIndex >= 0 ? m_Devices[m_SelectedIndex] : null; } }
        public event EventHandler InjectorSelectionChanged;
        public event EventHandler<InjectorSelectionChangeArgs> OnApplyInjectorSelection;

        public IInjectorDevice Add(ISymbol symbol)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            var device = new InjectorDevice(this, symbol);
            m_Devices.Add(device);
            if (m_SelectedIndex < 0) m_SelectedIndex = 0;
            return device;
        }

        public int SelectedInjectorIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                if (value < -1 || value >= m_Devices.Count) throw new ArgumentOutOfRangeException("value");
                if (value == m_SelectedIndex) return;
                m_SelectedIndex = value;
                var handler = InjectorSelectionChanged;
                if (handler != null) handler(this, EventArgs.Empty);
                Apply(DeviceSelectionChangeContext.ApplySelectionManually, true);
            }
        }

        public void SetSelectedInjector(IInjectorDevice injector)
        {
            int index = m_Devices.IndexOf(injector as InjectorDevice);
            if (index < 0) throw new ArgumentException("The injector is not in the collection.", "injector");
            SelectedInjectorIndex = index;
        }

        internal void Apply(DeviceSelectionChangeContext context, bool updateScript)
        {
            var handler = OnApplyInjectorSelection;
            if (handler != null) handler(this, new InjectorSelectionChangeArgs(SelectedInjector, updateScript, context));
            foreach (var device in m_Devices.ToList()) device.Apply(context, updateScript);
        }

        public IEnumerator<IInjectorDevice> GetEnumerator() { return m_Devices.Cast<IInjectorDevice>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class ReadyForInjectDevice : IReadyForInjectDevice
    {
        public ReadyForInjectDevice(ISymbol symbol, IEditorComponent component) { Symbol = symbol; Component = component; }
        public ISymbol Symbol { get; private set; }
        public IEditorComponent Component { get; private set; }
    }

    public partial class ReadyForInjectDeviceCollection : IReadyForInjectDeviceCollection
    {
        private readonly List<ReadyForInjectDevice> m_Devices = new List<ReadyForInjectDevice>();
        public int Count { get { return m_Devices.Count; } }
        public IReadyForInjectDevice Add(ISymbol symbol) { return Add(symbol, null); }

        public IReadyForInjectDevice Add(ISymbol symbol, IEditorComponent component)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            var device = new ReadyForInjectDevice(symbol, component);
            m_Devices.Add(device);
            return device;
        }

        /// <summary>The devices the injection waits for now: those without a component or with an enabled one.</summary>
        public IEnumerable<IReadyForInjectDevice> Active { get { return m_Devices.Where(d => d.Component == null || d.Component.Enabled); } }

        public IEnumerator<IReadyForInjectDevice> GetEnumerator() { return m_Devices.Cast<IReadyForInjectDevice>().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class InjectorSubsystem : IInjectorSubsystem
    {
        public InjectorSubsystem()
        {
            InjectorDevicesImpl = new InjectorDeviceCollection();
            ReadyForInjectDevicesImpl = new ReadyForInjectDeviceCollection();
        }

        public InjectorDeviceCollection InjectorDevicesImpl { get; private set; }
        public ReadyForInjectDeviceCollection ReadyForInjectDevicesImpl { get; private set; }
        public IInjectorDeviceCollection InjectorDevices { get { return InjectorDevicesImpl; } }
        public IReadyForInjectDeviceCollection ReadyForInjectDevices { get { return ReadyForInjectDevicesImpl; } }
    }

    public partial class SolventProperty : ISolventProperty
    {
        public SolventProperty(INumericProperty symbol) { Symbol = symbol; PumpHeadId = -1; }
        public INumericProperty Symbol { get; private set; }
        public string DisplayName { get { return Symbol.Name; } }
        public int PumpHeadId { get; set; }
    }

    /// <summary>A pump: its flow and composition properties (%A..%D), and the gradient they make in the method.</summary>
    public partial class PumpDescription : IPumpDescription
    {
        private static readonly string[] s_Solvents = { "%A", "%B", "%C", "%D" };

        public PumpDescription(EditMethod method, ISymbol device)
        {
            EditMethod = method;
            DeviceSymbol = device;
            SolventProperties = s_Solvents.Select(n => device.Child(n) as INumericProperty).Where(p => p != null)
                .Select(p => (ISolventProperty)new SolventProperty(p)).ToList();
            var gradient = new List<INumericProperty>();
            var flow = device.Child("Flow") as INumericProperty;
            if (flow != null) gradient.Add(flow);
            gradient.AddRange(SolventProperties.Select(s => s.Symbol).Where(p => p.Name != "%A"));
            GradientProperties = gradient;
        }

        public ISymbol DeviceSymbol { get; private set; }
        public IEditMethod EditMethod { get; private set; }
        public IList<INumericProperty> GradientProperties { get; private set; }
        public bool IsSynchronizable { get; set; }
        public IList<ISolventProperty> SolventProperties { get; private set; }
        public IGradientPlot CreateGradientPlot() { return new GradientPlot(this); }
    }

    /// <summary>The gradient as curves: for each gradient property, its value at each time of the time table.</summary>
    public partial class GradientPlot : IGradientPlot
    {
        private readonly PumpDescription m_Pump;
        public GradientPlot(PumpDescription pump) { m_Pump = pump; }

        public IDictionary<string, IList<PointF>> GetCurves()
        {
            var curves = new Dictionary<string, IList<PointF>>();
            var stage = m_Pump.EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, false);
            foreach (var property in m_Pump.GradientProperties)
            {
                var points = new List<PointF>();
                if (stage != null)
                {
                    foreach (var timeStep in stage.TimeSteps)
                    {
                        var step = timeStep.SymbolSteps.OfType<IPropertyStep>().FirstOrDefault(s => s.Symbol == property);
                        if (step != null && step.ValueExpression.ValueAsConstantDouble.HasValue)
                            points.Add(new PointF((float)timeStep.Time.Minutes, (float)step.ValueExpression.ValueAsConstantDouble.Value));
                    }
                }
                curves[property.Name] = points;
            }
            return curves;
        }
    }

    public partial class PumpDescriptionCollection : IPumpDescriptionCollection
    {
        private readonly List<IPumpDescription> m_Pumps = new List<IPumpDescription>();
        public int Count { get { return m_Pumps.Count; } }
        public void Add(IPumpDescription pump) { if (pump == null) throw new ArgumentNullException("pump"); m_Pumps.Add(pump); }
        public IEnumerator<IPumpDescription> GetEnumerator() { return m_Pumps.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class PumpSubsystem : IPumpSubsystem
    {
        private readonly ChromatographySystem m_System;
        public PumpSubsystem(ChromatographySystem system) { m_System = system; Pumps = new PumpDescriptionCollection(); }
        public IPumpDescriptionCollection Pumps { get; private set; }

        public IPumpDescription CreatePumpDescription(ISymbol pumpDevice)
        {
            if (pumpDevice == null) throw new ArgumentNullException("pumpDevice");
            return new PumpDescription(m_System.Method, pumpDevice);
        }
    }
}
