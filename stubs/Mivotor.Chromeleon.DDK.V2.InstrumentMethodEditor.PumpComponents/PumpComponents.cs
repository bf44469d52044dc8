// Stand-in for the host system's internal pump editor components
// (namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents), as the VPump
// editor plug-in (006) calls them: the support for pumps combined in one system, and the gradient page.
// The gradient page hands on to the component library's PumpGradientComponent.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.PumpComponents
{
    /// <summary>
    /// What the editor does for a pump plug-in's flow units when they form one system with other pumps. A stand-alone
    /// pump (all this stand-in knows of) keeps its flow units in their order and shows its gradient page.
    /// </summary>
    public partial class PumpSystemSolutionSupport
    {
        public PumpSystemSolutionSupport(IEditorPlugIn plugIn)
        {
            if (plugIn == null) throw new ArgumentNullException("plugIn");
            PlugIn = plugIn;
        }

        public IEditorPlugIn PlugIn { get; private set; }

        public IEnumerable<IDevice> AdjustFlowUnitDeviceOrder(IEnumerable<IDevice> devices)
        {
            return devices;
        }

        public bool ShowGradientPage()
        {
            return true;
        }
    }

    /// <summary>Joins a pump's general page to the system support: keeps the page and its eluent name controllers.</summary>
    public partial class PumpGeneralPageSystemSolutionSupport
    {
        public PumpGeneralPageSystemSolutionSupport(PumpSystemSolutionSupport systemSupport, IPage page,
            Func<IEnumerable<PropertyStepTextController>> getEluentNameControllers)
        {
            if (systemSupport == null) throw new ArgumentNullException("systemSupport");
            if (page == null) throw new ArgumentNullException("page");
            SystemSupport = systemSupport;
            Page = page;
            EluentNameControllers = getEluentNameControllers;
        }

        public PumpSystemSolutionSupport SystemSupport { get; private set; }
        public IPage Page { get; private set; }
        public Func<IEnumerable<PropertyStepTextController>> EluentNameControllers { get; private set; }
    }

    /// <summary>The flow and gradient page of a pump: the component library's gradient grid and plot, filled when the page is initialized.</summary>
    public partial class PumpGradientPage : UserControl, IInitPage
    {
        private readonly IPumpDescription m_Pump;

        public PumpGradientPage(IPumpDescription pump)
        {
            if (pump == null) throw new ArgumentNullException("pump");
            m_Pump = pump;
            GradientComponent = new PumpGradientComponent { Dock = DockStyle.Fill };
            Size = GradientComponent.Size;
            Controls.Add(GradientComponent);
        }

        public PumpGradientComponent GradientComponent { get; private set; }
        public bool CreateDefaultGradient { get; set; }
        public bool AllowEmptyGradientCells { get; set; }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            GradientComponent.CreateDefaultGradient = CreateDefaultGradient;
            GradientComponent.AllowEmptyGradientCells = AllowEmptyGradientCells;
            GradientComponent.Initialize(m_Pump, page.Component);
        }
    }
}
