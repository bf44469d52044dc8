/*
 * Loads optional URI instrumentation settings from an XML file and installs them globally on
 * UriHelper. Apply is called once from Main after the arguments are parsed. Read leaves file
 * handling to ConfigurationHelper and builds the options from the named root element. Any failure
 * is swallowed, so a missing or malformed file leaves UriHelper unchanged.
 */
using Mivotor.Common.Utilities;
using Brimerel.Chromeleon.Instrumentation.Configuration;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class InstrumentationConfiguration
    {
        private static readonly string s_FileName = "ServiceHost.exe.Instrumentation.xml";
        private static readonly string s_RootElementName = "InstrumentationConfiguration";

        public UriInstrumentationOptions UriOptions { get; set; }

        public static void Apply()
        {
            try
            {
                var config = Read();
                if (config != null)
                {
                    Mivotor.Common.Utilities.UriHelper.UriInstrumentationOptions = config.UriOptions;
                }
            }
            catch { }
        }

        private static InstrumentationConfiguration Read()
        {
            return ConfigurationHelper.ReadRootElement<InstrumentationConfiguration>(
                    s_FileName,
                    s_RootElementName,
                    root => (new InstrumentationConfiguration() { UriOptions = UriInstrumentationOptions.ReadUriOptions(root) }));
        }
    }
}
