// Stand-in for the TriPlus II driver common library: the configured vial range and the vial names shown for positions.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TriPlusII.CmDDK.Common
{
    /// <summary>Positions MinVial to MaxVial; VialList names positions from MinVial on, in order.</summary>
    public partial class ConfigurationSettingsValue
    {
        [XmlAttribute] public int MinVial { get; set; } = 1;
        [XmlAttribute] public int MaxVial { get; set; } = 1000;
        [XmlElement("Vial")] public List<string> VialList { get; set; } = new List<string>();
    }
}
