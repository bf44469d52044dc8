// Stand-in for the host system's DDK V1 symbol table (the controller's side of properties, parameters, commands and structs).
using System;
using System.Collections.Generic;
using System.Linq;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK.Implementation
{
    public abstract partial class HostSymbol : ISymbol, IAttributeDefinition
    {
        protected HostSymbol(HostDDK ddk, HostStruct owner, string name, string helpText)
        {
            DDK = ddk; Parent = owner; Name = name; HelpText = helpText;
        }

        public HostDDK DDK { get; private set; }
        public HostStruct Parent { get; private set; }
        public string Name { get; private set; }
        public string HelpText { get; private set; }
        public string AdditionalInformation { get; private set; }
        public Dictionary<int, string> Attributes { get; } = new Dictionary<int, string>();

        /// <summary>Device.Struct.Name</summary>
        public string Path { get { return Parent == null ? Name : Parent.Path + "." + Name; } }

        public HostDevice Device { get { HostSymbol s = this; while (s != null && !(s is HostDevice)) s = s.Parent; return (HostDevice)s; } }

        public void StoreAdditionalInformation(string information) { AdditionalInformation = information; }
        public void AddString(int attributeId, string value) { Attributes[attributeId] = value; }
        public override string ToString() { return Path; }
    }

    /// <summary>A property: holds its value, checks new values against its type and hands them to the driver.</summary>
    public abstract partial class HostProperty : HostSymbol, IProperty
    {
        private bool? m_Writeable;
        private SetPropertyEventHandler m_OnSet;
        private object m_Value;

        protected HostProperty(HostDDK ddk, HostStruct owner, string name, string helpText, HostType type)
            : base(ddk, owner, name, helpText) { Type = type; }

        public HostType Type { get; private set; }
        public AuditLevel AuditLevel { get; set; }
        public StandardPropertyID? StandardID { get; internal set; }

        /// <summary>Writeable when set so, else when the driver handles OnSetProperty.</summary>
        public bool Writeable { get { return m_Writeable ?? (m_OnSet != null); } set { m_Writeable = value; } }

        public event SetPropertyEventHandler OnSetProperty { add { m_OnSet += value; } remove { m_OnSet -= value; } }
        public event SetPropertyEventHandler OnPreflightSetProperty;

        public object BoxedValue { get { return m_Value; } }
        public string ValueText { get { return Type.Format(m_Value); } }

        protected void Store(object value)
        {
            bool changed = !Equals(m_Value, value);
            m_Value = value;
            if (changed) DDK.OnPropertyUpdated(this);
        }

        public void LogValue() { DDK.WriteAudit(Device, AuditLevel.Normal, Path + " = " + ValueText); }

        protected abstract SetPropertyEventArgs CreateArgs(object value, IRunContext runContext, RetentionTime time);

        /// <summary>Hands a checked new value to the driver; with no handler the controller stores it itself.</summary>
        public void RaiseSet(object value, IRunContext runContext, RetentionTime time)
        {
            if (m_OnSet != null) m_OnSet(CreateArgs(value, runContext, time));
            else Store(value);
        }

        public void RaisePreflightSet(object value, IRunContext runContext, RetentionTime time)
        {
            OnPreflightSetProperty?.Invoke(CreateArgs(value, runContext, time));
        }

        public abstract IPropertyValue CreateValue(object value);
    }

    public partial class HostIntProperty : HostProperty, IIntProperty
    {
        public HostIntProperty(HostDDK ddk, HostStruct owner, string name, string helpText, HostTypeInt type) : base(ddk, owner, name, helpText, type) { }
        public int? Value { get { return (int?)BoxedValue; } }
        public ITypeInt DataType { get { return (ITypeInt)Type; } }
        public void Update(int? value) { Store(value); }
        protected override SetPropertyEventArgs CreateArgs(object value, IRunContext rc, RetentionTime t) { return new SetIntPropertyEventArgs(this, (int?)value, rc, t); }
        public override IPropertyValue CreateValue(object value) { return new HostIntPropertyValue(this, (int?)value); }
    }

    public partial class HostDoubleProperty : HostProperty, IDoubleProperty
    {
        public HostDoubleProperty(HostDDK ddk, HostStruct owner, string name, string helpText, HostTypeDouble type) : base(ddk, owner, name, helpText, type) { }
        public double? Value { get { return (double?)BoxedValue; } }
        public ITypeDouble DataType { get { return (ITypeDouble)Type; } }
        public void Update(double? value) { Store(value); }
        protected override SetPropertyEventArgs CreateArgs(object value, IRunContext rc, RetentionTime t) { return new SetDoublePropertyEventArgs(this, (double?)value, rc, t); }
        public override IPropertyValue CreateValue(object value) { return new HostDoublePropertyValue(this, (double?)value); }
    }

    public partial class HostStringProperty : HostProperty, IStringProperty
    {
        public HostStringProperty(HostDDK ddk, HostStruct owner, string name, string helpText, HostTypeString type) : base(ddk, owner, name, helpText, type) { }
        public string Value { get { return (string)BoxedValue; } }
        public ITypeString DataType { get { return (ITypeString)Type; } }
        public void Update(string value) { Store(value); }
        protected override SetPropertyEventArgs CreateArgs(object value, IRunContext rc, RetentionTime t) { return new SetStringPropertyEventArgs(this, (string)value, rc, t); }
        public override IPropertyValue CreateValue(object value) { return new HostStringPropertyValue(this, (string)value); }
    }

    public partial class HostIntPropertyValue : IIntPropertyValue
    {
        public HostIntPropertyValue(IIntProperty property, int? value) { Property = property; Value = value; }
        public IIntProperty Property { get; private set; }
        IProperty IPropertyValue.Property { get { return Property; } }
        public int? Value { get; private set; }
    }

    public partial class HostDoublePropertyValue : IDoublePropertyValue
    {
        public HostDoublePropertyValue(IDoubleProperty property, double? value) { Property = property; Value = value; }
        public IDoubleProperty Property { get; private set; }
        IProperty IPropertyValue.Property { get { return Property; } }
        public double? Value { get; private set; }
    }

    public partial class HostStringPropertyValue : IStringPropertyValue
    {
        public HostStringPropertyValue(IStringProperty property, string value) { Property = property; Value = value; }
        public IStringProperty Property { get; private set; }
        IProperty IPropertyValue.Property { get { return Property; } }
        public string Value { get; private set; }
    }

    public abstract partial class HostParameter : HostSymbol, IParameter
    {
        protected HostParameter(HostDDK ddk, string name, string helpText, HostType type)
            : base(ddk, null, name, helpText) { Type = type; }
        public HostType Type { get; private set; }
        public AuditLevel AuditLevel { get; set; }
        public bool Required { get; set; }
        public abstract IParameterValue CreateValue(object value);
    }

    public partial class HostIntParameter : HostParameter, IIntParameter
    {
        public HostIntParameter(HostDDK ddk, string n, string h, HostTypeInt t) : base(ddk, n, h, t) { }
        public ITypeInt DataType { get { return (ITypeInt)Type; } }
        public override IParameterValue CreateValue(object value) { return new HostIntParameterValue(this, (int?)value); }
    }

    public partial class HostDoubleParameter : HostParameter, IDoubleParameter
    {
        public HostDoubleParameter(HostDDK ddk, string n, string h, HostTypeDouble t) : base(ddk, n, h, t) { }
        public ITypeDouble DataType { get { return (ITypeDouble)Type; } }
        public override IParameterValue CreateValue(object value) { return new HostDoubleParameterValue(this, (double?)value); }
    }

    public partial class HostStringParameter : HostParameter, IStringParameter
    {
        public HostStringParameter(HostDDK ddk, string n, string h, HostTypeString t) : base(ddk, n, h, t) { }
        public ITypeString DataType { get { return (ITypeString)Type; } }
        public override IParameterValue CreateValue(object value) { return new HostStringParameterValue(this, (string)value); }
    }

    public partial class HostIntParameterValue : IIntParameterValue
    {
        public HostIntParameterValue(IParameter p, int? v) { Parameter = p; Value = v; }
        public IParameter Parameter { get; private set; }
        public int? Value { get; private set; }
    }

    public partial class HostDoubleParameterValue : IDoubleParameterValue
    {
        public HostDoubleParameterValue(IParameter p, double? v) { Parameter = p; Value = v; }
        public IParameter Parameter { get; private set; }
        public double? Value { get; private set; }
    }

    public partial class HostStringParameterValue : IStringParameterValue
    {
        public HostStringParameterValue(IParameter p, string v) { Parameter = p; Value = v; }
        public IParameter Parameter { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>A command with typed parameters; the controller checks the values before the driver gets them.</summary>
    public partial class HostCommand : HostSymbol, ICommand
    {
        private readonly List<HostParameter> m_Parameters = new List<HostParameter>();

        public HostCommand(HostDDK ddk, HostStruct owner, string name, string helpText) : base(ddk, owner, name, helpText) { }

        public AuditLevel AuditLevel { get; set; }
        public IStruct Owner { get { return Parent; } }
        public IList<HostParameter> Parameters { get { return m_Parameters; } }
        public event CommandEventHandler OnCommand;
        public event CommandEventHandler OnPreflightCommand;
        public bool HasHandler { get { return OnCommand != null; } }

        public IIntParameter AddParameter(string name, string helpText, ITypeInt type) { return Add(new HostIntParameter(DDK, name, helpText, (HostTypeInt)type)); }
        public IDoubleParameter AddParameter(string name, string helpText, ITypeDouble type) { return Add(new HostDoubleParameter(DDK, name, helpText, (HostTypeDouble)type)); }
        public IStringParameter AddParameter(string name, string helpText, ITypeString type) { return Add(new HostStringParameter(DDK, name, helpText, (HostTypeString)type)); }

        private T Add<T>(T parameter) where T : HostParameter { m_Parameters.Add(parameter); return parameter; }

        public IParameter FindParameter(string name)
        {
            return m_Parameters.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal void RaisePreflight(CommandEventArgs args) { OnPreflightCommand?.Invoke(args); }
        internal void Raise(CommandEventArgs args) { OnCommand?.Invoke(args); }
    }

    public partial class HostStruct : HostSymbol, IStruct
    {
        private readonly List<HostSymbol> m_Children = new List<HostSymbol>();

        public HostStruct(HostDDK ddk, HostStruct owner, string name, string helpText) : base(ddk, owner, name, helpText) { }

        public IList<HostSymbol> Children { get { return m_Children; } }
        public IProperty DefaultGetProperty { get; set; }
        public IProperty DefaultSetProperty { get; set; }

        protected T Add<T>(T symbol) where T : HostSymbol { m_Children.Add(symbol); return symbol; }

        public IIntProperty CreateProperty(string name, string helpText, ITypeInt type) { return Add(new HostIntProperty(DDK, this, name, helpText, (HostTypeInt)type)); }
        public IDoubleProperty CreateProperty(string name, string helpText, ITypeDouble type) { return Add(new HostDoubleProperty(DDK, this, name, helpText, (HostTypeDouble)type)); }
        public IStringProperty CreateProperty(string name, string helpText, ITypeString type) { return Add(new HostStringProperty(DDK, this, name, helpText, (HostTypeString)type)); }
        public ICommand CreateCommand(string name, string helpText) { return Add(new HostCommand(DDK, this, name, helpText)); }

        /// <summary>Finds a child by name.</summary>
        public HostSymbol Find(string name)
        {
            return m_Children.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Every symbol below this one, depth first.</summary>
        public IEnumerable<HostSymbol> Descendants()
        {
            foreach (HostSymbol child in m_Children)
            {
                yield return child;
                if (child is HostStruct s)
                    foreach (HostSymbol d in s.Descendants()) yield return d;
            }
        }
    }
}
