// Test helper: the IntegralSP driver started by the driver example host on the shipped sample
// configuration (its own module address, polling left to the test), with the module stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DriverHost;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.IntegralSP.Module;

namespace Mivotor.Chromeleon.IntegralSP.Tests
{
    internal sealed class ModuleSession : IDisposable
    {
        private static readonly string s_SampleConfiguration = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(Driver).Assembly.CodeBase).LocalPath), Driver.DefaultConfigurationFile);

        private readonly List<string> m_Files = new List<string>();

        /// <summary>Starts the driver; edit changes the sample configuration first, prepare the module.</summary>
        public ModuleSession(Action<XElement> edit = null, Action<IntegralSPModule> prepare = null)
        {
            string address = "test-" + Guid.NewGuid().ToString("N");
            Module = IntegralSPModule.Open(address);
            prepare?.Invoke(Module);
            XElement root = XDocument.Load(s_SampleConfiguration).Root;
            root.SetAttributeValue("UsbAddress", address);
            root.SetAttributeValue("PollInterval", "0");
            edit?.Invoke(root);
            string file = Write(".xml", root.ToString());
            DDK = new HostDDK(null);
            Host = DriverSession.Start(typeof(Driver), file, DDK);
            Driver = (Driver)Host.Driver;
        }

        public HostDDK DDK { get; }
        public DriverSession Host { get; }
        public Driver Driver { get; }
        public IntegralSPModule Module { get; }
        public IntegralSPDevice Main => Driver.Main;

        /// <summary>Polling passes of the driver (the first one reads the module's start values).</summary>
        public void Poll(int passes = 1)
        {
            for (int i = 0; i < passes; i++)
                Driver.Poll();
        }

        public bool Execute(string line) => Host.Execute(line);

        /// <summary>Runs a program given as lines "time step".</summary>
        public bool RunProgram(params string[] lines) => Execute("program " + Write(".pgm", string.Join("\n", lines) + "\n"));

        public string Write(string extension, string text)
        {
            string file = Path.Combine(Path.GetTempPath(), "IntegralSP-" + Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(file, text);
            m_Files.Add(file);
            return file;
        }

        /// <summary>Reads four bytes of a module register.</summary>
        public byte[] ModuleRegister(ushort id)
        {
            var data = new byte[4];
            Module.Query(id, null, 0, data, 4);
            return data;
        }

        public HostSymbol Symbol(string path) => DDK.FindSymbol(path);

        public object Value(string path) => ((HostProperty)DDK.FindSymbol(path)).BoxedValue;

        public IEnumerable<string> Audits => DDK.AuditTrail.Select(e => e.Text).ToList();

        /// <summary>The commands the module received since the mark, as code and value bytes.</summary>
        public List<KeyValuePair<ushort, byte[]>> Received(int mark = 0) => Module.Received.Skip(mark).ToList();

        public void Dispose()
        {
            Driver.Exit();
            foreach (string file in m_Files)
                File.Delete(file);
        }
    }
}
