using System;
using System.IO;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

namespace Brimerel.LegacyMSDriver.Tests
{
    public class ScratchTests
    {
        private readonly ITestOutputHelper m_out;
        public ScratchTests(ITestOutputHelper o) { m_out = o; }

        [Fact]
        public void Explore()
        {
            using (MSDriverFixture f = new MSDriverFixture("", "TestMS", "VirDev", "VIDriverDomain.VIDriver", "Vacuum", 5))
            {
                Directory.CreateDirectory(Path.Combine(f.Folder, "MSDevice"));
                f.Start();
                f.WaitFor(() => f.Value("MSDevice.Ready").StartsWith("Ready"));
                bool ok = f.Session.Execute("sequence " + f.WriteSequence("0 Broadcast Inject\n0.5 End\n"));
                f.WaitFor(() => f.Value("MSDevice.Status").Contains("Running"));
                System.Threading.Thread.Sleep(3000); File.WriteAllText(Path.Combine(f.Folder, "stop.pgm"), "0 Broadcast Stop\n"); m_out.WriteLine("stop=" + f.Session.Execute("program " + Path.Combine(f.Folder, "stop.pgm"))); System.Threading.Thread.Sleep(3000); f.Session.Execute("list");
                m_out.WriteLine("ok=" + ok);
                foreach (string l in f.DDK.Lines.ToList()) m_out.WriteLine(l);
            }
        }
    }
}
