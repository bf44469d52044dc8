/*
 * Windows Forms control that lets a user put one valve command into the General stage of an
 * instrument method, at a chosen run time and with one parameter value. The constructor picks the
 * valve's command, and Initialize must run before the page shows: it subscribes to page enter and
 * page validation events, stores the edit method and fills the labels. On page enter the control
 * looks for an existing step of the command and loads its values. On validation it writes the
 * parameter back and moves the step to a new time step, or creates a step if there is none.
 * Unchecking the box removes the step; the text handlers only set error marks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    public class ValvesWithDurationParameterControl : UserControl, IInitPage
    {
        #region Construction

        private const String MinUnit = "min";
        /// <summary>
        /// Placeholders are minimum, unit, maximum and unit, so 0, "s", 5 and "s" give "[0s...5s]".
        /// </summary>
        private const string LabelDurationFormat = "[{0}{1}...{2}{3}]";

        /// <summary>
        /// Run-time bounds as text, used in the run-time range label and in the error messages.
        /// Both stay null when the command or the parameter is not found.
        /// </summary>
        private String m_MinRunTime;
        private String m_MaxRunTime;

        private readonly String m_DevName;
        private readonly String m_ParameterName;
        /// <summary>
        /// Stays null when no identifier matched or the matched child is not an ICommand;
        /// Initialize then hides and disables the control.
        /// </summary>
        private readonly ICommand m_CommandProp;

        /// <summary>
        /// Set only for a numeric parameter type; while null, teboParamValue_TextChanged does no
        /// checking.
        /// </summary>
        private ITypeNumeric m_NumType;
        private FormatInfo m_FormatInfo;
        /// <summary>
        /// Step that stands for the command in the method. Page enter resets it, and validation
        /// creates or moves it.
        /// </summary>
        private ICommandStep m_CommandStep;
        private IEditMethod m_EditMethod;
        private ICommandStepParameter m_ParameterProp;
        private IPage m_Page;
        private String m_LocalizedParameterName;

        /// <summary>
        /// With this constructor m_CommandProp stays null, so Initialize hides the control.
        /// </summary>
        public ValvesWithDurationParameterControl()
        {
            InitializeComponent();
        }

        public ValvesWithDurationParameterControl(ISymbol valve, ICollection<String> commandIdentifiers, String parameterName)
        {
            InitializeComponent();

            if (valve == null)
            {
                throw new ArgumentNullException("valve");
            }
            // An empty collection is rejected with the same exception as null.
            if (commandIdentifiers == null || commandIdentifiers.Count == 0)
            {
                throw new ArgumentNullException("commandIdentifiers");
            }
            if (String.IsNullOrEmpty(parameterName))
            {
                throw new ArgumentNullException("parameterName");
            }

            // Identifiers are tried in order, and the first one that yields any child ends the
            // loop, even when that child is not an ICommand.
            foreach (var commandID in commandIdentifiers)
            {
                var child = valve.Child(commandID);
                if (child != null)
                {
                    m_CommandProp = child as ICommand;
                    break;
                }
            }

            m_DevName = valve.Name;
            m_ParameterName = parameterName;
        }

        public ValvesWithDurationParameterControl(ISymbol valve, ICollection<String> commandIdentifiers, String parameterName, String localizedParameterName)
            : this(valve, commandIdentifiers, parameterName)
        {
            m_LocalizedParameterName = localizedParameterName;
        }

        #endregion

        #region IInitPage

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // The handlers are attached before the null check below, so they are attached for a
            // hidden control as well.
            page.Component.PageEnterEvent += Component_PageEnterEvent;
            page.Component.PageValidationEvent += Component_PageValidationEvent;
            m_Page = page;

            m_EditMethod = editMethod;
            m_FormatInfo = new FormatInfo(false);

            if (m_CommandProp == null)
            {
                Visible = Enabled = false;
                return;
            }

            checkBoUseValve.Text = string.Format(Resources.Use, m_DevName);

            if (String.IsNullOrEmpty(m_LocalizedParameterName))
            {
                // The raw parameter name gets a colon added; a localized name is shown as given.
                laParamName.Text = m_ParameterName + ":";
            }
            else
            {
                laParamName.Text = m_LocalizedParameterName;
            }

            var paramType = m_CommandProp.FindParameter(m_ParameterName);
            if (paramType == null)
            {
                Visible = Enabled = false;
            }
            else
            {
                // laRange is filled only for a numeric type and otherwise keeps its resource text.
                var numType = paramType.ValueType as ITypeNumeric;
                if (numType != null)
                {
                    m_NumType = numType;
                    laRange.Text = string.Format(LabelDurationFormat,
                        numType.Range.Minimum.ToString(CultureInfo.CurrentCulture),
                        numType.DefaultUnit,
                        numType.Range.Maximum.ToString(CultureInfo.CurrentCulture),
                        numType.DefaultUnit);

                    // The int casts drop fractional minutes before the numeric type formats the
                    // value.
                    m_MinRunTime = numType.ToString((int)MethodTime.Zero.Minutes, m_FormatInfo);
                    m_MaxRunTime = numType.ToString((int)MethodTime.Maximum.Minutes, m_FormatInfo);
                }
                else
                {
                    m_MinRunTime = ((int)MethodTime.Zero.Minutes).ToString(CultureInfo.CurrentCulture);
                    m_MaxRunTime = ((int)MethodTime.Maximum.Minutes).ToString(CultureInfo.CurrentCulture);
                }

                laRangeRuntime.Text = string.Format(LabelDurationFormat, 
                    m_MinRunTime, MinUnit, m_MaxRunTime, MinUnit);
            }

            // Both boxes start disabled; checkbox CheckedChanged enables them.
            teboRunTime.Enabled = teboParamValue.Enabled = false;
        }

        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            if (!checkBoUseValve.Checked)
            {
                // "Not Used" is anyway handled in checkBoUseValve_CheckedChanged event
                return;
            }

            // Text that does not parse gives run time 0 instead of stopping validation.
            var runTime = GetRunTimeInMin;
            if (runTime == null)
            {
                // invalid input field we set runtime to 0
                runTime = 0;
            }
            var durationInSec = GetDurationInSec;
            // A step that exists and is still in the method is updated in place. A parameter text
            // that does not parse is stored as an empty string.
            if (m_ParameterProp != null && m_CommandStep != null && !m_CommandStep.Removed)
            {
                m_ParameterProp.BindingValue = durationInSec == null ? String.Empty : durationInSec.Value.ToString(CultureInfo.CurrentCulture);

                // Revmove now the step and recreate it with the new runtime if the runtime really changed
                if (Math.Abs(runTime.Value - m_CommandStep.TimeStep.Time.Minutes) > 0.0005)
                {
                    // The check above ignores changes up to 0.0005 min, so 2.0 against 2.0004
                    // leaves the step where it is. The time step is captured before Remove so that
                    // it can be deleted too once it has no steps left.
                    var timeStep = m_CommandStep.TimeStep;
                    m_CommandStep.Remove();
                    if (timeStep.SymbolSteps.Count == 0)
                    {
                        timeStep.Remove();
                    }

                    // The same step object is added again at the time step for the new run time,
                    // which GetOrCreateTimeStep returns.
                    var generalStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.General, true);
                    var tStep = generalStage.TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(runTime.Value));
                    tStep.SymbolSteps.Add(m_CommandStep);
                }
            }
            else
            {
                // Reached when there is no step, or its step was removed by unchecking and the box
                // was then checked again. The new step joins the method only if it has the named
                // parameter.
                var generalStage = m_EditMethod.Stages.GetStage(SeparationMethodStage.General, true);
                var tStep = generalStage.TimeSteps.GetOrCreateTimeStep(MethodTime.FromMinutes(runTime.Value));
                m_CommandStep = m_EditMethod.CreateStep(m_CommandProp, m_Page.Component) as ICommandStep;
                if (m_CommandStep != null)
                {
                    m_ParameterProp = m_CommandStep.Parameters.FirstOrDefault(elem => elem.Symbol.Name == m_ParameterName);
                    if (m_ParameterProp != null)
                    {
                        m_ParameterProp.BindingValue = durationInSec == null ? String.Empty : durationInSec.Value.ToString(CultureInfo.CurrentCulture);
                        tStep.SymbolSteps.Add(m_CommandStep);
                    }
                }
            }
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Symbols are compared by reference, and the search stops at the first step of the
            // command.
            var cmdFoundInMethod = false;
            m_CommandStep = null;
            m_ParameterProp = null;

            foreach (var timeStep in m_EditMethod.Stages.GetAllTimeSteps())
            {
                foreach (var symStep in timeStep.SymbolSteps)
                {
                    if (symStep.Symbol == m_CommandProp)
                    {
                        m_CommandStep = symStep as ICommandStep;
                        cmdFoundInMethod = true;
                        break;
                    }
                }

                if (cmdFoundInMethod)
                {
                    break;
                }
            }

            // Setting Checked raises CheckedChanged, which enables or disables the boxes. When
            // nothing was found m_CommandStep is null, so nothing is removed there.
            checkBoUseValve.Checked = cmdFoundInMethod;

            if (m_CommandStep != null)
            {
                var itemProp = m_CommandStep.Parameters.FirstOrDefault(elem => elem.Symbol.Name == m_ParameterName);
                if (itemProp != null)
                {
                    // The boxes are filled only when the step has the parameter; otherwise they
                    // keep their earlier text.
                    teboParamValue.Text = itemProp.BindingValue;
                    m_ParameterProp = itemProp;
                    teboRunTime.Text = m_CommandStep.TimeStep.Time.Minutes.ToString(CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Returns null for text that does not parse. NumberStyles.Number accepts a sign and
        /// thousands separators but no exponent.
        /// </summary>
        private double? GetRunTimeInMin
        {
            get
            {
                double curVal;
                if (double.TryParse(teboRunTime.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out curVal))
                {
                    return curVal;
                }
                return null;
            }
        }

        /// <summary>
        /// Parses the text only; the range check is in teboParamValue_TextChanged.
        /// </summary>
        private double? GetDurationInSec
        {
            get
            {
                double curVal;
                if (double.TryParse(teboParamValue.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out curVal))
                {
                    return curVal;
                }
                return null;
            }
        }

        private void teboParamValue_TextChanged(object sender, EventArgs e)
        {
            if (m_NumType == null)
            {
                return;
            }
            double? curVal;
            // Parses with the numeric type's own rules and format, and the result carries the
            // error message.
            var res = m_NumType.TryParse(teboParamValue.Text, out curVal, m_FormatInfo, false);
            if (res.Failed)
            {
                m_ErrorProvider.SetError(teboParamValue, res.ErrorMessage);
                return;
            }

            // Clear removes every mark of the provider, including one on teboRunTime.
            m_ErrorProvider.Clear();
        }

        private void teboRunTime_TextChanged(object sender, EventArgs e)
        {
            // The earlier mark is cleared first, so only a current problem is shown.
            m_ErrorProvider.SetError(teboRunTime, String.Empty);

            var runtime = GetRunTimeInMin;
            if (runtime != null)
            {
                // A value below the minimum is marked, but the code still goes on to the maximum
                // check.
                if (runtime < MethodTime.Minimum.Minutes)
                {
                    m_ErrorProvider.SetError(teboRunTime, string.Format(Resources.ErrRuntimeToSmall, m_MinRunTime, MinUnit));
                }

                if (runtime > MethodTime.Maximum.Minutes)
                {
                    m_ErrorProvider.SetError(teboRunTime, string.Format(Resources.ErrRuntimeToGreat, m_MaxRunTime, MinUnit));
                    return;
                }
            }
            else
            {
                m_ErrorProvider.SetError(teboRunTime, Resources.ErrInvalidRuntime);
                return;
            }
        }

        /// <summary>
        /// The boxes follow the checkbox. The step object stays referenced after Remove, and its
        /// Removed flag later sends validation to the create branch.
        /// </summary>
        private void checkBoUseValve_CheckedChanged(object sender, EventArgs e)
        {
            teboRunTime.Enabled = teboParamValue.Enabled = checkBoUseValve.Checked;

            // Remove the valve command step
            if (m_CommandStep != null && !m_CommandStep.Removed && checkBoUseValve.CheckState != CheckState.Checked)
            {
                m_CommandStep.Remove();
            }
        }

        #endregion


        #region Other methods

        /// <summary>
        /// Container that owns the ErrorProvider and is disposed in Dispose.
        /// </summary>
        private IContainer components = null;
        private Label laParamName;
        private TextBox teboParamValue;
        private Label laRange;
        private ErrorProvider m_ErrorProvider;
        private TextBox teboRunTime;
        private Label laRangeRuntime;
        private Label laSwichtAtRuntime;
        private CheckBox checkBoUseValve;

        /// <summary> 
        /// Disposes all resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValvesWithDurationParameterControl));
            this.laParamName = new System.Windows.Forms.Label();
            this.teboParamValue = new System.Windows.Forms.TextBox();
            this.laRange = new System.Windows.Forms.Label();
            this.m_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.laSwichtAtRuntime = new System.Windows.Forms.Label();
            this.teboRunTime = new System.Windows.Forms.TextBox();
            this.laRangeRuntime = new System.Windows.Forms.Label();
            this.checkBoUseValve = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // laParamName
            // 
            resources.ApplyResources(this.laParamName, "laParamName");
            this.laParamName.Name = "laParamName";
            // 
            // teboParamValue
            // 
            resources.ApplyResources(this.teboParamValue, "teboParamValue");
            this.teboParamValue.Name = "teboParamValue";
            this.teboParamValue.TextChanged += new System.EventHandler(this.teboParamValue_TextChanged);
            // 
            // laRange
            // 
            resources.ApplyResources(this.laRange, "laRange");
            this.laRange.Name = "laRange";
            // 
            // m_ErrorProvider
            // 
            this.m_ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.m_ErrorProvider.ContainerControl = this;
            // 
            // laSwichtAtRuntime
            // 
            resources.ApplyResources(this.laSwichtAtRuntime, "laSwichtAtRuntime");
            this.laSwichtAtRuntime.Name = "laSwichtAtRuntime";
            // 
            // teboRunTime
            // 
            resources.ApplyResources(this.teboRunTime, "teboRunTime");
            this.teboRunTime.Name = "teboRunTime";
            this.teboRunTime.TextChanged += new System.EventHandler(this.teboRunTime_TextChanged);
            // 
            // laRangeRuntime
            // 
            resources.ApplyResources(this.laRangeRuntime, "laRangeRuntime");
            this.laRangeRuntime.Name = "laRangeRuntime";
            // 
            // checkBoUseValve
            // 
            resources.ApplyResources(this.checkBoUseValve, "checkBoUseValve");
            this.checkBoUseValve.Name = "checkBoUseValve";
            this.checkBoUseValve.UseVisualStyleBackColor = true;
            this.checkBoUseValve.CheckedChanged += new System.EventHandler(this.checkBoUseValve_CheckedChanged);
            // 
            // ValvesWithDurationParameterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoUseValve);
            this.Controls.Add(this.laRange);
            this.Controls.Add(this.teboParamValue);
            this.Controls.Add(this.laParamName);
            this.Controls.Add(this.teboRunTime);
            this.Controls.Add(this.laRangeRuntime);
            this.Controls.Add(this.laSwichtAtRuntime);
            this.Name = "ValvesWithDurationParameterControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
