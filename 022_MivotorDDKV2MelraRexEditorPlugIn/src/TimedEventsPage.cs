/*
 * Wraps a GcTimedEventsPage for one device symbol in a user control, limited to the "State" view
 * item and filling the whole control. Initialize then sets the help topic on the editor page that
 * hosts it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    public class TimedEventsPage : UserControl, IInitPage
    {
        #region Private fields

        private readonly ISymbol m_Device;
        private IContainer components;

        #endregion


        #region Constructors

        /// <summary>
        /// Leaves m_Device null and adds no inner page; only the designer path runs.
        /// </summary>
        public TimedEventsPage()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimedEventsPage"/> class
        /// </summary>
        /// <param name="device">The root symbol of this device</param>
        public TimedEventsPage(ISymbol device)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            m_Device = device;
            // Only timed events for the State item are offered in the grid.
            List<string> viewItemsList = new List<string> { "State" };
            GcTimedEventsPage timedEventsPage = new GcTimedEventsPage(m_Device, viewItemsList)
                               {
                                   Dock = DockStyle.Fill
                               };

            Controls.Add(timedEventsPage);
        }
        #endregion


        #region IInitPage members

        ///<summary>
        ///  Initializes this TimedEventsPage instance.
        ///</summary>
        ///<param name="page">The Page to initialize the ToolUpPanel of.</param>
        ///<param name="editMethod">The <see cref="IEditMethod"/>.</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            //Help topic
            var helpSupport = page as IPageHelpSupport;
            // The host page must implement IPageHelpSupport; otherwise helpSupport is null and
            // this assignment throws.
            helpSupport.TopicId = Mivotor.Chromeleon.Help.GcColumnHelpTopicIds.TimedEvents;
        }
        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's components container, if any, before the base control cleans up
        /// its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TimedEventsPage));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "TimedEventsPage";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
