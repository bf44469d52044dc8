// Stand-in for the host system's symbol table: built from a device description file (XML) that names the
// instrument's devices, structs, channels, properties (numeric or string, with ranges, discrete values, units and
// current values) and commands with parameters. Element names are the symbol types:
//   <Instrument name="..."> <Device name="Pump" driverId="..."> <Property name="Flow" type="numeric" min="0" max="10"
//   unit="ml/min" precision="3" value="1"/> <Property name="Mode" values="Off=0;On=1"/> <Property name="Solvent"
//   type="string" value="Water"/> <Struct name="Pressure" default="Value"> ... </Struct> <Channel name="UV1"> ...
//   </Channel> <NumericChannel .../> <Command name="Inject"> <Parameter name="Volume" min="0" max="100"/> </Command>
//   </Device> <Command name="Wait"/> </Instrument>
// A property may hold properties of its own (e.g. <Property name="%A"> <Property name="Equate" type="string"/>).
// Optional attribute on any element: auditLevel="Information" (an AuditLevel name).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Host
{
    /// <summary>A node of the symbol tree.</summary>
    public partial class Symbol : ISymbol
    {
        private readonly List<ISymbol> m_Children = new List<ISymbol>();

        public Symbol(string name, SymbolType type, AuditLevel auditLevel)
        {
            if (string.IsNullOrEmpty(name) && type != SymbolType.Root) throw new ArgumentException("A symbol needs a name.", "name");
            Name = name ?? string.Empty;
            Type = type;
            AuditLevel = auditLevel;
        }

        public string Name { get; private set; }
        public SymbolType Type { get; private set; }
        public AuditLevel AuditLevel { get; private set; }
        public ISymbol Parent { get; private set; }
        public ISymbolCollection Children { get { return new SymbolCollection(m_Children); } }

        /// <summary>The attribute values of the description element, for what a driver describes beyond the schema.</summary>
        public IDictionary<string, string> Attributes { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Path
        {
            get
            {
                if (Parent == null || Parent.Type == SymbolType.Root) return Name;
                return Parent.Path + "." + Name;
            }
        }

        public void AddChild(Symbol child)
        {
            if (Child(child.Name) is Symbol existing && existing.Parent == this)
                throw new ArgumentException("Symbol " + Path + " already has a child " + child.Name + ".");
            child.Parent = this;
            m_Children.Add(child);
        }

        public ISymbol Child(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            ISymbol current = this;
            foreach (var part in name.Split('.'))
            {
                current = current.Children.FirstOrDefault(c => string.Equals(c.Name, part, StringComparison.OrdinalIgnoreCase));
                if (current == null) return null;
            }
            return current;
        }

        public ISymbol[] ChildrenOfType(SymbolType type)
        {
            return m_Children.Where(c => c.Type == type).ToArray();
        }

        /// <summary>This symbol and all below it, depth first.</summary>
        public IEnumerable<ISymbol> Descendants()
        {
            foreach (var child in m_Children)
            {
                yield return child;
                foreach (var grandChild in ((Symbol)child).Descendants()) yield return grandChild;
            }
        }

        public override string ToString() { return Path; }
    }

    public partial class SymbolCollection : System.Collections.ObjectModel.ReadOnlyCollection<ISymbol>, ISymbolCollection
    {
        public SymbolCollection(IList<ISymbol> symbols) : base(symbols) { }

        public ISymbol this[string name]
        {
            get { return this.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public partial class SymbolTable : Symbol, ISymbolTable
    {
        public SymbolTable(string name) : base(name, SymbolType.Root, AuditLevel.None) { }

        /// <summary>A dotted path from the root; or, starting with "/", an XPath over the tree seen as XML: one element
        /// per symbol named after its type (Device, Struct, Channel, Property, Command, Parameter ...) with a Name
        /// attribute. The first symbol selected, or null.</summary>
        public ISymbol SelectSingleSymbol(string path)
        {
            if (path == null || !path.StartsWith("/", StringComparison.Ordinal)) return Child(path);
            var element = System.Xml.XPath.Extensions.XPathSelectElement(new XDocument(ToXml(this)), path);
            return element == null ? null : element.Annotation<ISymbol>();
        }

        private static XElement ToXml(ISymbol symbol)
        {
            var element = new XElement(symbol.Type.ToString(), new XAttribute("Name", symbol.Name));
            element.AddAnnotation(symbol);
            foreach (var child in symbol.Children) element.Add(ToXml(child));
            return element;
        }

        /// <summary>The devices (at any depth) whose driverId attribute is the given ID.</summary>
        public IEnumerable<DeviceSymbol> FindDevicesOfDriver(string driverId)
        {
            return Descendants().OfType<DeviceSymbol>().Where(d => string.Equals(d.DriverID, driverId, StringComparison.OrdinalIgnoreCase));
        }
    }

    public partial class DeviceSymbol : Symbol, IDevice
    {
        public DeviceSymbol(string name, AuditLevel auditLevel, string driverId) : base(name, SymbolType.Device, auditLevel) { DriverID = driverId; }
        public string DriverID { get; private set; }
    }

    public partial class StructSymbol : Symbol, IStruct
    {
        private readonly string m_DefaultPropertyName;
        public StructSymbol(string name, AuditLevel auditLevel, string defaultPropertyName) : base(name, SymbolType.Struct, auditLevel) { m_DefaultPropertyName = defaultPropertyName; }
        public IProperty DefaultSetProperty { get { return (m_DefaultPropertyName == null ? null : Child(m_DefaultPropertyName)) as IProperty; } }
    }

    public partial class ChannelSymbol : Symbol, IChannel
    {
        public ChannelSymbol(string name, SymbolType type, AuditLevel auditLevel) : base(name, type, auditLevel) { }
    }

    public partial class RangeValue : IRange<double>
    {
        public RangeValue(double minimum, double maximum)
        {
            if (minimum > maximum) throw new ArgumentException("The minimum " + minimum + " is above the maximum " + maximum + ".");
            Minimum = minimum;
            Maximum = maximum;
        }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
    }

    public partial class DiscreteValue : IDiscreteValue
    {
        public DiscreteValue(string name, double value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public double Value { get; private set; }
    }

    public partial class DiscreteValueCollection : List<IDiscreteValue>, IDiscreteValueCollection
    {
        public IDiscreteValue Find(double value) { return this.FirstOrDefault(d => d.Value == value); }
        public IDiscreteValue Find(string name) { return this.FirstOrDefault(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public partial class ChoiceHelper : IUserInterfaceHelper
    {
        private readonly Func<FormatInfo, IEnumerable<string>> m_Choices;
        public ChoiceHelper(Func<FormatInfo, IEnumerable<string>> choices) { m_Choices = choices; }
        public IEnumerable<string> GetChoiceList(FormatInfo formatInfo) { return m_Choices(formatInfo ?? FormatInfo.DefaultFormat); }
    }

    /// <summary>A numeric type: range, discrete values (named numbers), unit and number of decimals.</summary>
    public partial class NumericType : ITypeNumeric
    {
        private readonly DiscreteValueCollection m_DiscreteValues = new DiscreteValueCollection();

        public NumericType(IRange<double> range, string unit, int precision, IEnumerable<IDiscreteValue> discreteValues)
        {
            Range = range;
            DefaultUnit = unit ?? string.Empty;
            Precision = precision;
            if (discreteValues != null) m_DiscreteValues.AddRange(discreteValues);
            UserInterfaceHelper = new ChoiceHelper(f => m_DiscreteValues.Count > 0
                ? m_DiscreteValues.Select(d => d.Name)
                : Range != null ? new[] { ToString(Range.Minimum, f), ToString(Range.Maximum, f) } : new string[0]);
        }

        public IRange<double> Range { get; private set; }
        public IDiscreteValueCollection DiscreteValues { get { return m_DiscreteValues; } }
        public string DefaultUnit { get; private set; }
        public int Precision { get; private set; }
        public IUserInterfaceHelper UserInterfaceHelper { get; private set; }

        public string ToString(double? value, NumericFormatInfo formatInfo)
        {
            formatInfo = formatInfo ?? NumericFormatInfo.DefaultFormat;
            return Format(value, formatInfo.UseUnits, formatInfo.DecimalPlaces);
        }

        public string ToString(double? value, FormatInfo formatInfo)
        {
            return Format(value, (formatInfo ?? FormatInfo.DefaultFormat).UseUnits, -1);
        }

        private string Format(double? value, bool useUnits, int decimals)
        {
            if (!value.HasValue) return string.Empty;
            var discrete = m_DiscreteValues.Find(value.Value);
            if (discrete != null) return discrete.Name;
            int places = decimals >= 0 ? decimals : Precision;
            string text = value.Value.ToString(places >= 0 ? "F" + places : "G", CultureInfo.InvariantCulture);
            return useUnits && DefaultUnit.Length > 0 ? text + " " + DefaultUnit : text;
        }

        /// <summary>Parses a number (invariant culture, an optional unit after it) or the name of a discrete value.</summary>
        public ParseResult TryParse(string text, out double value, FormatInfo formatInfo, bool allowOutOfRange)
        {
            value = 0;
            text = (text ?? string.Empty).Trim();
            if (text.Length == 0) return new ParseResult("Enter a value.");
            var discrete = m_DiscreteValues.Find(text);
            if (discrete != null)
            {
                value = discrete.Value;
                return new ParseResult(null);
            }
            if (DefaultUnit.Length > 0 && text.EndsWith(DefaultUnit, StringComparison.OrdinalIgnoreCase))
                text = text.Substring(0, text.Length - DefaultUnit.Length).Trim();
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return new ParseResult(m_DiscreteValues.Count > 0
                    ? "Enter one of: " + string.Join(", ", m_DiscreteValues.Select(d => d.Name)) + "."
                    : "'" + text + "' is not a number.");
            }
            if (!allowOutOfRange)
            {
                var error = CheckRange(value);
                if (error != null) return new ParseResult(error);
            }
            return new ParseResult(null);
        }

        /// <summary>Null when the value is allowed, else the message.</summary>
        public string CheckRange(double value)
        {
            if (m_DiscreteValues.Count > 0 && Range == null && m_DiscreteValues.Find(value) == null)
                return "Enter one of: " + string.Join(", ", m_DiscreteValues.Select(d => d.Name)) + ".";
            if (Range != null && (value < Range.Minimum || value > Range.Maximum) && m_DiscreteValues.Find(value) == null)
                return string.Format(CultureInfo.InvariantCulture, "The value must be between {0} and {1}.",
                    Format(Range.Minimum, true, -1), Format(Range.Maximum, true, -1));
            return null;
        }
    }

    public partial class StringType : ITypeString
    {
        public StringType(int maxLength, IEnumerable<string> choices)
        {
            MaxLength = maxLength;
            var list = (choices ?? Enumerable.Empty<string>()).ToList();
            UserInterfaceHelper = new ChoiceHelper(f => list);
            Choices = list;
        }
        public int MaxLength { get; private set; }
        public IList<string> Choices { get; private set; }
        public IUserInterfaceHelper UserInterfaceHelper { get; private set; }

        public string CheckValue(string value)
        {
            if (MaxLength > 0 && value != null && value.Length > MaxLength) return "The text may have at most " + MaxLength + " characters.";
            if (Choices.Count > 0 && value != null && !Choices.Contains(value, StringComparer.OrdinalIgnoreCase)) return "Enter one of: " + string.Join(", ", Choices) + ".";
            return null;
        }
    }

    public partial class NumericProperty : Symbol, INumericProperty
    {
        public NumericProperty(string name, AuditLevel auditLevel, NumericType type, double? value) : base(name, SymbolType.Property, auditLevel) { DataType = type; Value = value; }
        public ITypeNumeric DataType { get; private set; }
        public IType ValueType { get { return DataType; } }
        public double? Value { get; set; }
        public double? OnlineValue { get { return Value; } }
        public string[] GetChoiceList() { return DataType.UserInterfaceHelper.GetChoiceList(FormatInfo.DefaultFormat).ToArray(); }
    }

    public partial class StringProperty : Symbol, IStringProperty
    {
        public StringProperty(string name, AuditLevel auditLevel, StringType type, string value) : base(name, SymbolType.Property, auditLevel) { DataType = type; Value = value; }
        public ITypeString DataType { get; private set; }
        public IType ValueType { get { return DataType; } }
        public string Value { get; set; }
        public string[] GetChoiceList() { return DataType.UserInterfaceHelper.GetChoiceList(FormatInfo.DefaultFormat).ToArray(); }
    }

    public partial class NumericParameter : Symbol, INumericParameter
    {
        public NumericParameter(string name, NumericType type, bool required) : base(name, SymbolType.Parameter, AuditLevel.None) { DataType = type; Required = required; }
        public ITypeNumeric DataType { get; private set; }
        public IType ValueType { get { return DataType; } }
        public bool Required { get; private set; }
    }

    public partial class StringParameter : Symbol, IStringParameter
    {
        public StringParameter(string name, StringType type, bool required) : base(name, SymbolType.Parameter, AuditLevel.None) { DataType = type; Required = required; }
        public ITypeString DataType { get; private set; }
        public IType ValueType { get { return DataType; } }
        public bool Required { get; private set; }
    }

    public partial class CommandSymbol : Symbol, ICommand
    {
        public CommandSymbol(string name, AuditLevel auditLevel) : base(name, SymbolType.Command, auditLevel) { }
        public IList<IParameter> Parameters { get { return Children.OfType<IParameter>().ToList(); } }
        public IParameter FindParameter(string name) { return Child(name) as IParameter; }
    }

    /// <summary>Reads a device description file into a symbol table.</summary>
    public static partial class DeviceDescription
    {
        public static SymbolTable Load(string path)
        {
            return Parse(XDocument.Load(path, LoadOptions.SetLineInfo));
        }

        public static SymbolTable Parse(XDocument document)
        {
            var root = document.Root;
            if (root == null || root.Name.LocalName != "Instrument")
                throw new FormatException("A device description starts with an <Instrument> element.");
            var table = new SymbolTable((string)root.Attribute("name") ?? "Instrument");
            AddChildren(table, root);
            return table;
        }

        private static void AddChildren(Symbol parent, XElement element)
        {
            foreach (var child in element.Elements())
            {
                var symbol = Create(child);
                foreach (var attribute in child.Attributes()) symbol.Attributes[attribute.Name.LocalName] = attribute.Value;
                parent.AddChild(symbol);
                if (!(symbol is IParameter)) AddChildren(symbol, child);
            }
        }

        private static Symbol Create(XElement e)
        {
            string name = (string)e.Attribute("name");
            if (string.IsNullOrEmpty(name)) throw new FormatException("<" + e.Name.LocalName + "> needs a name attribute (line " + LineOf(e) + ").");
            var audit = AuditLevel.Information;
            var auditText = (string)e.Attribute("auditLevel");
            if (auditText != null && !Enum.TryParse(auditText, true, out audit))
                throw new FormatException("Unknown auditLevel '" + auditText + "' (line " + LineOf(e) + ").");
            switch (e.Name.LocalName)
            {
                case "Device": return new DeviceSymbol(name, audit, (string)e.Attribute("driverId"));
                case "Struct": return new StructSymbol(name, audit, (string)e.Attribute("default"));
                case "Channel": return new ChannelSymbol(name, SymbolType.Channel, audit);
                case "NumericChannel": return new ChannelSymbol(name, SymbolType.NumericChannel, audit);
                case "Command": return new CommandSymbol(name, audit);
                case "Property":
                    if (IsString(e)) return new StringProperty(name, audit, StringTypeOf(e), (string)e.Attribute("value"));
                    var type = NumericTypeOf(e);
                    return new NumericProperty(name, audit, type, ValueOf(e, type));
                case "Parameter":
                    bool required = (bool?)e.Attribute("required") ?? true;
                    if (IsString(e)) return new StringParameter(name, StringTypeOf(e), required);
                    return new NumericParameter(name, NumericTypeOf(e), required);
                default:
                    throw new FormatException("Unknown element <" + e.Name.LocalName + "> (line " + LineOf(e) + ").");
            }
        }

        private static bool IsString(XElement e)
        {
            return string.Equals((string)e.Attribute("type"), "string", StringComparison.OrdinalIgnoreCase);
        }

        private static StringType StringTypeOf(XElement e)
        {
            var choices = (string)e.Attribute("choices");
            return new StringType((int?)e.Attribute("maxLength") ?? 0, choices == null ? null : choices.Split(';'));
        }

        private static NumericType NumericTypeOf(XElement e)
        {
            IRange<double> range = null;
            double? min = Number(e, "min"), max = Number(e, "max");
            if (min.HasValue || max.HasValue) range = new RangeValue(min ?? double.MinValue, max ?? double.MaxValue);
            var discrete = new List<IDiscreteValue>();
            var values = (string)e.Attribute("values");
            if (values != null)
            {
                double next = 0;
                foreach (var item in values.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = item.Split('=');
                    double number = parts.Length > 1 ? double.Parse(parts[1], CultureInfo.InvariantCulture) : next;
                    discrete.Add(new DiscreteValue(parts[0].Trim(), number));
                    next = number + 1;
                }
            }
            return new NumericType(range, (string)e.Attribute("unit"), (int?)e.Attribute("precision") ?? -1, discrete);
        }

        private static double? ValueOf(XElement e, NumericType type)
        {
            var text = (string)e.Attribute("value");
            if (text == null) return null;
            double value;
            var result = type.TryParse(text, out value, null, true);
            if (result.Failed) throw new FormatException("value '" + text + "' of " + (string)e.Attribute("name") + ": " + result.ErrorMessage);
            return value;
        }

        private static double? Number(XElement e, string attribute)
        {
            var text = (string)e.Attribute(attribute);
            if (text == null) return null;
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static int LineOf(XElement e)
        {
            var info = (System.Xml.IXmlLineInfo)e;
            return info.HasLineInfo() ? info.LineNumber : 0;
        }
    }
}
