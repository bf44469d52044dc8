// Stand-in for the TriPlus II data objects: the instrument configuration, its status, method data
// (held as XML in a method blob), the sequence handed to the service, and sample results.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Brimerel.TriPlusII.Definitions;

namespace Brimerel.TriPlusII.DataObjects
{
    /// <summary>What the driver is configured with: its options and the instrument's trays, syringes and agitator.</summary>
    public partial class TriPlusIIConfigurationData
    {
        [XmlAttribute] public bool IsReadBarcode { get; set; }
        [XmlAttribute] public bool IsDisableHandheldControl { get; set; }
        [XmlAttribute] public bool IsExtractInjectionVolumeFromMethod { get; set; }
        /// <summary>Volume (µL) of the syringe on the injector at start.</summary>
        [XmlAttribute] public double MountedSyringe { get; set; } = 10;
        /// <summary>Volumes (µL) of the syringes in the tool rack, separated by blanks.</summary>
        [XmlAttribute] public string ToolRack { get; set; } = "";
        /// <summary>The vial type the agitator takes; empty when there is no agitator.</summary>
        [XmlAttribute] public string AgitatorVialType { get; set; } = "";
        [XmlElement("TrayContainer")] public List<TrayContainerData> TrayContainers { get; set; } = new List<TrayContainerData>();
        /// <summary>Vials with a barcode label, and positions with no vial.</summary>
        [XmlElement("Vial")] public List<VialData> Vials { get; set; } = new List<VialData>();

        public IEnumerable<double> ToolRackSyringes()
        {
            return (ToolRack ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture));
        }

        public static TriPlusIIConfigurationData FromXml(string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return (TriPlusIIConfigurationData)new XmlSerializer(typeof(TriPlusIIConfigurationData)).Deserialize(reader);
        }

        /// <summary>The configuration as XML text.</summary>
        public override string ToString()
        {
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                new XmlSerializer(typeof(TriPlusIIConfigurationData)).Serialize(writer, this);
                return writer.ToString();
            }
        }
    }

    public partial class TrayContainerData
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlElement("Tray")] public List<TrayData> Trays { get; set; } = new List<TrayData>();
    }

    public partial class TrayData
    {
        [XmlAttribute] public int SlotIndex { get; set; } = 1;
        [XmlAttribute] public string TrayType { get; set; }
        [XmlAttribute] public string VialType { get; set; } = "";
    }

    /// <summary>Position counts over all trays, container by container, from 1.</summary>
    public partial class VialData
    {
        [XmlAttribute] public int Position { get; set; }
        [XmlAttribute] public string Barcode { get; set; }
        [XmlAttribute] public bool Empty { get; set; }
    }

    public enum VirInstStatus
    {
        NOT_CONNECTED,
        IDLE,
        BUSY,
        ERROR,
    }

    /// <summary>A snapshot of the instrument's status.</summary>
    public partial class TriPlusIIStatusData
    {
        public string StatusMessage { get; set; } = "";
        public string LastError { get; set; } = "";
        public string HardwareVersion { get; set; } = "";
        public string FirmwareVersion { get; set; } = "";
        public VirInstStatus VirInstStatus { get; set; }
        public bool IsAlive { get; set; }
        /// <summary>The last sample's preparation and injection are over (ErrorMessage tells what went wrong, if anything).</summary>
        public bool IsPreviousSampleDone { get; set; } = true;
        public string ErrorMessage { get; set; } = "";
        public bool IsHasErrorInSequenceRun { get; set; }
    }

    public partial class InjectorData
    {
        /// <summary>µL</summary>
        [XmlAttribute] public double SyringeVolume { get; set; } = 10;
        /// <summary>mL, for the headspace modes.</summary>
        [XmlAttribute] public double HSSyringeVolume { get; set; } = 2.5;
        /// <summary>µL, used when the configuration takes the volume from the method.</summary>
        [XmlAttribute] public double InjectionVolume { get; set; } = 1;
    }

    /// <summary>A TriPlus II method, as it is stored (XML) in the method blob.</summary>
    public partial class TriPlusIIMethodData
    {
        [XmlAttribute] public eWorkingMode WorkingMode { get; set; }
        /// <summary>Minutes.</summary>
        [XmlAttribute] public double IncubationTime { get; set; }
        public InjectorData FirstInjectorData { get; set; } = new InjectorData();
        public string MethodScript { get; set; } = "";

        public bool IsIncubating
        {
            get { return WorkingMode == eWorkingMode.HS || WorkingMode == eWorkingMode.HSHC || WorkingMode == eWorkingMode.DynamicHeadspace || WorkingMode == eWorkingMode.ITEX; }
        }

        /// <summary>The syringe (µL) the method injects with.</summary>
        public double SyringeVolume
        {
            get { return IsIncubating && WorkingMode != eWorkingMode.ITEX ? FirstInjectorData.HSSyringeVolume * 1000 : FirstInjectorData.SyringeVolume; }
        }

        public string GetScripName() { return "TriPlusII." + WorkingMode; }

        public Dictionary<string, string> GetMethodParameters()
        {
            return new Dictionary<string, string>
            {
                { "WorkingMode", WorkingMode.ToString() },
                { "Syringe", SyringeVolume.ToString(CultureInfo.InvariantCulture) },
                { "IncubationTime", IncubationTime.ToString(CultureInfo.InvariantCulture) },
                { "InjectionVolume", FirstInjectorData.InjectionVolume.ToString(CultureInfo.InvariantCulture) },
            };
        }

        public List<AuditDataInfo> GetAuditDataInfos()
        {
            return new List<AuditDataInfo>
            {
                new AuditDataInfo("Method", new Dictionary<string, string> { { "Working mode", WorkingMode.ToString() }, { "Incubation time", IncubationTime.ToString(CultureInfo.InvariantCulture) + " min" } }),
                new AuditDataInfo("Injector", new Dictionary<string, string> { { "Syringe", SyringeVolume.ToString(CultureInfo.InvariantCulture) + " µL" }, { "Injection volume", FirstInjectorData.InjectionVolume.ToString(CultureInfo.InvariantCulture) + " µL" } }),
            };
        }
    }

    /// <summary>A named group of method values for the audit trail.</summary>
    public partial class AuditDataInfo
    {
        public AuditDataInfo(string displayName, IDictionary<string, string> values) { DisplayName = displayName; Values = values; }
        public string DisplayName { get; private set; }
        public IDictionary<string, string> Values { get; private set; }
    }

    /// <summary>A sequence, one entry per row in each list, in row order.</summary>
    public partial class SequenceInfo
    {
        public List<int> RowNumbers { get; } = new List<int>();
        public List<string> Vials { get; } = new List<string>();
        public List<string> InstrumentMethodFiles { get; } = new List<string>();
        public List<byte[]> InstrumentMethodData { get; } = new List<byte[]>();
        public List<double> InjectionVolumes { get; } = new List<double>();
        public List<bool> BlankRun { get; } = new List<bool>();
    }

    /// <summary>What the instrument read for a sample (its barcode).</summary>
    public partial class SampleResultInfo
    {
        public SampleResultInfo(int position, object data) { Position = position; Data = data; }
        public int Position { get; private set; }
        public object Data { get; private set; }
    }
}
