/*
 * Builds the pump's general settings page from the component's symbol tree. Initialize stores the
 * page and device, then fills four groups in turn: solvent channels, pressure limits, master
 * pressure limits and flow ramps. Each group is shown or hidden depending on whether its symbols
 * exist, and is bound by building controller objects over the designer's controls. When no more
 * than four solvent fields have a symbol, the upper panels are moved up to fill the gap. Callers
 * can later pull the eluent-name controllers for the fields that got one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    // ReSharper disable once UnusedMember.Global
    public partial class PumpGeneralPage : UserControl, IInitPage
    {
        /// <summary>
        /// One entry per solvent slot, in slot order; it is filled only by InitSolventFields and
        /// read by the layout check and GetEluentNameControllers.
        /// </summary>
        private List<SolventFields> m_SolventFields = new List<SolventFields>();

        public PumpGeneralPage()
        {
            InitializeComponent();
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Stored first, because every Init method below reads m_Page.Component.
            m_Page = page;

            (page as IPageHelpSupport).TopicId = HelpTopicId.Pump_General;
            // May be null if the component symbol is not an IDevice; it is passed unchanged to
            // each CreateControllers call.
            m_PumpSymbol = page.Component.Symbol as IDevice;

            InitSolventFields();
            InitPressureControls();
            InitMasterPressureControls();
            InitFlowAccelerationControls();

            // adjust upper panels positions
            if (m_SolventFields.Count(s => s.HasSymbol()) <= 4)
            {
                // Puts the pressure panel's top at the vertical middle of the fifth name box. The
                // master pressure panel is placed afterwards because it reads
                // m_PanelPressure.Bottom, which must already hold the new position.
                m_PanelPressure.Location = new System.Drawing.Point(m_PanelPressure.Left, m_TextBoxEluentNameE.Top + (m_TextBoxEluentNameE.Height / 2));
                m_PanelAcceleration.Location = new System.Drawing.Point(m_PanelAcceleration.Left, m_PanelPressure.Top);
                m_PanelMasterPressure.Location = new System.Drawing.Point(m_PanelMasterPressure.Left, m_PanelPressure.Bottom + 10);
            }
        }

        public IEnumerable<PropertyStepTextController> GetEluentNameControllers()
        {
            // Deferred query: it reads m_SolventFields when enumerated, not when called, so before
            // Initialize it yields nothing. Fields without a name controller are skipped.
            return from field in m_SolventFields
                   let controller = field.EluentNameController
                   where controller != null
                   select controller;
        }

        private void InitFlowAccelerationControls()
        {
            var propFlowRampUp = m_Page.Component.Symbol.Child("MaximumFlowRamp") as IProperty;
            var propFlowRampUp2 = m_Page.Component.Symbol.Child("MaximumFlowRampUp") as IProperty;
            var propFlowRampDown = m_Page.Component.Symbol.Child("MaximumFlowRampDown") as IProperty;

            // The panel is hidden only when none of the three ramp symbols exists; otherwise the
            // rows are shown or hidden one by one.
            if (propFlowRampUp == null && propFlowRampUp2 == null && propFlowRampDown == null)
            {
                m_PanelAcceleration.Visible = false;
            }
            else
            {
                // "MaximumFlowRamp" takes precedence over "MaximumFlowRampUp". If both are
                // missing, null is passed on and the ramp-up row is hidden.
                if (propFlowRampUp != null)
                {
                    InitFlowRampUpControls(propFlowRampUp);
                }
                else
                {
                    InitFlowRampUpControls(propFlowRampUp2);
                }

                InitFlowRampDownControls(propFlowRampDown);
            }
        }

        private void InitFlowRampUpControls(IProperty propFlowRampUp)
        {
            if (propFlowRampUp != null)
            {
                // The controllers are constructed and not kept in any field here.
                new PropertyStepComboBoxController(m_Page.Component, m_ComboBoxFlowRampUp1, propFlowRampUp);

                new PropertyRangeTextController(m_Page.Component, m_RangeLabelFlowRampUp, propFlowRampUp);
            }
            else
            {
                // Hides label, range label and combo box together so that no part of the row is
                // left on screen.
                m_ComboBoxFlowRampUp1.Visible = false;
                m_RangeLabelFlowRampUp.Visible = false;
                m_LabelFlowRampUp.Visible = false;
            }
        }

        private void InitFlowRampDownControls(IProperty propFlowRampDown)
        {
            if (propFlowRampDown != null)
            {
                new PropertyStepComboBoxController(m_Page.Component, m_ComboBoxFlowRampDown1, propFlowRampDown);

                new PropertyRangeTextController(m_Page.Component, m_RangeLabelFlowRampDown, propFlowRampDown);
            }
            else
            {
                m_ComboBoxFlowRampDown1.Visible = false;
                m_RangeLabelFlowRampDown.Visible = false;
                m_LabelFlowRampDown.Visible = false;
            }
        }

        private void InitMasterPressureControls()
        {
            var symbolMasterPressure = m_Page.Component.Symbol.Child("MasterPressure") as IStruct;
            if (symbolMasterPressure == null)
            {
                m_PanelMasterPressure.Visible = false;
                return;
            }

            // This separator belongs to the pressure panel, so it gets its header text only when a
            // master pressure symbol is present.
            m_SeparatorColumnPressureLimits.Text = Properties.Resources.GroupHeaderColumnPressureLimits;

            m_PanelMasterPressure.Visible = true;
            new MinMaxController(
                m_Page.Component,
                symbolMasterPressure, 
                m_TextBoxMasterPressureLowerLimit, 
                m_TextBoxMasterPressureUpperLimit);
        }

        private void InitPressureControls()
        {
            var symbolPressure = m_Page.Component.Symbol.Child("Pressure") as IStruct;
            if (symbolPressure == null)
            {
                m_PanelPressure.Visible = false;
                return;
            }

            m_PanelPressure.Visible = true;
            new MinMaxController(
                m_Page.Component,
                symbolPressure, 
                m_TextBoxPressureLowerLimit, 
                m_TextBoxPressureUpperLimit);
        }

        private void InitSolventFields()
        {
            // The four arrays are parallel: index i holds the default channel name, label, name
            // box and type combo for slot i (0..5).
            var maxCounts = new[] { "%A", "%B", "%C", "%D", "%E", "%F" };
            var groupBoxes = new[] { m_LabelEluentA, m_LabelEluentB, m_LabelEluentC, m_LabelEluentD, m_LabelEluentE, m_LabelEluentF };
            var eluentTextBoxes = new[] { m_TextBoxEluentNameA, m_TextBoxEluentNameB, m_TextBoxEluentNameC, m_TextBoxEluentNameD, m_TextBoxEluentNameE, m_TextBoxEluentNameF, };
            var typeComboBoxes = new[] { m_ComboBoxEluentTypeA, m_ComboBoxEluentTypeB, m_ComboBoxEluentTypeC, m_ComboBoxEluentTypeD, m_ComboBoxEluentTypeE, m_ComboBoxEluentTypeF, };
            var propSelectorLeft = m_Page.Component.Symbol.Child("%A_Selector") as IProperty;
            var propSelectorRight = m_Page.Component.Symbol.Child("%B_Selector") as IProperty;

            // Without either selector symbol, each of the six slots gets its fixed name. Labels
            // keep their resource text, and controllers are created as each field is added.
            if (propSelectorLeft == null && propSelectorRight == null)
            {
                for (var i = 0; i < eluentTextBoxes.Length; i++)
                {
                    var pumpfield = new SolventFields(maxCounts[i], groupBoxes[i], eluentTextBoxes[i], typeComboBoxes[i]);
                    m_SolventFields.Add(pumpfield);
                    pumpfield.CreateControllers(m_PumpSymbol, m_Page.Component);
                }

                return;
            }


            // nameIndex counts the default names used so far; groupIndex is the next free slot. A
            // selector can fill up to three slots, but it only ever uses up one default name.
            int nameIndex = 0, groupIndex = 0;
            if (propSelectorLeft == null)
            {
                m_SolventFields.Add(new SolventFields(maxCounts[nameIndex], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                // The '&' before the slot number makes that digit the label's keyboard mnemonic,
                // e.g. slot 0 with "%A" shows "&1: %A".
                groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, maxCounts[nameIndex]);
            }
            else
            {
                // Only the first three choices are used; any further entries are ignored.
                var left = propSelectorLeft.GetChoiceList();

                m_SolventFields.Add(new SolventFields(left[0], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, left[0]);

                if (left.Length > 1)
                {
                    ++groupIndex;
                    m_SolventFields.Add(new SolventFields(left[1], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                    groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, left[1]);
                }

                if (left.Length > 2)
                {
                    ++groupIndex;
                    m_SolventFields.Add(new SolventFields(left[2], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                    groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, left[2]);
                }
            }

            // Both indexes advance past the last slot used by the left side, so the right side
            // starts in the next free slot.
            ++nameIndex;
            ++groupIndex;
            if (propSelectorRight == null)
            {
                m_SolventFields.Add(new SolventFields(maxCounts[nameIndex], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, maxCounts[nameIndex]);
            }
            else
            {
                var right = propSelectorRight.GetChoiceList();

                m_SolventFields.Add(new SolventFields(right[0], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, right[0]);

                if (right.Length > 1)
                {
                    ++groupIndex;
                    m_SolventFields.Add(new SolventFields(right[1], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                    groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, right[1]);
                }

                if (right.Length > 2)
                {
                    ++groupIndex;
                    m_SolventFields.Add(new SolventFields(right[2], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                    groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, right[2]);
                }
            }

            ++nameIndex;
            ++groupIndex;

            // Fills the slots that are left with the default names that follow. Example: left
            // selector with 3 choices and no right selector gives slots 0..2 = choices, slot 3 =
            // "%B", slot 4 = "%C", slot 5 = "%D". With two 3-choice selectors groupIndex is
            // already 6 and the loop does not run.
            while (groupIndex < eluentTextBoxes.Length)
            {
                m_SolventFields.Add(new SolventFields(maxCounts[nameIndex], groupBoxes[groupIndex], eluentTextBoxes[groupIndex], typeComboBoxes[groupIndex]));
                groupBoxes[groupIndex].Text = string.Format("&{0:d}: {1}", groupIndex + 1, maxCounts[nameIndex]);

                ++groupIndex;
                ++nameIndex;
            }

            // In the selector path, controllers are created only after all slots are assigned,
            // unlike the plain path above.
            foreach (var pumpfield in m_SolventFields)
            {
                pumpfield.CreateControllers(m_PumpSymbol, m_Page.Component);
            }
        }

        #region private
        private IDevice m_PumpSymbol;
        private IPage m_Page;
        #endregion
    }
}
