// Stand-in for the host system's DDK V2 driver attributes (namespace Mivotor.Chromeleon.DDK.V2.Driver).
using System;

namespace Mivotor.Chromeleon.DDK.V2.Driver
{
    /// <summary>Names the driver(s) a plug-in class belongs to; the host loads the class for a device whose driver has that ID.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public partial class DriverIDAttribute : Attribute
    {
        public DriverIDAttribute(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }
    }
}
