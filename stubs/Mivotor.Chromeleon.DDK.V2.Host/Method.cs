// Stand-in for the host system's instrument method being edited: stages in run order, time steps, property and
// command steps owned by editor components, step links, if blocks, and value expressions with their symbol values.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    public partial class EditMethod : IEditMethod
    {
        public EditMethod(SymbolTable symbolTable, EditMode mode)
        {
            if (symbolTable == null) throw new ArgumentNullException("symbolTable");
            SymbolTableRoot = symbolTable;
            Mode = mode;
            Stages = new StageCollection(this);
            Queries = new MethodQueries(this);
            // A method has its end conditions from the start: the command lists' stage, whose first
            // time step pages take without creating it.
            Stages.GetStage(SeparationMethodStage.EndConditions, true);
            Modified = false;
        }

        public SymbolTable SymbolTableRoot { get; private set; }
        public ISymbolTable SymbolTable { get { return SymbolTableRoot; } }
        public EditMode Mode { get; private set; }
        public bool Modified { get; set; }
        public IStageCollection Stages { get; private set; }
        public IMethodQueries Queries { get; private set; }
        public bool IsDeviceViewSessionOpen { get; set; }

        /// <summary>Fires after every change of the method's steps or values.</summary>
        public event EventHandler Changed;

        internal void OnChanged()
        {
            Modified = true;
            var handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            var structSymbol = symbol as IStruct;
            if (structSymbol != null && structSymbol.DefaultSetProperty != null) symbol = structSymbol.DefaultSetProperty;
            if (symbol is IProperty) return new PropertyStep(this, (IProperty)symbol, component);
            if (symbol is ICommand) return new CommandStep(this, (ICommand)symbol, component);
            throw new ArgumentException("A step needs a property or a command, not " + symbol.Type + " " + symbol.Path + ".", "symbol");
        }

        public IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage)
        {
            return CreateStepLink(symbol, component, stage, StepLinkPosition.Right, null);
        }

        /// <summary>Creates the step and puts it into the method once it holds a value (a command without parameters at
        /// once): a host writes no empty step.</summary>
        public IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage, StepLinkPosition position, string anchorSymbolName)
        {
            var step = CreateStep(symbol, component);
            var expressions = step is ICommandStep ? ((ICommandStep)step).Parameters.Select(p => (ValueExpression)p.ValueExpression).ToList()
                : new List<ValueExpression> { (ValueExpression)((IPropertyStep)step).ValueExpression };
            EventHandler onValue = null;
            onValue = (s, e) =>
            {
                foreach (var expression in expressions) expression.Changed -= onValue;
                PlaceLinkedStep(step, stage, position, anchorSymbolName);
            };
            foreach (var expression in expressions) expression.Changed += onValue;
            if (expressions.Count == 0) PlaceLinkedStep(step, stage, position, anchorSymbolName);
            return new StepLink(step);
        }

        /// <summary>Puts the step in the first time step of the stage: left or right of the step of the anchor symbol
        /// (a name or path) when there is one, else at the end.</summary>
        private void PlaceLinkedStep(ISymbolStep step, SeparationMethodStage stage, StepLinkPosition position, string anchorSymbolName)
        {
            var timeStep = Stages.GetFirstTimeStepOfStage(stage, true);
            int index = timeStep.SymbolSteps.Count;
            if (!string.IsNullOrEmpty(anchorSymbolName))
            {
                for (int i = 0; i < timeStep.SymbolSteps.Count; i++)
                {
                    var anchor = timeStep.SymbolSteps[i].Symbol;
                    if (anchor != null && (string.Equals(anchor.Name, anchorSymbolName, StringComparison.OrdinalIgnoreCase) || string.Equals(anchor.Path, anchorSymbolName, StringComparison.OrdinalIgnoreCase)))
                    {
                        index = position == StepLinkPosition.Right ? i + 1 : i;
                        break;
                    }
                }
            }
            timeStep.SymbolSteps.Insert(index, step);
        }

        /// <summary>Every step of the method in run order.</summary>
        public IEnumerable<ISymbolStep> AllSteps()
        {
            return Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps);
        }

        /// <summary>The method as text: one line per step, "Stage  time  step".</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            foreach (var stage in Stages)
            {
                foreach (var timeStep in stage.TimeSteps)
                {
                    foreach (var step in timeStep.SymbolSteps)
                    {
                        text.AppendFormat(CultureInfo.InvariantCulture, "{0,-18} {1,8}  {2}", stage.Name, timeStep.Time, step).AppendLine();
                    }
                }
            }
            return text.ToString();
        }
    }

    public partial class MethodQueries : IMethodQueries
    {
        private readonly EditMethod m_Method;
        public MethodQueries(EditMethod method) { m_Method = method; }

        /// <summary>True when the method switches acquisition on for the channel.</summary>
        public bool IsChannelActivated(ISymbol channel)
        {
            return m_Method.AllSteps().OfType<ICommandStep>().Any(s => s.Symbol != null && s.Symbol.Name == "AcqOn"
                && (s.Symbol.Parent == channel || s.Parameters.Any(p => string.Equals(p.ValueExpression.Text, channel.Path, StringComparison.OrdinalIgnoreCase))));
        }
    }

    public partial class StageCollection : IStageCollection
    {
        private readonly SortedDictionary<int, Stage> m_Stages = new SortedDictionary<int, Stage>();
        private readonly EditMethod m_Method;

        public StageCollection(EditMethod method) { m_Method = method; }

        public int Count { get { return m_Stages.Count; } }

        public IStage GetStage(SeparationMethodStage stage) { return GetStage(stage, true); }

        public IStage GetStage(SeparationMethodStage stage, bool create)
        {
            Stage result;
            if (!m_Stages.TryGetValue((int)stage, out result) && create)
            {
                result = new Stage(m_Method, stage);
                m_Stages.Add((int)stage, result);
                m_Method.OnChanged();
            }
            return result;
        }

        public ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage) { return GetFirstTimeStepOfStage(stage, true); }

        public ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage, bool create)
        {
            var result = GetStage(stage, create);
            if (result == null) return null;
            if (result.TimeSteps.Count > 0) return result.TimeSteps[0];
            return create ? result.TimeSteps.GetOrCreateTimeStep(MethodTime.Zero) : null;
        }

        public IEnumerable<ITimeStep> GetAllTimeSteps() { return m_Stages.Values.SelectMany(s => s.TimeSteps).ToList(); }

        public void RemoveStage(SeparationMethodStage stage)
        {
            Stage removed;
            if (m_Stages.TryGetValue((int)stage, out removed))
            {
                foreach (var step in removed.TimeSteps.SelectMany(t => t.SymbolSteps).ToList()) step.Remove();
                m_Stages.Remove((int)stage);
                m_Method.OnChanged();
            }
        }

        public IEnumerator<IStage> GetEnumerator() { return m_Stages.Values.Cast<IStage>().ToList().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class Stage : IStage
    {
        public Stage(EditMethod method, SeparationMethodStage stage)
        {
            Method = method;
            SeparationStage = stage;
            TimeSteps = new TimeStepCollection(this);
            // Every stage starts with one (empty) time step at 0 min.
            TimeSteps.GetOrCreateTimeStep(MethodTime.Zero);
        }

        public EditMethod Method { get; private set; }
        public SeparationMethodStage SeparationStage { get; private set; }
        public string Name { get { return SeparationStage.ToString(); } }
        public ITimeStepCollection TimeSteps { get; private set; }
    }

    public partial class TimeStepCollection : ITimeStepCollection
    {
        private readonly List<TimeStep> m_TimeSteps = new List<TimeStep>();
        private readonly Stage m_Stage;

        public TimeStepCollection(Stage stage) { m_Stage = stage; }

        public int Count { get { return m_TimeSteps.Count; } }
        public ITimeStep this[int index] { get { return m_TimeSteps[index]; } }

        public ITimeStep Find(MethodTime time) { return m_TimeSteps.FirstOrDefault(t => t.Time == time); }

        public ITimeStep GetOrCreateTimeStep(MethodTime time)
        {
            var found = Find(time);
            if (found != null) return found;
            var created = new TimeStep(m_Stage, time);
            int index = m_TimeSteps.FindIndex(t => t.Time > time);
            m_TimeSteps.Insert(index < 0 ? m_TimeSteps.Count : index, created);
            m_Stage.Method.OnChanged();
            return created;
        }

        internal void Remove(TimeStep timeStep)
        {
            if (m_TimeSteps.Remove(timeStep)) m_Stage.Method.OnChanged();
        }

        public IEnumerator<ITimeStep> GetEnumerator() { return m_TimeSteps.Cast<ITimeStep>().ToList().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class TimeStep : ITimeStep, ITimeStepExtensions
    {
        private readonly Stage m_Stage;

        public TimeStep(Stage stage, MethodTime time)
        {
            m_Stage = stage;
            Time = time;
            SymbolSteps = new SymbolStepCollection(this);
        }

        public MethodTime Time { get; private set; }
        public IStage Stage { get { return m_Stage; } }
        public EditMethod Method { get { return m_Stage.Method; } }
        public ISymbolStepCollection SymbolSteps { get; private set; }

        /// <summary>Removes the time step and its steps from the stage.</summary>
        public void Remove()
        {
            foreach (var step in SymbolSteps.ToList()) step.Remove();
            ((TimeStepCollection)m_Stage.TimeSteps).Remove(this);
        }

        public void AddIfBlock(string conditionExpression, IEnumerable<ISymbolStep> ifSteps, IEnumerable<ISymbolStep> elseSteps)
        {
            InsertIfBlock(SymbolSteps.Count, conditionExpression, ifSteps, elseSteps);
        }

        public void InsertIfBlock(int index, string conditionExpression, IEnumerable<ISymbolStep> ifSteps, IEnumerable<ISymbolStep> elseSteps)
        {
            if (string.IsNullOrWhiteSpace(conditionExpression)) throw new ArgumentException("An if block needs a condition.", "conditionExpression");
            SymbolSteps.Insert(index, new IfBlockStep(conditionExpression, ifSteps, elseSteps));
        }
    }

    public partial class SymbolStepCollection : Collection<ISymbolStep>, ISymbolStepCollection
    {
        private readonly TimeStep m_TimeStep;

        public SymbolStepCollection(TimeStep timeStep) { m_TimeStep = timeStep; }

        protected override void InsertItem(int index, ISymbolStep item)
        {
            var step = item as SymbolStepBase;
            if (step == null) throw new ArgumentException("Only steps that the method created can be added.", "item");
            if (step.TimeStepOwner != null)
            {
                var oldList = (SymbolStepCollection)step.TimeStepOwner.SymbolSteps;
                int oldIndex = oldList.IndexOf(step);
                if (oldList == this && oldIndex < index) index--;
                oldList.RemoveAt(oldIndex);
            }
            var component = step.Component as EditorComponent;
            if (component != null && component.KeepOut(step, m_TimeStep, index))
            {
                step.Removed = true;
                return;
            }
            base.InsertItem(Math.Min(index, Count), item);
            step.TimeStepOwner = m_TimeStep;
            step.Removed = false;
            m_TimeStep.Method.OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            var step = (SymbolStepBase)this[index];
            base.RemoveItem(index);
            step.TimeStepOwner = null;
            step.Removed = true;
            m_TimeStep.Method.OnChanged();
        }

        protected override void SetItem(int index, ISymbolStep item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }
    }

    /// <summary>Base of every step: the symbol, the owning component and the time step it stands in.</summary>
    public abstract partial class SymbolStepBase : ISymbolStep
    {
        protected SymbolStepBase(ISymbol symbol, IEditorComponent component)
        {
            Symbol = symbol;
            Component = component;
        }

        public ISymbol Symbol { get; private set; }
        public IEditorComponent Component { get; private set; }
        internal TimeStep TimeStepOwner { get; set; }
        public ITimeStep TimeStep { get { return TimeStepOwner; } }
        public bool Removed { get; internal set; }

        public void Remove()
        {
            if (TimeStepOwner != null) TimeStepOwner.SymbolSteps.Remove(this);
            Removed = true;
        }
    }

    /// <summary>"If condition ... Else ... EndIf" in a time step.</summary>
    public partial class IfBlockStep : SymbolStepBase
    {
        public IfBlockStep(string condition, IEnumerable<ISymbolStep> ifSteps, IEnumerable<ISymbolStep> elseSteps) : base(null, null)
        {
            Condition = condition;
            IfSteps = (ifSteps ?? Enumerable.Empty<ISymbolStep>()).ToList();
            ElseSteps = (elseSteps ?? Enumerable.Empty<ISymbolStep>()).ToList();
        }

        public string Condition { get; private set; }
        public IList<ISymbolStep> IfSteps { get; private set; }
        public IList<ISymbolStep> ElseSteps { get; private set; }

        public override string ToString()
        {
            var text = new StringBuilder("If " + Condition + " Then " + string.Join("; ", IfSteps.Select(s => s.ToString())));
            if (ElseSteps.Count > 0) text.Append(" Else " + string.Join("; ", ElseSteps.Select(s => s.ToString())));
            return text.Append(" EndIf").ToString();
        }
    }

    public partial class PropertyStep : SymbolStepBase, IPropertyStep
    {
        public PropertyStep(EditMethod method, IProperty property, IEditorComponent component) : base(property, component)
        {
            var expression = new ValueExpression(method, property);
            ValueExpression = expression;
            SymbolValue = SymbolValueBase.Create(property, expression);
        }

        public IValueExpression ValueExpression { get; private set; }
        public ISymbolValue SymbolValue { get; private set; }

        public override string ToString() { return Symbol.Path + " = " + ValueExpression.Format(true); }
    }

    public partial class CommandStepParameter : ICommandStepParameter
    {
        public CommandStepParameter(EditMethod method, IParameter parameter)
        {
            Symbol = parameter;
            var expression = new ValueExpression(method, parameter);
            ValueExpression = expression;
            SymbolValue = SymbolValueBase.Create(parameter, expression);
        }

        public IParameter Symbol { get; private set; }
        public IValueExpression ValueExpression { get; private set; }
        public ISymbolValue SymbolValue { get; private set; }
        public string BindingValue { get { return SymbolValue.BindingValue; } set { SymbolValue.BindingValue = value; } }
    }

    public partial class CommandStep : SymbolStepBase, ICommandStep
    {
        public CommandStep(EditMethod method, ICommand command, IEditorComponent component) : base(command, component)
        {
            Parameters = command.Parameters.Select(p => (ICommandStepParameter)new CommandStepParameter(method, p)).ToList().AsReadOnly();
            ParameterListExpression = new ParameterListExpression(this);
        }

        public IList<ICommandStepParameter> Parameters { get; private set; }
        public IParameterListExpression ParameterListExpression { get; private set; }

        public override string ToString()
        {
            var parameters = ParameterListExpression.Format(true);
            return parameters.Length == 0 ? Symbol.Path : Symbol.Path + " " + parameters;
        }
    }

    public partial class ParameterListExpression : IParameterListExpression
    {
        private readonly CommandStep m_Step;
        public ParameterListExpression(CommandStep step) { m_Step = step; }

        /// <summary>The parameters' values joined with ", " (trailing empty ones left out).</summary>
        public string Format(bool useUnits)
        {
            var parts = m_Step.Parameters.Select(p => p.ValueExpression.Format(useUnits)).ToList();
            while (parts.Count > 0 && parts[parts.Count - 1].Length == 0) parts.RemoveAt(parts.Count - 1);
            return string.Join(", ", parts);
        }

        /// <summary>Parses "a, b, c" into the parameters in order; strict demands one value per parameter.</summary>
        public void Parse(string text, bool strict)
        {
            var parts = string.IsNullOrWhiteSpace(text) ? new string[0] : text.Split(',').Select(p => p.Trim()).ToArray();
            if (parts.Length > m_Step.Parameters.Count || (strict && parts.Length != m_Step.Parameters.Count))
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "{0} takes {1} parameter(s), not {2}.", m_Step.Symbol.Name, m_Step.Parameters.Count, parts.Length));
            for (int i = 0; i < m_Step.Parameters.Count; i++)
                m_Step.Parameters[i].ValueExpression.Parse(i < parts.Length ? parts[i] : string.Empty);
        }
    }

    public partial class StepLink : IStepLink
    {
        private bool m_ApplyDefault;

        public StepLink(ISymbolStep step) { ConnectedStep = step; }

        public ISymbolStep ConnectedStep { get; private set; }

        public INumericSymbolValue PropertySymbolValue
        {
            get { var step = ConnectedStep as IPropertyStep; return step == null ? null : step.SymbolValue as INumericSymbolValue; }
        }

        /// <summary>When set, an empty property step takes the property's current value.</summary>
        public bool ApplyPropertyDefaultValueOnCreation
        {
            get { return m_ApplyDefault; }
            set
            {
                m_ApplyDefault = value;
                var property = ConnectedStep.Symbol as INumericProperty;
                var symbolValue = PropertySymbolValue;
                if (value && property != null && symbolValue != null && !symbolValue.Value.HasValue && property.Value.HasValue)
                    symbolValue.Value = property.Value;
            }
        }

        public void Remove() { ConnectedStep.Remove(); }
    }

    public enum ExpressionKind
    {
        Empty,
        Number,
        Text,
        SymbolReference,
    }

    /// <summary>The value a step gives a property or parameter: empty, a number, a text or a reference to a symbol.</summary>
    public partial class ValueExpression : IValueExpression
    {
        private readonly EditMethod m_Method;
        private readonly ISymbol m_Target;
        private double m_Number;
        private string m_Text = string.Empty;

        public ValueExpression(EditMethod method, ISymbol target)
        {
            m_Method = method;
            m_Target = target;
        }

        public ExpressionKind Kind { get; private set; }

        /// <summary>The property or parameter the expression gives a value.</summary>
        public ISymbol Target { get { return m_Target; } }

        /// <summary>The numeric type of the property or parameter, or null.</summary>
        public NumericType NumericType
        {
            get
            {
                var property = m_Target as INumericProperty;
                if (property != null) return property.DataType as NumericType;
                var parameter = m_Target as INumericParameter;
                return parameter != null ? parameter.DataType as NumericType : null;
            }
        }

        public event EventHandler Changed;

        public bool IsEmpty { get { return Kind == ExpressionKind.Empty; } }
        public bool IsConstant { get { return Kind == ExpressionKind.Number || Kind == ExpressionKind.Text; } }
        public double? ValueAsConstantDouble { get { return Kind == ExpressionKind.Number ? m_Number : (double?)null; } }
        public string ValueAsConstantString { get { return Kind == ExpressionKind.Text ? m_Text : null; } }
        public string Text { get { return Format(false); } }

        public void Parse(string text) { Parse(text, ExpressionParseOptions.None); }

        /// <summary>Empty text empties the expression. ParseAsText keeps the text as it is; ParseAsNumber demands a
        /// number (or a discrete value's name); otherwise a number, then a symbol path (unless AcceptConstant), then
        /// for a non-numeric target the text. Throws FormatException when nothing fits.</summary>
        public void Parse(string text, ExpressionParseOptions options)
        {
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) { Set(ExpressionKind.Empty, 0, string.Empty); return; }
            if ((options & ExpressionParseOptions.ParseAsText) != 0) { Set(ExpressionKind.Text, 0, Unquote(text)); return; }
            double number;
            if (TryParseNumber(text, out number)) { Set(ExpressionKind.Number, number, string.Empty); return; }
            if ((options & ExpressionParseOptions.ParseAsNumber) != 0)
                throw new FormatException("'" + text + "' is not a number" + (m_Target != null ? " for " + m_Target.Name : string.Empty) + ".");
            ISymbol referenced = (options & ExpressionParseOptions.AcceptConstant) == 0 && m_Method != null ? m_Method.SymbolTable.Child(text) : null;
            if (referenced != null)
            {
                Set(ExpressionKind.SymbolReference, 0, referenced.Path);
                return;
            }
            if (NumericType != null)
                throw new FormatException("'" + text + "' is not a valid value" + (m_Target != null ? " for " + m_Target.Name : string.Empty) + ".");
            Set(ExpressionKind.Text, 0, Unquote(text));
        }

        private bool TryParseNumber(string text, out double number)
        {
            var type = NumericType;
            if (type != null) return !type.TryParse(text, out number, null, true).Failed;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static string Unquote(string text)
        {
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        internal void SetNumber(double? value)
        {
            if (value.HasValue) Set(ExpressionKind.Number, value.Value, string.Empty);
            else Set(ExpressionKind.Empty, 0, string.Empty);
        }

        internal void SetText(string value)
        {
            if (string.IsNullOrEmpty(value)) Set(ExpressionKind.Empty, 0, string.Empty);
            else Set(ExpressionKind.Text, 0, value);
        }

        private void Set(ExpressionKind kind, double number, string text)
        {
            if (Kind == kind && m_Number.Equals(number) && m_Text == text) return;
            Kind = kind;
            m_Number = number;
            m_Text = text;
            if (m_Method != null) m_Method.OnChanged();
            var handler = Changed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public string Format(bool useUnits)
        {
            switch (Kind)
            {
                case ExpressionKind.Number:
                    var type = NumericType;
                    return type != null ? type.ToString(m_Number, new NumericFormatInfo { UseUnits = useUnits })
                        : m_Number.ToString(CultureInfo.InvariantCulture);
                case ExpressionKind.Text:
                case ExpressionKind.SymbolReference:
                    return m_Text;
                default:
                    return string.Empty;
            }
        }

        public override string ToString() { return Format(true); }
    }
}
