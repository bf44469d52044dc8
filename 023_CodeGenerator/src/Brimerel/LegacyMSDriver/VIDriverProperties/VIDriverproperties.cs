using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Lifetime;
using System.Xml;
using System.Xml.Serialization;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.VIDriverProperties
{
public class Group
{
    /// <summary>
    /// Chromeleon interface for VIDriverGroup
    /// </summary>
    IDevice m_device;

    /// <summary>
    /// group name
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Description of the group
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// AuditLevel for the group
    /// </summary>
    AuditLevel AuditLevel { get; set; }

    /// <summary>
    /// List of properties defined in the group
    /// </summary>
    List<Property> CmProperties { get; set; }

    /// <summary>
    /// List of the groups defined in the group
    /// </summary>
    List<Group> Groups { get; set; }

    /// <summary>
    /// Constructor of the group. Evaluate the node and create a new group with defined
    /// parameters.
    /// </summary>
    /// <param name="node">XML node with parameters of the group</param>
    public Group(XmlNode node)
    {
        // These defaults apply when the XML omits Description or UserLevel. Name stays null
        // without a Name attribute.
        Description = string.Empty;
        AuditLevel = AuditLevel.AuditLevelInformation;

        CmProperties = new List<Property>();
        Groups = new List<Group>();

        if (node != null)
        {
            if (node.Attributes != null && node.Attributes.Count > 0)
            {
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name == "Name")
                    {
                        Name = attribute.Value;
                    }
                }
            }

            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // InnerXml keeps any child markup, so only leaf elements yield plain text
                    // values.
                    string textValue = childNode.InnerXml;
                    if (textValue != null)
                    {
                        textValue = textValue.Trim(' ', '\t', '\n', '\r');


                        switch (childNode.Name)
                        {
                            case "Description":
                                Description = textValue;
                                break;

                            case "UserLevel":
                                try
                                {
                                    // An unknown or misspelled level keeps the default. Enum.Parse
                                    // also accepts a numeric string.
                                    AuditLevel = (AuditLevel)Enum.Parse(typeof(AuditLevel), textValue);
                                }
                                catch
                                {
                                }
                                break;


                            // Properties may be listed inside a Properties wrapper or directly as
                            // Property children. Both end up in the same list.
                            case "Properties":
                                if (childNode.ChildNodes != null && childNode.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode propertyNode in childNode.ChildNodes)
                                    {
                                        Property prop = new Property(propertyNode);
                                        CmProperties.Add(prop);
                                    }
                                }
                                break;


                            case "Property":
                                Property vi = new Property(childNode);
                                CmProperties.Add(vi);
                                break;

                            // Nested groups are parsed recursively, with no depth limit in this
                            // code.
                            case "Group":
                                Group group = new Group(childNode);
                                Groups.Add(group);
                                break;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Each group becomes its own DDK device owned by the parent device. Its properties and
    /// subgroups are created under that child device.
    /// </summary>
    public void Create(IDevice device, IDDK ddk, MSDevice msDevice)
    {
        m_device = ddk.CreateDevice(Name, Description);
        m_device.SetOwner(device);

        m_device.AuditLevel = AuditLevel;

        //Create each property
        if (Groups != null)
        {
            foreach (Property prop in CmProperties)
            {
                // A property that fails to create is reported on the parent device and skipped, so
                // the remaining properties and subgroups are still created.
                try
                {
                    prop.Create(m_device, ddk, msDevice);
                }
                catch (Exception ex)
                {
                    device.AuditMessage(
                        AuditLevel.AuditLevelError,
                        String.Format(Resources.errExceptionOccured, "CreateVIProperty \"" + prop.Name + "\"", ex.Message, ex.StackTrace));
                }
            }
        }

        if (Groups != null)
        {
            foreach (Group group in Groups)
            {
                group.Create(m_device, ddk, msDevice);
            }
        }
    }

    /// <summary>
    /// Adds this group's properties, and all nested ones, to the shared map keyed first by interval
    /// and then by ID. It follows the same rule as PropertyDescription.GetPollList.
    /// </summary>
    public void FillPollList(ref Dictionary<int, Dictionary<int, Property>> pollList)
    {
        if (CmProperties != null)
        {
            foreach (Property prop in CmProperties)
            {
                // EventDriven properties use their own PollCycleDurationInSec. Every other
                // category uses its enum value, e.g. a Static property goes into bucket -1 (Static)
                // whatever its XML cycle says.
                int interval = prop.PollCycleDurationInSec;
                if (prop.Category != Category.EventDriven)
                {
                    interval = (int)prop.Category;
                }

                if (!pollList.ContainsKey(interval))
                {
                    pollList[interval] = new Dictionary<int, Property>();
                }
                // A later property with the same ID in the same bucket replaces the earlier one.
                // Properties without a parsable ID all share ID 0.
                pollList[interval][prop.ID] = prop;
            }
        }

        if (Groups != null)
        {
            foreach (var group in Groups)
            {
                group.FillPollList(ref pollList);
            }
        }
    }
}

/// <summary>
/// VI driver property
/// </summary>
public class Property
{
    IStringProperty m_stringProperty;

    IIntProperty m_intProperty;

    IDoubleProperty m_doubleProperty;

    IDevice m_device;

    MSDevice m_msDevice;

    /// <summary>
    /// property name
    /// </summary>
    internal string Name { get; set; }

    /// <summary>
    /// property description
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// property type
    /// </summary>
    Type Type { get; set; }

    /// <summary>
    /// unit (for int and double properties)
    /// </summary>
    string Units { get; set; }

    /// <summary>
    /// decimal places (for double properties)
    /// </summary>
    int DecimalPlaces { get; set; }

    /// <summary>
    /// length in bytes (for string properties)
    /// </summary>
    int Length { get; set; }

    /// <summary>
    /// audit level
    /// </summary>
    AuditLevel AuditLevel { get; set; }

    /// <summary>
    /// category
    /// </summary>
    public Category Category { get; private set; }

    /// <summary>
    /// ID (num)
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    /// Only used for EventDriven properties; it defaults to 1.
    /// </summary>
    public int PollCycleDurationInSec { get; private set; }

    /// <summary>
    /// Constructor of the property. Evaluate the node and create a new property with defined
    /// parameters.
    /// </summary>
    /// <param name="node">XML node with parameters of the property</param>
    public Property(XmlNode node)
    {
        // Defaults when the XML omits an element: a string property of length 20 in category
        // Dynamic, polled every second.
        Description = string.Empty;
        this.Type = VIDriverProperties.Type.String;
        this.Category = VIDriverProperties.Category.Dynamic;
        Units = string.Empty;
        DecimalPlaces = 0;
        Length = 20;
        AuditLevel = AuditLevel.AuditLevelInformation;
        PollCycleDurationInSec = 1;

        int val = 0;

        if (node != null)
        {
            if (node.Attributes != null && node.Attributes.Count > 0)
            {
                //get Id and name values
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    switch (attribute.Name)
                    {
                        case "ID":
                            {
                                // continue moves on to the next attribute, so an unparsable ID
                                // leaves ID at 0.
                                if (!int.TryParse(attribute.Value, out val))
                                {
                                    continue;
                                }
                                ID = val;
                                break;
                            }

                        case "Name":
                            {
                                Name = attribute.Value;
                                break;
                            }
                    }
                }
            }

            if (node.ChildNodes != null && node.ChildNodes.Count > 0)
            {
                //get parameters of the Chromeleon VI
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    string textValue = childNode.InnerXml;
                    if (textValue != null)
                    {
                        textValue = textValue.Trim(' ', '\t', '\n', '\r');

                        switch (childNode.Name)
                        {
                            case "Description":
                                Description = textValue;
                                break;

                            case "Type":
                                try
                                {
                                    Type = (Type)Enum.Parse(typeof(Type), textValue);
                                }
                                catch
                                {
                                }//type is ignored
                                break;

                            case "Category":
                                try
                                {
                                    Category = (Category)Enum.Parse(typeof(Category), textValue);
                                }
                                catch
                                {
                                }//Category is ignored
                                break;

                            case "Units":
                                Units = textValue;
                                break;

                            case "DecimalPlaces":
                                {
                                    // continue moves on to the next child node, keeping the
                                    // default when the text does not parse.
                                    if (!int.TryParse(textValue, out val)) continue;
                                    DecimalPlaces = val;
                                    break;
                                }

                            case "Length":
                                {
                                    if (!int.TryParse(textValue, out val)) continue;
                                    Length = val;
                                    break;
                                }

                            case "UserLevel":
                                try
                                {
                                    AuditLevel = (AuditLevel)Enum.Parse(typeof(AuditLevel), textValue);
                                }
                                catch
                                {
                                }
                                break;

                            case "PollCycleDurationInSec":
                                // Zero or negative values are taken as they are.
                                if (int.TryParse(textValue, out val)) PollCycleDurationInSec = val;
                                break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates new property from xml configuration
    /// </summary>
    /// <param name="device">Owner of the property</param>
    /// <param name="ddk">object used to create device and properties</param>
    public void Create(IDevice device,IDDK ddk,MSDevice msDevice)
    {
        m_device = device;
        m_msDevice = msDevice;
        // Only the field matching Type is set here. UpdateValue picks the field by the same Type.
        switch (this.Type)
        {
            case VIDriverProperties.Type.Int32:
                //create properties
                ITypeInt intType = ddk.CreateInt(Int32.MinValue + 2, Int32.MaxValue - 2);
                intType.Unit = Units;
                m_intProperty = m_device.CreateProperty(Name, Description, intType);
                m_intProperty.AuditLevel = AuditLevel;
                break;

            case VIDriverProperties.Type.Boolean:
                // A Boolean is an int property limited to 0 and 1, with the names False and True.
                ITypeInt boolType = ddk.CreateInt(0, 1);
                boolType.AddNamedValue("False", 0);
                boolType.AddNamedValue("True", 1);

                m_intProperty = m_device.CreateProperty(Name, Description, boolType);
                m_intProperty.AuditLevel = AuditLevel;
                break;
            case VIDriverProperties.Type.Double:
                ITypeDouble doubleType = ddk.CreateDouble(Double.MinValue, Double.MaxValue, DecimalPlaces);
                doubleType.Unit = Units;
                m_doubleProperty = m_device.CreateProperty(Name, Description, doubleType);
                m_doubleProperty.AuditLevel = AuditLevel;
                break;

            // Length is 20 unless the XML supplies a parsable value.
            case VIDriverProperties.Type.String:
                // Create a string property
                var stringType = ddk.CreateString(Length);
                m_stringProperty = m_device.CreateProperty(Name, Description, stringType);
                m_stringProperty.AuditLevel = AuditLevel;
                break;
        }
    }

    /// <summary>
    /// Set scan property to VI property. The setting is done according to VI type.
    /// </summary>
    /// <param name="value">scan value for VI property</param>
    public void UpdateValue(object value)
    {
        try
        {
            switch (this.Type)
            {
                case VIDriverProperties.Type.Int32:
                    // Only a boxed int is accepted; long, short or numeric text is reported
                    // instead of converted. Null is passed to Update as a null int?.
                    if (value == null || value is int)
                    {
                        m_intProperty.Update((int?)value);
                    }
                    else
                    {
                        m_msDevice.OutputAuditMessageOnce(AuditLevel.AuditLevelError,
                            this.Name, string.Format(Resources.errUpdateProperty, this.Name, value));
                    }
                    break;

                case VIDriverProperties.Type.Boolean:
                    // Null leaves a Boolean unchanged, unlike Int32 and Double. Accepted inputs
                    // are "true" or "false" text in any case, or integer text. An integer outside
                    // 0..1 is still passed to Update.
                    if (value != null)
                    {
                        bool val1;
                        if (bool.TryParse(value.ToString(), out val1))
                        {
                            m_intProperty.Update(val1 ? 1 : 0);
                        }
                        else
                        {
                            int val2;
                            if (int.TryParse(value.ToString(), out val2))
                            {
                                m_intProperty.Update(val2);
                            }
                            else
                            {
                                m_msDevice.OutputAuditMessageOnce(AuditLevel.AuditLevelError,
                                    this.Name, string.Format(Resources.errUpdateProperty, this.Name, value));
                            }
                        }
                    }
                    break;

                case VIDriverProperties.Type.Double:
                    // "is double" rejects a boxed float, int or decimal, so those are reported
                    // rather than converted.
                    if (value == null || value is double)
                    {
                        m_doubleProperty.Update((double?)value);
                    }
                    else
                    {
                        m_msDevice.OutputAuditMessageOnce(AuditLevel.AuditLevelError,
                            this.Name, string.Format(Resources.errUpdateProperty, this.Name, value));
                    }
                    break;

                case VIDriverProperties.Type.String:
                    // Concatenation turns null into an empty string and anything else into its
                    // ToString text.
                    m_stringProperty.Update((string)(string.Empty+value));
                    break;
            }
        }
        catch (Exception ex)
        {
            // Exceptions from Update are reported on the owning device and not rethrown.
            m_device.AuditMessage(AuditLevel.AuditLevelError,
                string.Format(Resources.errExceptionOccured, "UpdateProperties", ex.Message, ex.StackTrace));
        }
    }
}

/// <summary>
/// Description of VIDriver properties from XML
/// </summary>
public class PropertyDescription
{
    /// <summary>
    /// list of properties defined in the configuration file
    /// </summary>
    List<Property> Properties { get; set; }

    /// <summary>
    /// List of groups defined in the configuration file
    /// </summary>
    List<Group> Groups { get; set; }

    /// <summary>
    /// Constructor of the properties description. This object is usually created in a driver's
    /// Init method. The parameter <c>xml</c> must contain all properties reported by the driver's
    /// device/module. Driver chooses desired properties and calls Create method on this object.
    /// </summary>
    /// <param name="xml">XML containing VIDriver description</param>
    public PropertyDescription(string xml)
    {
        XmlDocument doc = new XmlDocument();
        // With no resolver, no external DTD or entity referenced by the XML is fetched while
        // loading.
        doc.XmlResolver = null;
        doc.LoadXml(xml);


        // Only direct children of the root element are parsed. The lists are reset for each
        // element, and a loaded document has exactly one root element.
        foreach (XmlNode node in doc.ChildNodes)
        {
            if (node is XmlElement)
            {
                Properties = new List<Property>();
                Groups = new List<Group>();
                if (node != null && node.ChildNodes != null && node.ChildNodes.Count > 0)
                {
                    Parse(node.ChildNodes);
                }
            }
        }
    }

    /// <summary>
    /// Processed XML child nodes and created properties and groups from it. The parameter
    /// <c>nodeList</c> can contain nodes of <type>Property</type> and <type>Group</type> only
    /// other nodes are ignored
    /// </summary>
    /// <param name="nodeList"></param>
    public void Parse(XmlNodeList nodeList)
    {
        // Node names are matched case-sensitively. Any other node, including comments, is ignored.
        foreach (XmlNode node in nodeList)
        {
            switch (node.Name)
            {
                case "Property":
                    Property prop = new Property(node);
                    Properties.Add(prop);
                    break;

                case "Group":
                    Group group = new Group(node);
                    Groups.Add(group);
                    break;
            }
        }
    }

    /// <summary>
    /// Create properties and groups described in this object
    /// </summary>
    /// <param name="device">Device where properties belong to</param>
    /// <param name="ddk">DDK interface</param>
    public void Create(IDevice device, IDDK ddk, MSDevice msDevice)
    {
        // Top-level properties go directly on the given device. Unlike in Group.Create, an
        // exception here propagates to the caller.
        if (Properties != null)
        {
            foreach (Property prop in Properties)
            {
                prop.Create(device, ddk, msDevice);
            }
        }

        if (Groups != null)
        {
            foreach (Group group in Groups)
            {
                group.Create(device, ddk, msDevice);
            }
        }
    }

    /// <summary>
    /// Keys are poll intervals, as in FillPollList. A description without properties gives an empty
    /// map.
    /// </summary>
    public Dictionary<int, Dictionary<int, Property>> GetPollList()
    {
        Dictionary<int, Dictionary<int, Property>> pollList = new Dictionary<int, Dictionary<int, Property>>(); ;

        if (Properties != null)
        {
            foreach (Property prop in Properties)
            {
                int interval = prop.PollCycleDurationInSec;
                if (prop.Category != Category.EventDriven)
                {
                    interval = (int)prop.Category;
                }

                if (!pollList.ContainsKey(interval))
                {
                    pollList[interval] = new Dictionary<int, Property>();
                }
                pollList[interval][prop.ID] = prop;
            }
        }

        if (Groups != null)
        {
            foreach (var group in Groups)
            {
                group.FillPollList(ref pollList);
            }
        }
        return pollList;
    }


}
}
