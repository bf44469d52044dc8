// Stand-in for the host system's DDK V1 entry points (Mivotor.Chromeleon.DDK): IDDK, the driver and configuration plug-in interfaces and their attributes.
using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.DDK
{
    /// <summary>What the instrument controller offers a driver.</summary>
    public partial interface IDDK
    {
        IDevice CreateDevice(string name, string helpText);
        ITypeInt CreateInt(int minimum, int maximum);
        ITypeDouble CreateDouble(double minimum, double maximum, int precision);
        ITypeString CreateString(int maxLength);
        void AuditMessage(AuditLevel level, string text);
        /// <summary>The driver asks the controller to disconnect it.</summary>
        void Disconnect();
    }

    /// <summary>A driver: the controller calls Init once, then Connect and Disconnect, and Exit at the end.</summary>
    public partial interface IDriver
    {
        void Init(IDDK ddk);
        void Connect();
        void Disconnect();
        void Exit();
    }

    /// <summary>A driver that answers strings from its configuration program.</summary>
    public partial interface IDriverSendReceive
    {
        void OnSendReceive(IDDK ddk, string inputString, out string outputString);
    }

    /// <summary>Names the driver a driver or configuration plug-in class belongs to.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public partial class DriverIDAttribute : Attribute
    {
        public DriverIDAttribute(string id) { ID = id; }
        public string ID { get; private set; }
    }

    /// <summary>Names the icon file that a configuration plug-in shows for its driver.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public partial class CustomIconAttribute : Attribute
    {
        public CustomIconAttribute(string fileName) { FileName = fileName; }
        public string FileName { get; private set; }
    }

    /// <summary>Base class of driver classes.</summary>
    public partial class DDKBase { }

    public enum DemoModeType { Normal, Demo }

    /// <summary>Names an instrument of the configuration.</summary>
    public partial struct InstrumentID
    {
        public InstrumentID(int number) { Number = number; }
        public int Number { get; private set; }
    }

    /// <summary>The instrument configuration that the configuration program hands to a plug-in.</summary>
    public partial interface IInstrumentInfo { }

    /// <summary>What the configuration program hands a plug-in's dialog.</summary>
    public partial interface IConfigDriverExchange
    {
        bool DebugMode { get; }
        IWin32Window ParentWindow { get; }
    }

    /// <summary>Strings sent to the driver (and through it the instrument), answered in kind.</summary>
    public partial interface IConfigSendReceive
    {
        void SendReceive(string inputString, out string outputString);
        void SendReceiveEx(string inputString, out string outputString);
    }

    /// <summary>A driver's configuration plug-in, loaded by the configuration program.</summary>
    public partial interface IConfigurationPlugin
    {
        string Configuration { get; set; }
        string ConfigurationReport { get; }
        IInstrumentInfo InstrumentConfiguration { set; }
        bool ShowConfigurationDialog(IConfigDriverExchange configDriverExchange);
    }

    public partial interface IConfigurationDescriptors
    {
        string ConnectInfo { get; }
        string InstrumentInfo(InstrumentID instrumentId);
    }
}
