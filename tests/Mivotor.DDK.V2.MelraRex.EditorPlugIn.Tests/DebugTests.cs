using System;
using Xunit;
using Xunit.Abstractions;
namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn.Tests
{
    public class DebugTests
    {
        private readonly ITestOutputHelper m_Out;
        public DebugTests(ITestOutputHelper o) { m_Out = o; }
        [Fact]
        public void Dbg()
        {
            var s = new GcSession("TQTrace.device.xml");
            var p = s.Page("FrontInlet");
            m_Out.WriteLine("before enabled=" + p.Component.Enabled + "\n" + s.Method + "--");
            p.Component.PageEnterEvent += (o, e) => m_Out.WriteLine("in handler: enabled=" + p.Component.Enabled + " use=" + GcSession.Find<System.Windows.Forms.CheckBox>(p.Control, c => c.Name == "checkBoUseInlet").Checked + " children=" + ((Mivotor.Chromeleon.DDK.V2.Host.EditorComponent)p.Component).ChildrenImpl.Count);
            s.Enter("FrontInlet");
            m_Out.WriteLine("after enabled=" + p.Component.Enabled + " use=" + GcSession.Find<System.Windows.Forms.CheckBox>(p.Control, c => c.Name == "checkBoUseInlet").Checked);
            m_Out.WriteLine(s.Method);
        }
    }
}
