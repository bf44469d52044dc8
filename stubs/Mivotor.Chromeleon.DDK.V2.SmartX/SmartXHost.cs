// Stand-in for the host system's part that runs a SmartX plug-in: hands it the device with one context (settings
// tree and tasks) each for smart startup, shutdown and standby, and describes the settings trees and the steps of the tasks per stage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX
{
    public partial class SmartStartupContext : ISmartStartup
    {
        public SmartStartupContext(ISmartXPlugIn plugIn, string name)
        {
            PlugIn = plugIn;
            SettingsImpl = new SmartXSettings(name);
            Tasks = new SmartXTaskCollection();
        }

        public ISmartXPlugIn PlugIn { get; private set; }
        public SmartXSettings SettingsImpl { get; private set; }
        public ISmartXSettings Settings { get { return SettingsImpl; } }
        public SmartXTaskCollection Tasks { get; private set; }
    }

    public partial class BaseMethod : IBaseMethod
    {
        private readonly IEditMethod m_Method;
        public BaseMethod(IEditMethod method) { m_Method = method; }
        public ISymbolTable SymbolTable { get { return m_Method.SymbolTable; } }
        public IEnumerable<ISymbolStep> GetAllSymbolSteps() { return m_Method.Stages.GetAllTimeSteps().SelectMany(t => t.SymbolSteps); }
    }

    public partial class SmartXPlugInContext : ISmartXPlugIn
    {
        public SmartXPlugInContext(IDevice symbol, IEditMethod method)
        {
            if (symbol == null) throw new ArgumentNullException("symbol");
            if (method == null) throw new ArgumentNullException("method");
            Symbol = symbol;
            BaseMethod = new BaseMethod(method);
            Startup = new SmartStartupContext(this, "Smart Startup");
            Shutdown = new SmartStartupContext(this, "Smart Shutdown");
            Standby = new SmartStartupContext(this, "Smart Standby");
        }

        public ISymbol Symbol { get; private set; }
        public IBaseMethod BaseMethod { get; private set; }
        public SmartStartupContext Startup { get; private set; }
        public SmartStartupContext Shutdown { get; private set; }
        public SmartStartupContext Standby { get; private set; }
        public ISmartStartup SmartStartup { get { return Startup; } }
        public ISmartStartup SmartShutdown { get { return Shutdown; } }
        public ISmartStartup SmartStandby { get { return Standby; } }

        /// <summary>Each smart action's settings tree, then the steps of its tasks per stage.</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            foreach (var context in new[] { Startup, Shutdown, Standby })
            {
                text.Append(context.SettingsImpl.Describe());
                if (context == Startup)
                {
                    text.AppendLine(" Tasks (startup):").Append(context.Tasks.Describe(StartupScope.Startup));
                    text.AppendLine(" Tasks (standby actions):").Append(context.Tasks.Describe(StartupScope.StandbyActions));
                }
                else text.AppendLine(" Tasks:").Append(context.Tasks.Describe(StartupScope.All));
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
