// Stand-in for the host system's DDK V2 instrument method model (namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor):
// the edit method with its stages, time steps, symbol/property/command steps, step links and value expressions.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>Why the editor was opened.</summary>
    public enum EditMode
    {
        Wizard,
        Edit,
        Create,
        NewMethod,
        MethodEdit,
        ModifyMethod,
        Expert,
        Visual,
        Sequence,
        DataAcquisition,
        DeviceConfiguration,
        Instrument,
        LCPhysical,
        Validation,
    }

    /// <summary>The stages of a separation method, in the order they run (the numbers sort them).</summary>
    public enum SeparationMethodStage
    {
        BeforeAll = -100000,
        Pretreatment = -90000,
        Equilibration = -80000,
        Preset = -70000,
        InitialConditions = -60000,
        Blocks = -55000,
        Autozero = -50000,
        Inject = 0,
        General = 45000,
        TimeTable = 50000,
        EditTimetable = TimeTable,
        Component = EndConditions,
        Wash = 80000,
        Waste = 85000,
        EndConditions = 100000,
    }

    [Flags]
    public enum ExpressionParseOptions
    {
        None = 0,
        /// <summary>Only a constant is accepted (no symbol reference).</summary>
        AcceptConstant = 1,
        /// <summary>The text is taken as a number.</summary>
        ParseAsNumber = 2,
        /// <summary>The text is taken as literal text.</summary>
        ParseAsText = 4,
    }

    public enum StepLinkPosition
    {
        Left,
        Right,
    }

    /// <summary>A value expression of a step: a constant number, a text, or a reference to a symbol.</summary>
    public partial interface IValueExpression
    {
        /// <summary>The expression as text ("" when empty).</summary>
        string Text { get; }
        bool IsEmpty { get; }
        bool IsConstant { get; }
        /// <summary>The number when the expression is a numeric constant, else null.</summary>
        double? ValueAsConstantDouble { get; }
        /// <summary>The text when the expression is a text constant, else null.</summary>
        string ValueAsConstantString { get; }
        /// <summary>Parses the text; throws FormatException when it cannot be parsed.</summary>
        void Parse(string text);
        void Parse(string text, ExpressionParseOptions options);
        string Format(bool useUnits);
    }

    /// <summary>The parameter list of a command step as one expression ("a, b, c").</summary>
    public partial interface IParameterListExpression
    {
        void Parse(string text, bool strict);
        string Format(bool useUnits);
    }

    public partial interface ISymbolStep
    {
        ISymbol Symbol { get; }
        ITimeStep TimeStep { get; }
        /// <summary>True once the step was removed from its time step.</summary>
        bool Removed { get; }
        /// <summary>The editor component that owns the step (null for none).</summary>
        IEditorComponent Component { get; }
        void Remove();
    }

    public partial interface IPropertyStep : ISymbolStep
    {
        ISymbolValue SymbolValue { get; }
        IValueExpression ValueExpression { get; }
    }

    public partial interface ICommandStepParameter
    {
        IParameter Symbol { get; }
        ISymbolValue SymbolValue { get; }
        IValueExpression ValueExpression { get; }
        string BindingValue { get; set; }
    }

    public partial interface ICommandStep : ISymbolStep
    {
        IList<ICommandStepParameter> Parameters { get; }
        IParameterListExpression ParameterListExpression { get; }
    }

    /// <summary>A step kept at one place of the method, relative to a stage, and re-created there.</summary>
    public partial interface IStepLink
    {
        ISymbolStep ConnectedStep { get; }
        INumericSymbolValue PropertySymbolValue { get; }
        bool ApplyPropertyDefaultValueOnCreation { get; set; }
        void Remove();
    }

    public partial interface ISymbolStepCollection : IList<ISymbolStep>
    {
    }

    public partial interface ITimeStep
    {
        MethodTime Time { get; }
        IStage Stage { get; }
        ISymbolStepCollection SymbolSteps { get; }
        void Remove();
    }

    public partial interface ITimeStepCollection : IEnumerable<ITimeStep>
    {
        int Count { get; }
        ITimeStep this[int index] { get; }
        ITimeStep GetOrCreateTimeStep(MethodTime time);
        ITimeStep Find(MethodTime time);
    }

    public partial interface IStage
    {
        /// <summary>The stage's name (the SeparationMethodStage member, e.g. "Pretreatment").</summary>
        string Name { get; }
        ITimeStepCollection TimeSteps { get; }
    }

    public partial interface IStageCollection : IEnumerable<IStage>
    {
        int Count { get; }
        IStage GetStage(SeparationMethodStage stage);
        IStage GetStage(SeparationMethodStage stage, bool create);
        ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage);
        ITimeStep GetFirstTimeStepOfStage(SeparationMethodStage stage, bool create);
        IEnumerable<ITimeStep> GetAllTimeSteps();
        void RemoveStage(SeparationMethodStage stage);
    }

    /// <summary>Questions about the whole method.</summary>
    public partial interface IMethodQueries
    {
        bool IsChannelActivated(ISymbol channel);
    }

    /// <summary>The symbol table of the instrument.</summary>
    public partial interface ISymbolTable : ISymbol
    {
        /// <summary>The symbol at that path (from the root), or for a path starting with "/" the first symbol that the
        /// XPath selects; null when missing.</summary>
        ISymbol SelectSingleSymbol(string path);
    }

    /// <summary>The instrument method being edited.</summary>
    public partial interface IEditMethod
    {
        EditMode Mode { get; }
        bool Modified { get; set; }
        IStageCollection Stages { get; }
        ISymbolTable SymbolTable { get; }
        IMethodQueries Queries { get; }
        /// <summary>True while the editor shows one device view (not the whole method).</summary>
        bool IsDeviceViewSessionOpen { get; }
        /// <summary>A new step for a property or command, owned by the component; not yet in the method.</summary>
        ISymbolStep CreateStep(ISymbol symbol, IEditorComponent component);
        IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage);
        IStepLink CreateStepLink(ISymbol symbol, IEditorComponent component, SeparationMethodStage stage, StepLinkPosition position, string anchorSymbolName);
    }
}
