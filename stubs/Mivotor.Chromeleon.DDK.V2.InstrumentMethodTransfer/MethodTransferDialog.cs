// Stand-in for the host system's method transfer dialog: it gives the target device's editor plug-in the transfer
// events, asks whether it can translate methods of the source driver, maps the source devices onto target devices,
// creates and initializes the plug-in's transfer page, copies the source method's steps to the translated symbols
// (a number converted into the target's unit; a service level target symbol, which a user method does not hold,
// drops its steps) and carries out the actions that the page stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Common;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer
{
    public partial class TransferMessage
    {
        public TransferMessage(AuditLevel level, string text) { Level = level; Text = text; }
        public AuditLevel Level { get; private set; }
        public string Text { get; private set; }
        public override string ToString() { return Level + ": " + Text; }
    }

    public partial class MethodTransferMessages : IMethodTransferMessages
    {
        private readonly List<TransferMessage> m_Items = new List<TransferMessage>();
        public IList<TransferMessage> Items { get { return m_Items; } }
        public void AddMessage(AuditLevel level, string text) { m_Items.Add(new TransferMessage(level, text)); }
    }

    /// <summary>A stored action: the plug-in's own (Action), or a property step the host sets itself.</summary>
    public partial class StoredAction
    {
        private readonly string m_Description;

        public StoredAction(IMethodTransferAction action) { Action = action; }

        public StoredAction(string stageName, MethodTime time, INumericProperty symbol, double value, string description)
        {
            StageName = stageName;
            Time = time;
            Symbol = symbol;
            Value = value;
            m_Description = description;
        }

        public IMethodTransferAction Action { get; private set; }
        public string StageName { get; private set; }
        public MethodTime Time { get; private set; }
        public INumericProperty Symbol { get; private set; }
        public double Value { get; private set; }

        public string Description
        {
            get
            {
                if (Action != null) return Action.Description;
                return m_Description ?? string.Format(CultureInfo.InvariantCulture, "Set {0} = {1} in stage {2} at {3} min", Symbol.Path, Value, StageName, Time);
            }
        }

        public override string ToString()
        {
            return Action != null ? Action.GetType().Name + ": " + Description
                : string.Format(CultureInfo.InvariantCulture, "PropertyStep {0} {1} {2} = {3}", StageName, Time, Symbol.Path, Value);
        }
    }

    public partial class MethodTransferActions : IMethodTransferActions
    {
        private readonly List<StoredAction> m_Items = new List<StoredAction>();
        public IList<StoredAction> Items { get { return m_Items; } }

        public void AddAction(IMethodTransferAction action)
        {
            if (action == null) throw new ArgumentNullException("action");
            m_Items.Add(new StoredAction(action));
        }

        public void AddPropertyStepAction(string stageName, MethodTime time, INumericProperty symbol, double value, string description)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            m_Items.Add(new StoredAction(stageName, time, symbol, value, description));
        }
    }

    /// <summary>The page of one target device: the device mapping, the messages and the stored actions.</summary>
    public partial class MethodTransferPage : IMethodTransferPage
    {
        private readonly ISymbolTable m_Target;
        private readonly IDictionary<string, string> m_Mapping;

        public MethodTransferPage(ISymbolTable target, IDictionary<string, string> mapping)
        {
            m_Target = target;
            m_Mapping = mapping;
            Messages = new MethodTransferMessages();
            StoredActions = new MethodTransferActions();
        }

        public MethodTransferMessages Messages { get; private set; }
        public MethodTransferActions StoredActions { get; private set; }
        IMethodTransferMessages IMethodTransferPage.Messages { get { return Messages; } }
        IMethodTransferActions IMethodTransferPage.StoredActions { get { return StoredActions; } }

        public string DefaultTargetDevicePath(string sourceDevicePath)
        {
            string path;
            return sourceDevicePath != null && m_Mapping.TryGetValue(sourceDevicePath, out path) ? path : string.Empty;
        }

        public IDevice DefaultTargetDevice(string sourceDevicePath)
        {
            var path = DefaultTargetDevicePath(sourceDevicePath);
            return path.Length == 0 ? null : m_Target.SelectSingleSymbol(path) as IDevice;
        }
    }

    public partial class MethodTransferInfo : IMethodTransferInfo
    {
        public event EventHandler<QueryTranslationCapabilitiesEventArgs> OnQueryTranslationCapabilities;
        public event EventHandler<QueryTargetDeviceEventArgs> OnQueryTargetDevice;
        public event EventHandler<TranslateSymbolEventArgs> OnTranslateSymbol;
        public event EventHandler<CreateDevicePageEventArgs> OnCreateDevicePage;
        public event EventHandler<ExecuteActionEventArgs> OnExecuteTransferAction;

        public void Raise(QueryTranslationCapabilitiesEventArgs args) { OnQueryTranslationCapabilities?.Invoke(this, args); }
        public void Raise(QueryTargetDeviceEventArgs args) { OnQueryTargetDevice?.Invoke(this, args); }
        public void Raise(TranslateSymbolEventArgs args) { OnTranslateSymbol?.Invoke(this, args); }
        public void Raise(CreateDevicePageEventArgs args) { OnCreateDevicePage?.Invoke(this, args); }
        public void Raise(ExecuteActionEventArgs args) { OnExecuteTransferAction?.Invoke(this, args); }
    }

    public partial class TransferPlugInInfo : ITransferPlugInInfo
    {
        public TransferPlugInInfo(ISymbol symbol, string driverId)
        {
            Symbol = symbol;
            DriverID = driverId;
            Info = new MethodTransferInfo();
        }

        public ISymbol Symbol { get; private set; }
        public string DriverID { get; private set; }
        public MethodTransferInfo Info { get; private set; }
        public IMethodTransferInfo MethodTransferInfo { get { return Info; } }
    }

    /// <summary>What became of one step of the source method.</summary>
    public partial class TranslatedStep
    {
        public TranslatedStep(ISymbolStep source, string targetPath, ISymbolStep target, string reason)
        {
            Source = source;
            TargetPath = targetPath;
            Target = target;
            Reason = reason;
        }

        public ISymbolStep Source { get; private set; }
        public string TargetPath { get; private set; }
        /// <summary>The step in the target method; null when dropped.</summary>
        public ISymbolStep Target { get; private set; }
        public string Reason { get; private set; }

        public override string ToString()
        {
            return Target != null ? Source.Symbol.Path + " -> " + TargetPath : Source.Symbol.Path + " dropped (" + Reason + ")";
        }
    }

    /// <summary>The transfer of a source method onto the device of one target editor plug-in, step by step as the dialog does it.</summary>
    public partial class TransferDialog
    {
        private readonly Dictionary<string, string> m_Mapping = new Dictionary<string, string>();

        /// <summary>Gives the plug-in the transfer events (ISupportPlugInInfo.InitializePlugInInfo).</summary>
        public TransferDialog(ISupportPlugInInfo plugIn, ISymbol targetPlugInSymbol, string targetDriverId)
        {
            if (plugIn == null) throw new ArgumentNullException("plugIn");
            PlugInInfo = new TransferPlugInInfo(targetPlugInSymbol, targetDriverId);
            plugIn.InitializePlugInInfo(PlugInInfo);
        }

        public TransferPlugInInfo PlugInInfo { get; private set; }
        public IList<QueryTargetDeviceEventArgs> Mappings { get; } = new List<QueryTargetDeviceEventArgs>();
        public MethodTransferPage Page { get; private set; }
        public Control PageControl { get; private set; }

        public TranslationCapability QueryCapability(string sourceDriverId)
        {
            var args = new QueryTranslationCapabilitiesEventArgs(sourceDriverId);
            PlugInInfo.Info.Raise(args);
            return args.Result;
        }

        /// <summary>Asks for the target of the source device and of each device (and channel) below it; the defaults form the mapping.</summary>
        public IList<QueryTargetDeviceEventArgs> MapDevices(IDevice sourceDevice, string sourceDriverId)
        {
            var args = new QueryTargetDeviceEventArgs(sourceDevice, sourceDriverId);
            PlugInInfo.Info.Raise(args);
            Mappings.Add(args);
            if (!string.IsNullOrEmpty(args.DefaultTargetDevicePath)) m_Mapping[sourceDevice.Path] = args.DefaultTargetDevicePath;
            foreach (var child in sourceDevice.Children.OfType<IDevice>()) MapDevices(child, sourceDriverId);
            return Mappings;
        }

        /// <summary>Lets the plug-in create its page and initializes it with the source method; null when the plug-in creates none.</summary>
        public MethodTransferPage CreatePage(string sourceDriverId, IEditMethod sourceMethod, ISymbol sourceDevice, ISymbolTable target)
        {
            var args = new CreateDevicePageEventArgs(sourceDriverId);
            PlugInInfo.Info.Raise(args);
            PageControl = args.PageControl;
            if (PageControl == null) return null;
            Page = new MethodTransferPage(target, m_Mapping);
            var init = PageControl as IInitTransferDevicePage;
            if (init != null) init.Initialize(Page, PlugInInfo.Symbol, sourceMethod, sourceDevice);
            return Page;
        }

        /// <summary>
        /// Copies each step of the source method below sourceDevice to the target method: the symbol path relative to its
        /// mapped device is put under the target device, then the plug-in may change or empty it (OnTranslateSymbol).
        /// </summary>
        public IList<TranslatedStep> TranslateSteps(string sourceDriverId, IEditMethod sourceMethod, ISymbol sourceDevice, IEditMethod targetMethod, IEditorComponent component)
        {
            var result = new List<TranslatedStep>();
            foreach (var stage in sourceMethod.Stages)
                foreach (var timeStep in stage.TimeSteps)
                    foreach (var step in timeStep.SymbolSteps)
                    {
                        if (step.Symbol == null || !step.Symbol.Path.StartsWith(sourceDevice.Path + ".", StringComparison.Ordinal)) continue;
                        result.Add(TranslateStep(sourceDriverId, step, targetMethod, component));
                    }
            return result;
        }

        private TranslatedStep TranslateStep(string sourceDriverId, ISymbolStep step, IEditMethod targetMethod, IEditorComponent component)
        {
            var device = step.Symbol.Parent;
            while (device != null && !(device is IDevice && m_Mapping.ContainsKey(device.Path))) device = device.Parent;
            if (device == null) return new TranslatedStep(step, null, null, "no target device");
            var mappedPath = m_Mapping[device.Path];
            var args = new TranslateSymbolEventArgs(step.Symbol, sourceDriverId, mappedPath, mappedPath + step.Symbol.Path.Substring(device.Path.Length));
            PlugInInfo.Info.Raise(args);
            if (string.IsNullOrEmpty(args.TargetSymbolPath)) return new TranslatedStep(step, null, null, "removed by the plug-in");
            var symbol = targetMethod.SymbolTable.SelectSingleSymbol(args.TargetSymbolPath);
            if (symbol == null) return new TranslatedStep(step, args.TargetSymbolPath, null, args.TargetSymbolPath + " not on the target");
            if (symbol.AuditLevel == AuditLevel.ServiceLevelData) return new TranslatedStep(step, args.TargetSymbolPath, null, "service level on the target");
            var target = targetMethod.CreateStep(symbol, component);
            try
            {
                CopyValue(step, target);
            }
            catch (FormatException ex)
            {
                return new TranslatedStep(step, args.TargetSymbolPath, null, ex.Message);
            }
            TimeStepOf(targetMethod, step.TimeStep.Stage.Name.ToString(), step.TimeStep.Time).SymbolSteps.Add(target);
            return new TranslatedStep(step, args.TargetSymbolPath, target, null);
        }

        private static void CopyValue(ISymbolStep source, ISymbolStep target)
        {
            var sourceProperty = source as IPropertyStep;
            var targetProperty = target as IPropertyStep;
            if (sourceProperty != null && targetProperty != null)
            {
                // A number goes over in the target's unit.
                double converted = 0;
                double? number = sourceProperty.ValueExpression.ValueAsConstantDouble;
                if (number.HasValue && PhysicalUnits.TryConvert(UnitOf(source.Symbol), UnitOf(target.Symbol), number.Value, ref converted))
                    targetProperty.ValueExpression.Parse(converted.ToString("R", CultureInfo.InvariantCulture), ExpressionParseOptions.ParseAsNumber);
                else
                    targetProperty.ValueExpression.Parse(sourceProperty.ValueExpression.Text);
                return;
            }
            var sourceCommand = source as ICommandStep;
            var targetCommand = target as ICommandStep;
            if (sourceCommand != null && targetCommand != null && sourceCommand.Parameters.Count > 0)
                targetCommand.ParameterListExpression.Parse(sourceCommand.ParameterListExpression.Format(false), false);
        }

        private static PhysicalUnits.Unit UnitOf(ISymbol symbol)
        {
            var property = symbol as INumericProperty;
            return PhysicalUnits.FindForNonLocalizedName(property == null ? null : property.DataType.DefaultUnit);
        }

        /// <summary>Carries out the stored actions in order: property steps itself, the plug-in's own through OnExecuteTransferAction.</summary>
        public void ExecuteActions(IEditMethod targetMethod, IEditorComponent component)
        {
            if (Page == null) return;
            foreach (var action in Page.StoredActions.Items)
            {
                if (action.Action != null)
                {
                    PlugInInfo.Info.Raise(new ExecuteActionEventArgs(action.Action, component));
                    continue;
                }
                var step = (IPropertyStep)targetMethod.CreateStep(action.Symbol, component);
                step.ValueExpression.Parse(action.Value.ToString(CultureInfo.InvariantCulture), ExpressionParseOptions.ParseAsNumber);
                TimeStepOf(targetMethod, action.StageName, action.Time).SymbolSteps.Add(step);
            }
        }

        private static ITimeStep TimeStepOf(IEditMethod method, string stageName, MethodTime time)
        {
            var stage = (SeparationMethodStage)Enum.Parse(typeof(SeparationMethodStage), stageName);
            return method.Stages.GetStage(stage, true).TimeSteps.GetOrCreateTimeStep(time);
        }
    }
}
