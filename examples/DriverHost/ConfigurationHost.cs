// The configuration program's part for a DDK V1 configuration plug-in: load it by DriverID, hand it the configuration XML,
// print its report and descriptors, open its dialog and print the XML after OK.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK;

namespace DriverHost
{
    public static class ConfigurationHost
    {
        /// <summary>args: plugin.dll DriverID configuration.xml [--instrument dir] [--debug] [--ok]</summary>
        public static int Run(string[] args, TextWriter output)
        {
            IConfigurationPlugin plugin = Load(args[0], args[1]);
            plugin.Configuration = File.ReadAllText(args[2]);
            plugin.InstrumentConfiguration = new HostInstrumentInfo();
            int instrumentIndex = Array.IndexOf(args, "--instrument");
            StandInInstrument instrument = new StandInInstrument(instrumentIndex > 0 ? args[instrumentIndex + 1] : Path.GetDirectoryName(Path.GetFullPath(args[2])), output);

            if (plugin is IConfigurationDescriptors descriptors)
            {
                output.WriteLine("ConnectInfo: " + descriptors.ConnectInfo);
                output.WriteLine("InstrumentInfo: " + descriptors.InstrumentInfo(new InstrumentID(1)));
            }
            output.WriteLine("ConfigurationReport:");
            output.WriteLine(plugin.ConfigurationReport);

            bool ok = ShowDialog(plugin, new ConfigExchange(args.Contains("--debug"), instrument), args.Contains("--ok"));
            output.WriteLine("dialog: " + (ok ? "OK" : "cancelled"));
            if (ok)
            {
                output.WriteLine("Configuration:");
                output.WriteLine(System.Xml.Linq.XDocument.Parse(plugin.Configuration).ToString());
            }
            return ok ? 0 : 1;
        }

        /// <summary>The class of the assembly that carries [DriverID(id)] and is a configuration plug-in.</summary>
        public static IConfigurationPlugin Load(string assemblyPath, string driverId)
        {
            Assembly assembly = DriverSession.LoadBeside(assemblyPath);
            Type type = assembly.GetTypes().FirstOrDefault(t => typeof(IConfigurationPlugin).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(DriverIDAttribute), false).Cast<DriverIDAttribute>().Any(a => a.ID == driverId));
            if (type == null) throw new InvalidOperationException("no configuration plug-in for " + driverId + " in " + assemblyPath);
            return (IConfigurationPlugin)Activator.CreateInstance(type);
        }

        /// <summary>Opens the plug-in's dialog; with pressOk the dialog's OK button is pressed once it shows.</summary>
        public static bool ShowDialog(IConfigurationPlugin plugin, IConfigDriverExchange exchange, bool pressOk)
        {
            Timer timer = null;
            if (pressOk)
            {
                timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                    IButtonControl ok = form?.AcceptButton ?? (IButtonControl)form?.Controls.Find("bu_OK", true).FirstOrDefault();
                    if (ok == null) return;
                    timer.Stop();
                    ok.PerformClick();
                };
                timer.Start();
            }
            try
            {
                return plugin.ShowConfigurationDialog(exchange);
            }
            finally
            {
                timer?.Dispose();
            }
        }
    }

    public class HostInstrumentInfo : IInstrumentInfo { }

    /// <summary>What the configuration program hands the dialog: debug mode and send-receive to the instrument.</summary>
    public class ConfigExchange : IConfigDriverExchange, IConfigSendReceive
    {
        private readonly StandInInstrument m_Instrument;

        public ConfigExchange(bool debugMode, StandInInstrument instrument)
        {
            DebugMode = debugMode;
            m_Instrument = instrument;
        }

        public bool DebugMode { get; private set; }
        public IWin32Window ParentWindow { get { return null; } }

        public void SendReceive(string inputString, out string outputString) { outputString = m_Instrument.Answer(inputString); }
        public void SendReceiveEx(string inputString, out string outputString) { outputString = m_Instrument.Answer(inputString); }
    }
}
