/*
 * Builds an editor page that shows recommended wash, draw, dispense and sample-height values next
 * to the editable method fields, and copies them over on request. The host must call Initialize
 * first. It stores the page and edit method and subscribes the page-enter and validation handlers,
 * which both depend on those two fields. On each page entry, SetRecommandedValues reads the
 * syringe size, loop volume and inject mode from the method and fills the read-only recommendation
 * boxes. It also enables or disables the dispense fields, and the inject-wash radio buttons are
 * then set from the edit mode and the Capped symbol. The Accept button copies usable
 * recommendations into the editable fields, and validation rejects the page while a required field
 * is empty.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.Help;
using Mivotor.DDK.V2.ASAP.EditorPlugIn.Properties;
using Mivotor.DDK.V2.Helpers;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// The handlers that read m_Page and m_EditMethod are subscribed only inside Initialize. Those
    /// fields are therefore set before either handler can run.
    /// </summary>
    public class GeneralPage : UserControl, IInitPage
    {
        # region Public Constructors

        public GeneralPage()
        {
            // Creates all controls and wires the three radio buttons' CheckedChanged events and
            // the Accept button's Click event. The page events are wired later, in Initialize.
            InitializeComponent();
        }

        # endregion

        #region Public Methods

        /// <summary>
        /// Each call adds another subscription to both page events. Calling it twice would run
        /// OnPageEnter and OnPageValidation twice per event.
        /// </summary>
        public void Initialize( IPage page, IEditMethod editMethod )
        {
            m_Page = page;
            m_EditMethod = editMethod;
            (page as IPageHelpSupport).TopicId = HelpTopicId.ASAPGeneralPage;
            // Subscribing after the fields are assigned guarantees the handlers never see them
            // unset.
            page.Component.PageEnterEvent += OnPageEnter;
            page.Component.PageValidationEvent += OnPageValidation;
        }

        #endregion

        #region GUI Event Handler

        /// <summary>
        /// Only the first empty field found is reported. The page fails with the EmptyFiled
        /// resource message, and focus moves to that field so the user can fill it.
        /// </summary>
        private void OnPageValidation( object sender, PageValidationArgs e )
        {
            PropertyStepTextBox textbox = GetEmptyInputField();

            if( textbox != null )
            {
                //define error message text for empty input field
                e.Fail( Resources.EmptyFiled );

                //select error input field
                textbox.Select();
            }
        }

        /// <summary>
        /// Recommendations are recomputed on every entry, because the syringe size, loop volume and
        /// inject mode are reread from the page and method each time.
        /// </summary>
        private void OnPageEnter( object sender, PageEnterArgs e )
        {
            SetRecommandedValues();

            // In Expert mode, the radio selection is taken from the steps already in the method.
            // Modes other than Expert and Wizard leave the current radio state untouched.
            if( m_EditMethod.Mode == EditMode.Expert )
            {
                ReadInjectWashMode();
            }

            // Wizard mode always starts with the inject-wash option, whatever the method contains.
            if( m_EditMethod.Mode == EditMode.Wizard )
            {
                m_RadioButtonInjectWash.Checked = true;
            }

            //Buffer wash cap mode should inject wash after every injection.
            if( !string.IsNullOrEmpty( CommandsHelper.GetSymbolPath( m_Page, "Capped" ) ) )
            {
                // Runs after the mode branches, so a Capped symbol overrides whatever Expert mode
                // read. Checking the radio raises OnRadioButtonInjectWashModeChanged only if its
                // state actually changes.
                m_RadioButtonInjectWash.Checked = true;
                m_PropertyStepComboBoxWBJ.Hide();
                m_RadioButtonWashBetween.Hide();
                m_RadioButtonAutoSetting.Hide();
                // The WBJ editor is disabled directly here. If the inject-wash radio was already
                // checked, no CheckedChanged event fires to disable it.
                m_PropertyStepComboBoxWBJ.EditorComponent.Enabled = false;
                m_PropertyStepComboBoxWBJ.Controller.ShowHelpBubble = false;
            }
        }

        /// <summary>
        /// Shared by all three radio buttons. It reads only the current Checked flags, so the last
        /// event raised during a selection change leaves the combos matching the final choice. Auto
        /// setting disables both combos. Inject wash enables only the InjectWash combo, and
        /// wash-between enables only the WBJ combo. Both the control and its EditorComponent are
        /// toggled each time.
        /// </summary>
        private void OnRadioButtonInjectWashModeChanged( object sender, EventArgs e )
        {
            if( m_RadioButtonAutoSetting.Checked )
            {
                m_PropertyStepComboBoxInjectWash.Enabled = false;
                m_PropertyStepComboBoxInjectWash.EditorComponent.Enabled = false;

                m_PropertyStepComboBoxWBJ.Enabled = false;
                m_PropertyStepComboBoxWBJ.EditorComponent.Enabled = false;
            }
            else
            {
                m_PropertyStepComboBoxInjectWash.Enabled = m_RadioButtonInjectWash.Checked;
                m_PropertyStepComboBoxInjectWash.EditorComponent.Enabled = m_RadioButtonInjectWash.Checked;

                m_PropertyStepComboBoxWBJ.Enabled = !m_RadioButtonInjectWash.Checked;
                m_PropertyStepComboBoxWBJ.EditorComponent.Enabled = !m_RadioButtonInjectWash.Checked;
            }
        }

        /// <summary>
        /// If the inject wash position is set to before, then set the radio button as choose inject wash.
        /// Else if to wash between reinjection, then set the radio button as choose wash between injections.
        /// Else the neither setting, set the radio button as auto setting.
        /// </summary>
        private void ReadInjectWashMode()
        {
            // Looks only at the first time step of the InitialConditions stage.
            ITimeStep timeStep =
                m_EditMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.InitialConditions, true );

            // An InjectWash property step takes priority. The early return keeps a
            // RinseBetweenReinjections step in the same time step from overriding the choice.
            if( DDKHelper.FindStepInStage( CommandsHelper.GetSymbolPath( m_Page, "InjectWash" ), timeStep ) as
                IPropertyStep != null )
            {
                m_RadioButtonInjectWash.Checked = true;
                return;
            }

            if( DDKHelper.FindStepInStage( CommandsHelper.GetSymbolPath( m_Page, "RinseBetweenReinjections" ),
                timeStep ) as IPropertyStep != null )
            {
                m_RadioButtonWashBetween.Checked = true;
            }
            else
            {
                m_RadioButtonAutoSetting.Checked = true;
            }
        }

        /// <summary>
        /// Checks the editable fields in a fixed order and returns the first one with empty text,
        /// or null when all are filled. The order decides which field validation focuses.
        /// </summary>
        private PropertyStepTextBox GetEmptyInputField()
        {
            if( string.IsNullOrEmpty( m_PropertyStepTextBoxWashFactor.Text ) )
                return m_PropertyStepTextBoxWashFactor;

            if( string.IsNullOrEmpty( m_TextBoxWashVolume.Text ) )
                return m_TextBoxWashVolume;

            if( string.IsNullOrEmpty( m_TextBoxWashSpeed.Text ) )
                return m_TextBoxWashSpeed;

            if( string.IsNullOrEmpty( m_TextBoxDrawSpeed.Text ) )
                return m_TextBoxDrawSpeed;

            if( string.IsNullOrEmpty( m_TextBoxDrawDelay.Text ) )
                return m_TextBoxDrawDelay;

            // Dispense speed is required only while enabled. UpdateControls disables it for the
            // pull inject modes.
            if( m_TextBoxDispenseSpeed.Enabled && string.IsNullOrEmpty( m_TextBoxDispenseSpeed.Text ) )
                return m_TextBoxDispenseSpeed;

            if( string.IsNullOrEmpty( m_TextBoxDispenseDelay.Text ) )
                return m_TextBoxDispenseDelay;

            if( string.IsNullOrEmpty( m_TextBoxWastSpeed.Text ) )
                return m_TextBoxWastSpeed;

            // The wash-dispense box is gated on the dispense-speed box's Enabled flag. This works
            // because UpdateControls always sets both boxes to the same state.
            if( m_TextBoxDispenseSpeed.Enabled && string.IsNullOrEmpty( m_PropertyStepTextBoxWashDispense.Text ) )
                return m_PropertyStepTextBoxWashDispense;

            if( string.IsNullOrEmpty( m_TextBoxSampleHeight.Text ) )
                return m_TextBoxSampleHeight;

            return null;
        }

        /// <summary>
        /// Copies each recommendation into its editable field, skipping any box that shows N/A or
        /// is empty. A field with no recommendation therefore keeps its current value. Example:
        /// after PushSeqConc with a 100 syringe, every box shows N/A and nothing is copied.
        /// </summary>
        private void OnButtonAcceptClick( object sender, EventArgs e )
        {
            if( m_TextBoxRecWashFactor.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecWashFactor.Text ) )
            {
                m_PropertyStepTextBoxWashFactor.Text = m_TextBoxRecWashFactor.Text;
            }

            if( m_TextBoxRecWashVolume.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecWashVolume.Text ) )
            {
                m_TextBoxWashVolume.Text = m_TextBoxRecWashVolume.Text;
            }

            if( m_TextBoxRecWashSpeed.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecWashSpeed.Text ) )
            {
                m_TextBoxWashSpeed.Text = m_TextBoxRecWashSpeed.Text;
            }

            if( m_TextBoxRecDrawSpeed.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecDrawSpeed.Text ) )
            {
                m_TextBoxDrawSpeed.Text = m_TextBoxRecDrawSpeed.Text;
            }

            if( m_TextBoxRecDrawDelay.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecDrawDelay.Text ) )
            {
                m_TextBoxDrawDelay.Text = m_TextBoxRecDrawDelay.Text;
            }

            // Dispense speed is also skipped when it holds the SeeConcManual text, which the
            // concentration modes put there instead of a number.
            if( m_TextBoxRecDispenseSpeed.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecDispenseSpeed.Text ) &&
                m_TextBoxRecDispenseSpeed.Text != Resources.SeeConcManual )
            {
                m_TextBoxDispenseSpeed.Text = m_TextBoxRecDispenseSpeed.Text;
            }

            if( m_TextBoxRecDispenseDelay.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecDispenseDelay.Text ) )
            {
                m_TextBoxDispenseDelay.Text = m_TextBoxRecDispenseDelay.Text;
            }

            if( m_TextBoxRecWastSpeed.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecWastSpeed.Text ) )
            {
                m_TextBoxWastSpeed.Text = m_TextBoxRecWastSpeed.Text;
            }

            if( m_TextBoxRecWashDispense.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecWashDispense.Text ) )
            {
                m_PropertyStepTextBoxWashDispense.Text = m_TextBoxRecWashDispense.Text;
            }

            if( m_TextBoxRecSampleHeight.Text != m_NA && !string.IsNullOrEmpty( m_TextBoxRecSampleHeight.Text ) )
            {
                m_TextBoxSampleHeight.Text = m_TextBoxRecSampleHeight.Text;
            }
        }

        #endregion

        #region Methods

        #region Set recommended value

        /// <summary>
        /// Requires an InjectMode property step in the first initial-conditions time step, holding
        /// a constant value. The result of the as-cast is dereferenced directly. The double value
        /// is converted to an InjectMode by RecommendedHelper.
        /// </summary>
        private InjectMode GetInjectMode()
        {
            ITimeStep initialTimeStep = m_EditMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.InitialConditions, false );

            return RecommendedHelper.GetInjectMode((double)( ( DDKHelper.FindStepInStage( m_Page.Component.Symbol.Child( "InjectMode" ).Path, initialTimeStep ) as IPropertyStep ).ValueExpression.ValueAsConstantDouble ));
        }

        /// <summary>
        /// Writes the values shared by most inject modes before the switch in SetRecommandedValues
        /// refines them. Wash volume equals the syringe size up to 250, otherwise 500: syringe 100
        /// gives "100.0", syringe 1000 gives "500.0". Draw speed, dispense speed and wash dispense
        /// are left for the caller to fill.
        /// </summary>
        private void SetCommonValues( double syringe )
        {
            m_TextBoxRecWashFactor.Text = Format3String(2.0);
            m_TextBoxRecWashVolume.Text = syringe <= 250.0 ? FormatString( syringe ) : FormatString( 500.0 );

            // The exact 100 case must come first, since 100 also satisfies the < 1000 branch.
            // Speed pairs (wash/waste): 100 gives 15/20, other sizes under 1000 give 20/20, 1000
            // up to under 5000 gives 25/50, and 5000 or more gives 50/100.
            if( syringe == 100.0 )
            {
                m_TextBoxRecWashSpeed.Text = FormatString( 15.0 );
                m_TextBoxRecWastSpeed.Text = FormatString( 20.0 );
            }
            else if( syringe < 1000.0 )
            {
                m_TextBoxRecWashSpeed.Text = FormatString( 20.0 );
                m_TextBoxRecWastSpeed.Text = FormatString( 20.0 );
            }
            else if( syringe < 5000 )
            {
                m_TextBoxRecWashSpeed.Text = FormatString( 25.0 );
                m_TextBoxRecWastSpeed.Text = FormatString( 50.0 );}
            else
            {
                m_TextBoxRecWashSpeed.Text = FormatString( 50.0 );
                m_TextBoxRecWastSpeed.Text = FormatString( 100.0 ) ;
            }

            m_TextBoxRecDrawDelay.Text = FormatString( 2.0 );
            m_TextBoxRecDispenseDelay.Text = FormatString( 2.0 );
            m_TextBoxRecSampleHeight.Text = Format3String(2.0);
        }

        /// <summary>
        /// Sets the Accept button and dispense-field states first, then fills the recommendation
        /// boxes. Every early return leaves the boxes holding either all N/A or all empty text.
        /// </summary>
        private void SetRecommandedValues()
        {
            double syringe = RecommendedHelper.GetSyringeSize( m_Page );
            double injectLoopVol = RecommendedHelper.GetLoopVolume( m_Page );

            InjectMode injectMode = GetInjectMode();

            // UserProg has no recommendations, so Accept is disabled for it.
            m_ButtonAccept.Enabled = injectMode != InjectMode.UserProg;

            // Dispense speed and wash dispense are disabled for Pullfull and PullPartial. This
            // also removes them from the empty-field validation.
            UpdateControls( (injectMode != InjectMode.Pullfull) && (injectMode != InjectMode.PullPartial) );

            if( injectMode == InjectMode.UserProg )
            {
                // For UserProg, the boxes are cleared to empty rather than N/A.
                SetDefaultValues( string.Empty );
                return;
            }

            // N/A is the baseline, so any box not written below shows N/A and Accept skips it.
            SetDefaultValues( m_NA );

            // Partial modes with a syringe of at least 1000 and a loop under 10 get no
            // recommendations at all. Example: syringe 1000, loop 5, PushPartial leaves every box
            // at N/A.
            if( ( ( syringe >= 1000.0 ) && ( injectLoopVol < 10.0 ) ) &&
                ( ( ( ( ( injectMode == InjectMode.PullPartial ) || ( injectMode == InjectMode.PushPartial ) ) ||
                      ( injectMode == InjectMode.PushPartialLS ) ) ||
                    ( injectMode == InjectMode.PushSeqPartial ) ) || ( injectMode == InjectMode.PushSeqPartialLS ) ) )
            {
                return;
            }

            // Sequential modes listed here need a syringe of at least 250, otherwise every box
            // stays N/A. PushSeqConc is not in this list and is checked in its own case.
            if( ( ( ( injectMode == InjectMode.PushSeqfull ) || ( injectMode == InjectMode.PushSeqPartial ) ) ||
                  ( injectMode == InjectMode.PushSeqPartialLS ) ) || ( injectMode == InjectMode.PushSeqCap ) )
            {
                if( syringe < 250.0 )
                    return;
            }

            // Common values are written before the switch so individual cases can override wash
            // and waste speed.
            SetCommonValues( syringe );

            // An inject mode with no case here keeps the common values, while draw speed, dispense
            // speed and wash dispense stay N/A.
            switch( injectMode )
            {
                // Dispense speed and wash dispense stay N/A here, matching their disabled fields.
                case InjectMode.Pullfull:
                    if( injectLoopVol < 10.0 )
                    {
                        m_TextBoxRecDrawSpeed.Text = FormatString( 1.0 );
                    }
                    else
                    {
                        m_TextBoxRecDrawSpeed.Text = FormatString( 10.0 );}

                    break;

                case InjectMode.PullPartial:
                    if( injectLoopVol < 10.0 )
                    {
                        m_TextBoxRecDrawSpeed.Text = FormatString( 1.0 );
                    }
                    else
                    {
                        m_TextBoxRecDrawSpeed.Text = FormatString( 5.0 );}

                    break;

                // Example: syringe 1000 with loop 20 gives draw "10.0" and dispense "5.0". Syringe
                // 5000 with loop 50 gives draw "20.0" and dispense "20.0".
                case InjectMode.Pushfull:
                case InjectMode.PushSeqfull:
                    {
                        m_TextBoxRecWashDispense.Text = FormatString( 20.0 );
                        if( syringe < 5000.0 )
                        {
                            m_TextBoxRecDrawSpeed.Text = injectLoopVol < 10.0 ? FormatString( 2.0 ) : FormatString( 10.0 );

                            m_TextBoxRecDispenseSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 2.0, 5.0, 10.0 );
                        }
                        else
                        {
                            m_TextBoxRecDrawSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 2.0, 10.0, 20.0 );
                            m_TextBoxRecDispenseSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 2.0, 5.0, 20.0 );
                        }

                        break;
                    }

                case InjectMode.PushPartial:
                case InjectMode.PushSeqPartial:
                    {
                        // For the sequential variant only, with a syringe of exactly 1000 and a
                        // loop of at least 30, wash speed is lowered from the common 25.0 to 20.0.
                        if( ( injectMode == InjectMode.PushSeqPartial ) && ( syringe == 1000.0 ) && ( injectLoopVol >= 30.0 ) )
                        {
                            m_TextBoxRecWashSpeed.Text = FormatString( 20.0 );
                        }

                        m_TextBoxRecWashDispense.Text = FormatString( 20.0 );

                        // The chained assignment gives draw and dispense speed the same value: 2.0
                        // below a 10 loop, otherwise 5.0.
                        m_TextBoxRecDispenseSpeed.Text = m_TextBoxRecDrawSpeed.Text =
                            injectLoopVol < 10.0 ? FormatString( 2.0 ) : FormatString( 5.0 );

                        break;
                    }

                case InjectMode.PushPartialLS:
                case InjectMode.PushSeqPartialLS:
                    {
                        if( ( injectMode == InjectMode.PushSeqPartialLS ) && ( syringe == 1000.0 ) && ( injectLoopVol >= 30.0 ) )
                        {
                            m_TextBoxRecWashSpeed.Text = FormatString( 20.0 );
                        }

                        m_TextBoxRecWashDispense.Text = FormatString( 20.0 );

                        // The LS variants differ from the plain partial modes by using 1.0 instead
                        // of 2.0 below a 10 loop.
                        m_TextBoxRecDispenseSpeed.Text = m_TextBoxRecDrawSpeed.Text =
                            injectLoopVol < 10.0 ? FormatString( 1.0 ) : FormatString( 5.0 );

                        break;
                    }

                // Draw and dispense speed are fixed whatever the loop volume.
                case InjectMode.PushCap:
                case InjectMode.PushSeqCap:
                    {
                        m_TextBoxRecDrawSpeed.Text = FormatString( 2.0 );
                        m_TextBoxRecWashDispense.Text = FormatString( 10.0 );
                        m_TextBoxRecDispenseSpeed.Text = FormatString( 2.0 );

                        // For syringes of 5000 or more, this lowers the common 50/100 wash/waste
                        // pair to 25/50. Between 1000 and 5000 it rewrites the same values the
                        // common step already set.
                        if( syringe >= 1000.0 )
                        {
                            m_TextBoxRecWastSpeed.Text = FormatString( 50.0 );
                            m_TextBoxRecWashSpeed.Text = FormatString( 25.0 );
                        }
}

                    break;

                case InjectMode.PushConc:
                case InjectMode.PushSeqConc:
                {
                    //The syringe size should be at least 250uL, not indicate in the document in ASTRA/ASTRA 2, but it is mentioned in the document of ASAP.
                    if( ( injectMode == InjectMode.PushSeqConc ) && ( syringe < 250.0 ) )
                    {
                        // The common values were already written, so this call is needed to turn
                        // them all back to N/A.
                        SetDefaultValues( m_NA );
                        return;
                    }

                    // Wash dispense is first set to 10.0, then raised to 20.0 for syringes of 1000
                    // or more.
                    m_TextBoxRecDrawSpeed.Text = syringe >= 1000 ? FormatString( 10.0 ) : FormatString( 2.0 );
                    m_TextBoxRecWashDispense.Text = FormatString( 10 );

                    if( syringe >= 1000.0 )
                    {
                        m_TextBoxRecWashDispense.Text = FormatString( 20.0 );
                    }

                    // Holds text instead of a number, so Accept will not copy it into the
                    // dispense-speed field.
                    m_TextBoxRecDispenseSpeed.Text = Resources.SeeConcManual;

                    break;
                }

                case InjectMode.PushSim:
                {
                    // Only an exact 1000 syringe caps the largest-loop speeds at 10.0, while other
                    // sizes use 20.0. Example: loop 25 gives "10.0" for both draw and dispense
                    // either way.
                    if( syringe == 1000.0 )
                    {
                        m_TextBoxRecDrawSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 5.0, 10.0, 10.0 );
                        m_TextBoxRecDispenseSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 5.0, 10.0, 10.0 );
                    }
                    else
                    {
                        m_TextBoxRecDrawSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 5.0, 10.0, 20.0 );
                        m_TextBoxRecDispenseSpeed.Text = GetRecommendedRangeValue( injectLoopVol, 5.0, 10.0, 20.0 );
                    }

                    m_TextBoxRecWashDispense.Text = FormatString( 20 );

                    break;
                }
            }
        }

        /// <summary>
        /// Picks a value by volume band: under 10, under 30, or anything larger. Example: a volume
        /// of exactly 10 falls in the second band and returns value30.
        /// </summary>
        private string GetRecommendedRangeValue( double volume, double value10, double value30, double valueElse )
        {
            if( volume < 10.0 )
            {
                return FormatString( value10 );
            }
            if( volume < 30.0 )
            {
                return FormatString( value30 );
            }
            return FormatString( valueElse ); }

        /// <summary>
        /// Formats with one decimal using the current culture's separator, so 2.0 becomes "2.0" or
        /// "2,0". Accept copies this text as it is.
        /// </summary>
        private string FormatString( double value )
        {
            return string.Format( CultureInfo.CurrentCulture.NumberFormat, "{0:0.0}", value );
        }

        /// <summary>
        /// Formats with three decimals, so 2.0 becomes "2.000". Only the wash factor and sample
        /// height use this format.
        /// </summary>
        private string Format3String(double value)
        {
            return string.Format( CultureInfo.CurrentCulture.NumberFormat, "{0:0.000}", value );
        }

        /// <summary>
        /// Writes the same text to all ten recommendation boxes. Callers pass either N/A or an
        /// empty string.
        /// </summary>
        private void SetDefaultValues( string value )
        {
            m_TextBoxRecWashFactor.Text = value;
            m_TextBoxRecWashVolume.Text = value;
            m_TextBoxRecWashSpeed.Text = value;
            m_TextBoxRecDrawSpeed.Text = value;
            m_TextBoxRecDrawDelay.Text = value;
            m_TextBoxRecDispenseSpeed.Text = value;
            m_TextBoxRecDispenseDelay.Text = value;
            m_TextBoxRecWastSpeed.Text = value;
            m_TextBoxRecWashDispense.Text = value;
            m_TextBoxRecSampleHeight.Text = value;
        }

        /// <summary>
        /// Toggles the dispense-speed and wash-dispense boxes as one pair, together with their
        /// labels and range labels. Validation relies on the two boxes sharing the same Enabled
        /// state.
        /// </summary>
        private void UpdateControls( bool enable )
        {
            m_TextBoxDispenseSpeed.Enabled = enable;
            m_TextBoxDispenseSpeed.EditorComponent.Enabled = enable;
            m_LabelDispenseSpeed.Enabled = enable;
            m_RangeLabelDispenseSpeed.Enabled = enable;

            m_PropertyStepTextBoxWashDispense.Enabled = enable;
            m_PropertyStepTextBoxWashDispense.EditorComponent.Enabled = enable;
            label1.Enabled = enable;
            m_PropertyRangeLabelWasteDispSpeed.Enabled = enable;
        }

        #endregion

        #endregion

        #region Private Fields

        /// <summary>
        /// Marker text compared literally in OnButtonAcceptClick. It is not taken from the
        /// resources, so it does not change with the UI language.
        /// </summary>
        private static readonly string m_NA = "N/A";
        /// <summary>
        /// Set by Initialize and read for the edit mode and the method's stages.
        /// </summary>
        private IEditMethod m_EditMethod;
        /// <summary>
        /// Set by Initialize and used to resolve symbol paths and read recommendation inputs.
        /// </summary>
        private IPage m_Page;

        #endregion

        #region Direct Replacement for WinForms Designer

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposes the designer component container only when called from Dispose, not from a
            // finalizer.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralPage));
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_LabelWashSpeed = new System.Windows.Forms.Label();
            this.m_LabelWashVolume = new System.Windows.Forms.Label();
            this.m_LabelSampleHeight = new System.Windows.Forms.Label();
            this.m_LabelDispenseToWasteSpeed = new System.Windows.Forms.Label();
            this.m_LabelDispenseDelay = new System.Windows.Forms.Label();
            this.m_LabelDispenseSpeed = new System.Windows.Forms.Label();
            this.m_LabelDrawDelay = new System.Windows.Forms.Label();
            this.m_LabelDrawSpeed = new System.Windows.Forms.Label();
            this.m_LabelBufferWash = new System.Windows.Forms.Label();
            this.m_PropertyStepCheckBoxLowDispersionMode = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox();
            this.m_RangeLabelWashSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelWashVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelDrawSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyRangeLabelPunctureDepth = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelWasteSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelDispenseDelay = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelDispenseSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_RangeLabelDrawDelay = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_TextBoxDrawDelay = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxDrawSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxDispenseSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxDispenseDelay = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxWastSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxSampleHeight = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxWashVolume = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_TextBoxWashSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_PropertyStepComboBoxInjectWash = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_PropertyStepComboBoxWBJ = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox();
            this.m_RadioButtonAutoSetting = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonWashBetween = new System.Windows.Forms.RadioButton();
            this.m_RadioButtonInjectWash = new System.Windows.Forms.RadioButton();
            this.m_PropertyRangeLabelWasteDispSpeed = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.m_PropertyStepTextBoxWashDispense = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_TextBoxRecWashFactor = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecDrawDelay = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecWashVolume = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecWashSpeed = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecDrawSpeed = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecDispenseSpeed = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecDispenseDelay = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecWastSpeed = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecWashDispense = new System.Windows.Forms.TextBox();
            this.m_TextBoxRecSampleHeight = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_ButtonAccept = new System.Windows.Forms.Button();
            this.propertyRangeLabel2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.propertyRangeLabel1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.propertyStepTextBox2 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.propertyStepTextBox1 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.propertyRangeLabel3 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel();
            this.label6 = new System.Windows.Forms.Label();
            this.propertyStepTextBox3 = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.m_PropertyStepTextBoxWashFactor = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Name = "panel1";
            // 
            // m_LabelWashSpeed
            // 
            resources.ApplyResources(this.m_LabelWashSpeed, "m_LabelWashSpeed");
            this.m_LabelWashSpeed.Name = "m_LabelWashSpeed";
            // 
            // m_LabelWashVolume
            // 
            resources.ApplyResources(this.m_LabelWashVolume, "m_LabelWashVolume");
            this.m_LabelWashVolume.Name = "m_LabelWashVolume";
            // 
            // m_LabelSampleHeight
            // 
            resources.ApplyResources(this.m_LabelSampleHeight, "m_LabelSampleHeight");
            this.m_LabelSampleHeight.Name = "m_LabelSampleHeight";
            // 
            // m_LabelDispenseToWasteSpeed
            // 
            resources.ApplyResources(this.m_LabelDispenseToWasteSpeed, "m_LabelDispenseToWasteSpeed");
            this.m_LabelDispenseToWasteSpeed.Name = "m_LabelDispenseToWasteSpeed";
            // 
            // m_LabelDispenseDelay
            // 
            resources.ApplyResources(this.m_LabelDispenseDelay, "m_LabelDispenseDelay");
            this.m_LabelDispenseDelay.Name = "m_LabelDispenseDelay";
            // 
            // m_LabelDispenseSpeed
            // 
            resources.ApplyResources(this.m_LabelDispenseSpeed, "m_LabelDispenseSpeed");
            this.m_LabelDispenseSpeed.Name = "m_LabelDispenseSpeed";
            // 
            // m_LabelDrawDelay
            // 
            resources.ApplyResources(this.m_LabelDrawDelay, "m_LabelDrawDelay");
            this.m_LabelDrawDelay.Name = "m_LabelDrawDelay";
            // 
            // m_LabelDrawSpeed
            // 
            resources.ApplyResources(this.m_LabelDrawSpeed, "m_LabelDrawSpeed");
            this.m_LabelDrawSpeed.Name = "m_LabelDrawSpeed";
            // 
            // m_LabelBufferWash
            // 
            resources.ApplyResources(this.m_LabelBufferWash, "m_LabelBufferWash");
            this.m_LabelBufferWash.Name = "m_LabelBufferWash";
            // 
            // m_PropertyStepCheckBoxLowDispersionMode
            // 
            resources.ApplyResources(this.m_PropertyStepCheckBoxLowDispersionMode, "m_PropertyStepCheckBoxLowDispersionMode");
            this.m_PropertyStepCheckBoxLowDispersionMode.Name = "m_PropertyStepCheckBoxLowDispersionMode";
            this.m_PropertyStepCheckBoxLowDispersionMode.SymbolPath = "SyncWithPump";
            this.m_PropertyStepCheckBoxLowDispersionMode.UseVisualStyleBackColor = true;
            // 
            // m_RangeLabelWashSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelWashSpeed, "m_RangeLabelWashSpeed");
            this.m_RangeLabelWashSpeed.Name = "m_RangeLabelWashSpeed";
            this.m_RangeLabelWashSpeed.SymbolPath = "WashSpeed";
            // 
            // m_RangeLabelWashVolume
            // 
            resources.ApplyResources(this.m_RangeLabelWashVolume, "m_RangeLabelWashVolume");
            this.m_RangeLabelWashVolume.Name = "m_RangeLabelWashVolume";
            this.m_RangeLabelWashVolume.SymbolPath = "WashVolume";
            // 
            // m_RangeLabelDrawSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelDrawSpeed, "m_RangeLabelDrawSpeed");
            this.m_RangeLabelDrawSpeed.Name = "m_RangeLabelDrawSpeed";
            this.m_RangeLabelDrawSpeed.SymbolPath = "DrawSpeed";
            // 
            // m_PropertyRangeLabelPunctureDepth
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelPunctureDepth, "m_PropertyRangeLabelPunctureDepth");
            this.m_PropertyRangeLabelPunctureDepth.Name = "m_PropertyRangeLabelPunctureDepth";
            this.m_PropertyRangeLabelPunctureDepth.SymbolPath = "BufferWashFactor";
            // 
            // m_RangeLabelSampleHeight
            // 
            resources.ApplyResources(this.m_RangeLabelSampleHeight, "m_RangeLabelSampleHeight");
            this.m_RangeLabelSampleHeight.Name = "m_RangeLabelSampleHeight";
            this.m_RangeLabelSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_RangeLabelWasteSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelWasteSpeed, "m_RangeLabelWasteSpeed");
            this.m_RangeLabelWasteSpeed.Name = "m_RangeLabelWasteSpeed";
            this.m_RangeLabelWasteSpeed.SymbolPath = "WasteSpeed";
            // 
            // m_RangeLabelDispenseDelay
            // 
            resources.ApplyResources(this.m_RangeLabelDispenseDelay, "m_RangeLabelDispenseDelay");
            this.m_RangeLabelDispenseDelay.Name = "m_RangeLabelDispenseDelay";
            this.m_RangeLabelDispenseDelay.SymbolPath = "DispenseDelay";
            // 
            // m_RangeLabelDispenseSpeed
            // 
            resources.ApplyResources(this.m_RangeLabelDispenseSpeed, "m_RangeLabelDispenseSpeed");
            this.m_RangeLabelDispenseSpeed.Name = "m_RangeLabelDispenseSpeed";
            this.m_RangeLabelDispenseSpeed.SymbolPath = "DispSpeed";
            // 
            // m_RangeLabelDrawDelay
            // 
            resources.ApplyResources(this.m_RangeLabelDrawDelay, "m_RangeLabelDrawDelay");
            this.m_RangeLabelDrawDelay.Name = "m_RangeLabelDrawDelay";
            this.m_RangeLabelDrawDelay.SymbolPath = "DrawDelay";
            // 
            // m_TextBoxDrawDelay
            // 
            resources.ApplyResources(this.m_TextBoxDrawDelay, "m_TextBoxDrawDelay");
            this.m_TextBoxDrawDelay.Name = "m_TextBoxDrawDelay";
            this.m_TextBoxDrawDelay.SymbolPath = "DrawDelay";
            // 
            // m_TextBoxDrawSpeed
            // 
            resources.ApplyResources(this.m_TextBoxDrawSpeed, "m_TextBoxDrawSpeed");
            this.m_TextBoxDrawSpeed.Name = "m_TextBoxDrawSpeed";
            this.m_TextBoxDrawSpeed.SymbolPath = "DrawSpeed";
            // 
            // m_TextBoxDispenseSpeed
            // 
            resources.ApplyResources(this.m_TextBoxDispenseSpeed, "m_TextBoxDispenseSpeed");
            this.m_TextBoxDispenseSpeed.Name = "m_TextBoxDispenseSpeed";
            this.m_TextBoxDispenseSpeed.SymbolPath = "DispSpeed";
            // 
            // m_TextBoxDispenseDelay
            // 
            resources.ApplyResources(this.m_TextBoxDispenseDelay, "m_TextBoxDispenseDelay");
            this.m_TextBoxDispenseDelay.Name = "m_TextBoxDispenseDelay";
            this.m_TextBoxDispenseDelay.SymbolPath = "DispenseDelay";
            // 
            // m_TextBoxWastSpeed
            // 
            resources.ApplyResources(this.m_TextBoxWastSpeed, "m_TextBoxWastSpeed");
            this.m_TextBoxWastSpeed.Name = "m_TextBoxWastSpeed";
            this.m_TextBoxWastSpeed.SymbolPath = "WasteSpeed";
            // 
            // m_TextBoxSampleHeight
            // 
            resources.ApplyResources(this.m_TextBoxSampleHeight, "m_TextBoxSampleHeight");
            this.m_TextBoxSampleHeight.Name = "m_TextBoxSampleHeight";
            this.m_TextBoxSampleHeight.SymbolPath = "SampleHeight";
            // 
            // m_TextBoxWashVolume
            // 
            resources.ApplyResources(this.m_TextBoxWashVolume, "m_TextBoxWashVolume");
            this.m_TextBoxWashVolume.Name = "m_TextBoxWashVolume";
            this.m_TextBoxWashVolume.SymbolPath = "WashVolume";
            // 
            // m_TextBoxWashSpeed
            // 
            resources.ApplyResources(this.m_TextBoxWashSpeed, "m_TextBoxWashSpeed");
            this.m_TextBoxWashSpeed.Name = "m_TextBoxWashSpeed";
            this.m_TextBoxWashSpeed.SymbolPath = "WashSpeed";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_PropertyStepComboBoxInjectWash);
            this.groupBox1.Controls.Add(this.m_PropertyStepComboBoxWBJ);
            this.groupBox1.Controls.Add(this.m_RadioButtonAutoSetting);
            this.groupBox1.Controls.Add(this.m_RadioButtonWashBetween);
            this.groupBox1.Controls.Add(this.m_RadioButtonInjectWash);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_PropertyStepComboBoxInjectWash
            // 
            this.m_PropertyStepComboBoxInjectWash.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_PropertyStepComboBoxInjectWash.FormattingEnabled = true;
            resources.ApplyResources(this.m_PropertyStepComboBoxInjectWash, "m_PropertyStepComboBoxInjectWash");
            this.m_PropertyStepComboBoxInjectWash.Name = "m_PropertyStepComboBoxInjectWash";
            this.m_PropertyStepComboBoxInjectWash.SymbolPath = "InjectWash";
            // 
            // m_PropertyStepComboBoxWBJ
            // 
            this.m_PropertyStepComboBoxWBJ.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_PropertyStepComboBoxWBJ.FormattingEnabled = true;
            resources.ApplyResources(this.m_PropertyStepComboBoxWBJ, "m_PropertyStepComboBoxWBJ");
            this.m_PropertyStepComboBoxWBJ.Name = "m_PropertyStepComboBoxWBJ";
            this.m_PropertyStepComboBoxWBJ.SymbolPath = "RinseBetweenReinjections";
            // 
            // m_RadioButtonAutoSetting
            // 
            resources.ApplyResources(this.m_RadioButtonAutoSetting, "m_RadioButtonAutoSetting");
            this.m_RadioButtonAutoSetting.Name = "m_RadioButtonAutoSetting";
            this.m_RadioButtonAutoSetting.TabStop = true;
            this.m_RadioButtonAutoSetting.UseVisualStyleBackColor = true;
            this.m_RadioButtonAutoSetting.CheckedChanged += new System.EventHandler(this.OnRadioButtonInjectWashModeChanged);
            // 
            // m_RadioButtonWashBetween
            // 
            resources.ApplyResources(this.m_RadioButtonWashBetween, "m_RadioButtonWashBetween");
            this.m_RadioButtonWashBetween.Name = "m_RadioButtonWashBetween";
            this.m_RadioButtonWashBetween.TabStop = true;
            this.m_RadioButtonWashBetween.UseVisualStyleBackColor = true;
            this.m_RadioButtonWashBetween.CheckedChanged += new System.EventHandler(this.OnRadioButtonInjectWashModeChanged);
            // 
            // m_RadioButtonInjectWash
            // 
            resources.ApplyResources(this.m_RadioButtonInjectWash, "m_RadioButtonInjectWash");
            this.m_RadioButtonInjectWash.Name = "m_RadioButtonInjectWash";
            this.m_RadioButtonInjectWash.TabStop = true;
            this.m_RadioButtonInjectWash.UseVisualStyleBackColor = true;
            this.m_RadioButtonInjectWash.CheckedChanged += new System.EventHandler(this.OnRadioButtonInjectWashModeChanged);
            // 
            // m_PropertyRangeLabelWasteDispSpeed
            // 
            resources.ApplyResources(this.m_PropertyRangeLabelWasteDispSpeed, "m_PropertyRangeLabelWasteDispSpeed");
            this.m_PropertyRangeLabelWasteDispSpeed.Name = "m_PropertyRangeLabelWasteDispSpeed";
            this.m_PropertyRangeLabelWasteDispSpeed.SymbolPath = "WashDispSpeed";
            // 
            // m_PropertyStepTextBoxWashDispense
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxWashDispense, "m_PropertyStepTextBoxWashDispense");
            this.m_PropertyStepTextBoxWashDispense.Name = "m_PropertyStepTextBoxWashDispense";
            this.m_PropertyStepTextBoxWashDispense.SymbolPath = "WashDispSpeed";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_TextBoxRecWashFactor
            // 
            resources.ApplyResources(this.m_TextBoxRecWashFactor, "m_TextBoxRecWashFactor");
            this.m_TextBoxRecWashFactor.Name = "m_TextBoxRecWashFactor";
            this.m_TextBoxRecWashFactor.ReadOnly = true;
            // 
            // m_TextBoxRecDrawDelay
            // 
            resources.ApplyResources(this.m_TextBoxRecDrawDelay, "m_TextBoxRecDrawDelay");
            this.m_TextBoxRecDrawDelay.Name = "m_TextBoxRecDrawDelay";
            this.m_TextBoxRecDrawDelay.ReadOnly = true;
            // 
            // m_TextBoxRecWashVolume
            // 
            resources.ApplyResources(this.m_TextBoxRecWashVolume, "m_TextBoxRecWashVolume");
            this.m_TextBoxRecWashVolume.Name = "m_TextBoxRecWashVolume";
            this.m_TextBoxRecWashVolume.ReadOnly = true;
            // 
            // m_TextBoxRecWashSpeed
            // 
            resources.ApplyResources(this.m_TextBoxRecWashSpeed, "m_TextBoxRecWashSpeed");
            this.m_TextBoxRecWashSpeed.Name = "m_TextBoxRecWashSpeed";
            this.m_TextBoxRecWashSpeed.ReadOnly = true;
            // 
            // m_TextBoxRecDrawSpeed
            // 
            resources.ApplyResources(this.m_TextBoxRecDrawSpeed, "m_TextBoxRecDrawSpeed");
            this.m_TextBoxRecDrawSpeed.Name = "m_TextBoxRecDrawSpeed";
            this.m_TextBoxRecDrawSpeed.ReadOnly = true;
            // 
            // m_TextBoxRecDispenseSpeed
            // 
            resources.ApplyResources(this.m_TextBoxRecDispenseSpeed, "m_TextBoxRecDispenseSpeed");
            this.m_TextBoxRecDispenseSpeed.Name = "m_TextBoxRecDispenseSpeed";
            this.m_TextBoxRecDispenseSpeed.ReadOnly = true;
            // 
            // m_TextBoxRecDispenseDelay
            // 
            resources.ApplyResources(this.m_TextBoxRecDispenseDelay, "m_TextBoxRecDispenseDelay");
            this.m_TextBoxRecDispenseDelay.Name = "m_TextBoxRecDispenseDelay";
            this.m_TextBoxRecDispenseDelay.ReadOnly = true;
            // 
            // m_TextBoxRecWastSpeed
            // 
            resources.ApplyResources(this.m_TextBoxRecWastSpeed, "m_TextBoxRecWastSpeed");
            this.m_TextBoxRecWastSpeed.Name = "m_TextBoxRecWastSpeed";
            this.m_TextBoxRecWastSpeed.ReadOnly = true;
            // 
            // m_TextBoxRecWashDispense
            // 
            resources.ApplyResources(this.m_TextBoxRecWashDispense, "m_TextBoxRecWashDispense");
            this.m_TextBoxRecWashDispense.Name = "m_TextBoxRecWashDispense";
            this.m_TextBoxRecWashDispense.ReadOnly = true;
            // 
            // m_TextBoxRecSampleHeight
            // 
            resources.ApplyResources(this.m_TextBoxRecSampleHeight, "m_TextBoxRecSampleHeight");
            this.m_TextBoxRecSampleHeight.Name = "m_TextBoxRecSampleHeight";
            this.m_TextBoxRecSampleHeight.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_ButtonAccept
            // 
            resources.ApplyResources(this.m_ButtonAccept, "m_ButtonAccept");
            this.m_ButtonAccept.Name = "m_ButtonAccept";
            this.m_ButtonAccept.UseVisualStyleBackColor = true;
            this.m_ButtonAccept.Click += new System.EventHandler(this.OnButtonAcceptClick);
            // 
            // propertyRangeLabel2
            // 
            resources.ApplyResources(this.propertyRangeLabel2, "propertyRangeLabel2");
            this.propertyRangeLabel2.Name = "propertyRangeLabel2";
            this.propertyRangeLabel2.SymbolPath = "DilutionMixIterations";
            // 
            // propertyRangeLabel1
            // 
            resources.ApplyResources(this.propertyRangeLabel1, "propertyRangeLabel1");
            this.propertyRangeLabel1.Name = "propertyRangeLabel1";
            this.propertyRangeLabel1.SymbolPath = "DilutionMixSpeed";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // propertyStepTextBox2
            // 
            resources.ApplyResources(this.propertyStepTextBox2, "propertyStepTextBox2");
            this.propertyStepTextBox2.Name = "propertyStepTextBox2";
            this.propertyStepTextBox2.SymbolPath = "DilutionMixIterations";
            // 
            // propertyStepTextBox1
            // 
            resources.ApplyResources(this.propertyStepTextBox1, "propertyStepTextBox1");
            this.propertyStepTextBox1.Name = "propertyStepTextBox1";
            this.propertyStepTextBox1.SymbolPath = "DilutionMixSpeed";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.propertyRangeLabel3);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.propertyStepTextBox3);
            this.groupBox2.Controls.Add(this.propertyRangeLabel1);
            this.groupBox2.Controls.Add(this.propertyRangeLabel2);
            this.groupBox2.Controls.Add(this.propertyStepTextBox2);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.propertyStepTextBox1);
            this.groupBox2.Controls.Add(this.label4);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // propertyRangeLabel3
            // 
            resources.ApplyResources(this.propertyRangeLabel3, "propertyRangeLabel3");
            this.propertyRangeLabel3.Name = "propertyRangeLabel3";
            this.propertyRangeLabel3.SymbolPath = "DilutionMixDispenseSpeed";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // propertyStepTextBox3
            // 
            resources.ApplyResources(this.propertyStepTextBox3, "propertyStepTextBox3");
            this.propertyStepTextBox3.Name = "propertyStepTextBox3";
            this.propertyStepTextBox3.SymbolPath = "DilutionMixDispenseSpeed";
            // 
            // m_PropertyStepTextBoxWashFactor
            // 
            resources.ApplyResources(this.m_PropertyStepTextBoxWashFactor, "m_PropertyStepTextBoxWashFactor");
            this.m_PropertyStepTextBoxWashFactor.Name = "m_PropertyStepTextBoxWashFactor";
            this.m_PropertyStepTextBoxWashFactor.SymbolPath = "BufferWashFactor";
            // 
            // GeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_PropertyStepTextBoxWashFactor);
            this.Controls.Add(this.m_ButtonAccept);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_TextBoxRecSampleHeight);
            this.Controls.Add(this.m_TextBoxRecWashDispense);
            this.Controls.Add(this.m_TextBoxRecWastSpeed);
            this.Controls.Add(this.m_TextBoxRecDispenseDelay);
            this.Controls.Add(this.m_TextBoxRecDispenseSpeed);
            this.Controls.Add(this.m_TextBoxRecDrawSpeed);
            this.Controls.Add(this.m_TextBoxRecWashSpeed);
            this.Controls.Add(this.m_TextBoxRecWashVolume);
            this.Controls.Add(this.m_TextBoxRecDrawDelay);
            this.Controls.Add(this.m_TextBoxRecWashFactor);
            this.Controls.Add(this.m_PropertyRangeLabelWasteDispSpeed);
            this.Controls.Add(this.m_PropertyStepTextBoxWashDispense);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_PropertyStepCheckBoxLowDispersionMode);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_RangeLabelWashSpeed);
            this.Controls.Add(this.m_RangeLabelWashVolume);
            this.Controls.Add(this.m_TextBoxWashSpeed);
            this.Controls.Add(this.m_TextBoxWashVolume);
            this.Controls.Add(this.m_LabelWashSpeed);
            this.Controls.Add(this.m_LabelWashVolume);
            this.Controls.Add(this.m_RangeLabelDrawSpeed);
            this.Controls.Add(this.m_PropertyRangeLabelPunctureDepth);
            this.Controls.Add(this.m_RangeLabelSampleHeight);
            this.Controls.Add(this.m_RangeLabelWasteSpeed);
            this.Controls.Add(this.m_RangeLabelDispenseDelay);
            this.Controls.Add(this.m_RangeLabelDispenseSpeed);
            this.Controls.Add(this.m_RangeLabelDrawDelay);
            this.Controls.Add(this.m_TextBoxSampleHeight);
            this.Controls.Add(this.m_TextBoxWastSpeed);
            this.Controls.Add(this.m_TextBoxDispenseDelay);
            this.Controls.Add(this.m_TextBoxDispenseSpeed);
            this.Controls.Add(this.m_TextBoxDrawSpeed);
            this.Controls.Add(this.m_LabelBufferWash);
            this.Controls.Add(this.m_TextBoxDrawDelay);
            this.Controls.Add(this.m_LabelSampleHeight);
            this.Controls.Add(this.m_LabelDispenseToWasteSpeed);
            this.Controls.Add(this.m_LabelDispenseDelay);
            this.Controls.Add(this.m_LabelDispenseSpeed);
            this.Controls.Add(this.m_LabelDrawDelay);
            this.Controls.Add(this.m_LabelDrawSpeed);
            this.Controls.Add(this.groupBox2);
            this.Name = "GeneralPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Panel panel1;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelWashSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelWashVolume;
        private System.Windows.Forms.Label m_LabelWashSpeed;
        private System.Windows.Forms.Label m_LabelWashVolume;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDrawSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelSampleHeight;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelWasteSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDispenseDelay;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDispenseSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_RangeLabelDrawDelay;
        private System.Windows.Forms.Label m_LabelSampleHeight;
        private System.Windows.Forms.Label m_LabelDispenseToWasteSpeed;
        private System.Windows.Forms.Label m_LabelDispenseDelay;
        private System.Windows.Forms.Label m_LabelDispenseSpeed;
        private System.Windows.Forms.Label m_LabelDrawDelay;
        private System.Windows.Forms.Label m_LabelDrawSpeed;
        private System.Windows.Forms.Label m_LabelBufferWash;
        /// <summary>
        /// Despite its name, it is bound to the BufferWashFactor symbol.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangeLabelPunctureDepth;
        /// <summary>
        /// Bound to the SyncWithPump symbol.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepCheckBox m_PropertyStepCheckBoxLowDispersionMode;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDrawDelay;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDrawSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDispenseSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxDispenseDelay;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxWastSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxSampleHeight;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxWashVolume;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_TextBoxWashSpeed;
        /// <summary>
        /// Contains the three radio buttons, which makes them a single exclusive choice.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton m_RadioButtonAutoSetting;
        private System.Windows.Forms.RadioButton m_RadioButtonWashBetween;
        private System.Windows.Forms.RadioButton m_RadioButtonInjectWash;
        /// <summary>
        /// Bound to InjectWash, the same symbol ReadInjectWashMode looks for.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_PropertyStepComboBoxInjectWash;
        /// <summary>
        /// Bound to RinseBetweenReinjections, which ReadInjectWashMode checks second. It is hidden
        /// whenever the Capped symbol exists.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepComboBox m_PropertyStepComboBoxWBJ;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel m_PropertyRangeLabelWasteDispSpeed;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepTextBoxWashDispense;
        /// <summary>
        /// Enabled and disabled together with the wash-dispense box by UpdateControls.
        /// </summary>
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// The ten recommendation boxes are read-only and filled only by code.
        /// </summary>
        private System.Windows.Forms.TextBox m_TextBoxRecWashFactor;
        private System.Windows.Forms.TextBox m_TextBoxRecDrawDelay;
        private System.Windows.Forms.TextBox m_TextBoxRecWashVolume;
        private System.Windows.Forms.TextBox m_TextBoxRecWashSpeed;
        private System.Windows.Forms.TextBox m_TextBoxRecDrawSpeed;
        private System.Windows.Forms.TextBox m_TextBoxRecDispenseSpeed;
        private System.Windows.Forms.TextBox m_TextBoxRecDispenseDelay;
        private System.Windows.Forms.TextBox m_TextBoxRecWastSpeed;
        private System.Windows.Forms.TextBox m_TextBoxRecWashDispense;
        private System.Windows.Forms.TextBox m_TextBoxRecSampleHeight;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Disabled for the UserProg inject mode.
        /// </summary>
        private System.Windows.Forms.Button m_ButtonAccept;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel2;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel1;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// The dilution-mix boxes in groupBox2 are bound to DilutionMixIterations, DilutionMixSpeed
        /// and DilutionMixDispenseSpeed through SymbolPath alone.
        /// </summary>
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBox2;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox2;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox m_PropertyStepTextBoxWashFactor;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyRangeLabel propertyRangeLabel3;
        private System.Windows.Forms.Label label6;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.PropertyStepTextBox propertyStepTextBox3;

    #endregion
}
}
