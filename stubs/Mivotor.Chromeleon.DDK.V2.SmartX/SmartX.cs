// Stand-in for the host system's SmartX plug-in interface (namespace
// Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX): what a SmartX plug-in is handed, the settings nodes
// it builds, setting IDs and the stage, scope and category enums.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>The instrument method a SmartX plug-in builds its steps for.</summary>
    public partial interface IBaseMethod
    {
        ISymbolTable SymbolTable { get; }
        IEnumerable<ISymbolStep> GetAllSymbolSteps();
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    public enum DeviceCategory
    {
        Pump,
    }

    /// <summary>Stages of smart startup and standby actions, in run order.</summary>
    public enum SmartStartupStage
    {
        System,
        Equilibrate,
        DaedalusReady,
        Standby,
        UnloadMethod,
    }

    /// <summary>Stages of smart shutdown and standby, in run order.</summary>
    public enum SmartShutdownStage
    {
        RampDown,
        Ready,
    }

    /// <summary>Which smart startup runs a task: the startup itself, the standby actions, or both.</summary>
    [Flags]
    public enum StartupScope
    {
        Startup = 1,
        StandbyActions = 2,
        All = Startup | StandbyActions,
    }

    public partial interface IPlugInBase
    {
        ISymbol Symbol { get; }
        IBaseMethod BaseMethod { get; }
    }

    /// <summary>What the host hands a SmartX plug-in: its device and one context per smart action.</summary>
    public partial interface ISmartXPlugIn : IPlugInBase
    {
        ISmartStartup SmartStartup { get; }
        ISmartStartup SmartShutdown { get; }
        ISmartStartup SmartStandby { get; }
    }

    /// <summary>Implemented by a SmartX plug-in; the host calls Initialize once for the device.</summary>
    public partial interface IInitSmartXPlugIn
    {
        void Initialize(ISmartXPlugIn plugIn);
    }

    /// <summary>One smart action (startup, shutdown or standby): its settings tree and its tasks.</summary>
    public partial interface ISmartStartup
    {
        ISmartXPlugIn PlugIn { get; }
        ISmartXSettings Settings { get; }
        SmartXTaskCollection Tasks { get; }
    }

    /// <summary>Names a setting: the device and a name unique for it within one settings tree.</summary>
    public partial class SettingsID : IEquatable<SettingsID>
    {
        public SettingsID(ISymbol device, string name)
        {
            if (device == null) throw new ArgumentNullException("device");
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Value = device.Path + "/" + name;
        }

        public string Value { get; private set; }
        public bool Equals(SettingsID other) { return other != null && other.Value == Value; }
        public override bool Equals(object obj) { return Equals(obj as SettingsID); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value; }
    }

    public partial interface ISmartXSettingsNode
    {
        string Name { get; }
        string HelpText { get; set; }
        bool IsAdvancedSetting { get; set; }
        IList<ISmartXSettingsNode> Children { get; }
        ISmartXSettingsNode Parent { get; }
        /// <summary>True when the user selected the node, or it cannot be selected.</summary>
        bool Selected { get; }
        /// <summary>True when the node and all above it are selected.</summary>
        bool CanCreateSteps { get; }
        void SetSelectable(bool selectable);
        /// <summary>Sets whether a selectable node starts out selected.</summary>
        void UpdateDefaultSelected(bool selected);
    }

    public partial interface ISmartXCategoryNode : ISmartXSettingsNode
    {
    }

    /// <summary>A setting for one property: the value a task writes to it.</summary>
    public partial interface ISmartXPropertyNode : ISmartXSettingsNode
    {
        IProperty Property { get; }
        double? Value { get; set; }
        /// <summary>The message of a failed constraint, else null.</summary>
        string ErrorText { get; set; }
        event EventHandler ValueChanged;
    }

    /// <summary>A flow gradient the user defines for a device (time and flow points).</summary>
    public partial interface ISmartXCustomGradientNode : ISmartXSettingsNode
    {
        ISymbol Device { get; }
        IList<KeyValuePair<MethodTime, double>> Points { get; }
    }

    /// <summary>Creates the settings nodes of one smart action; the tree hangs below Root.</summary>
    public partial interface ISmartXSettings
    {
        ISmartXCategoryNode Root { get; }
        ISmartXCategoryNode CreateCategoryNode(SettingsID id, string name);
        ISmartXCategoryNode CreateCategoryNode(ISymbol device, string id, string name, string helpText);
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string name);
        /// <summary>A null default takes the property's current value.</summary>
        ISmartXPropertyNode CreatePropertyNode(IProperty property, string name, double? defaultValue);
        ISmartXCustomGradientNode CreateCustomGradientNode(SettingsID id, ISymbol device, string name);
    }
}
