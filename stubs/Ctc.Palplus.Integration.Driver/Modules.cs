// Stand-in for the autosampler vendor's integration driver (Ctc.Palplus.Integration.Driver and .Modules):
// the modules of an instrument (trays, agitator) with their named parameters.
using System.Collections.Generic;

namespace Ctc.Palplus.Integration.Driver
{
    /// <summary>A module of the instrument, described by named parameters.</summary>
    public partial interface IModule
    {
        string Name { get; }
        IDictionary<string, object> Parameters { get; }
    }
}

namespace Ctc.Palplus.Integration.Driver.Modules
{
    /// <summary>A tray: parameters Name, Count, SlotIndex, SlotName, TrayType, TrayVialTypeName.</summary>
    public partial interface ITray : IModule
    {
    }

    public partial class Module : IModule
    {
        public Module(string name) { Name = name; }
        public string Name { get; private set; }
        public IDictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
    }

    public partial class Tray : Module, ITray
    {
        public Tray(string name) : base(name) { }
    }
}
