/*
 * Builds a WinForms page that stacks one valve control per device in a flow panel, each wired to
 * the "On"/"Off" commands and a "Duration" parameter. The constructor creates the controls, and
 * Initialize later sets the host page's help topic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    public class GsvValvePage : UserControl, IInitPage
    {
        /// <summary>
        /// The same command array instance is handed to every valve control the constructor
        /// creates.
        /// </summary>
        private readonly string[] m_CommandNames = { "On", "Off" };
        private const string m_ParameterName = "Duration";

        private IContainer components;
        private FlowLayoutPanel m_FlowLayPan;

        public GsvValvePage()
        {
            InitializeComponent();
        }

        public GsvValvePage(ICollection<IDevice> valves)
        {
            InitializeComponent();

            // An empty collection also raises ArgumentNullException, not only a null one.
            if (valves == null || valves.Count == 0)
            {
                throw new ArgumentNullException("valves");
            }

            foreach (var valve in valves)
            {
                // A device whose control throws while being built is skipped, so the panel can end
                // up with fewer controls than devices, or none.
                try
                {
                    if (valve != null)
                    {
                        var control = new ValvesWithDurationParameterControl(valve, this.m_CommandNames, m_ParameterName, Properties.Resources.ParameterDurationLabel);

                        m_FlowLayPan.Controls.Add(control);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Host pages that don't implement IPageHelpSupport are left without a help topic.
            var helpTopicID = page as IPageHelpSupport;
            if (helpTopicID != null)
                helpTopicID.TopicId = Chromeleon.Help.HelpTopicId.Valve;

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The panel's layout properties come from resource keys applied between SuspendLayout and
        /// ResumeLayout.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(GsvValvePage));
            m_FlowLayPan = new FlowLayoutPanel();
            SuspendLayout();
            resources.ApplyResources(m_FlowLayPan, "m_FlowLayPan");
            m_FlowLayPan.Name = "m_FlowLayPan";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_FlowLayPan);
            Name = "GsvValvePage";
            ResumeLayout(false);
        }
    }
}
