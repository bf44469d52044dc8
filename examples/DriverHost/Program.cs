// The instrument controller's part for one DDK V1 driver (and the configuration program's part for a configuration plug-in).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.DDK.Utility;

namespace DriverHost
{
    /// <summary>
    /// The first argument picks the mode: --config hands the other arguments to ConfigurationHost,
    /// and otherwise exactly two arguments load and serve one driver; the exit code is 0 on
    /// success, 1 when a line or the dialog failed, and 2 on wrong arguments.
    /// </summary>
    public static class Program
    {
        private const string Usage =
            "DriverHost <driver.dll> <configuration.xml>       then lines: list | set Dev.Prop value | command Dev.Cmd [Name=value ...]\n" +
            "                                                  | program file | sequence file | send text | connect | disconnect | quit\n" +
            "DriverHost --config <plugin.dll> <DriverID> <configuration.xml> [--instrument dir] [--debug] [--ok]";

        /// <summary>
        /// The configuration mode opens a Windows Forms dialog, which needs a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // At least four words are needed: the flag, the plug-in, the DriverID and the XML;
            // Skip(1) drops the flag, so Run sees the plug-in path as args[0].
            if (args.Length >= 4 && args[0] == "--config") return ConfigurationHost.Run(args.Skip(1).ToArray(), Console.Out);
            if (args.Length != 2) { Console.Error.WriteLine(Usage); return 2; }
            HostDDK ddk = new HostDDK(Console.Out);
            DriverSession session = DriverSession.Load(args[0], args[1], ddk);
            return session.Serve(Console.In) ? 0 : 1;
        }
    }

    /// <summary>One driver, loaded, initialised with the stand-in DDK and connected; reads typed lines.</summary>
    public class DriverSession
    {
        private readonly HostDDK m_DDK;
        private readonly InstrumentController m_Controller;
        /// <summary>
        /// Starts true because Start connects the driver before any line is served; Serve reads it
        /// so that a requested disconnect runs only while connected.
        /// </summary>
        private bool m_Connected = true;

        public DriverSession(IDriver driver, HostDDK ddk)
        {
            Driver = driver;
            m_DDK = ddk;
            m_Controller = new InstrumentController(ddk);
        }

        public IDriver Driver { get; private set; }
        public InstrumentController Controller { get { return m_Controller; } }

        /// <summary>
        /// Finds the IDriver class, creates it (a constructor taking one string gets the configuration file's path),
        /// hands the configuration XML to its Configuration property if it has one, then Init and Connect.
        /// </summary>
        public static DriverSession Load(string driverPath, string configurationPath, HostDDK ddk)
        {
            Assembly assembly = LoadBeside(driverPath);
            Type type = assembly.GetTypes().FirstOrDefault(t => typeof(IDriver).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
            if (type == null) throw new InvalidOperationException("no IDriver class in " + driverPath);
            return Start(type, configurationPath, ddk);
        }

        /// <summary>Loads a plug-in assembly; what it needs is found in its own folder.</summary>
        public static Assembly LoadBeside(string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            // Each call adds its own resolver, bound to its folder; a requested name such as 'Foo,
            // Version=…' is looked for as Foo.dll there, and returning null lets the runtime try
            // elsewhere.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string candidate = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            return Assembly.LoadFrom(Path.GetFullPath(path));
        }

        public static DriverSession Start(Type type, string configurationPath, HostDDK ddk)
        {
            string fullPath = Path.GetFullPath(configurationPath);
            // A public constructor taking one string wins and gets the full path of the
            // configuration file; otherwise the parameterless constructor is used, and Activator
            // throws if there is none.
            ConstructorInfo withPath = type.GetConstructor(new[] { typeof(string) });
            IDriver driver = (IDriver)(withPath != null ? withPath.Invoke(new object[] { fullPath }) : Activator.CreateInstance(type));
            PropertyInfo configuration = type.GetProperty("Configuration", typeof(string));
            // Only a writable string property named Configuration gets the file's text, and it is
            // set before Init so the driver has its configuration when initialised.
            if (configuration != null && configuration.CanWrite) configuration.SetValue(driver, File.ReadAllText(fullPath));

            DriverSession session = new DriverSession(driver, ddk);
            ddk.Print("driver " + type.FullName + ": Init");
            driver.Init(ddk);
            ddk.Print("driver: Connect");
            driver.Connect();
            return session;
        }

        /// <summary>Reads lines until quit or the end of the input; false when a line failed.</summary>
        public bool Serve(TextReader input)
        {
            bool ok = true;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with ';' are skipped without echo, so script
                // files can hold comments.
                if (line.Length == 0 || line.StartsWith(";")) continue;
                m_DDK.Print("> " + line);
                // quit leaves the loop without calling Execute; Quit then calls the driver's Exit,
                // as it also does at the end of input.
                if (line == "quit") break;
                // With &=, the result stays false once any line fails, while the later lines still
                // run.
                ok &= Execute(line);
                // When the DDK has flagged a disconnect request and the session is still
                // connected, a disconnect runs after the line; m_Connected keeps it from
                // repeating, and connect clears the flag.
                if (m_DDK.DisconnectRequested && m_Connected) ok &= Execute("disconnect");
            }
            Quit();
            return ok;
        }

        public bool Execute(string line)
        {
            var words = ProgramReader.SplitWords(line);
            // rest is the line after its first word, trimmed, so file paths and send text keep
            // their inner spaces; for example, 'send a b' gives rest 'a b'.
            string rest = line.Length > words[0].Length ? line.Substring(words[0].Length).Trim() : string.Empty;
            try
            {
                switch (words[0])
                {
                    case "list": List(); return true;
                    // A wrong word count prints the expected form through Fail and counts as a
                    // failed line.
                    case "set": return words.Count == 3 ? m_Controller.SetProperty(words[1], words[2]) : Fail("set Device.Property value");
                    case "command": return words.Count >= 2 ? m_Controller.RunCommand(words[1], ProgramReader.ReadArguments(words.Skip(2)).ToList()) : Fail("command Device.Command [Name=value ...]");
                    case "program": return m_Controller.RunProgram(ProgramReader.ReadProgramFile(m_DDK, rest));
                    case "sequence": return m_Controller.RunSequence(ProgramReader.ReadSequenceFile(m_DDK, rest));
                    case "send": return SendReceive(rest);
                    case "connect": m_DDK.DisconnectRequested = false; Driver.Connect(); m_Connected = true; m_DDK.Print("connected"); return true;
                    case "disconnect": m_Connected = false; Driver.Disconnect(); m_DDK.Print("disconnected"); return true;
                    default: return Fail("unknown line: " + line);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IOException || ex is InvalidOperationException)
            {
                // Only format, I/O and invalid-operation errors become a failed line; any other
                // exception leaves Execute and ends Serve.
                return Fail(ex.Message);
            }
        }

        private bool Fail(string message)
        {
            m_DDK.Print("error: " + message);
            return false;
        }

        public void List()
        {
            // Prints each device, then each property with its value and each command with its
            // parameter names; a '*' marks the required parameters.
            foreach (HostDevice device in m_DDK.Devices)
            {
                m_DDK.Print(device.Name + (string.IsNullOrEmpty(device.HelpText) ? "" : "  (" + device.HelpText + ")"));
                foreach (HostSymbol symbol in device.Descendants())
                {
                    if (symbol is HostProperty p) m_DDK.Print("  " + p.Path + " = " + p.ValueText + (p.Writeable ? "" : "  [read-only]"));
                    else if (symbol is HostCommand c) m_DDK.Print("  " + c.Path + "(" + string.Join(", ", c.Parameters.Select(x => x.Name + (x.Required ? "*" : ""))) + ")");
                }
            }
        }

        private bool SendReceive(string text)
        {
            // A driver without IDriverSendReceive makes send fail instead of throwing.
            IDriverSendReceive sendReceive = Driver as IDriverSendReceive;
            if (sendReceive == null) return Fail("the driver does not answer send-receive");
            string answer;
            sendReceive.OnSendReceive(m_DDK, text, out answer);
            m_DDK.Print("answer: " + answer);
            return true;
        }

        public void Quit()
        {
            m_DDK.Print("driver: Exit");
            // Exit is called whatever the connection state, with no disconnect before it.
            Driver.Exit();
        }
    }
}
