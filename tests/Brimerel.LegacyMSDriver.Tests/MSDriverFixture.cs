// Starts the MS driver through the example host as the instrument controller does, on a
// configuration of its own, and waits for what the driver does on its own threads.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Brimerel.LegacyMSDriver;
using DriverHost;
using Microsoft.Win32;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.Symbols;

namespace Brimerel.LegacyMSDriver.Tests
{
    /// <summary>
    /// Each instance owns a GUID-named temp folder and, when an MS type is given, a registry key
    /// under HKLM; Dispose quits the session and removes both.
    /// </summary>
    public sealed class MSDriverFixture : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps config.xml, method.gz, run.pgm and run.seq of one fixture apart
        /// from those of any other fixture.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "MSDriverTests-" + Guid.NewGuid().ToString("N"));
        public readonly HostDDK DDK = new HostDDK(null);
        public readonly string MsType;
        public DriverSession Session;

        /// <summary>A driver on the given parameters; an MS type is registered as installed with its values.</summary>
        public MSDriverFixture(string parameters, string msType = "", params object[] registryValues)
        {
            Directory.CreateDirectory(Folder);
            DDK.DataDirectory = Folder;
            MsType = msType;
            // An empty msType creates no registry key, and Dispose then skips the deletion as
            // well.
            if (msType.Length > 0)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(MSDriver.REG_KEY_INSTALLED_DEVICES + msType))
                {
                    // registryValues holds name/value pairs: even indexes are names cast to
                    // string, odd ones their values; ("Port", 4, "Mode", "x") sets two values, so
                    // the values must come in pairs.
                    for (int i = 0; i < registryValues.Length; i += 2)
                    {
                        key.SetValue((string)registryValues[i], registryValues[i + 1]);
                    }
                }
            }
            // One state machine serves the process: a new driver gets a new one.
            typeof(MSDriver).Assembly.GetType("CodeGenerator.StateMachine").GetField("m_stateMachineInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // msType goes into the MSType parameter, and parameters is inserted as raw XML inside
            // the Device element after it; Start reads this file.
            File.WriteAllText(Path.Combine(Folder, "config.xml"),
                "<Configuration><Driver><Device name=\"MainDevice\"><Parameter name=\"DeviceName\">MSDevice</Parameter>" +
                "<Parameter name=\"MSType\">" + msType + "</Parameter>" + parameters + "</Device></Driver></Configuration>");
        }

        /// <summary>
        /// Valid only after Start; before that Session is null.
        /// </summary>
        public MSDriver Driver { get { return (MSDriver)Session.Driver; } }

        /// <summary>
        /// The device name comes from the DeviceName parameter written into config.xml; First
        /// throws if the driver has not created it.
        /// </summary>
        public HostDevice Device { get { return DDK.Devices.First(d => d.Name == "MSDevice"); } }

        public void Start(bool licensed = true)
        {
            if (licensed)
            {
                // With licensed false the feature is not granted, so a test can start the driver
                // without it.
                DDK.GrantLicenseFeature(LicenseFeature.UniversalDeviceWithLCMethod, 2);
            }
            Session = DriverSession.Load(typeof(MSDriver).Assembly.Location, Path.Combine(Folder, "config.xml"), DDK);
        }

        public string Value(string path)
        {
            // The path must name a property; a command or unknown symbol fails the cast or gives
            // null.
            return ((HostProperty)DDK.FindSymbol(path)).ValueText;
        }

        /// <summary>
        /// The condition is tested before any sleep, so one already true returns at once; otherwise
        /// it is polled every 50 ms, about 160 times for the default 8000 ms, and false means the
        /// time ran out.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int milliseconds = 8000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        public bool Audited(string text)
        {
            // The audit trail is turned into a list before the search, and the match is a
            // case-sensitive substring test on each entry's text.
            return DDK.AuditTrail.ToList().Any(e => e.Text.Contains(text));
        }

        /// <summary>A program file of the sample's run with the MS method as its blob, and a sequence of one sample running it.</summary>
        public string WriteSequence(string programSteps)
        {
            // The method XML carries UTF-16 text and four data bytes, each as Base64; the whole
            // XML is then UTF-8 encoded and gzip-compressed.
            string xml = "<Method><Content><Text>" + Convert.ToBase64String(Encoding.Unicode.GetBytes("scan 100-1000")) + "</Text>" +
                "<Data>" + Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) + "</Data></Content></Method>";
            using (MemoryStream packed = new MemoryStream())
            {
                // The GZipStream is disposed before packed.ToArray, so the compressed data is
                // fully written to packed when it is read.
                using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(xml);
                    zip.Write(bytes, 0, bytes.Length);
                }
                File.WriteAllBytes(Path.Combine(Folder, "method.gz"), packed.ToArray());
            }
            // The first program line names the blob "method." plus the MS type and its file; the
            // given steps follow.
            File.WriteAllText(Path.Combine(Folder, "run.pgm"), "Blob method." + MsType + " method.gz\n" + programSteps);
            // The sequence has one row that runs run.pgm; the path returned is the one to pass to
            // the host.
            File.WriteAllText(Path.Combine(Folder, "run.seq"), "1 RA1 1.0 Unknown run.pgm\n");
            return Path.Combine(Folder, "run.seq");
        }

        public void Dispose()
        {
            // Session stays null if Start was never called.
            if (Session != null)
            {
                Session.Quit();
            }
            if (MsType.Length > 0)
            {
                // With false, DeleteSubKeyTree does not throw when the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(MSDriver.REG_KEY_INSTALLED_DEVICES + MsType, false);
            }
            Directory.Delete(Folder, true);
        }
    }
}
