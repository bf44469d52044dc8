// Stand-in for the maker's shared library Brimerel.Vanquish.Utils: the property repository that shows configuration channels in the dialog's grids.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Brimerel.Vanquish.Utils
{
    /// <summary>One Parameter of a channel node, typed by its DataType attribute (Boolean for true/false text, else String).</summary>
    public partial class PropertyData
    {
        public PropertyData(XmlNode node)
        {
            Node = node;
            Name = node.Attributes["Name"].Value;
            ReadOnly = string.Equals(node.Attributes["ReadOnly"]?.Value, "true", StringComparison.OrdinalIgnoreCase);
            string text = node.InnerText;
            string dataType = node.Attributes["DataType"]?.Value;
            bool flag;
            if (dataType == "Double") { Type = typeof(double); Value = double.Parse(text, CultureInfo.InvariantCulture); }
            else if (dataType == "Boolean" || (dataType == null && bool.TryParse(text, out flag))) { Type = typeof(bool); Value = bool.Parse(text); }
            else { Type = typeof(string); Value = text; }
        }

        public XmlNode Node { get; private set; }
        public string Name { get; private set; }
        public Type Type { get; private set; }
        public bool ReadOnly { get; private set; }
        public object Value { get; set; }

        /// <summary>Writes the value back into the configuration node.</summary>
        public void Apply()
        {
            Node.InnerText = Value is bool b ? (b ? "true" : "false") : Convert.ToString(Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The parameters of one channel node; a grid shows each as a column.</summary>
    [TypeDescriptionProvider(typeof(PropertyRepositoryTypeProvider))]
    public partial class PropertyRepository
    {
        /// <summary>
        /// Every parameter any repository has, in the order first seen: what a grid that asks the type (not an item) shows as
        /// its columns. A repository without one of them shows it empty.
        /// </summary>
        internal static readonly List<PropertyData> Columns = new List<PropertyData>();

        public PropertyRepository(XmlNode node)
        {
            Node = node;
            Properties = node.SelectNodes("Parameter").Cast<XmlNode>().Select(p => new PropertyData(p)).ToList();
            lock (Columns)
                foreach (PropertyData data in Properties.Where(p => !Columns.Any(c => c.Name == p.Name))) Columns.Add(data);
        }

        public XmlNode Node { get; private set; }
        public List<PropertyData> Properties { get; private set; }

        public PropertyData FindProperty(string name) { return Properties.FirstOrDefault(p => p.Name == name); }
    }

    public static partial class PropertyRepositoryHelpers
    {
        /// <summary>One repository per channel node; hidden nodes only in debug mode.</summary>
        public static void FillBindingList(XmlNodeList nodes, BindingList<PropertyRepository> list, bool debugMode)
        {
            list.Clear();
            foreach (XmlNode node in nodes)
            {
                PropertyRepository repository = new PropertyRepository(node);
                bool hidden = string.Equals(node.Attributes?["Hidden"]?.Value, "true", StringComparison.OrdinalIgnoreCase);
                if (!hidden || debugMode) list.Add(repository);
            }
        }

        /// <summary>Writes the edited values back into the configuration.</summary>
        public static void ApplyBindingListConfiguration(BindingList<PropertyRepository> list)
        {
            foreach (PropertyRepository repository in list)
                foreach (PropertyData data in repository.Properties) data.Apply();
        }
    }

    internal partial class PropertyRepositoryTypeProvider : TypeDescriptionProvider
    {
        public PropertyRepositoryTypeProvider() : base(TypeDescriptor.GetProvider(typeof(object))) { }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return new RepositoryDescriptor(base.GetTypeDescriptor(objectType, instance), instance as PropertyRepository);
        }

        private class RepositoryDescriptor : CustomTypeDescriptor
        {
            private readonly PropertyRepository m_Repository;
            public RepositoryDescriptor(ICustomTypeDescriptor parent, PropertyRepository repository) : base(parent) { m_Repository = repository; }
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) { return GetProperties(); }
            public override PropertyDescriptorCollection GetProperties()
            {
                List<PropertyData> properties;
                if (m_Repository != null) properties = m_Repository.Properties;
                else lock (PropertyRepository.Columns) properties = PropertyRepository.Columns.ToList();
                return new PropertyDescriptorCollection(properties.Select(p => (PropertyDescriptor)new DataDescriptor(p)).ToArray());
            }
        }

        private class DataDescriptor : PropertyDescriptor
        {
            private readonly Type m_Type;
            private readonly bool m_ReadOnly;
            public DataDescriptor(PropertyData data) : base(data.Name, null) { m_Type = data.Type; m_ReadOnly = data.ReadOnly; }
            public override Type ComponentType { get { return typeof(PropertyRepository); } }
            public override bool IsReadOnly { get { return m_ReadOnly; } }
            public override Type PropertyType { get { return m_Type; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
            public override object GetValue(object component) { return ((PropertyRepository)component).FindProperty(Name)?.Value; }
            public override void SetValue(object component, object value)
            {
                PropertyData data = ((PropertyRepository)component).FindProperty(Name);
                if (data != null) data.Value = value;
                OnValueChanged(component, EventArgs.Empty);
            }
        }
    }
}
