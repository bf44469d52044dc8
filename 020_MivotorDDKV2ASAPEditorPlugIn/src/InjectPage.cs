/*
 * Builds the injection settings page of an instrument method editor. It binds its controls to
 * device symbols, enables or disables them by the selected inject mode, and adds or removes extra
 * steps in the edited method. Initialize wires the page events and records which optional symbols
 * exist. Page enter reads existing steps into check boxes and radio buttons, and page leave writes
 * them back; the change handlers set dirty flags in between, so leave only rewrites what changed.
 * Validation stops the user from leaving with a missing mode or an empty enabled field. Wizard
 * finish appends the fixed command set, and the Accept button copies the computed recommendations
 * into the input fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.ASAP.EditorPlugIn.Properties;
using Mivotor.DDK.V2.Helpers;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    public partial class InjectPage : UserControl, IInitPage, IInjectModeProvider
    {
        /// <summary>
        /// SetRecommandedValues writes this exact string into recommendation boxes that have no
        /// value, and OnButtonAcceptClick compares against it to skip them, so an N/A box is never
        /// copied into an input field.
        /// </summary>
        private static readonly string m_NA = "N/A";

        /// <summary>
        /// Cached result of the last UpdateInjectModeUserDefinedProgram call; the change event is
        /// raised only when a new result differs from this value.
        /// </summary>
        private bool m_InjectModeUserDefinedProgram;
        private IPage m_Page;
        private IEditMethod m_EditMethod;
        /// <summary>
        /// The four dirty flags are set by change handlers while the page is shown and read in
        /// OnPageLeave, so only settings the user touched are written back to the method.
        /// </summary>
        private bool m_TempControlDirty;
        private bool m_WaitTempSelectionDirty;
        private bool m_OverlapDirty;
        private bool m_ModelDirty;
        /// <summary>
        /// Link to the Wait command made once in Initialize; WriteWaitReadLinkStepConnectedCommand
        /// later fills the parameters of the step it is connected to.
        /// </summary>
        private IStepLink m_WaitSampleReadLink;

        /// <summary>
        /// Only builds the controls; nothing is bound to a symbol until Initialize runs.
        /// </summary>
        public InjectPage()
        {
            InitializeComponent();
        }

        #region IInitPage Members

        /// <summary>
        /// Must run before the page is shown: OnPageEnter, OnPageLeave and the other handlers
        /// depend on the page, the method, the step link and the enabled states set here.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.IPageHelpSupport).TopicId = (Mivotor.Chromeleon.Help.HelpTopicId)21200200;
            m_Page = page;
            m_EditMethod = editMethod;

            // None of these handlers is unsubscribed in this class, so a second Initialize call on
            // the same page would make every handler run twice per event.
            m_Page.Component.PageEnterEvent += OnPageEnter;
            m_Page.Component.PageLeaveEvent += OnPageLeave;
            m_Page.Component.PageValidationEvent += OnPageValidation;
            m_Page.Component.WizardFinishEvent += OnWizardFinish;

            // Runs before any page event because OnPageEnter and OnPageLeave use the valve group's
            // Enabled state as the only sign that the DiverterValve symbol exists.
            CheckDiverterValveInstalled();
            // If the ReadyTempDelta symbol is missing, all temperature controls start disabled,
            // and UpdateWaitForTempReady then removes any temperature wait on leave or finish.
            SetTemperatureControls(TemperatureControlInstalled());

            //set release ea stage
            var sharedDeviceComponent = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.SharedDeviceComponent(m_Page.Component, m_Page.Component.Symbol);
            sharedDeviceComponent.ReleaseEaStage = unchecked((SeparationMethodStage)40000);

            //Connect the Temperature Controller control to the TempControlled check box
            //This sets up the enabling/disabling of the temp controller UI depending
            //on the temperature control check box.
            EnableController enableCtrl = new EnableController(m_Page.Component,
                (PropertyStepController)this.m_PropertyStepCheckBoxTempCtrl.Controller);
            // These are the same seven controls that SetTemperatureControls switches, so a new
            // temperature control must be added to both lists to behave consistently.
            enableCtrl.ControlledItems.Add(this.m_PropertyStepTextBoxNominalTemperature);
            enableCtrl.ControlledItems.Add(this.m_PropertyStepMaxDeviation);
            enableCtrl.ControlledItems.Add(this.m_CheckBoxWaitTemperature);
            enableCtrl.ControlledItems.Add(this.m_PropertyRangeLabelNominalTemperature);
            enableCtrl.ControlledItems.Add(this.m_PropertyRangeLabelReadyTempDelta);
            enableCtrl.ControlledItems.Add(this.m_LabelTemperature);
            enableCtrl.ControlledItems.Add(this.m_LableMaxDeviation);

            //find the wait state command
            ICommand waitCmd = ((ISymbol)m_Page.Component.EditMethod.SymbolTable).Child("Wait") as ICommand;
            // The link is anchored at stage -40000 on the right side of the Wait command found in
            // the method's symbol table, and it is kept in m_WaitSampleReadLink for later use.
            m_WaitSampleReadLink = m_EditMethod.CreateStepLink((ISymbol)waitCmd, m_Page.Component, unchecked((SeparationMethodStage)(-40000)), StepLinkPosition.Right, "VWTempReady");
            // Runs when the source combo box gets its step, so OnControllerPropertyStepConnected
            // can preset the value in Sequence mode.
            m_PropertyStepComboBoxSource.Controller.PropertyStepConnected += OnControllerPropertyStepConnected;
        }

        /// <summary>
        /// Refreshes the page from the method each time it is entered. Check box states are read
        /// before their own change handlers are attached, so reading does not mark anything dirty.
        /// </summary>
        void OnPageEnter(object sender, PageEnterArgs e)
        {
            // Runs before UpdateInjectModeUserDefinedProgram because RetrieveControlOnlineValues
            // fills the cap overfill and cut volume fields only when they are enabled, and this
            // call sets those Enabled states.
            UpdateEnableFieldsInjectMode();
            UpdateInjectModeUserDefinedProgram();
            m_ComboBoxInjectMode.SelectedValueChanged += OnInjectModeSelectedValueChanged;
            // SelectedIndexChanged is attached here and detached in OnPageLeave, so mode changes
            // mark the model dirty only while the page is shown.
            m_ComboBoxInjectMode.SelectedIndexChanged += OnInjectModeSymbolValuePropertyChanged;

            // Existing steps are read back only in DataAcquisition mode; in other modes the check
            // boxes keep whatever state they had.
            if (m_EditMethod.Mode == EditMode.DataAcquisition)
            {
                m_PropertyStepCheckBoxTempCtrl.CheckedChanged += TemperatureCheckBoxChanged;
                //"WaitForTempReady" is an optional setting in the method, so we need to determine if the
                //wait state read command for temp ready is present here.
                ReadWaitTempReadyCommand();
                ReadCycleTime();
                ReadOverlap();
                ReadReagentFlush();
                // Attached after ReadOverlap has set Checked, so loading the current state does
                // not set m_OverlapDirty.
                m_CheckBoxOverlap.CheckedChanged += OnCheckBoxOverlapCheckedChanged;
                // ReadWaitTempReadyCommand sets Checked, which fires the designer-wired
                // OnWaitTemperatureCheckedChanged, so the flag is reset here to count only user
                // changes.
                m_WaitTempSelectionDirty = false;

                //Diverter valve UI is enabled only if the valve is installed
                if (m_GroupBoxValvePosition.Enabled)
                {
                    // Reads the valve position only when the valve symbol exists; otherwise the
                    // radio buttons keep their designer default, position one.
                    ReadDiverVolvePostion();
                }
            }
        }

        void TemperatureCheckBoxChanged(object sender, EventArgs e)
        {
            // Forces UpdateWaitForTempReady on leave, because turning TempCtrl on or off can
            // change whether the temperature wait should exist.
            m_TempControlDirty = true;
        }

        /// <summary>
        /// Writes the page state back into the method. Overlap, the small air bubble volume and the
        /// temperature wait are written only in DataAcquisition mode and only when dirty; the valve
        /// and reagent flush are handled in every mode.
        /// </summary>
        void OnPageLeave(object sender, PageLeaveArgs e)
        {
            m_ComboBoxInjectMode.SelectedIndexChanged -= OnInjectModeSymbolValuePropertyChanged;
            // Refreshes the user-program flag and notifies listeners before leaving, since the
            // mode may have changed after the last SelectedValueChanged.
            UpdateInjectModeUserDefinedProgram();

            if (m_EditMethod.Mode == EditMode.DataAcquisition)
            {
                m_PropertyStepCheckBoxTempCtrl.CheckedChanged -= TemperatureCheckBoxChanged;
                m_CheckBoxOverlap.CheckedChanged -= OnCheckBoxOverlapCheckedChanged;

                if (m_OverlapDirty)
                {
                    // Checked inserts PrepareNextInjection right after Inject; unchecked removes
                    // PrepareNextInjection from stage 0.
                    if (m_CheckBoxOverlap.Checked)
                    {
                        WriteOverLapCommand();
                    }
                    else
                    {
                        Mivotor.DDK.V2.Helpers.CommandsHelper.RemoveCommand(m_EditMethod, m_Page, unchecked((SeparationMethodStage)0), "PrepareNextInjection", false);
                    }
                    m_OverlapDirty = false;
                }

                if (m_ModelDirty)
                {
                    // Set by a mode change; adds the SmallAirBubbleVolume step for the capillary
                    // modes and removes it for all other modes.
                    DetermineSmallAirBublleVolume();
                    m_ModelDirty = false;
                }

                if (m_TempControlDirty || m_WaitTempSelectionDirty)
                {
                    UpdateWaitForTempReady();
                }
            }

            //Diverter valve UI is enabled only if the valve is installed
            if (m_GroupBoxValvePosition.Enabled)
            {
                WriteDiverterValve();
            }

            // The reagent flush step is kept only while the check box is both enabled (a
            // concentrate mode) and checked. Switching to a non-concentrate mode therefore drops
            // an existing SpProc step even if the box still shows a tick.
            if (m_CheckBoxReagentFlush.Enabled && m_CheckBoxReagentFlush.Checked)
            {
                WriteReagentFlush();
            }
            else
            {
                var reaStep = GetReagentFlushStep();
                if (reaStep != null)
                {
                    reaStep.Remove();
                }
            }
        }

        void DetermineSmallAirBublleVolume()
        {
            // For PushCap or PushSeqCap the step is added if it is missing. For any other mode,
            // including Unknown, an existing SmallAirBubbleVolume step in the first time step of
            // stage -40000 is removed.
            if (GetInjectMode() == InjectMode.PushCap || GetInjectMode() == InjectMode.PushSeqCap)
            {
                WriteSmallAirBubbleVolume();
            }
            else
            {
                ITimeStep ti = this.m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), false);
                IPropertyStep smamVolumeStep = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage(GetSymbolPath("SmallAirBubbleVolume"), ti) as IPropertyStep;
                if (smamVolumeStep != null)
                {
                    smamVolumeStep.Remove();
                }
            }
        }

        /// <summary>
        /// The order matters. PunctureOffset and the small air bubble volume are appended to stage
        /// -40000. Stage 0 gets the cycle-time wait and Inject. Then the temperature wait is
        /// resolved, and a Wait on Ready is inserted at index 0 of stage -40000. Overlap comes last
        /// because WriteOverLapCommand locates Inject, which WriteInjectStageCommandSet has just
        /// written.
        /// </summary>
        void OnWizardFinish(object sender, EventArgs e)
        {
            WritePunctureOffset();

            if (GetInjectMode() == InjectMode.PushCap || GetInjectMode() == InjectMode.PushSeqCap)
            {
                WriteSmallAirBubbleVolume();
            }

            WriteInjectStageCommandSet();
            UpdateWaitForTempReady();
            WriteStartWaitReady();
            if (m_CheckBoxOverlap.Checked)
            {
                WriteOverLapCommand();
            }
        }

        /// <summary>
        /// Checks run in a fixed order: inject mode, then any enabled empty input field, then the
        /// source vial. The first two return at once, so only one failure message is shown per
        /// attempt.
        /// </summary>
        void OnPageValidation(object sender, PageValidationArgs e)
        {
            if (string.IsNullOrEmpty(m_ComboBoxInjectMode.Text))
            {
                e.Fail(Resources.EmptyInjectMode);
                return;
            }

            PropertyStepTextBox textBox;
            if ((textBox = GetEmptyInputField()) != null)
            {
                e.Fail(Resources.EmptyFiled);
                // Moves focus to the offending field so the user sees which value is missing.
                textBox.Select();
                return;
            }

            // The source vial is required only while the reagent flush controls are enabled, which
            // is a concentrate mode with the flush box checked.
            if (m_PropertyStepComboBoxSource.Enabled == true)
            {
                if (m_PropertyStepComboBoxSource.Text == "")
                {
                    e.Fail(Resources.SelectSourceVial);
                }
            }
        }

        void OnControllerPropertyStepConnected(object sender, EventArgs e)
        {
            // Only in Sequence mode, the source combo box's numeric value is preset to a fixed
            // number when its step connects. Any exception, including a failed cast that leaves a
            // null, is swallowed and the value stays as it was.
            if (m_PropertyStepComboBoxSource.Controller.EditorComponent.EditMethod.Mode == EditMode.Sequence)
            {
                try
                {
                    ((m_PropertyStepComboBoxSource.Controller.SymbolValue as INumericSymbolValue)).Value = 1177;
                }
                catch
                {
                }
            }
        }

        void OnWaitTemperatureCheckedChanged(object sender, EventArgs e)
        {
            m_WaitTempSelectionDirty = true;
        }

        void OnInjectModeSymbolValuePropertyChanged(object sender, EventArgs e)
        {
            // Marks the mode as changed so OnPageLeave re-evaluates the SmallAirBubbleVolume step.
            // It also refreshes field enabling and recommendations right away.
            m_ModelDirty = true;
            UpdateEnableFieldsInjectMode();
        }

        void OnCheckBoxOverlapCheckedChanged(object sender, EventArgs e)
        {
            m_OverlapDirty = true;
        }
        #endregion
        #region IInjectModeProvider Members

        /// <summary>
        /// Reflects the mode as of the last UpdateInjectModeUserDefinedProgram call, not the live
        /// combo box value.
        /// </summary>
        public bool IsInjectModeUserDefinedProgram
        {
            get
            {
                return m_InjectModeUserDefinedProgram;
            }
        }

        /// <summary>
        /// Raised by UpdateInjectModeUserDefinedProgram only when IsInjectModeUserDefinedProgram
        /// flips, with this page as sender.
        /// </summary>
        public event EventHandler<EventArgs> InjectModeUserDefinedProgramChanged;

        #endregion

        void OnInjectModeSelectedValueChanged(object sender, EventArgs e)
        {
            UpdateInjectModeUserDefinedProgram();
        }

        /// <summary>
        /// Compares the combo box binding string with fixed mode names. For example, moving from a
        /// pull mode to UserProg turns the flag from false to true and raises the event once; a
        /// later refresh with UserProg still selected returns early without raising it. The
        /// concentrate handling and the online-value fill run on every call, even when the flag is
        /// unchanged.
        /// </summary>
        void UpdateInjectModeUserDefinedProgram()
        {
            bool isInjectModeUserDefinedProgram = (m_ComboBoxInjectMode.Controller.SymbolValue.BindingValue == "UserProg");
            var isConcentrate = (m_ComboBoxInjectMode.Controller.SymbolValue.BindingValue == "PushConcentrate" || m_ComboBoxInjectMode.Controller.SymbolValue.BindingValue == "PushSeqConcentrate");

            SetConcentrateSelection(isConcentrate);

            RetrieveControlOnlineValues();
            if (m_InjectModeUserDefinedProgram == isInjectModeUserDefinedProgram)
            {
                return;
            }

            m_InjectModeUserDefinedProgram = isInjectModeUserDefinedProgram;

            if (InjectModeUserDefinedProgramChanged != null)
            {
                InjectModeUserDefinedProgramChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The reagent flush box is usable only in PushConcentrate or PushSeqConcentrate. Its
        /// dependent controls are enabled only when the box is also checked, so a ticked box in
        /// another mode still leaves them disabled.
        /// </summary>
        void SetConcentrateSelection(bool isConcentrateMode)
        {
            m_CheckBoxReagentFlush.Enabled = isConcentrateMode;
            SetConcentrateProperties(m_CheckBoxReagentFlush.Enabled && m_CheckBoxReagentFlush.Checked);
        }

        /// <summary>
        /// Each property step control is switched together with its EditorComponent, so the bound
        /// step follows the visible state.
        /// </summary>
        void SetConcentrateProperties(bool isSelected)
        {
            m_LabelDestination.Enabled = isSelected;
            m_LabelVolume.Enabled = isSelected;
            m_PropertyRangeLabelVolume.Enabled = isSelected;
            m_PropertyStepComboBoxSource.Enabled = isSelected;
            m_PropertyStepComboBoxSource.EditorComponent.Enabled = isSelected;
            m_PropertyStepVolume.Enabled = isSelected;
            m_PropertyStepVolume.EditorComponent.Enabled = isSelected;
        }

        /// <summary>
        /// Fills only empty fields with the device's online value and never overwrites user input.
        /// The two flush fields and loop overfill are filled whether or not they are enabled; cap
        /// overfill and cut volume are filled only when enabled.
        /// </summary>
        void RetrieveControlOnlineValues()
        {
            if (string.IsNullOrEmpty(m_PropertyStepTextBoxFlushVolume.Text))
            {
                m_PropertyStepTextBoxFlushVolume.Text = GetOnlingValue(m_PropertyStepTextBoxFlushVolume.SymbolPath);
            }

            if (string.IsNullOrEmpty(m_PropertyStepTextBoxFlushVolume2.Text))
            {
                m_PropertyStepTextBoxFlushVolume2.Text = GetOnlingValue(m_PropertyStepTextBoxFlushVolume2.SymbolPath);
            }

            if (string.IsNullOrEmpty(m_PropertyStepTextBoxLoopOverfill.Text))
            {
                m_PropertyStepTextBoxLoopOverfill.Text = GetOnlingValue(m_PropertyStepTextBoxLoopOverfill.SymbolPath);
            }


            if (m_PropertyStepTextBoxCapOverfill.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxCapOverfill.Text))
            {
                m_PropertyStepTextBoxCapOverfill.Text = GetOnlingValue(m_PropertyStepTextBoxCapOverfill.SymbolPath);
            }

            if (m_PropertyStepTextBoxCutVolume.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxCutVolume.Text))
            {
                m_PropertyStepTextBoxCutVolume.Text = GetOnlingValue(m_PropertyStepTextBoxCutVolume.SymbolPath);
            }
        }

        /// <summary>
        /// Returns an empty string when the symbol is missing or is not a numeric property, which
        /// leaves the field empty so validation can catch it if the field is enabled.
        /// </summary>
        string GetOnlingValue(string symbolPath)
        {
            INumericProperty flushVolume = m_Page.Component.Symbol.Child(symbolPath) as INumericProperty;
            if (flushVolume != null)
            {
                return flushVolume.OnlineValue.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps the combo box's numeric symbol value through RecommendedHelper. With no value it
        /// returns Unknown, which enables none of the mode-specific fields and yields only N/A
        /// recommendations.
        /// </summary>
        private InjectMode GetInjectMode()
        {
            INumericSymbolValue numericValue = m_ComboBoxInjectMode.Controller.SymbolValue as INumericSymbolValue;

            if (numericValue.Value.HasValue)
            {
                return RecommendedHelper.GetInjectMode(numericValue.Value.Value);
            }
            return InjectMode.Unknown;
        }

        /// <summary>
        /// Works as an enable table per mode. For example, PullPartial enables both flush volumes
        /// but not loop overfill, which is enabled only for Pullfull, Pushfull and PushSeqfull. Cap
        /// overfill is enabled only for the two capillary modes, and cut volume only for
        /// PushPartial and PushSeqPartial. Accept is disabled only for UserProg.
        /// </summary>
        void UpdateEnableFieldsInjectMode()
        {
            InjectMode mode = GetInjectMode();
            m_ButtonAccept.Enabled = (mode != InjectMode.UserProg);
            bool isFlushEnabled = (mode == InjectMode.Pullfull || mode == InjectMode.PullPartial);
            EnableField(m_PropertyStepTextBoxFlushVolume.Controller, isFlushEnabled);
            m_LabelFlushVolume.Enabled = isFlushEnabled;
            m_PropertyRangeLabelFlushVolume.Enabled = isFlushEnabled;

            bool isFlush2Enabled = (mode == InjectMode.Pullfull || mode == InjectMode.PullPartial);
            EnableField(m_PropertyStepTextBoxFlushVolume2.Controller, isFlush2Enabled);
            m_LabelFlushVolume2.Enabled = isFlush2Enabled;
            m_PropertyRangeLabelFlushVolume2.Enabled = isFlush2Enabled;

            bool isLoopOverfillEnabled = (mode == InjectMode.Pullfull ||
                mode == InjectMode.Pushfull ||
                mode == InjectMode.PushSeqfull);
            EnableField(m_PropertyStepTextBoxLoopOverfill.Controller, isLoopOverfillEnabled);
            m_LabelLoopOverfill.Enabled = isLoopOverfillEnabled;
            m_PropertyRangeLabelLoopOverfill.Enabled = isLoopOverfillEnabled;

            bool isCapOverfillEnabled = (mode == InjectMode.PushCap || mode == InjectMode.PushSeqCap);
            EnableField(m_PropertyStepTextBoxCapOverfill.Controller, isCapOverfillEnabled);
            m_LabelCapOverfill.Enabled = isCapOverfillEnabled;
            m_PropertyRangeLabelCapOverfill.Enabled = isCapOverfillEnabled;

            bool isCutVolumeEnabled = (mode == InjectMode.PushPartial || mode == InjectMode.PushSeqPartial);
            EnableField(m_PropertyStepTextBoxCutVolume.Controller, isCutVolumeEnabled);
            m_LabelCutVolume.Enabled = isCutVolumeEnabled;
            m_PropertyRangeLabelCutVolume.Enabled = isCutVolumeEnabled;
            // Recomputed on every mode change so the recommendation boxes always match the fields
            // just enabled.
            SetRecommandedValues();

            ICommand prepareNextInjectionSymbol = (m_Page.Component.Symbol.Child("PrepareNextInjection") as ICommand);
            // Overlap can be chosen only if the device symbol has a PrepareNextInjection command,
            // because WriteOverLapCommand writes that command.
            m_CheckBoxOverlap.Enabled = (prepareNextInjectionSymbol != null);
        }

        void EnableField(PropertyStepController controller, bool enabled)
        {
            // Does nothing when the controller has no control yet; otherwise the editor component
            // is switched along with the control.
            if (controller.Control != null)
            {
                controller.Control.Enabled = enabled;
                if (controller.EditorComponent != null)
                {
                    controller.EditorComponent.Enabled = enabled;
                }
            }
        }

        void CheckDiverterValveInstalled()
        {
            ISymbol diverterValveSymbol = m_Page.Component.Symbol.Children["DiverterValve"];
            // This Enabled state also serves as the installed flag for OnPageEnter and
            // OnPageLeave.
            m_GroupBoxValvePosition.Enabled = (diverterValveSymbol != null);
        }

        bool TemperatureControlInstalled()
        {
            // Temperature control counts as installed only when the ReadyTempDelta symbol exists.
            return m_Page.Component.Symbol.Children["ReadyTempDelta"] != null;
        }

        void SetTemperatureControls(bool enabled)
        {
            m_PropertyStepTextBoxNominalTemperature.Enabled = enabled;
            m_PropertyStepMaxDeviation.Enabled = enabled;
            m_PropertyRangeLabelNominalTemperature.Enabled = enabled;
            m_PropertyRangeLabelReadyTempDelta.Enabled = enabled;
            m_LabelTemperature.Enabled = enabled;
            m_LableMaxDeviation.Enabled = enabled;
            m_CheckBoxWaitTemperature.Enabled = enabled;
        }

        void WriteInjectStageCommandSet()
        {
            // Passes -1 as the position for both steps, so the cycle-time wait is written before
            // Inject in stage 0.
            Mivotor.DDK.V2.Helpers.CommandsHelper.WriteWaitCommand(m_EditMethod, m_Page, unchecked((SeparationMethodStage)0), "CycleTimeState", -1);
            Mivotor.DDK.V2.Helpers.CommandsHelper.WriteCommand(m_EditMethod, m_Page, unchecked((SeparationMethodStage)0), "Inject", -1);
        }

        void WriteWaitReadLinkStepConnectedCommand()
        {
            // Fills the linked step only when no Wait on TempReady exists yet, so repeated leave
            // or finish calls do not set the parameters a second time. Parameter 0 becomes the
            // TempReady path, 1 becomes Hold and 2 becomes Infinite.
            if (!WaitForTempReadyExist() && m_CheckBoxWaitTemperature.Checked && m_WaitSampleReadLink != null)
            {
                ICommandStep stepConnected = m_WaitSampleReadLink.ConnectedStep as ICommandStep;
                string symbolPath = m_Page.Component.Symbol.Child("TempReady").Path;
                stepConnected.Parameters[0].ValueExpression.Parse(symbolPath, 0);
                stepConnected.Parameters[1].BindingValue = "Hold";
                stepConnected.Parameters[2].BindingValue = "Infinite";
            }
        }

        bool WaitForTempReadyExist()
        {
            // Looks only in the first time step of stage -40000 for a Wait whose parameter matches
            // the TempReady path.
            ITimeStep syncStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), false);
            ICommandStep waitStep = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage("Wait", syncStep, new string[] { GetSymbolPath("TempReady") }) as ICommandStep;
            return waitStep != null;
        }

        void WriteStartWaitReady()
        {
            // Index 0 puts the Wait on Ready before every existing step of stage -40000.
            WriteWaitCommand(0);
        }

        /// <summary>
        /// Creates a Wait step on this device's Ready symbol with Hold and Infinite. An index of -1
        /// appends it; any other index inserts it at that position. For example, WriteDiverterValve
        /// passes 1 so the wait lands right after the valve step it has just put at 0.
        /// </summary>
        void WriteWaitCommand(int index)
        {
            ITimeStep syncTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true);
            ICommand waitCommand = ((ISymbol)m_EditMethod.SymbolTable).Child("Wait") as ICommand;
            ICommandStep waitStep = m_Page.Component.CreateStep(waitCommand) as ICommandStep;
            waitStep.Parameters[0].ValueExpression.Parse(Mivotor.DDK.V2.Helpers.CommandsHelper.GetSymbolPath(m_Page, "Ready"), 0);
            waitStep.Parameters[1].ValueExpression.Parse("Hold", 0);
            waitStep.Parameters[2].ValueExpression.Parse("Infinite", 0);
            if (index == -1)
            {
                syncTimeStep.SymbolSteps.Add(waitStep);
            }
            else
            {
                syncTimeStep.SymbolSteps.Insert(index, waitStep);
            }
        }

        void WriteOverLapCommand()
        {
            // Places PrepareNextInjection directly after Inject: if Inject sits at index 2, the
            // new command goes to index 3.
            ITimeStep syncTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)0), false);
            int index = Mivotor.DDK.V2.Helpers.DDKHelper.GetStepInStageIndex(Mivotor.DDK.V2.Helpers.CommandsHelper.GetSymbolPath(m_Page, "Inject"), syncTimeStep);
            Mivotor.DDK.V2.Helpers.CommandsHelper.WriteCommand(m_EditMethod, m_Page, unchecked((SeparationMethodStage)0), "PrepareNextInjection", (index + 1));
        }

        void UpdateWaitForTempReady()
        {
            // The wait is wanted only when the symbol exists, the box is enabled by TempCtrl and
            // it is checked. In every other case existing Wait steps with the TempReady parameter
            // are removed from stage -40000.
            if (TemperatureControlInstalled() && m_CheckBoxWaitTemperature.Enabled && m_CheckBoxWaitTemperature.Checked)
            {
                WriteWaitReadLinkStepConnectedCommand();
            }
            //remove the setting in wait command
            else
            {
                string[] paras = new string[1];
                paras[0] = GetSymbolPath("TempReady");
                // In Sequence mode the parameter passed to the removal is empty instead of the
                // TempReady path.
                if (m_EditMethod.Mode == EditMode.Sequence)
                {
                    paras[0] = string.Empty;
                }
                Mivotor.DDK.V2.Helpers.CommandsHelper.RemoveParameterCommand(m_EditMethod, m_Page, (SeparationMethodStage)(-40000), "Wait", paras, true);
            }
        }


        void ReadWaitTempReadyCommand()
        {
            // The check box mirrors whether a Wait on TempReady already exists in the method.
            m_CheckBoxWaitTemperature.Checked = WaitForTempReadyExist();
        }

        void ReadReagentFlush()
        {
            // The check box mirrors whether an SpProc step exists; this assignment runs the
            // designer-wired handler, which updates the dependent controls.
            m_CheckBoxReagentFlush.Checked = (GetReagentFlushStep() != null);
        }

        /// <summary>
        /// Returns the first step in the first time step of stage -40000 whose symbol is this
        /// device's SpProc symbol, compared by reference, or null if there is none.
        /// </summary>
        Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.ISymbolStep GetReagentFlushStep()
        {
            IStage synStage = m_EditMethod.Stages.GetStage(unchecked((SeparationMethodStage)(-40000)), false);
            ISymbol procSymbol = m_Page.Component.Symbol.Child("SpProc");

            return synStage.TimeSteps[0].SymbolSteps.FirstOrDefault(step => step.Symbol == procSymbol);
        }

        /// <summary>
        /// Returns an empty string for a missing child, so later searches by this path find no
        /// step.
        /// </summary>
        string GetSymbolPath(string symbolName)
        {
            ISymbol symbol = m_Page.Component.Symbol.Child(symbolName);
            if (symbol == null)
            {
                return string.Empty;
            }

            return symbol.Path;
        }

        void ReadCycleTime()
        {
            ITimeStep syncStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true);
            var step = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage(Mivotor.DDK.V2.Helpers.CommandsHelper.GetSymbolPath(m_Page, "CycleTime"), syncStep);
        }

        void ReadOverlap()
        {
            // Sets the check box from the presence of PrepareNextInjection in stage 0, before the
            // overlap handler is attached.
            ITimeStep i = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)0), true);
            ICommandStep overlapCommand = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage(Mivotor.DDK.V2.Helpers.CommandsHelper.GetSymbolPath(m_Page, "PrepareNextInjection"), i) as ICommandStep;
            m_CheckBoxOverlap.Checked = (overlapCommand != null);
        }

        IPropertyStep GetDiverVolvePropertyStep()
        {
            ITimeStep syncStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true);
            // Finds the DiverterValve step in the first time step of stage -40000, or null.
            IPropertyStep diverVolveStep = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage(Mivotor.DDK.V2.Helpers.CommandsHelper.GetSymbolPath(m_Page, "DiverterValve"), syncStep) as IPropertyStep;
            return diverVolveStep;
        }

        void ReadDiverVolvePostion()
        {
            IPropertyStep diverVolveStep = GetDiverVolvePropertyStep();
            if (diverVolveStep != null)
            {
                // Only the exact value Position_2 selects the second button; any other value
                // selects position one. With no step at all, neither button is changed.
                if (diverVolveStep.SymbolValue.BindingValue == "Position_2")
                {
                    m_RadioButtonPositionTwo.Checked = true;
                }
                else
                {
                    m_RadioButtonPositionOne.Checked = true;
                }
            }
        }

        /// <summary>
        /// With no valve step yet, a new one is inserted at index 0, followed by a Wait on Ready at
        /// index 1. An existing step is written only when its value differs from the selected
        /// position.
        /// </summary>
        void WriteDiverterValve()
        {
            IPropertyStep diverVolveStep = GetDiverVolvePropertyStep();
            string position = (m_RadioButtonPositionOne.Checked == true) ? "Position_1" : "Position_2";

            if (diverVolveStep == null)
            {
                INumericProperty diverterValveSymbol = (m_Page.Component.Symbol.Children["DiverterValve"] as INumericProperty);
                diverVolveStep = m_Page.Component.CreateStep(diverterValveSymbol) as IPropertyStep;
                diverVolveStep.SymbolValue.BindingValue = position;
                //insert before first command in sync stage.
                m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true).SymbolSteps.Insert(0, diverVolveStep);
                WriteWaitCommand(1);
            }
            else
            {
                if (diverVolveStep.SymbolValue.BindingValue != position)
                {
                    diverVolveStep.SymbolValue.BindingValue = position;
                }
            }
        }

        void WriteReagentFlush()
        {
            // An existing SpProc step is left unchanged, so this binding is written only the first
            // time the flush is kept.
            if (GetReagentFlushStep() == null)
            {
                INumericProperty spProcSymbol = m_Page.Component.Symbol.Children["SpProc"] as INumericProperty;
                var processVariable = m_Page.Component.CreateStep(spProcSymbol) as IPropertyStep;
                processVariable.SymbolValue.BindingValue = "reagent_flush";

                // The new step goes to position 3 of the first time step of stage -40000, after
                // the first three steps there.
                m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true).SymbolSteps.Insert(3, processVariable);
            }

        }

        void WritePunctureOffset()
        {
            // Does nothing when the symbol is missing. Otherwise a step with the symbol's current
            // value as a constant is appended on each wizard finish.
            INumericProperty spProcSymbol = m_Page.Component.Symbol.Children["PunctureOffset"] as INumericProperty;
            if (spProcSymbol != null)
            {
                var processVariable = m_Page.Component.CreateStep(spProcSymbol) as IPropertyStep;
                processVariable.ValueExpression.Parse(spProcSymbol.Value.ToString(), ExpressionParseOptions.AcceptConstant);
                //append after last command in sync stage.
                m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true).SymbolSteps.Add(processVariable);
            }
        }

        void WriteSmallAirBubbleVolume()
        {
            ITimeStep ti = this.m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), false);
            IPropertyStep smamVolumeStep = Mivotor.DDK.V2.Helpers.DDKHelper.FindStepInStage(GetSymbolPath("SmallAirBubbleVolume"), ti) as IPropertyStep;
            // Adds the step only if it is missing and the symbol exists, with the constant 20
            // appended at the end of stage -40000. An existing step keeps its value.
            if (smamVolumeStep == null)
            {
                INumericProperty smamVolumeSymbol = m_Page.Component.Symbol.Children["SmallAirBubbleVolume"] as INumericProperty;
                if (smamVolumeSymbol != null)
                {
                    var smamStep = m_Page.Component.CreateStep(smamVolumeSymbol) as IPropertyStep;
                    smamStep.ValueExpression.Parse("20", ExpressionParseOptions.AcceptConstant);
                    //append after last command in sync stage.
                    m_EditMethod.Stages.GetFirstTimeStepOfStage(unchecked((SeparationMethodStage)(-40000)), true).SymbolSteps.Add(smamStep);
                }
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order and returns the first one that is enabled and empty,
        /// or null if all enabled fields have text; validation selects the returned field.
        /// </summary>
        PropertyStepTextBox GetEmptyInputField()
        {
            if (m_PropertyStepTextBoxFlushVolume.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxFlushVolume.Text))
            {
                return m_PropertyStepTextBoxFlushVolume;
            }
            if (m_PropertyStepTextBoxFlushVolume2.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxFlushVolume2.Text))
            {
                return m_PropertyStepTextBoxFlushVolume2;
            }
            if (m_PropertyStepTextBoxLoopOverfill.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxLoopOverfill.Text))
            {
                return m_PropertyStepTextBoxLoopOverfill;
            }
            if (m_PropertyStepTextBoxCapOverfill.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxCapOverfill.Text))
            {
                return m_PropertyStepTextBoxCapOverfill;
            }
            if (m_PropertyStepTextBoxCutVolume.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxCutVolume.Text))
            {
                return m_PropertyStepTextBoxCutVolume;
            }
            if (this.m_PropertyStepTextBoxCycleTime.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxCycleTime.Text))
            {
                return m_PropertyStepTextBoxCycleTime;
            }
            if (m_PropertyStepTextBoxNominalTemperature.Enabled && string.IsNullOrEmpty(m_PropertyStepTextBoxNominalTemperature.Text))
            {
                return m_PropertyStepTextBoxNominalTemperature;
            }
            if (m_PropertyStepMaxDeviation.Enabled && string.IsNullOrEmpty(m_PropertyStepMaxDeviation.Text))
            {
                return m_PropertyStepMaxDeviation;
            }
            if (m_PropertyStepVolume.Enabled && string.IsNullOrEmpty(m_PropertyStepVolume.Text))
            {
                return m_PropertyStepVolume;
            }

            return null;
        }

        /// <summary>
        /// Every box starts as N/A and only the applicable ones are overwritten. With syringe size
        /// 1000 or more, loop size under 10 and a PushPartial mode, the method returns early and
        /// all boxes stay N/A. Modes without a case keep N/A in every box.
        /// </summary>
        void SetRecommandedValues()
        {
            var syringeSize = RecommendedHelper.GetSyringeSize(this.m_Page);
            var loopSize = RecommendedHelper.GetLoopVolume(this.m_Page);
            InjectMode mode = GetInjectMode();

            m_TextBoxRecFlushVolume.Text = m_NA;
            m_TextBoxRecFlushVolume2.Text = m_NA;
            m_TextBoxRecLoopOverfill.Text = m_NA;
            m_TextBoxRecCutVolume.Text = m_NA;
            m_TextBoxRecCapOverfill.Text = m_NA;
            if (syringeSize >= 1000)
            {
                if (loopSize < 10)
                {
                    if (mode == InjectMode.PushPartial || mode == InjectMode.PushPartialLS)
                    {
                        return;
                    }
                }
            }

            switch (mode)
            {
                case InjectMode.Pullfull:
                case InjectMode.PullPartial:
                    // Values are formatted in the current culture, so Pullfull gives 164.0, 30.0
                    // and 5.000 in a culture that uses a point as decimal separator.
                    m_TextBoxRecFlushVolume.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.0}", 164);
                    m_TextBoxRecFlushVolume2.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.0}", 30.0);
                    m_TextBoxRecLoopOverfill.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.000}", 5);
                    // PullPartial never gets a loop overfill recommendation. Flush volume also
                    // falls back to N/A for a loop under 10 with a syringe of 1000 or more, while
                    // the second flush volume keeps 30.0.
                    if (mode == InjectMode.PullPartial)
                    {
                        m_TextBoxRecLoopOverfill.Text = m_NA;
                        if (loopSize < 10)
                        {
                            if (syringeSize >= 1000)
                            {
                                m_TextBoxRecFlushVolume.Text = m_NA;
                            }
                        }
                    }
                    break;
                case InjectMode.Pushfull:
                case InjectMode.PushSeqfull:
                    // Pushfull always gets 5.000. PushSeqfull gets it only with a syringe above
                    // 100, so a 100 syringe leaves N/A.
                    if (syringeSize > 100 || mode == InjectMode.Pushfull)
                    {
                        m_TextBoxRecLoopOverfill.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.000}", 5);
                    }
                    break;
                case InjectMode.PushPartial:
                    m_TextBoxRecCutVolume.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.0}", 10);
                    break;
                case InjectMode.PushSeqPartial:
                    // Because && binds tighter than ||, this reads as syringe 250, or syringe of
                    // at least 1000 together with a loop of at least 10; for example, syringe 500
                    // with loop 20 stays N/A.
                    if (syringeSize == 250 || syringeSize >= 1000 && loopSize >= 10)
                    {
                        m_TextBoxRecCutVolume.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.0}", 20);
                    }
                    break;
                case InjectMode.PushCap:
                case InjectMode.PushSeqCap:
                    if (mode == InjectMode.PushSeqCap || mode == InjectMode.PushSeqCap)
                    {
                        if (syringeSize == 100)
                        {
                            m_TextBoxRecCapOverfill.Text = m_NA;
                            break;
                        }
                    }
                    // Reached for PushCap and for PushSeqCap with any syringe size other than 100.
                    m_TextBoxRecCapOverfill.Text = string.Format(CultureInfo.CurrentCulture.NumberFormat, "{0:0.000}", 50);
                    break;
                case InjectMode.UserProg:
                    // UserProg gets empty boxes, not N/A. Accept is disabled in this mode, so
                    // these are never copied.
                    m_TextBoxRecFlushVolume.Text = string.Empty;
                    m_TextBoxRecFlushVolume2.Text = string.Empty;
                    m_TextBoxRecLoopOverfill.Text = string.Empty;
                    m_TextBoxRecCutVolume.Text = string.Empty;
                    m_TextBoxRecCapOverfill.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Copies each recommendation into its input field only when the field is enabled and the
        /// box is not N/A, so disabled fields and missing recommendations keep the user's value.
        /// </summary>
        void OnButtonAcceptClick(object sender, EventArgs e)
        {
            if (m_PropertyStepTextBoxFlushVolume.Enabled == true && m_TextBoxRecFlushVolume.Text != m_NA)
            {
                //only write the new value if something has been retrieved
                m_PropertyStepTextBoxFlushVolume.Text = m_TextBoxRecFlushVolume.Text;
            }

            if (m_PropertyStepTextBoxFlushVolume2.Enabled == true && m_TextBoxRecFlushVolume2.Text != m_NA)
            {
                //only write the new value if something has been retrieved
                m_PropertyStepTextBoxFlushVolume2.Text = m_TextBoxRecFlushVolume2.Text;
            }

            if (m_PropertyStepTextBoxLoopOverfill.Enabled == true && m_TextBoxRecLoopOverfill.Text != m_NA)
            {
                //only write the new value if something has been retrieved
                m_PropertyStepTextBoxLoopOverfill.Text = m_TextBoxRecLoopOverfill.Text;
            }

            if (m_PropertyStepTextBoxCapOverfill.Enabled == true && m_TextBoxRecCapOverfill.Text != m_NA)
            {
                //only write the new value if something has been retrieved
                m_PropertyStepTextBoxCapOverfill.Text = m_TextBoxRecCapOverfill.Text;
            }

            if (m_PropertyStepTextBoxCutVolume.Enabled == true && m_TextBoxRecCutVolume.Text != m_NA)
            {
                //only write the new value if something has been retrieved
                m_PropertyStepTextBoxCutVolume.Text = m_TextBoxRecCutVolume.Text;
            }
        }

        void OnPropertyStepMaxDeviationLeave(object sender, EventArgs e)
        {
            // Text that trims to exactly 0 is replaced with None; for example, " 0 " becomes None,
            // while 0.0 is left unchanged.
            if (m_PropertyStepMaxDeviation.Text.Trim() == "0")
            {
                m_PropertyStepMaxDeviation.Text = "None";
            }
        }

        void OnReagentFlushCheckedChanged(object sender, EventArgs e)
        {
            // Switches the destination and volume controls straight from the check state; the box
            // itself can only be toggled by the user while a concentrate mode has enabled it.
            SetConcentrateProperties(m_CheckBoxReagentFlush.Checked);
        }
    }
}
