// Stand-in for the host system's SmartX settings tree: category, property and custom gradient nodes, their
// selection, and the settings object that creates them (a setting ID is unique within one settings tree).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    public partial class SmartXSettingsNode : ISmartXSettingsNode
    {
        private bool m_Selectable;
        private bool m_Selected = true;

        public SmartXSettingsNode(SettingsID id, string name)
        {
            ID = id;
            Name = name;
            Children = new ChildCollection(this);
        }

        public SettingsID ID { get; private set; }
        public string Name { get; private set; }
        public string HelpText { get; set; }
        public bool IsAdvancedSetting { get; set; }
        public IList<ISmartXSettingsNode> Children { get; private set; }
        public ISmartXSettingsNode Parent { get; private set; }
        public bool IsSelectable { get { return m_Selectable; } }

        public bool Selected
        {
            get { return !m_Selectable || m_Selected; }
            set
            {
                if (!m_Selectable) throw new InvalidOperationException("The setting " + Name + " cannot be selected.");
                m_Selected = value;
            }
        }

        public virtual bool CanCreateSteps { get { return Selected && (Parent == null || Parent.CanCreateSteps); } }

        public void SetSelectable(bool selectable) { m_Selectable = selectable; }
        public void UpdateDefaultSelected(bool selected) { m_Selected = selected; }

        protected virtual string ValueText { get { return string.Empty; } }

        /// <summary>The node and its children, one a line, indented by depth.</summary>
        public void Describe(StringBuilder text, int depth)
        {
            text.Append(' ', depth * 2).Append(m_Selectable ? (m_Selected ? "[x] " : "[ ] ") : "- ").Append(Name);
            if (ValueText.Length > 0) text.Append(": ").Append(ValueText);
            if (IsAdvancedSetting) text.Append(" (advanced)");
            text.AppendLine();
            foreach (SmartXSettingsNode child in Children) child.Describe(text, depth + 1);
        }

        private sealed class ChildCollection : Collection<ISmartXSettingsNode>
        {
            private readonly SmartXSettingsNode m_Owner;
            public ChildCollection(SmartXSettingsNode owner) { m_Owner = owner; }

            protected override void InsertItem(int index, ISmartXSettingsNode item)
            {
                var node = item as SmartXSettingsNode;
                if (node == null) throw new ArgumentNullException("item", "A settings node is missing.");
                if (node.Parent != null) throw new InvalidOperationException("The setting " + node.Name + " already has a parent.");
                node.Parent = m_Owner;
                base.InsertItem(index, item);
            }
        }
    }

    public partial class SmartXCategoryNode : SmartXSettingsNode, ISmartXCategoryNode
    {
        public SmartXCategoryNode(SettingsID id, string name) : base(id, name) { }
    }

    public partial class SmartXPropertyNode : SmartXSettingsNode, ISmartXPropertyNode
    {
        private double? m_Value;

        public SmartXPropertyNode(IProperty property, string name, double? defaultValue) : base(null, name)
        {
            Property = property;
            var numeric = property as INumericProperty;
            m_Value = defaultValue ?? (numeric != null ? numeric.Value : null);
        }

        public IProperty Property { get; private set; }
        public string ErrorText { get; set; }
        public event EventHandler ValueChanged;

        public double? Value
        {
            get { return m_Value; }
            set
            {
                m_Value = value;
                var handler = ValueChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Also needs a property, a value and no failed constraint.</summary>
        public override bool CanCreateSteps { get { return Property != null && m_Value.HasValue && ErrorText == null && base.CanCreateSteps; } }

        /// <summary>The value as the property's type shows it, with its unit.</summary>
        public string FormatValue()
        {
            var numeric = Property as INumericProperty;
            if (!m_Value.HasValue) return string.Empty;
            return numeric != null ? numeric.DataType.ToString(m_Value, new NumericFormatInfo { UseUnits = true })
                : m_Value.Value.ToString(CultureInfo.InvariantCulture);
        }

        protected override string ValueText
        {
            get { return (Property == null ? "(no property)" : FormatValue()) + (ErrorText != null ? " !" + ErrorText : string.Empty); }
        }
    }

    public partial class SmartXCustomGradientNode : SmartXSettingsNode, ISmartXCustomGradientNode
    {
        public SmartXCustomGradientNode(SettingsID id, ISymbol device, string name) : base(id, name)
        {
            Device = device;
            Points = new List<KeyValuePair<MethodTime, double>>();
        }

        public ISymbol Device { get; private set; }
        public IList<KeyValuePair<MethodTime, double>> Points { get; private set; }

        protected override string ValueText { get { return Points.Count + " point(s)"; } }
    }

    public partial class SmartXSettings : ISmartXSettings
    {
        private readonly Dictionary<SettingsID, SmartXSettingsNode> m_Nodes = new Dictionary<SettingsID, SmartXSettingsNode>();

        public SmartXSettings(string name)
        {
            RootNode = new SmartXCategoryNode(null, name);
        }

        public SmartXCategoryNode RootNode { get; private set; }
        public ISmartXCategoryNode Root { get { return RootNode; } }

        private T Register<T>(T node) where T : SmartXSettingsNode
        {
            if (m_Nodes.ContainsKey(node.ID)) throw new ArgumentException("The setting " + node.ID + " already exists.");
            m_Nodes.Add(node.ID, node);
            return node;
        }

        public ISmartXCategoryNode CreateCategoryNode(SettingsID id, string name)
        {
            if (id == null) throw new ArgumentNullException("id");
            return Register(new SmartXCategoryNode(id, name));
        }

        public ISmartXCategoryNode CreateCategoryNode(ISymbol device, string id, string name, string helpText)
        {
            var node = CreateCategoryNode(new SettingsID(device, id), name);
            node.HelpText = helpText;
            return node;
        }

        public ISmartXPropertyNode CreatePropertyNode(IProperty property, string name) { return CreatePropertyNode(property, name, null); }

        public ISmartXPropertyNode CreatePropertyNode(IProperty property, string name, double? defaultValue)
        {
            return new SmartXPropertyNode(property, name, defaultValue);
        }

        public ISmartXCustomGradientNode CreateCustomGradientNode(SettingsID id, ISymbol device, string name)
        {
            if (id == null) throw new ArgumentNullException("id");
            return Register(new SmartXCustomGradientNode(id, device, name));
        }

        public string Describe()
        {
            var text = new StringBuilder();
            RootNode.Describe(text, 0);
            return text.ToString();
        }
    }
}
