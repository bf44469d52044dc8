/*
 * A method-editor page for cell cleaning, with a checkbox, a potential field and a duration field
 * for each of cell 1, cell 2 and the guard cell, plus a post-clean duration field. The detector
 * constructor points the cell 1 and cell 2 controls at the detector's own channel names.
 * Initialize must come after that constructor, since it reads m_Detector. It ties page visibility
 * to detector selection and groups each checkbox with its fields. Each time the page is entered,
 * the cell 2 and guard rows are shown or hidden by the dual-cell setting.
 */
using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    partial class CellCleaningPage : UserControl, IInitPage
    {
        private Chromeleon.DDK.V2.InstrumentMethodEditor.IDetector m_Detector;
        private DetectorConfiguration m_DetectorConfiguration;
        private IPage m_Page;
        private IEditMethod m_EditMethod;
        private EnableController m_Cell1Enable;
        private EnableController m_Cell2Enable;
        private EnableController m_GuardEnable;



        /// <summary>
        /// Builds only the controls with their designer symbol paths. m_Detector and
        /// m_DetectorConfiguration stay null here, yet Initialize and the page-enter handler
        /// dereference them.
        /// </summary>
        public CellCleaningPage()
        {
            InitializeComponent();
        }

        public CellCleaningPage(IDetector detector, DetectorConfiguration detectorConfiguration)
        {
            if (detector == null)
                throw new ArgumentNullException("detector");
            if (detectorConfiguration == null)
                throw new ArgumentNullException("detectorConfiguration");

            m_Detector = detector;
            m_DetectorConfiguration = detectorConfiguration;

            InitializeComponent();

            // A channel named "ECD_1" already matches the designer paths, so nothing is rewritten.
            // A channel named "A" gives "A.CellClean", "A.CellCleanPotential" and
            // "A.CellCleanDuration". With no channels, the designer paths stay.
            if (m_Detector.Channels.Count > 0)
            {
                string baseSymbol = m_Detector.Channels[0].Name;
                if (baseSymbol != "ECD_1")
                {
                    baseSymbol += ".";
                    propertyStepCheckBoxCell1.SymbolPath = baseSymbol + "CellClean";
                    propertyStepTextBoxPotential1.SymbolPath = baseSymbol + "CellCleanPotential";
                    propertyRangeLabelPotential1.SymbolPath = baseSymbol + "CellCleanPotential";
                    propertyStepTextBoxDuration1.SymbolPath = baseSymbol + "CellCleanDuration";
                    propertyRangeLabelDuration1.SymbolPath = baseSymbol + "CellCleanDuration";
                }
            }

            // Cell 2 is only remapped when a second channel exists. With one channel, its controls
            // keep the "ECD_2" paths. The guard and post-clean controls are never remapped and
            // keep their fixed designer paths.
            if (m_Detector.Channels.Count > 1)
            {
                string baseSymbol = m_Detector.Channels[1].Name;
                if (baseSymbol != "ECD_2")
                {
                    baseSymbol += ".";
                    propertyStepCheckBoxCell2.SymbolPath = baseSymbol + "CellClean";
                    propertyStepTextBoxPotential2.SymbolPath = baseSymbol + "CellCleanPotential";
                    propertyRangeLabelPotential2.SymbolPath = baseSymbol + "CellCleanPotential";
                    propertyStepTextBoxDuration2.SymbolPath = baseSymbol + "CellCleanDuration";
                    propertyRangeLabelDuration2.SymbolPath = baseSymbol + "CellCleanDuration";
                }
            }
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            ((IPageHelpSupport)page).TopicId = HelpTopicIds.T_15800500; // cell cleaning help chapter

            m_Page = page;
            m_EditMethod = editMethod;

            // After subscribing, the current selection is applied at once, so the page matches the
            // detector before the first change event arrives.
            m_Detector.SelectedChanged += detector_SelectedChanged;
            m_Page.Visible = m_Detector.Selected;
            m_Page.Component.Enabled = m_Detector.Selected;
            m_Page.Component.PageEnterEvent += new EventHandler<PageEnterArgs>(Component_PageEnterEvent);

            // controller/control enable groups
            m_Cell1Enable = new EnableController(page.Component, propertyStepCheckBoxCell1.Controller);
            m_Cell1Enable.ControlledItems.AddRange(new Control[] {
                labelPotential1,
                propertyStepTextBoxPotential1,
                propertyRangeLabelPotential1,
                labelDuration1, 
                propertyStepTextBoxDuration1,
                propertyRangeLabelDuration1
            });
            // Same grouping for cell 2, under the cell 2 checkbox's controller.
            m_Cell2Enable = new EnableController(page.Component, propertyStepCheckBoxCell2.Controller);
            m_Cell2Enable.ControlledItems.AddRange(new Control[] {
                labelPotential2,
                propertyStepTextBoxPotential2,
                propertyRangeLabelPotential2,
                labelDuration2, 
                propertyStepTextBoxDuration2,
                propertyRangeLabelDuration2
            });
            // Same grouping for the guard cell, under the guard checkbox's controller.
            m_GuardEnable = new EnableController(page.Component, propertyStepCheckBoxGuard.Controller);
            m_GuardEnable.ControlledItems.AddRange(new Control[] {
                labelPotentialGuard,
                propertyStepTextBoxPotentialGuard,
                propertyRangeLabelPotentialGuard,
                labelDurationGuard, 
                propertyStepTextBoxDurationGuard,
                propertyRangeLabelDurationGuard
            });
        }

        private void detector_SelectedChanged(object sender, EventArgs e)
        {
            // also enable/disable component for binding to get conditional values and import/export commands
            m_Page.Visible = m_Detector.Selected;
            m_Page.Component.Enabled = m_Detector.Selected;
        }

        /// <summary>
        /// Runs on every entry to the page, so a DualCellAvailable value changed elsewhere takes
        /// effect the next time the page is shown.
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            VisibilityOfPageControls();
        }

        /// <summary>
        /// When dual is false, hides all fourteen cell 2 and guard controls. Cell 1, the separator
        /// and the post-clean duration controls are not touched here.
        /// </summary>
        private void VisibilityOfPageControls()
        {
            var dual = m_DetectorConfiguration.DualCellAvailable;
            propertyStepCheckBoxCell2.Visible = dual;
            labelPotential2.Visible = dual;
            propertyStepTextBoxPotential2.Visible = dual;
            propertyRangeLabelPotential2.Visible = dual;
            labelDuration2.Visible = dual;
            propertyStepTextBoxDuration2.Visible = dual;
            propertyRangeLabelDuration2.Visible = dual;
            propertyStepCheckBoxGuard.Visible = dual;
            labelPotentialGuard.Visible = dual;
            propertyStepTextBoxPotentialGuard.Visible = dual;
            propertyRangeLabelPotentialGuard.Visible = dual;
            labelDurationGuard.Visible = dual;
            propertyStepTextBoxDurationGuard.Visible = dual;
            propertyRangeLabelDurationGuard.Visible = dual;
        }
    }
}
