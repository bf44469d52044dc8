// The driver's configuration, read from its XML file (see IntegralSP.config.xml beside the
// project): the module's address and demo mode, the options that are fitted and enabled, their
// start values, and the sub-devices (relays, TTL inputs, solenoids, analog inputs, calibrations)
// with the names their symbols get.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal class DriverConfiguration
    {
        private readonly XElement m_Root;

        private DriverConfiguration(XElement root)
        {
            m_Root = root;
        }

        internal static DriverConfiguration Load(string fileName)
        {
            return new DriverConfiguration(XDocument.Load(fileName).Root);
        }

        internal string DeviceName() => Text(m_Root, "Name", "IntegralSP");

        internal DemoModeType DemoMode() => (DemoModeType)Enum.Parse(typeof(DemoModeType), Text(m_Root, "DemoMode", "Normal"), true);

        internal string UsbAddress() => Text(m_Root, "UsbAddress", string.Empty);

        /// <summary>Milliseconds between two polling passes; 0 leaves the polling to the caller.</summary>
        internal int PollInterval() => (int)Number(m_Root, "PollInterval", 1000);

        internal bool SampleOverlapEnabled() => Enabled("SampleOverlap", 0);

        internal bool IOBoardEnabled() => Enabled("IOBoard", 0);

        internal bool VesselHeaterEnabled() => Enabled("VesselHeater", 0);

        internal bool VialCoolerEnabled() => Enabled("VialCooler", 0);

        internal bool TransducerEnabled() => Enabled("PressureTransducer", 0);

        internal bool PumpEnabled(int number) => Enabled("Pump", number);

        internal bool LiquidlevelSensorEnabled(int number) => Enabled("LiquidLevelSensor", number);

        internal bool RtdEnabled(int number) => Enabled("RTD", number);

        internal bool RotaryValveEnabled(int number) => Enabled("RotaryValve", number);

        internal bool FlowSensorEnabled(int number) => Enabled("FlowSensor", number);

        internal bool MixermotorEnabled(int number) => Enabled("MixerMotor", number);

        /// <summary>The style of the valve, the index of the ValveType named values.</summary>
        internal int RotaryValveType(int number) => (int)Number(Option("RotaryValve", number), "Type", 0);

        internal float GetPumpFlowRate(int number) => (float)Number(Option("Pump", number), "FlowRate", 0);

        /// <summary>limit 1 is the low limit, 2 the high limit.</summary>
        internal double FlowSensorLimit(int number, int limit) => Number(Option("FlowSensor", number), limit == 1 ? "LowLimit" : "HighLimit", 0);

        internal float GetVesselHeaterTemp() => (float)Number(Option("VesselHeater", 0), "Temperature", 0);

        internal float GetVialCoolerTemp() => (float)Number(Option("VialCooler", 0), "Temperature", 0);

        internal ushort GetMixerMotorSpeed() => (ushort)Number(Option("MixerMotor", 1), "Speed", 0);

        internal bool GetMixerMotorSenseControl() => Flag(Option("MixerMotor", 1), "SenseControl");

        /// <summary>Mixer motor 2 is driven by the DC voltage controller; this is its voltage.</summary>
        internal float GetDCVoltCtrlLevel() => (float)Number(Option("MixerMotor", 2), "Level", 0);

        internal bool IsDeviceEnabled(string key) => Flag(SubDevice(key), "Enabled");

        internal bool IsDeviceCalEnabled(string key) => Flag(SubDevice(key), "Enabled");

        internal bool IsSolenoidDeviceControl(string key) => Flag(SubDevice(key), "DeviceControl");

        internal ushort GetTTLMode(string key) => (ushort)Number(SubDevice(key), "Mode", 0);

        /// <summary>The symbol name configured for a sub-device; the key itself when none is.</summary>
        internal string SubDeviceName(string key) => Text(SubDevice(key), "Name", key);

        private XElement Option(string element, int number)
        {
            return m_Root.Elements(element).FirstOrDefault(e => number == 0 || (int)Number(e, "Number", 0) == number);
        }

        private XElement SubDevice(string key)
        {
            return m_Root.Elements("SubDevice").FirstOrDefault(e => (string)e.Attribute("Key") == key);
        }

        private bool Enabled(string element, int number) => Flag(Option(element, number), "Enabled");

        private static bool Flag(XElement element, string attribute)
        {
            return element != null && string.Equals((string)element.Attribute(attribute), "true", StringComparison.OrdinalIgnoreCase);
        }

        private static double Number(XElement element, string attribute, double defaultValue)
        {
            string text = element == null ? null : (string)element.Attribute(attribute);
            return text == null ? defaultValue : double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static string Text(XElement element, string attribute, string defaultValue)
        {
            string text = element == null ? null : (string)element.Attribute(attribute);
            return text ?? defaultValue;
        }
    }
}
