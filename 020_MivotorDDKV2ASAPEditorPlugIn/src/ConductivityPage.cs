/*
 * Builds an instrument method editor page that sets up a check before the run: a conductivity
 * and/or pH measurement with optional limit conditions, or one of several pH calibration
 * operations picked in the operation combo box. Initialize stores the page and method, subscribes
 * to the page's enter, validation and wizard-finish events, and sets the first enabled states; it
 * must run before anything else, since every symbol lookup goes through m_Page. In edit mode, page
 * entry restores the check boxes and volume from steps already stored in the method. The check box
 * and combo handlers cascade Enabled states through the Enable helpers. On wizard finish, steps
 * are appended to the first time step of the BeforeAll stage: either the measurement sequence with
 * logs and an optional If block, or a calibration sequence that ends with End.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.ASAP.EditorPlugIn.Properties;
using Mivotor.DDK.V2.Helpers;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using IPage = Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IPage;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// Conductivity Page class.
    /// </summary>
    public partial class ConductivityPage : UserControl, IInitPage, ICalibratOperationProvider
    {
        #region Constants

        /// <summary>
        /// Written as the If condition when only the conductivity limits are in use; it is true
        /// when the measured value lies outside the Min/Max pair. Its symbol names match the
        /// SymbolPath values of the conductivity limit boxes.
        /// </summary>
        private const string ConductivityExpression = "Sample_Conductivity < MinConductivity OR Sample_Conductivity > MaxConductivity";
        /// <summary>
        /// pH counterpart of the conductivity condition, used when only the pH limits are in use.
        /// </summary>
        private const string PhExpression = "Sample_pH < MinPH OR Sample_pH > MaxPH";
        /// <summary>
        /// Selects the device that has a CalibratepHOffset command. Every calibration command and
        /// calibration log is resolved under this device, and when no symbol matches, those writes
        /// add nothing.
        /// </summary>
        private const string CondPhDeviceXPath = "//Device/Device[Command[@Name='CalibratepHOffset']]";
        /// <summary>
        /// Volume text used when pH is not measured.
        /// </summary>
        private const string DefaultConductivityValue = "600.0";
        /// <summary>
        /// Volume text used when pH is measured, and forced in by WritePipetToInjectPortCommand for
        /// any calibration operation.
        /// </summary>
        private const string DefaultPhValue = "2000.0";
        #endregion Constants

        #region Fields

        /// <summary>
        /// Set by the combo handler to true for every operation index other than 0; read through
        /// IsCalibrateOperation.
        /// </summary>
        private bool m_IsCalibrateOperation;
        /// <summary>
        /// Makes the default volume in OnPageEnter apply only on the first entry, so values typed
        /// later are not overwritten when the user returns to the page.
        /// </summary>
        private bool m_IsVolumeInitialized;
        private IEditMethod m_EditMethod;
        /// <summary>
        /// Latest volume error from CheckInputError. It starts as null and is empty once the text
        /// is in range; both count as no error in OnPageValidation.
        /// </summary>
        private string m_ErrorMessage;
        /// <summary>
        /// Set in Initialize; every symbol lookup and step creation goes through its Component.
        /// </summary>
        private IPage m_Page;
        #endregion Fields

        #region Ctor

        /// <summary>
        /// Only builds the designer controls. m_Page and m_EditMethod stay null until Initialize is
        /// called.
        /// </summary>
        public ConductivityPage()
        {
            InitializeComponent();
        }

        #endregion Ctor

        #region IInitPage implementation

        //DReg 198-004 We need to sync Page and Control help 
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // The help topic is set only when the page supports help; other pages are still used
            // as normal.
            var infoResolver = page as IPageHelpSupport;
            if (infoResolver != null)
            {
                infoResolver.TopicId = HelpTopicId.Ctrl_ConfigureConductivityControl;
            }
            // Both references must be stored before FormatVolumeRange, which reads the
            // PipetToInjectPort symbol through m_Page.
            m_Page = page;
            m_EditMethod = editMethod;
            // These four events drive the page's whole life cycle; OnPageLeave does nothing.
            m_Page.Component.PageEnterEvent += OnPageEnter;
            m_Page.Component.PageLeaveEvent += OnPageLeave;
            m_Page.Component.PageValidationEvent += OnPageValidation;
            m_Page.Component.WizardFinishEvent += OnWizardFinish;

            // Puts the range maximum in the volume box and the range text in its label. The text
            // change runs CheckInputError at once.
            FormatVolumeRange();
            // Moving from no selection to index 0 raises SelectedIndexChanged, so the combo
            // handler sets its enabled states and raises OperationCalibrateChanged before the
            // lines below run.
            m_ComboBoxOperation.SelectedIndex = 0;
            // With the designer defaults (no measurement checked), this disables the conditionals
            // box, and the calls below disable the conditional, conductivity and pH groups.
            m_CheckBoxUseConditionals.Enabled = m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked;
            // EnableConditionalControls also sets the conductivity and pH labels and the
            // conductivity box, so it has to run before EnableConductivity and EnablePh, which
            // then set those controls per section.
            EnableConditionalControls(m_CheckBoxUseConditionals.Checked);
            // The conductivity section is enabled only when measurement, conditionals and the
            // conductivity limit box are all checked.
            EnableConductivity(m_CheckBoxMeasureSample.Checked && m_CheckBoxUseConditionals.Checked &&
                               m_CheckBoxUseConductiviy.Checked);
            // Here the pH section is enabled only when both measurements, the conditionals box and
            // the pH limit box are all checked.
            EnablePh(m_CheckBoxMeasureSample.Checked && m_CheckBoxUseConditionals.Checked &&
                               m_CheckBoxMeasurePh.Checked && m_CheckBoxUsePH.Checked);
        }

        private void OnPageEnter(object sender, PageEnterArgs e)
        {
            // Sets the default volume on the first entry, before edit mode reads the stored value.
            // A new method keeps this default instead of the range maximum set in Initialize.
            if (m_IsVolumeInitialized == false)
            {
                m_TextBoxVolume.Text = m_CheckBoxMeasurePh.Checked ? DefaultPhValue : DefaultConductivityValue;
                m_IsVolumeInitialized = true;
            }

            // Stored values then replace the defaults. The volume is read first, and the
            // selections are read second, so checking the conditionals box re-runs its handler
            // against measurement boxes that are already restored.
            if (m_EditMethod.Mode == EditMode.Edit)
            {
                ReadInjectVolume();
                ReadMeasurementSelections();
            }
        }

        private void OnPageLeave(object sender, PageLeaveArgs e)
        {
        }

        /// <summary>
        /// Write necessary commands into stage -40000
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWizardFinish(object sender, EventArgs e)
        {
            // Index 0 is the measurement mode. Nothing is written there unless at least one
            // measurement box is checked. For example, with only conductivity measured,
            // conditionals on, conductivity limits on and Perform selected, the stage gets
            // PipetToInjectPort (if not yet present), ExecuteQueue, Wait for Ready,
            // CheckCalibrationMode, two conductivity logs, and an If block.
            if (m_ComboBoxOperation.SelectedIndex == 0)
            {
                if (m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked)
                {
                    WriteMeasureSampleCommands();
                    WriteWaitCommand();
                    // Appends the device's CheckCalibrationMode command after the wait and before
                    // the logs.
                    WriteCalibrateCommands(CondPhDeviceXPath, "CheckCalibrationMode");
                    WriteLogs();
                    if (m_CheckBoxUseConditionals.Checked)
                    {
                        WriteExpression();
                    }
                }
            }
            else
            {
                // Calibration path: the measurement check boxes do not gate it. The pipetting step
                // is written with the volume forced to the pH default, then come the calibration
                // steps, one Delay and End.
                WriteMeasureSampleCommands();
                WriteWaitCommand();
                ProcessCalibrateCommands();
                WriteDelay();
                WriteEnd();
            }
        }

        /// <summary>
        /// Validation of the page input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPageValidation(object sender, PageValidationArgs e)
        {
            // The volume error blocks the page while either measurement is checked.
            if ((m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked) && string.IsNullOrEmpty(m_ErrorMessage) == false)
            {
                // Execution goes on after Fail, so the checks below can report further failures;
                // focus moves to the volume box.
                e.Fail(m_ErrorMessage);
                m_TextBoxVolume.Select();
            }

            // Because && binds tighter than ||, this fails in three cases when conditionals are
            // checked: both measured with neither limit box checked, only conductivity measured
            // without its limit box, or only pH measured without its limit box. These are exactly
            // the cases where WriteExpression would build an empty condition.
            if (m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasureSample.Checked &&
                m_CheckBoxMeasurePh.Checked && m_CheckBoxUseConductiviy.Checked == false && m_CheckBoxUsePH.Checked == false ||
                (m_CheckBoxMeasureSample.Checked && m_CheckBoxMeasurePh.Checked == false && m_CheckBoxUseConditionals.Checked && 
                 m_CheckBoxUseConductiviy.Checked == false || m_CheckBoxMeasureSample.Checked == false && m_CheckBoxMeasurePh.Checked && 
                 m_CheckBoxUseConditionals.Checked && m_CheckBoxUsePH.Checked == false))
            {
                e.Fail(Resources.MakeSelection);
                // Returning here skips the empty-number checks below.
                return;
            }
            // The limit boxes are checked by their own check box alone, whatever the measurement
            // and conditionals boxes show. Conductivity checks Max before Min and pH checks Min
            // before Max; only the first empty box in each pair gets focus.
            if (m_CheckBoxUseConductiviy.Checked)
            {
                if (string.IsNullOrEmpty(m_PropertyStepMax.Text))
                {
                    e.Fail(Resources.EnterNumber);
                    m_PropertyStepMax.Select();
                }
                else
                {
                    if (string.IsNullOrEmpty(m_PropertyStepMin.Text))
                    {
                        e.Fail(Resources.EnterNumber);
                        m_PropertyStepMin.Select();
                    }
                }
            }
            if (m_CheckBoxUsePH.Checked)
            {
                if (string.IsNullOrEmpty(m_PropertyStepPhMin.Text))
                {
                    e.Fail(Resources.EnterNumber);
                    m_PropertyStepPhMin.Select();
                }
                else
                {
                    if (string.IsNullOrEmpty(m_PropertyStepPhMax.Text))
                    {
                        e.Fail(Resources.EnterNumber);
                        m_PropertyStepPhMax.Select();
                    }
                }
            }
        }

        /// <summary>
        /// The volume controls and the conditionals box stay enabled while either measurement is
        /// checked. The conductivity section follows the conditionals box and this box only.
        /// </summary>
        private void OnCheckBoxMeasureSampleCheckedChanged(object sender, EventArgs e)
        {
            EnableMeasureSampleControls(m_CheckBoxMeasurePh.Checked || m_CheckBoxMeasureSample.Checked);
            m_CheckBoxUseConditionals.Enabled = m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked;
            EnableConductivity(m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasureSample.Checked);
        }

        /// <summary>
        /// Toggles the If group and then both measurement sections. EnableConditionalControls runs
        /// first, so the section calls decide the final state of the labels and the conductivity
        /// box.
        /// </summary>
        private void OnCheckBoxUseConditionalsCheckedChanged(object sender, EventArgs e)
        {
            EnableConditionalControls(m_CheckBoxUseConditionals.Checked);
            EnableConductivity(m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasureSample.Checked);
            EnablePh(m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasurePh.Checked);
        }

        /// <summary>
        /// Changes only the limit controls; the check box keeps its own enabled state.
        /// </summary>
        private void OnCheckBoxUseConductiviyCheckedChanged(object sender, EventArgs e)
        {
            EnableConductivityControls(m_CheckBoxUseConditionals.Checked && m_CheckBoxUseConductiviy.Checked);
        }

        /// <summary>
        /// Changes only the pH limit controls, like the conductivity handler.
        /// </summary>
        private void OnCheckBoxUsePhChanged(object sender, EventArgs e)
        {
            EnablePhControls(m_CheckBoxUseConditionals.Checked && m_CheckBoxUsePH.Checked);
        }

        /// <summary>
        /// Runs on every change, including text set by code (range maximum, defaults, stored
        /// volume), so m_ErrorMessage always matches the current text.
        /// </summary>
        private void OnTextBoxVolumeTextChanged(object sender, EventArgs e)
        {
            CheckInputError();
        }

        /// <summary>
        /// Any typed volume is replaced: checking pH puts in "2000.0" and unchecking puts in
        /// "600.0". The usual enabling cascade follows.
        /// </summary>
        private void OnCheckBoxMeasurePhCheckedChanged(object sender, EventArgs e)
        {
            if (m_CheckBoxMeasurePh.Checked == false)
            {
                m_TextBoxVolume.Text = DefaultConductivityValue;
            }
            else
            {
                m_TextBoxVolume.Text = DefaultPhValue;
            }
            EnableMeasureSampleControls(m_CheckBoxMeasurePh.Checked || m_CheckBoxMeasureSample.Checked);
            m_CheckBoxUseConditionals.Enabled = m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked;
            EnablePh(m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasurePh.Checked);
        }

        private void OnComboBoxOperationSelectedIndexChanged(object sender, EventArgs e)
        {
            // Any index other than 0 counts as a calibration operation.
            m_IsCalibrateOperation = m_ComboBoxOperation.SelectedIndex != 0;
            if (OperationCalibrateChanged != null)
            {
                // Raised before the enabled states change, and it can already read the new
                // IsCalibrateOperation value.
                OperationCalibrateChanged(this, EventArgs.Empty);
            }
            // Calibration operations disable all measurement inputs. Returning to index 0
            // re-enables them according to the boxes' current checked states.
            m_CheckBoxMeasureSample.Enabled = m_ComboBoxOperation.SelectedIndex == 0;
            m_CheckBoxMeasurePh.Enabled = m_ComboBoxOperation.SelectedIndex == 0;
            m_CheckBoxUseConditionals.Enabled = m_ComboBoxOperation.SelectedIndex == 0 &&
                                                (m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked);
            EnableMeasureSampleControls(m_ComboBoxOperation.SelectedIndex == 0 &&
                                       (m_CheckBoxMeasureSample.Checked || m_CheckBoxMeasurePh.Checked));
            EnableConditionalControls(m_ComboBoxOperation.SelectedIndex == 0 && m_CheckBoxUseConditionals.Checked);
            EnablePh(m_ComboBoxOperation.SelectedIndex == 0 && m_CheckBoxUseConditionals.Checked && m_CheckBoxMeasurePh.Checked);
            // Only the conductivity limit controls are set here; the conductivity check box gets
            // its state from EnableConditionalControls on the line above.
            EnableConductivityControls(m_ComboBoxOperation.SelectedIndex == 0 &&
                                       m_CheckBoxUseConditionals.Checked && m_CheckBoxUseConductiviy.Checked);
        }
        #endregion IInitPage implementation

        #region Methods

        private void ReadInjectVolume()
        {
            // First time step of BeforeAll; it can be null, and the pH check below accounts for
            // that.
            var stage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll);
            // pH measurement is restored from whether the pH value is logged. It is set before the
            // volume is read, because switching it puts in the default volume.
            m_CheckBoxMeasurePh.Checked = stage != null && stage.SymbolSteps.OfType<ICommandStep>().Any(s => s.Symbol.Name == "Log" && s.ParameterListExpression.Format(false) == "Sample_pH");
            var pipetStep = DDKHelper.FindStepInStage(GetSymbolPath("PipetToInjectPort"), stage) as ICommandStep;
            if (pipetStep != null)
            {
                // The second parameter holds the volume, matching the order in which
                // WritePipetToInjectPortCommand parses its parameters.
                m_TextBoxVolume.Text = pipetStep.Parameters[1].SymbolValue.BindingValue;
            }
            // Conductivity measurement is restored from whether a pipetting step exists.
            m_CheckBoxMeasureSample.Checked = pipetStep != null;
        }

        private void ReadMeasurementSelections()
        {
            var stage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll);
            // The limit boxes (property step controls) write their steps into the initial conditions.
            var limits = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions);
            // Only the Max steps are looked for in the initial conditions: a MaxConductivity step
            // restores the conductivity limit box and a MaxPH step restores the pH one.
            var step = DDKHelper.FindStepInStage(GetSymbolPath("MaxConductivity"), limits) as IPropertyStep;
            m_CheckBoxUseConductiviy.Checked = step != null;
            step = DDKHelper.FindStepInStage(GetSymbolPath("MaxPH"), limits) as IPropertyStep;
            m_CheckBoxUsePH.Checked = step != null;
            // A Protocol step exists only in the Perform variant of the If block, so its presence
            // restores Perform. When it is absent, only Perform is unchecked; Skip is not set
            // here.
            var commandStep = DDKHelper.FindStepInStage("Protocol", stage) as ICommandStep;
            m_RadioButtonPerform.Checked = commandStep != null;
            // The conditionals box is checked exactly when at least one limit was found; a change
            // in its state runs its handler.
            if (m_CheckBoxUseConductiviy.Checked || m_CheckBoxUsePH.Checked)
            {
                m_CheckBoxUseConditionals.Checked = true;
            }
            else
            {
                m_CheckBoxUseConditionals.Checked = false;
            }
        }

        /// <summary>
        /// The condition joins the limits of every measurement that has both its measurement and
        /// its limit box checked. For example, with both measured and both limit boxes checked, all
        /// four comparisons are combined with OR.
        /// </summary>
        private void WriteExpression()
        {
            if (m_CheckBoxUseConditionals.Checked)
            {
                var stage = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll) as ITimeStepExtensions;
                if (stage != null)
                {
                    var conditionExpression = string.Empty;
                    if (m_CheckBoxMeasureSample.Checked && m_CheckBoxUseConductiviy.Checked && m_CheckBoxMeasurePh.Checked && m_CheckBoxUsePH.Checked)
                    {
                        conditionExpression = "Sample_Conductivity < MinConductivity OR Sample_Conductivity > MaxConductivity OR Sample_pH < MinPH OR Sample_pH > MaxPH";
                    }
                    else
                    {
                        if (m_CheckBoxMeasureSample.Checked && m_CheckBoxUseConductiviy.Checked)
                        {
                            conditionExpression = ConductivityExpression;
                        }
                        else
                        {
                            if (m_CheckBoxMeasurePh.Checked && m_CheckBoxUsePH.Checked)
                            {
                                conditionExpression = PhExpression;
                            }
                        }
                    }
                    
                    // Perform writes Wash, Wait, Delay and a Protocol placeholder; Skip writes
                    // Wash, Wait, Delay and End. When neither radio button is checked, no If block
                    // is written.
                    if (m_RadioButtonPerform.Checked)
                    {
                        stage.AddIfBlock(conditionExpression, GetIfCustomSteps(), null);
                    }
                    else if (m_RadioButtonSkip.Checked)
                    {
                        stage.AddIfBlock(conditionExpression, GetIfSteps(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Each measurement logs its value and then its stability, conductivity first. Properties
        /// are read from the page's device, and Log skips any that are not found.
        /// </summary>
        private void WriteLogs()
        {
            IProperty property;
            if (m_CheckBoxMeasureSample.Checked)
            {
                property = m_Page.Component.Symbol.Children["Sample_Conductivity"] as IProperty;
                Log(property);
                property = m_Page.Component.Symbol.Children["Sample_ConductivityStability"] as IProperty;
                Log(property);
            }
            if (m_CheckBoxMeasurePh.Checked)
            {
                property = m_Page.Component.Symbol.Children["Sample_pH"] as IProperty;
                Log(property);
                property = m_Page.Component.Symbol.Children["Sample_pHStability"] as IProperty;
                Log(property);
            }
        }

        /// <summary>
        /// Logs the conductivity value and stability, and the pH pair only when conductivity is
        /// also measured.
        /// </summary>
        private void WriteCalibrationCommand()
        {
            if (m_CheckBoxMeasureSample.Checked)
            {
                var property = m_Page.Component.Symbol.Children["Sample_Conductivity"] as IProperty;
                Log(property);
                property = m_Page.Component.Symbol.Children["Sample_ConductivityStability"] as IProperty;
                Log(property);
                if (m_CheckBoxMeasurePh.Checked)
                {
                    property = m_Page.Component.Symbol.Children["Sample_pH"] as IProperty;
                    Log(property);
                    property = m_Page.Component.Symbol.Children["Sample_pHStability"] as IProperty;
                    Log(property);
                }
            }
        }

        /// <summary>
        /// As an iterator, it creates the steps only when AddIfBlock enumerates them. Wash comes
        /// from the device component, while Wait, Delay and End come from the method's symbol
        /// table.
        /// </summary>
        private IEnumerable<ISymbolStep> GetIfSteps()
        {
            yield return GetCommandStep("Wash");
            yield return GetWaitReadyCommandStep();
            yield return GetDelayCommandStep();
            var command = m_EditMethod.SymbolTable.Child("End") as ICommand;
            if (command != null)
            {
                yield return m_Page.Component.CreateStep(command) as ICommandStep;
            }
        }

        /// <summary>
        /// Same steps as GetIfSteps, except that the last step is a Protocol command instead of
        /// End.
        /// </summary>
        private IEnumerable<ISymbolStep> GetIfCustomSteps()
        {
            yield return GetCommandStep("Wash");
            yield return GetWaitReadyCommandStep();
            yield return GetDelayCommandStep();
            var command = m_EditMethod.SymbolTable.Child("Protocol") as ICommand;
            var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
            if (commandStep != null)
            {
                // The Protocol step's first parameter is the AddCustomStepMessage resource text,
                // parsed as plain text.
                commandStep.Parameters[0].ValueExpression.Parse(Resources.AddCustomStepMessage, ExpressionParseOptions.ParseAsText);
                yield return commandStep;
            }
        }

        /// <summary>
        /// Looks the command up under the page's component, not in the method symbol table; it
        /// returns null when the command is missing.
        /// </summary>
        private ICommandStep GetCommandStep(string commandName)
        {
            var command = m_Page.Component.Symbol.Child(commandName) as ICommand;
            if (command != null)
            {
                return m_Page.Component.CreateStep(command) as ICommandStep;
            }
            return null;
        }

        /// <summary>
        /// Builds a Wait step whose first parameter is the path of the component's Ready symbol; it
        /// returns null when Wait or the step cannot be created.
        /// </summary>
        private ICommandStep GetWaitReadyCommandStep()
        {
            var command = m_EditMethod.SymbolTable.Child("Wait") as ICommand;
            if (command != null)
            {
                var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
                if (commandStep != null)
                {
                    commandStep.Parameters[0].ValueExpression.Parse(CommandsHelper.GetSymbolPath(m_Page, "Ready"));
                    return commandStep;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a Delay step with "1" as its first parameter, parsed as text.
        /// </summary>
        private ICommandStep GetDelayCommandStep()
        {
            var command = m_EditMethod.SymbolTable.Child("Delay") as ICommand;
            if (command != null)
            {
                var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
                if (commandStep != null)
                {
                    commandStep.Parameters[0].ValueExpression.Parse("1", ExpressionParseOptions.ParseAsText);
                    return commandStep;
                }
            }
            return null;
        }

        /// <summary>
        /// WritePipetToInjectPortCommand adds nothing while a pipetting step exists, so removing
        /// the old steps first lets a new volume be written.
        /// </summary>
        private void UpdateMeasureSampleCommands()
        {
            CommandsHelper.RemoveCommand(m_EditMethod, m_Page, SeparationMethodStage.BeforeAll, "PipetToInjectPort", false);
            CommandsHelper.RemoveCommand(m_EditMethod, m_Page, SeparationMethodStage.BeforeAll, "ExecuteQueue", false);
            WriteMeasureSampleCommands();
        }

        /// <summary>
        /// The pipetting step comes first, then ExecuteQueue is appended at the end (index -1).
        /// </summary>
        private void WriteMeasureSampleCommands()
        {
            WritePipetToInjectPortCommand();
            WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.BeforeAll, "ExecuteQueue", -1);
        }

        /// <summary>
        /// A new step is created and added on every call. A non-negative index inserts the step at
        /// that position; a negative one appends it.
        /// </summary>
        private void WriteCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName, int index)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            if (string.IsNullOrEmpty(commandName))
            {
                throw new ArgumentNullException("commandName");
            }
            var firstTimeStep = method.Stages.GetFirstTimeStepOfStage(stage, true);

            var commandStep = DDKHelper.FindStepInStage(GetSymbolPath(page, commandName), firstTimeStep);
            var symbol = page.Component.Symbol.Child(commandName) as ICommand;
            if (symbol != null)
            {
                var commandStep1 = page.Component.CreateStep(symbol) as ICommandStep;
                if (commandStep1 != null)
                {
                    if (index >= 0)
                    {
                        firstTimeStep.SymbolSteps.Insert(index, commandStep1);
                    }
                    else
                    {
                        firstTimeStep.SymbolSteps.Add(commandStep1);
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from the lookup, such as a missing child, yields an empty path instead of
        /// an error.
        /// </summary>
        private string GetSymbolPath(IPage page, string symbolName)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            if (string.IsNullOrEmpty(symbolName))
            {
                throw new ArgumentNullException("symbolName");
            }
            string symbolPath;
            try
            {
                symbolPath = page.Component.Symbol.Child(symbolName).Path;
            }
            catch
            {
                symbolPath = string.Empty;
            }
            return symbolPath;
        }

        /// <summary>
        /// For calibration operations, the volume text is first set to the pH default, which also
        /// re-runs CheckInputError.
        /// </summary>
        private void WritePipetToInjectPortCommand()
        {
            if (m_ComboBoxOperation.SelectedIndex != 0)
            {
                m_TextBoxVolume.Text = DefaultPhValue;
            }
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll);
            var pipetStep = DDKHelper.FindStepInStage(GetSymbolPath("PipetToInjectPort"), firstStep);
            //get current vial variable
            if (pipetStep == null)
            {
                var command = m_Page.Component.Symbol.Child("PipetToInjectPort") as ICommand;
                var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
                if (commandStep != null)
                {
                    // The first parameter is bound to the CurrentVial expression and the second to
                    // the trimmed volume, parsed as a number; ReadInjectVolume reads it back from
                    // index 1.
                    commandStep.Parameters[0].ValueExpression.Parse("CurrentVial");
                    commandStep.Parameters[1].ValueExpression.Parse(m_TextBoxVolume.Text.Trim(), ExpressionParseOptions.ParseAsNumber);
                    firstStep.SymbolSteps.Add(commandStep);
                }
            }
        }

        /// <summary>
        /// Appends a Log step whose parameter list is the property name; a null property adds
        /// nothing. ReadInjectVolume recognizes pH measurement by a Log of "Sample_pH".
        /// </summary>
        private void Log(IProperty property)
        {
            if (property != null)
            {
                var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll);
                var logCommand = m_Page.Component.CreateStep(m_EditMethod.SymbolTable.Child("Log")) as ICommandStep;
                if (logCommand != null)
                {
                    logCommand.ParameterListExpression.Parse(property.Name, false);
                    firstStep.SymbolSteps.Add(logCommand);
                }
            }
        }

        /// <summary>
        /// Covers the volume box and its two labels.
        /// </summary>
        private void EnableMeasureSampleControls(bool enabled)
        {
            m_TextBoxVolume.Enabled = enabled;
            m_LabelVolume.Enabled = enabled;
            m_LabelInputVolume.Enabled = enabled;
        }

        /// <summary>
        /// Also sets the conductivity label and box and the pH label, which EnableConductivity and
        /// EnablePh override when they run after it.
        /// </summary>
        private void EnableConditionalControls(bool enabled)
        {
            m_LabelIf.Enabled = enabled;
            m_RadioButtonPerform.Enabled = enabled;
            m_RadioButtonSkip.Enabled = enabled;
            m_LabelConductivity.Enabled = enabled;
            m_LabelPh.Enabled = enabled;
            m_CheckBoxUseConductiviy.Enabled = enabled;
        }

        /// <summary>
        /// The label and the check box follow the flag, but the limit controls are enabled only
        /// when the box is also checked.
        /// </summary>
        private void EnableConductivity(bool enabled)
        {
            m_LabelConductivity.Enabled = enabled;
            m_CheckBoxUseConductiviy.Enabled = enabled;
            EnableConductivityControls(enabled && m_CheckBoxUseConductiviy.Checked);
        }

        /// <summary>
        /// Both each limit box and its EditorComponent are set, along with the range labels.
        /// </summary>
        private void EnableConductivityControls(bool enabled)
        {
            m_LabelMax.Enabled = enabled;
            m_LabelMin.Enabled = enabled;
            m_PropertyStepMin.Enabled = enabled;
            m_PropertyStepMin.EditorComponent.Enabled = enabled;
            m_PropertyStepMax.Enabled = enabled;
            m_PropertyStepMax.EditorComponent.Enabled = enabled;
            m_PropertyRangeMin.Enabled = enabled;
            m_PropertyRangeMax.Enabled = enabled;
        }

        /// <summary>
        /// pH counterpart of EnableConductivity.
        /// </summary>
        private void EnablePh(bool enabled)
        {
            m_LabelPh.Enabled = enabled;
            m_CheckBoxUsePH.Enabled = enabled;
            EnablePhControls(enabled && m_CheckBoxUsePH.Checked);
        }

        private void EnablePhControls(bool enabled)
        {
            m_LabelPhMax.Enabled = enabled;
            m_LabelPhMin.Enabled = enabled;
            m_PropertyStepPhMin.Enabled = enabled;
            m_PropertyStepPhMin.EditorComponent.Enabled = enabled;
            m_PropertyStepPhMax.Enabled = enabled;
            m_PropertyStepPhMax.EditorComponent.Enabled = enabled;
            m_PropertyRangePhMin.Enabled = enabled;
            m_PropertyRangePhMax.Enabled = enabled;
        }

        /// <summary>
        /// The range comes from the numeric type of the SpSourceVol parameter of PipetToInjectPort;
        /// the volume check, the default text and the range label all depend on it.
        /// </summary>
        private ITypeNumeric GetVolumeRange()
        {
            var command = m_Page.Component.Symbol.Children["PipetToInjectPort"] as ICommand;
            var volumeParameter = command.Child("SpSourceVol") as IParameter;
            return volumeParameter.ValueType as ITypeNumeric;
        }

        /// <summary>
        /// The maximum is written in the current culture, so CheckInputError can parse it back.
        /// </summary>
        private void FormatVolumeRange()
        {
            var typeNumeric = GetVolumeRange();
            m_TextBoxVolume.Text = typeNumeric.Range.Maximum.ToString(CultureInfo.CurrentCulture);
            m_LabelInputVolume.Text = GetFormatedRange();
        }

        private string GetFormatedRange()
        {
            var typeNumeric = GetVolumeRange();
            // With n1 formatting, a range of 10 to 2000 appears as "[10.0...2,000.0 µl]" in an
            // English culture.
            return string.Format(CultureInfo.CurrentCulture, "[{0:n1}...{1:n1} µl]", typeNumeric.Range.Minimum, typeNumeric.Range.Maximum);
        }

        /// <summary>
        /// Position of the named command's step in the first BeforeAll time step.
        /// </summary>
        private int GetSymbolIndex(string symbolName)
        {
            var firstTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll);
            return DDKHelper.GetStepInStageIndex(CommandsHelper.GetSymbolPath(m_Page, symbolName), firstTimeStep);
        }

        /// <summary>
        /// Unlike the overload taking a page, this returns an empty path when the child is null
        /// instead of catching exceptions.
        /// </summary>
        private string GetSymbolPath(string symbolName)
        {
            var symbol = m_Page.Component.Symbol.Child(symbolName);
            if (symbol == null)
            {
                return string.Empty;
            }
            return symbol.Path;
        }

        private void CheckInputError()
        {
            try
            {
                // Parsed in the current culture, so an empty or non-numeric text throws and its
                // message becomes the error.
                var volume = Convert.ToDouble(m_TextBoxVolume.Text, CultureInfo.CurrentCulture);
                var typeNumeric = GetVolumeRange();
                // Both bounds are inclusive. For example, with a range of 10 to 2000, "2500" sets
                // OutOfRange plus the range text and turns the box pink.
                if (volume >= typeNumeric.Range.Minimum && volume <= typeNumeric.Range.Maximum)
                {
                    m_TextBoxVolume.BackColor = Color.White;
                    m_ErrorMessage = string.Empty;
                }
                else
                {
                    m_ErrorMessage = Resources.OutOfRange + GetFormatedRange();
                    m_TextBoxVolume.BackColor = Color.Pink;
                }
            }
            catch (Exception exception)
            {
                m_ErrorMessage = exception.Message;
                m_TextBoxVolume.BackColor = Color.Pink;
            }
            // An empty message clears the error icon, so the valid case removes any earlier
            // marker.
            m_ErrorProvider.SetError(m_TextBoxVolume, m_ErrorMessage);
        }

        /// <summary>
        /// Logs a property of the device found by the XPath; nothing is written when the device or
        /// the property is missing.
        /// </summary>
        private void WriteCalibrateLog(string xPath, string propertyName)
        {
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var symbol = m_EditMethod.SymbolTable.SelectSingleSymbol(xPath);
            if (symbol != null)
            {
                var property = symbol.Child(propertyName) as IProperty;
                Log(property);
            }
        }

        /// <summary>
        /// Appends the device's named command; a missing device or command adds nothing.
        /// </summary>
        private void WriteCalibrateCommands(string xPath, string symbolName)
        {
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var symbol = m_EditMethod.SymbolTable.SelectSingleSymbol(xPath);
            if (symbol != null)
            {
                var command = symbol.Child(symbolName) as ICommand;
                if (command != null)
                {
                    var commandStep = m_Page.Component.CreateStep(command) as ICommandStep;
                    if (commandStep != null)
                    {
                        firstStep.SymbolSteps.Add(commandStep);
                    }
                }
            }
        }

        private void ProcessCalibrateCommands()
        {
            // Every calibration case writes its command, a Delay, two logs, and then Wash and
            // Wait. Case 1 calibrates the offset, cases 2 and 3 slope 1, and cases 4 and 5 slope
            // 2. Cases 3 and 5 also append EndpHCalibration. For example, index 5 writes
            // CalibratepHSlope2, Delay, the phSlope2 and pH_Slope2_Calibration logs, Wash, Wait
            // and EndpHCalibration.
            if (m_ComboBoxOperation.SelectedIndex != 0)
            {
                switch (m_ComboBoxOperation.SelectedIndex)
                {
                    case 1:
                        WriteCalibrateCommands(CondPhDeviceXPath, "CalibratepHOffset");
                        WriteDelay();
                        WriteCalibrateLog(CondPhDeviceXPath, "pHOffset");
                        WriteCalibrateLog(CondPhDeviceXPath, "pH_Offset_Calibration");
                        WriteWashWait();
                        break;
                    case 2:
                        WriteCalibrateCommands(CondPhDeviceXPath, "CalibratepHSlope1");
                        WriteDelay();
                        WriteCalibrateLog(CondPhDeviceXPath, "pHSlope1");
                        WriteCalibrateLog(CondPhDeviceXPath, "pH_Slope1_Calibration");
                        WriteWashWait();
                        break;
                    case 3:
                        WriteCalibrateCommands(CondPhDeviceXPath, "CalibratepHSlope1");
                        WriteDelay();
                        WriteCalibrateLog(CondPhDeviceXPath, "pHSlope1");
                        WriteCalibrateLog(CondPhDeviceXPath, "pH_Slope1_Calibration");
                        WriteWashWait();
                        WriteCalibrateCommands(CondPhDeviceXPath, "EndpHCalibration");
                        break;
                    case 4:
                    case 5:
                        WriteCalibrateCommands(CondPhDeviceXPath, "CalibratepHSlope2");
                        WriteDelay();
                        WriteCalibrateLog(CondPhDeviceXPath, "phSlope2");
                        WriteCalibrateLog(CondPhDeviceXPath, "pH_Slope2_Calibration");
                        WriteWashWait();
                        if (m_ComboBoxOperation.SelectedIndex == 5)
                        {
                            WriteCalibrateCommands(CondPhDeviceXPath, "EndpHCalibration");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Appends a one-step Delay with "1" parsed as text, like GetDelayCommandStep but written
        /// straight into the stage.
        /// </summary>
        private void WriteDelay()
        {
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var delayCommand =
                m_Page.Component.CreateStep(m_EditMethod.SymbolTable.Child("Delay") as ICommand) as ICommandStep;
            if (delayCommand != null)
            {
                delayCommand.Parameters[0].ValueExpression.Parse("1", ExpressionParseOptions.ParseAsText);
                firstStep.SymbolSteps.Add(delayCommand);
            }
        }

        /// <summary>
        /// Appends End as the last step of the calibration sequence.
        /// </summary>
        private void WriteEnd()
        {
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var delayCommand =
                m_Page.Component.CreateStep(m_EditMethod.SymbolTable.Child("End") as ICommand) as ICommandStep;
            if (delayCommand != null)
            {
                firstStep.SymbolSteps.Add(delayCommand);
            }
        }

        /// <summary>
        /// Appends a Wait for the component's Ready symbol.
        /// </summary>
        private void WriteWaitCommand()
        {
            var firstStep = m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.BeforeAll, true);
            var commandSymbol = m_EditMethod.SymbolTable.Child("Wait") as ICommand;
            var command = m_Page.Component.CreateStep(commandSymbol) as ICommandStep;
            command.Parameters[0].ValueExpression.Parse(CommandsHelper.GetSymbolPath(m_Page, "Ready"));
            firstStep.SymbolSteps.Add(command);
        }

        private void WriteWashWait()
        {
            // Wash is appended at the end (index -1), and the Wait that follows then waits for
            // Ready.
            CommandsHelper.WriteCommand(m_EditMethod, m_Page, SeparationMethodStage.BeforeAll,
                "Wash", -1);
            WriteWaitCommand();
        }
        #endregion Methods

        #region ICalibratOperationProvider members

        /// <summary>
        /// Raised on every operation change, including the one set during Initialize.
        /// </summary>
        public event EventHandler<EventArgs> OperationCalibrateChanged;

        /// <summary>
        /// True when the selected operation is any calibration (index other than 0).
        /// </summary>
        public bool IsCalibrateOperation
        {
            get
            {
                return m_IsCalibrateOperation;
            }
        }
        #endregion ICalibratOperationProvider members
    }
}
