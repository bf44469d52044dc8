// Stand-in for the host system's DDK V2 symbol tree (namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client):
// devices, structs, channels, properties with their types, commands and parameters.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client
{
    public enum SymbolType
    {
        Root,
        Device,
        Struct,
        Channel,
        NumericChannel,
        Property,
        Command,
        Parameter,
    }

    /// <summary>One node of the symbol table.</summary>
    public partial interface ISymbol
    {
        string Name { get; }
        /// <summary>Path from the root, the names joined with '.'.</summary>
        string Path { get; }
        ISymbol Parent { get; }
        SymbolType Type { get; }
        AuditLevel AuditLevel { get; }
        ISymbolCollection Children { get; }
        /// <summary>The child (or descendant, for a dotted path) of that name; null when missing.</summary>
        ISymbol Child(string name);
        ISymbol[] ChildrenOfType(SymbolType type);
    }

    /// <summary>The children of a symbol, also found by name.</summary>
    public partial interface ISymbolCollection : IList<ISymbol>
    {
        /// <summary>The child of that name (case-insensitive); null when there is none.</summary>
        ISymbol this[string name] { get; }
    }

    public partial interface IDevice : ISymbol
    {
    }

    public partial interface IStruct : ISymbol
    {
        /// <summary>The property that a plain assignment to the struct sets.</summary>
        IProperty DefaultSetProperty { get; }
    }

    public partial interface IChannel : ISymbol
    {
    }

    /// <summary>Helps a user interface offer the values of a type.</summary>
    public partial interface IUserInterfaceHelper
    {
        IEnumerable<string> GetChoiceList(FormatInfo formatInfo);
    }

    /// <summary>Type of a property or parameter.</summary>
    public partial interface IType
    {
        IUserInterfaceHelper UserInterfaceHelper { get; }
    }

    public partial interface IDiscreteValueCollection : IEnumerable<IDiscreteValue>
    {
        int Count { get; }
        /// <summary>The discrete value with that number; null when none.</summary>
        IDiscreteValue Find(double value);
        /// <summary>The discrete value of that name (case-insensitive); null when none.</summary>
        IDiscreteValue Find(string name);
    }

    /// <summary>Result of ITypeNumeric.TryParse.</summary>
    public partial class ParseResult
    {
        public ParseResult(string errorMessage) { ErrorMessage = errorMessage; }
        public bool Failed { get { return ErrorMessage != null; } }
        public string ErrorMessage { get; private set; }
    }

    public partial interface ITypeNumeric : IType
    {
        IRange<double> Range { get; }
        IDiscreteValueCollection DiscreteValues { get; }
        /// <summary>Non-localized unit name ("ml/min", "bar", "%" ...), "" when none.</summary>
        string DefaultUnit { get; }
        int Precision { get; }
        string ToString(double? value, NumericFormatInfo formatInfo);
        string ToString(double? value, FormatInfo formatInfo);
        ParseResult TryParse(string text, out double value, FormatInfo formatInfo, bool allowOutOfRange);
    }

    public partial interface ITypeString : IType
    {
        int MaxLength { get; }
    }

    public partial interface IProperty : ISymbol
    {
        IType ValueType { get; }
        /// <summary>The names of the values the property can take (its discrete values, or for a selector its choices).</summary>
        string[] GetChoiceList();
    }

    public partial interface INumericProperty : IProperty
    {
        ITypeNumeric DataType { get; }
        /// <summary>The value the instrument has now (from the description file).</summary>
        double? Value { get; }
        double? OnlineValue { get; }
    }

    public partial interface IStringProperty : IProperty
    {
        ITypeString DataType { get; }
        string Value { get; }
    }

    public partial interface IParameter : ISymbol
    {
        IType ValueType { get; }
        bool Required { get; }
    }

    public partial interface INumericParameter : IParameter
    {
        ITypeNumeric DataType { get; }
    }

    public partial interface IStringParameter : IParameter
    {
        ITypeString DataType { get; }
    }

    public partial interface ICommand : ISymbol
    {
        IList<IParameter> Parameters { get; }
        IParameter FindParameter(string name);
    }
}
