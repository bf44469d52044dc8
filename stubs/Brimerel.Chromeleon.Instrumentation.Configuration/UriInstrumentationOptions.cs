// Stand-in for the host system's UriInstrumentationOptions (Brimerel.Chromeleon.Instrumentation.Configuration): whether the URIs the servers use are traced.
using System.Xml.Linq;

namespace Brimerel.Chromeleon.Instrumentation.Configuration
{
    public partial class UriInstrumentationOptions
    {
        public bool Enabled { get; set; }

        /// <summary>Reads &lt;UriOptions Enabled="true|false"/&gt; below <paramref name="root"/>; a missing element or attribute means off.</summary>
        public static UriInstrumentationOptions ReadUriOptions(XElement root)
        {
            XElement element = root.Element("UriOptions");
            return new UriInstrumentationOptions { Enabled = (bool?)element?.Attribute("Enabled") ?? false };
        }
    }
}
