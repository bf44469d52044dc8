// Stand-in for the host system's UriHelper (Mivotor.Common.Utilities): holds the process-wide URI instrumentation options.
using Brimerel.Chromeleon.Instrumentation.Configuration;

namespace Mivotor.Common.Utilities
{
    public static partial class UriHelper
    {
        public static UriInstrumentationOptions UriInstrumentationOptions { get; set; }
    }
}
