/*
 * Edits the detector's pulse-mode settings (four potential and pulse-width pairs, acquisition
 * delay, filter, data collection rate and optional temperature control) by binding controls to
 * device symbols through their SymbolPath. The constructor builds the controls and, when the
 * detector has exactly one channel, rewrites the design-time "ECD_1" device prefix to that
 * channel's name. Initialize must run next: it wires the page events and sets up the acquisition,
 * constraint and enable controllers. On page enter the channel's activation state is saved in
 * m_bChannelActivatedInitially. On leave that saved state is compared with the check box to add or
 * remove the Autozero step in the Preset stage and the channel's time-table steps.
 */
using System;
using System.Collections.Generic;  
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.Help;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
	/// <summary>
	/// Editor page for the pulse mode settings of the detector.
	/// </summary>
	internal class PulseModePage : System.Windows.Forms.UserControl, IInitPage
	{
		/// <summary>
		/// Host page wrapper; set in Initialize and used by every event handler afterwards.
		/// </summary>
		private IPage m_Page;
		private IEditMethod m_EditMethod;

		private IDetector m_Detector;
		/// <summary>
		/// Supplies temperature availability, data collection rates, display names and the grid
		/// property list used when removing time-table steps.
		/// </summary>
		private DetectorConfiguration m_DetectorConfiguration;
		/// <summary>
		/// Kept so the data collection rate combo box stays bound to the "Data_Collection_Rate"
		/// symbol for the page's lifetime.
		/// </summary>
		private PropertyStepTextController m_DCRStepController;
		/// <summary>
		/// Snapshot taken on page enter; the leave handler compares it with the check box to tell
		/// whether the channel was switched on or off during this visit.
		/// </summary>
		private bool m_bChannelActivatedInitially;

		#region Control member
		private System.ComponentModel.IContainer components;
		private SeparatorLine separatorLineDataColl;
		private SeparatorLine m_sepChannelSettings;
		private Panel m_panelTemperature;
		private System.Windows.Forms.Label labelTempNominal;
		private System.Windows.Forms.ComboBox comboBoxDataCollectionRate;
		private PropertyStepTextBox propertyStepTextBoxTempNominal;
		private PropertyStepCheckBox propertyStepCheckBoxTempControl;
		private SeparatorLine separatorLineTempControl;
        private PropertyRangeLabel propertyRangeLabelTempNominal;
        private PropertyRangeLabel propertyRangeLabelDataCollectionRate;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox m_textBoxAcqOff;
        private System.Windows.Forms.CheckBox m_chkboxDetectorActive;
        private System.Windows.Forms.TextBox m_textBoxAcqOn;
        private System.Windows.Forms.Label m_labelAcqOff;
        private System.Windows.Forms.Label m_labelAcqOn;
        private PropertyStepTextBox m_propTBoxE1_Potential;
        private PropertyStepTextBox m_propTBoxE1_PulseWidth;
        private PropertyStepTextBox m_propTBoxE2_Potential;
        private PropertyStepTextBox m_propTBoxE2_PulseWidth;
        private PropertyStepTextBox m_propTBoxE4_PulseWidth;
        private PropertyStepTextBox m_propTBoxE4_Potential;
        private PropertyStepTextBox m_propTBoxE3_PulseWidth;
        private PropertyStepTextBox m_propTBoxE3_Potential;
        private System.Windows.Forms.Label m_labelE1;
        private System.Windows.Forms.Label m_labelE2;
        private System.Windows.Forms.Label m_labelE4;
        private System.Windows.Forms.Label m_labelE3;
        private System.Windows.Forms.Label m_labelPot;
        private System.Windows.Forms.Label m_labelPulseWidth;
        private PropertyRangeLabel m_rangePotential;
        private PropertyRangeLabel m_rangeE4_PulseWidth;
        private PropertyRangeLabel m_rangeE3_PulseWidth;
        private PropertyRangeLabel m_rangeE2_PulseWidth;
        private PropertyRangeLabel m_rangeE1_PulseWidth;
        private PropertyStepTextBox m_propTBoxAcqDelay;
        private System.Windows.Forms.Label m_labelAcqDelay;
        private PropertyRangeLabel m_rangeAcqDelay;
        private PropertyRangeLabel m_rangeFilter;
        private System.Windows.Forms.Label m_labelFilter;
        private PropertyStepComboBox m_propCBoxFilter;
        private System.Windows.Forms.Label m_labelRangeAcqOff;
        private System.Windows.Forms.Label m_labelRangeAcqOn;
        #endregion

        #region Public API
        /// <summary>
        /// Reads the check box directly, so it is false whenever the detector does not have exactly
        /// one channel, because Initialize forces the box off in that case.
        /// </summary>
        public bool AcquisitionActivated { get { return m_chkboxDetectorActive.Checked; } }
        #endregion

        #region Construction
        /// <summary>
        /// Parameterless constructor for the Forms designer; it sets no detector or configuration,
        /// so Initialize would fail on this instance.
        /// </summary>
        public PulseModePage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		} // PulseModePage()


		/// <summary>
		/// Both arguments are required because every later method dereferences them without further
		/// null checks.
		/// </summary>
		public PulseModePage( IDetector detector, DetectorConfiguration detectorConfiguration)
		{
			if ( detector == null )
			{
				throw new System.ArgumentNullException("detector");
			}
			if ( detectorConfiguration == null )
			{
				throw new System.ArgumentNullException("detectorConfiguration");
			}

			InitializeComponent();
			m_Detector              = detector;
			m_DetectorConfiguration = detectorConfiguration;

			// Renaming must follow InitializeComponent, which assigns the "ECD_1." symbol paths
			// being rewritten. With several channels the paths keep the design name.
			if( m_Detector.Channels.Count == 1 )
				AdjustAllDeviceNames( this, "ECD_1", m_Detector.Channels[0].Name );
		} // PulseModePage()
		#endregion

		#region IInitPage members

		/// <summary>
		/// Must be called after construction and before the page is shown; InitDcrValues below
		/// reads m_Page, so the assignments at the top have to come first.
		/// </summary>
		public void Initialize( IPage page, IEditMethod editMethod )
		{
			(page as IPageHelpSupport).TopicId = EditorPluginCommon.DECDHelpID.DECD_EDITOR_DETECTOR_PAGE;

			m_Page      = page;
			m_EditMethod = editMethod;

			// Page visibility and enabled state track the detector's selection, both now and on
			// later changes.
			m_Detector.SelectedChanged += new EventHandler<System.EventArgs>(detector_SelectedChanged);
			m_Page.Visible              = m_Detector.Selected;
			m_Page.Component.Enabled    = m_Detector.Selected;

			m_Page.Component.PageEnterEvent      += new EventHandler<PageEnterArgs>(Component_PageEnterEvent);
			m_Page.Component.PageValidationEvent += new EventHandler<PageValidationArgs>(Component_PageValidationEvent);
			m_Page.Component.PageLeaveEvent      += new EventHandler<PageLeaveArgs>(Component_PageLeaveEvent);

			// Acquisition timing and the E1 pulse width/acquisition delay constraint are bound to
			// Channels[0] only; with zero or several channels those controls are switched off
			// instead.
			if ( m_Detector.Channels.Count == 1 )
			{
				new DataAcquisitionComponent( m_Page.Component,
											  m_Detector.Channels[0],
											  m_textBoxAcqOn,
											  m_textBoxAcqOff,
											  m_chkboxDetectorActive );

                // create independent binary constraint ...
                new BinaryConstraintController( m_Page.Component,
                                                m_Page.Component.Symbol,
                                                m_propTBoxE1_PulseWidth.Controller,
                                                m_propTBoxAcqDelay.Controller )
                .Constraints.Add( new BinaryConstraint( PulseModeConstraintChecker.AcquisitionDelayConstraint,
                                                        Resource.ErrorPulseModeAcquisitionDelay ) );
            }
            else
            {
                // Unchecking here makes AcquisitionActivated false for the whole session, so the
                // validation and Autozero logic never runs for multi-channel detectors.
                m_chkboxDetectorActive.Checked = false;
                m_chkboxDetectorActive.Enabled = false;
                m_labelAcqOn.Enabled = false;
                m_textBoxAcqOn.Enabled = false;
                m_labelRangeAcqOn.Enabled = false;
                m_labelAcqOff.Enabled = false;
                m_textBoxAcqOff.Enabled = false;
                m_labelRangeAcqOff.Enabled = false;
            }

            // The combo box must be filled before the controller is bound, so the controller finds
            // the formatted rate entries already present.
            InitDcrValues();
            m_DCRStepController = new PropertyStepTextController(m_Page.Component, comboBoxDataCollectionRate, "Data_Collection_Rate");

            if ( m_DetectorConfiguration.TempControlAvailable )
            {
                // The nominal temperature label, box and range follow the temperature control
                // check box's value.
                new EnableController( page.Component, propertyStepCheckBoxTempControl.Controller ).ControlledItems.AddRange( new Control[]
			    {
			        labelTempNominal, 
                    propertyStepTextBoxTempNominal,
            	    propertyRangeLabelTempNominal
			    } );
            }
            else
            {
                m_panelTemperature.Visible = false;
            }
        }
        #endregion

        void Component_PageEnterEvent( object sender, PageEnterArgs e )
		{
			// Re-applied on every entry so the temperature panel matches the current
			// configuration.
			m_panelTemperature.Visible = m_DetectorConfiguration.TempControlAvailable;
            // Without exactly one channel the check box is forced off; treat it as not activated.
            if (m_Detector.Channels.Count != 1)
            {
                m_bChannelActivatedInitially = false;
                return;
            }


            // The snapshot comes from the method itself rather than the check box, so it reflects
            // the state before any edits made on this page.
            Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.IMethodQueries query = m_EditMethod.Queries;
            m_bChannelActivatedInitially = query.IsChannelActivated( m_Detector.Channels[0]) ;
        }

		void Component_PageValidationEvent( object sender, PageValidationArgs e )
		{
            // Checks only on OK with acquisition active. Acquisition delay and E1 pulse width must
            // both be set or both be empty: delay set without width fails naming E1_PulseWidth,
            // width set without delay fails naming AcquisitionDelay, and both empty passes.
            if (AcquisitionActivated && e.Context == PageEventContext.Ok)
			{
                Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue valE1PulseWidth = m_propTBoxE1_PulseWidth.Controller.SymbolValue as Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue;
                Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue valAcqDelay = m_propTBoxAcqDelay.Controller.SymbolValue as Mivotor.Chromeleon.DDK.V2.Symbols.INumericSymbolValue;
                if ( ( valAcqDelay != null ) && ( valAcqDelay.Value.HasValue ) )
                {
                    if ( ( valE1PulseWidth == null ) || ( !(valE1PulseWidth.Value.HasValue )))
                    {
                        String strErrMsg = String.Format( Resource.RecommendedValue, 
                                                          m_DetectorConfiguration.DisplayName("E1_PulseWidth") );
                        e.Fail( strErrMsg );
                        return;
                    }
                    return;
                }
                if ( ( valE1PulseWidth != null ) && ( valE1PulseWidth.Value.HasValue ) )
                {
                    String strErrMsg = String.Format( Resource.RecommendedValue, 
                                                      m_DetectorConfiguration.DisplayName("AcquisitionDelay") );
                    e.Fail( strErrMsg );
                    return;
                }
			}
		} // PageValidationEventHandler()

		void Component_PageLeaveEvent(object sender, PageLeaveArgs e)
		{
            // Cancel, an unselected detector or no open device view session all leave the method
            // untouched.
            if (e.Context == PageEventContext.Cancel)
                return;
            if (!m_Detector.Selected)
                return;
            if (!m_EditMethod.IsDeviceViewSessionOpen)
                return;
            // On plain navigation an active channel always gets an Autozero attempt;
            // CreateAutozeroCommand skips the insert if one already exists.
            if (e.Context == PageEventContext.Navigation)
            {
                // generate (List of) autozero command(s) if necessary...
                if (AcquisitionActivated)
                    CreateAutozeroCommand(m_Page.Component.Symbol);
            }
            else
            {
                // On other contexts only a change counts: activated from off adds Autozero, and
                // deactivated from on removes it and the channel's time-table steps.
                if (AcquisitionActivated)
                {
                    if (m_bChannelActivatedInitially == false)
                    {
                        CreateAutozeroCommand(m_Page.Component.Symbol);
                    }
                }
                else
                {
                    // delete Autozero if needed ...
                    if( m_bChannelActivatedInitially == true )
                    {
                        RemoveAutozeroCommand( m_Page.Component.Symbol );
                        // Only reached when the snapshot was true, which page enter sets only for
                        // a single channel, so RemoveTimeTableSteps' use of Channels[0] is backed
                        // by that.
                        int n = RemoveTimeTableSteps();
                        if ( n > 0 )  
                        {
                            IChannelDescription channelDesc = m_Detector.Channels[0]; 
                            string txt = string.Format("Channel {1} deactivated, {0} associated time table steps removed from method!", n, channelDesc.Name);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Keeps page visibility and enabled state in step with the detector's selection after
		/// Initialize.
		/// </summary>
		private void detector_SelectedChanged(object sender, EventArgs e)
		{
			m_Page.Visible = m_Detector.Selected;
			m_Page.Component.Enabled = m_Detector.Selected;
		} // detector_SelectedChanged()

        /// <summary>
        /// Visits only direct children of the given control; controls inside m_panelTemperature are
        /// not visited, and their paths carry no device prefix anyway.
        /// </summary>
        private void AdjustAllDeviceNames( Control parentControl, string designDeviceName, string currentDeviceName )
        {
            foreach( Control ctrl in parentControl.Controls )
            {
                PropertyStepCheckBox cb = ctrl as PropertyStepCheckBox;
                if( cb != null )
                    cb.SymbolPath = AdjustDeviceName( cb.SymbolPath, designDeviceName, currentDeviceName );

                PropertyStepComboBox cbo = ctrl as PropertyStepComboBox;
                if( cbo != null )
                    cbo.SymbolPath = AdjustDeviceName( cbo.SymbolPath, designDeviceName, currentDeviceName );

                PropertyStepTextBox tb = ctrl as PropertyStepTextBox;
                if( tb != null )
                    tb.SymbolPath = AdjustDeviceName( tb.SymbolPath, designDeviceName, currentDeviceName );

                PropertyRangeLabel lb = ctrl as PropertyRangeLabel;
                if( lb != null )
                    lb.SymbolPath = AdjustDeviceName( lb.SymbolPath, designDeviceName, currentDeviceName );
            }
        }

        /// <summary>
        /// Replaces the text before the first dot when it equals the design name. Example:
        /// "ECD_1.E1_Potential" with current name "Chan" gives dot index 5, prefix "ECD_1" matches,
        /// result "Chan.E1_Potential"; "TemperatureNominal" has no dot and is returned unchanged.
        /// </summary>
        private string AdjustDeviceName( string propertyPath, string designDeviceName, string currentDeviceName )
        {
            int nPosDot = propertyPath.IndexOf( '.' );
            if( nPosDot < 0 )
                return propertyPath;

            if( propertyPath.Substring( 0, nPosDot ) != designDeviceName )
                return propertyPath;

            return currentDeviceName + propertyPath.Substring( nPosDot );
        }

        /// <summary>
        /// More than one item means the list was already filled, so repeated calls do nothing.
        /// Otherwise it is rebuilt as an empty entry followed by each configured rate formatted by
        /// the symbol's numeric data type.
        /// </summary>
        private void InitDcrValues()
        {
            if( comboBoxDataCollectionRate.Items.Count > 1 )
                return;
            comboBoxDataCollectionRate.Items.Clear();
            comboBoxDataCollectionRate.Items.Add( string.Empty );
            Mivotor.Chromeleon.DDK.V2.Symbols.Client.ITypeNumeric dataType = ( m_Page.Component.Symbol.Child( "Data_Collection_Rate" ) as Mivotor.Chromeleon.DDK.V2.Symbols.Client.INumericProperty ).DataType;
            foreach( double val in m_DetectorConfiguration.DataCollectionRateValues )
                comboBoxDataCollectionRate.Items.Add( dataType.ToString( val, Mivotor.Chromeleon.DDK.V2.Symbols.NumericFormatInfo.DefaultFormat ) );
        }

        /// <summary>
        /// Returns how many steps were removed, or 0 when there is no session or no time-table
        /// steps.
        /// </summary>
        private int RemoveTimeTableSteps()
        {
            if ( ( m_EditMethod == null ) || ( !m_EditMethod.IsDeviceViewSessionOpen ) )
                return 0;

            IChannelDescription channelDesc = m_Detector.Channels[0]; 
            List<ISymbolStep> lstStepsToDelete = new List<ISymbolStep>();

            ITimeStepCollection stepCollection = this.m_EditMethod.Stages.GetStage( SeparationMethodStage.TimeTable, false ).TimeSteps;
            if ( ( stepCollection == null ) || ( stepCollection.Count == 0 ) )
                return 0;


            // A step is selected when its symbol is the channel's child for any property listed in
            // PropertiesInGrid.
            foreach( ITimeStep timeStep in stepCollection )
            {
                if ( timeStep == null )
                    continue;
                foreach( ISymbolStep symbStep in timeStep.SymbolSteps )
                {
                    for ( int i = 0; i < m_DetectorConfiguration.PropertiesInGrid.Count; ++i )
                    {
                        if ( channelDesc.Symbol.Child( m_DetectorConfiguration.PropertiesInGrid[i].PropertyName ) == symbStep.Symbol )
                            lstStepsToDelete.Add( symbStep );

                    }
                }
            }

            int n = lstStepsToDelete.Count;
            // Removal happens after enumeration finishes, so the step collections are not modified
            // while they are being iterated.
            foreach( ISymbolStep step in lstStepsToDelete )
            {
                step.Remove();
            }
            return n;
        }

        /// <summary>
        /// The new step is inserted at position 0 of the first Preset time step, and only if no
        /// step with the Autozero path is already there. The stage lookup passes true here, whereas
        /// the removal passes false and checks for null.
        /// </summary>
        private void CreateAutozeroCommand( ISymbol parentSymbol )
        {
            if ( !m_EditMethod.IsDeviceViewSessionOpen )
            {
                return;
            }

            ISymbol autoZeroSymbol = parentSymbol.Child( "Autozero" );
            if ( autoZeroSymbol != null )
            {
                ISymbolStep step = m_EditMethod.CreateStep( autoZeroSymbol, m_Page.Component );
                ITimeStep pre = m_EditMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.Preset, true );
                if ( FindStepInStage( autoZeroSymbol.Path, pre ) == null )
                    pre.SymbolSteps.Insert( 0, step );
            }
        }

        /// <summary>
        /// Nothing happens without a session, a Preset time step or an Autozero child symbol.
        /// </summary>
        private void RemoveAutozeroCommand( ISymbol parentSymbol )
        {
            if( !m_EditMethod.IsDeviceViewSessionOpen )
                return;
            ISymbol autoZeroSymbol = parentSymbol.Child( "Autozero" );
            ITimeStep preset = m_EditMethod.Stages.GetFirstTimeStepOfStage( SeparationMethodStage.Preset, false );
            if(( preset != null ) && ( autoZeroSymbol != null ) )
            {
                ISymbolStep step = FindStepInStage( autoZeroSymbol.Path, preset );
                if( step != null )
                    step.Remove();
            }
        }

        /// <summary>
        /// Matches by symbol path string and returns the first hit; returns null for an empty path,
        /// a null stage or no match.
        /// </summary>
        private static ISymbolStep FindStepInStage( string path, ITimeStep stage )
        {
            if( string.IsNullOrEmpty( path ) )
                return null;
            if( stage == null )
                return null;
            string fromPath = path;
            foreach( ISymbolStep step in stage.SymbolSteps )
                if( step.Symbol.Path == fromPath )
                    return step;
            return null;
        }


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer component container only on explicit disposal, then lets the
			// base class release the child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Layout and text come from the resource file. The "ECD_1." symbol paths assigned here are
		/// later rewritten by the constructor for single-channel detectors.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PulseModePage ) );
            this.separatorLineDataColl = new SeparatorLine();
            this.m_sepChannelSettings = new SeparatorLine();
            this.m_panelTemperature = new System.Windows.Forms.Panel();
            this.propertyStepTextBoxTempNominal = new PropertyStepTextBox();
            this.propertyRangeLabelTempNominal = new PropertyRangeLabel();
            this.labelTempNominal = new System.Windows.Forms.Label();
            this.propertyStepCheckBoxTempControl = new PropertyStepCheckBox();
            this.separatorLineTempControl = new SeparatorLine();
            this.propertyRangeLabelDataCollectionRate = new PropertyRangeLabel();
            this.comboBoxDataCollectionRate = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_textBoxAcqOff = new System.Windows.Forms.TextBox();
            this.m_chkboxDetectorActive = new System.Windows.Forms.CheckBox();
            this.m_textBoxAcqOn = new System.Windows.Forms.TextBox();
            this.m_labelAcqOff = new System.Windows.Forms.Label();
            this.m_labelAcqOn = new System.Windows.Forms.Label();
            this.m_propTBoxE1_Potential = new PropertyStepTextBox();
            this.m_propTBoxE1_PulseWidth = new PropertyStepTextBox();
            this.m_propTBoxE2_Potential = new PropertyStepTextBox();
            this.m_propTBoxE2_PulseWidth = new PropertyStepTextBox();
            this.m_propTBoxE4_PulseWidth = new PropertyStepTextBox();
            this.m_propTBoxE4_Potential = new PropertyStepTextBox();
            this.m_propTBoxE3_PulseWidth = new PropertyStepTextBox();
            this.m_propTBoxE3_Potential = new PropertyStepTextBox();
            this.m_labelE1 = new System.Windows.Forms.Label();
            this.m_labelE2 = new System.Windows.Forms.Label();
            this.m_labelE4 = new System.Windows.Forms.Label();
            this.m_labelE3 = new System.Windows.Forms.Label();
            this.m_labelPot = new System.Windows.Forms.Label();
            this.m_labelPulseWidth = new System.Windows.Forms.Label();
            this.m_rangePotential = new PropertyRangeLabel();
            this.m_rangeE4_PulseWidth = new PropertyRangeLabel();
            this.m_rangeE3_PulseWidth = new PropertyRangeLabel();
            this.m_rangeE2_PulseWidth = new PropertyRangeLabel();
            this.m_rangeE1_PulseWidth = new PropertyRangeLabel();
            this.m_propTBoxAcqDelay = new PropertyStepTextBox();
            this.m_labelAcqDelay = new System.Windows.Forms.Label();
            this.m_rangeAcqDelay = new PropertyRangeLabel();
            this.m_rangeFilter = new PropertyRangeLabel();
            this.m_labelFilter = new System.Windows.Forms.Label();
            this.m_propCBoxFilter = new PropertyStepComboBox();
            this.m_labelRangeAcqOff = new System.Windows.Forms.Label();
            this.m_labelRangeAcqOn = new System.Windows.Forms.Label();
            this.m_panelTemperature.SuspendLayout();
            this.SuspendLayout();
            // 
            // separatorLineDataColl
            // 
            this.separatorLineDataColl.BackColor = System.Drawing.Color.Transparent;
            this.separatorLineDataColl.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLineDataColl.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources( this.separatorLineDataColl, "separatorLineDataColl" );
            this.separatorLineDataColl.Name = "separatorLineDataColl";
            this.separatorLineDataColl.TabStop = false;
            // 
            // m_sepChannelSettings
            // 
            this.m_sepChannelSettings.BackColor = System.Drawing.Color.Transparent;
            this.m_sepChannelSettings.ForeColor = System.Drawing.SystemColors.Desktop;
            this.m_sepChannelSettings.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources( this.m_sepChannelSettings, "m_sepChannelSettings" );
            this.m_sepChannelSettings.Name = "m_sepChannelSettings";
            this.m_sepChannelSettings.TabStop = false;
            // 
            // m_panelTemperature
            // 
            this.m_panelTemperature.Controls.Add( this.propertyStepTextBoxTempNominal );
            this.m_panelTemperature.Controls.Add( this.propertyRangeLabelTempNominal );
            this.m_panelTemperature.Controls.Add( this.labelTempNominal );
            this.m_panelTemperature.Controls.Add( this.propertyStepCheckBoxTempControl );
            this.m_panelTemperature.Controls.Add( this.separatorLineTempControl );
            resources.ApplyResources( this.m_panelTemperature, "m_panelTemperature" );
            this.m_panelTemperature.Name = "m_panelTemperature";
            // 
            // propertyStepTextBoxTempNominal
            // 
            resources.ApplyResources( this.propertyStepTextBoxTempNominal, "propertyStepTextBoxTempNominal" );
            this.propertyStepTextBoxTempNominal.Name = "propertyStepTextBoxTempNominal";
            this.propertyStepTextBoxTempNominal.SymbolPath = "TemperatureNominal";
            // 
            // propertyRangeLabelTempNominal
            // 
            resources.ApplyResources( this.propertyRangeLabelTempNominal, "propertyRangeLabelTempNominal" );
            this.propertyRangeLabelTempNominal.Name = "propertyRangeLabelTempNominal";
            this.propertyRangeLabelTempNominal.SymbolPath = "TemperatureNominal";
            // 
            // labelTempNominal
            // 
            resources.ApplyResources( this.labelTempNominal, "labelTempNominal" );
            this.labelTempNominal.Name = "labelTempNominal";
            // 
            // propertyStepCheckBoxTempControl
            // 
            resources.ApplyResources( this.propertyStepCheckBoxTempControl, "propertyStepCheckBoxTempControl" );
            this.propertyStepCheckBoxTempControl.Name = "propertyStepCheckBoxTempControl";
            this.propertyStepCheckBoxTempControl.SymbolPath = "TempCtrl";
            this.propertyStepCheckBoxTempControl.UseVisualStyleBackColor = true;
            // 
            // separatorLineTempControl
            // 
            this.separatorLineTempControl.BackColor = System.Drawing.Color.Transparent;
            this.separatorLineTempControl.ForeColor = System.Drawing.SystemColors.Desktop;
            this.separatorLineTempControl.LineColor = System.Drawing.Color.LightGray;
            resources.ApplyResources( this.separatorLineTempControl, "separatorLineTempControl" );
            this.separatorLineTempControl.Name = "separatorLineTempControl";
            this.separatorLineTempControl.TabStop = false;
            // 
            // propertyRangeLabelDataCollectionRate
            // 
            resources.ApplyResources( this.propertyRangeLabelDataCollectionRate, "propertyRangeLabelDataCollectionRate" );
            this.propertyRangeLabelDataCollectionRate.Name = "propertyRangeLabelDataCollectionRate";
            this.propertyRangeLabelDataCollectionRate.SymbolPath = "Data_Collection_Rate";
            // 
            // comboBoxDataCollectionRate
            // 
            this.comboBoxDataCollectionRate.DropDownHeight = 200;
            this.comboBoxDataCollectionRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataCollectionRate.FormattingEnabled = true;
            resources.ApplyResources( this.comboBoxDataCollectionRate, "comboBoxDataCollectionRate" );
            this.comboBoxDataCollectionRate.Name = "comboBoxDataCollectionRate";
            // 
            // label8
            // 
            resources.ApplyResources( this.label8, "label8" );
            this.label8.Name = "label8";
            // 
            // m_textBoxAcqOff
            // 
            resources.ApplyResources( this.m_textBoxAcqOff, "m_textBoxAcqOff" );
            this.m_textBoxAcqOff.Name = "m_textBoxAcqOff";
            // 
            // m_chkboxDetectorActive
            // 
            resources.ApplyResources( this.m_chkboxDetectorActive, "m_chkboxDetectorActive" );
            this.m_chkboxDetectorActive.Name = "m_chkboxDetectorActive";
            this.m_chkboxDetectorActive.UseVisualStyleBackColor = true;
            // 
            // m_textBoxAcqOn
            // 
            resources.ApplyResources( this.m_textBoxAcqOn, "m_textBoxAcqOn" );
            this.m_textBoxAcqOn.Name = "m_textBoxAcqOn";
            // 
            // m_labelAcqOff
            // 
            resources.ApplyResources( this.m_labelAcqOff, "m_labelAcqOff" );
            this.m_labelAcqOff.Name = "m_labelAcqOff";
            // 
            // m_labelAcqOn
            // 
            resources.ApplyResources( this.m_labelAcqOn, "m_labelAcqOn" );
            this.m_labelAcqOn.Name = "m_labelAcqOn";
            // 
            // m_propTBoxE1_Potential
            // 
            resources.ApplyResources( this.m_propTBoxE1_Potential, "m_propTBoxE1_Potential" );
            this.m_propTBoxE1_Potential.Name = "m_propTBoxE1_Potential";
            this.m_propTBoxE1_Potential.SymbolPath = "ECD_1.E1_Potential";
            // 
            // m_propTBoxE1_PulseWidth
            // 
            resources.ApplyResources( this.m_propTBoxE1_PulseWidth, "m_propTBoxE1_PulseWidth" );
            this.m_propTBoxE1_PulseWidth.Name = "m_propTBoxE1_PulseWidth";
            this.m_propTBoxE1_PulseWidth.SymbolPath = "ECD_1.E1_PulseWidth";
            // 
            // m_propTBoxE2_Potential
            // 
            resources.ApplyResources( this.m_propTBoxE2_Potential, "m_propTBoxE2_Potential" );
            this.m_propTBoxE2_Potential.Name = "m_propTBoxE2_Potential";
            this.m_propTBoxE2_Potential.SymbolPath = "ECD_1.E2_Potential";
            // 
            // m_propTBoxE2_PulseWidth
            // 
            resources.ApplyResources( this.m_propTBoxE2_PulseWidth, "m_propTBoxE2_PulseWidth" );
            this.m_propTBoxE2_PulseWidth.Name = "m_propTBoxE2_PulseWidth";
            this.m_propTBoxE2_PulseWidth.SymbolPath = "ECD_1.E2_PulseWidth";
            // 
            // m_propTBoxE4_PulseWidth
            // 
            resources.ApplyResources( this.m_propTBoxE4_PulseWidth, "m_propTBoxE4_PulseWidth" );
            this.m_propTBoxE4_PulseWidth.Name = "m_propTBoxE4_PulseWidth";
            this.m_propTBoxE4_PulseWidth.SymbolPath = "ECD_1.E4_PulseWidth";
            // 
            // m_propTBoxE4_Potential
            // 
            resources.ApplyResources( this.m_propTBoxE4_Potential, "m_propTBoxE4_Potential" );
            this.m_propTBoxE4_Potential.Name = "m_propTBoxE4_Potential";
            this.m_propTBoxE4_Potential.SymbolPath = "ECD_1.E4_Potential";
            // 
            // m_propTBoxE3_PulseWidth
            // 
            resources.ApplyResources( this.m_propTBoxE3_PulseWidth, "m_propTBoxE3_PulseWidth" );
            this.m_propTBoxE3_PulseWidth.Name = "m_propTBoxE3_PulseWidth";
            this.m_propTBoxE3_PulseWidth.SymbolPath = "ECD_1.E3_PulseWidth";
            // 
            // m_propTBoxE3_Potential
            // 
            resources.ApplyResources( this.m_propTBoxE3_Potential, "m_propTBoxE3_Potential" );
            this.m_propTBoxE3_Potential.Name = "m_propTBoxE3_Potential";
            this.m_propTBoxE3_Potential.SymbolPath = "ECD_1.E3_Potential";
            // 
            // m_labelE1
            // 
            resources.ApplyResources( this.m_labelE1, "m_labelE1" );
            this.m_labelE1.Name = "m_labelE1";
            // 
            // m_labelE2
            // 
            resources.ApplyResources( this.m_labelE2, "m_labelE2" );
            this.m_labelE2.Name = "m_labelE2";
            // 
            // m_labelE4
            // 
            resources.ApplyResources( this.m_labelE4, "m_labelE4" );
            this.m_labelE4.Name = "m_labelE4";
            // 
            // m_labelE3
            // 
            resources.ApplyResources( this.m_labelE3, "m_labelE3" );
            this.m_labelE3.Name = "m_labelE3";
            // 
            // m_labelPot
            // 
            resources.ApplyResources( this.m_labelPot, "m_labelPot" );
            this.m_labelPot.Name = "m_labelPot";
            // 
            // m_labelPulseWidth
            // 
            resources.ApplyResources( this.m_labelPulseWidth, "m_labelPulseWidth" );
            this.m_labelPulseWidth.Name = "m_labelPulseWidth";
            // 
            // m_rangePotential
            // 
            resources.ApplyResources( this.m_rangePotential, "m_rangePotential" );
            this.m_rangePotential.Name = "m_rangePotential";
            this.m_rangePotential.SymbolPath = "ECD_1.E1_Potential";
            // 
            // m_rangeE4_PulseWidth
            // 
            resources.ApplyResources( this.m_rangeE4_PulseWidth, "m_rangeE4_PulseWidth" );
            this.m_rangeE4_PulseWidth.Name = "m_rangeE4_PulseWidth";
            this.m_rangeE4_PulseWidth.SymbolPath = "ECD_1.E4_PulseWidth";
            // 
            // m_rangeE3_PulseWidth
            // 
            resources.ApplyResources( this.m_rangeE3_PulseWidth, "m_rangeE3_PulseWidth" );
            this.m_rangeE3_PulseWidth.Name = "m_rangeE3_PulseWidth";
            this.m_rangeE3_PulseWidth.SymbolPath = "ECD_1.E3_PulseWidth";
            // 
            // m_rangeE2_PulseWidth
            // 
            resources.ApplyResources( this.m_rangeE2_PulseWidth, "m_rangeE2_PulseWidth" );
            this.m_rangeE2_PulseWidth.Name = "m_rangeE2_PulseWidth";
            this.m_rangeE2_PulseWidth.SymbolPath = "ECD_1.E2_PulseWidth";
            // 
            // m_rangeE1_PulseWidth
            // 
            resources.ApplyResources( this.m_rangeE1_PulseWidth, "m_rangeE1_PulseWidth" );
            this.m_rangeE1_PulseWidth.Name = "m_rangeE1_PulseWidth";
            this.m_rangeE1_PulseWidth.SymbolPath = "ECD_1.E1_PulseWidth";
            // 
            // m_propTBoxAcqDelay
            // 
            resources.ApplyResources( this.m_propTBoxAcqDelay, "m_propTBoxAcqDelay" );
            this.m_propTBoxAcqDelay.Name = "m_propTBoxAcqDelay";
            this.m_propTBoxAcqDelay.SymbolPath = "ECD_1.AcquisitionDelay";
            // 
            // m_labelAcqDelay
            // 
            resources.ApplyResources( this.m_labelAcqDelay, "m_labelAcqDelay" );
            this.m_labelAcqDelay.Name = "m_labelAcqDelay";
            // 
            // m_rangeAcqDelay
            // 
            resources.ApplyResources( this.m_rangeAcqDelay, "m_rangeAcqDelay" );
            this.m_rangeAcqDelay.Name = "m_rangeAcqDelay";
            this.m_rangeAcqDelay.SymbolPath = "ECD_1.AcquisitionDelay";
            // 
            // m_rangeFilter
            // 
            resources.ApplyResources( this.m_rangeFilter, "m_rangeFilter" );
            this.m_rangeFilter.Name = "m_rangeFilter";
            this.m_rangeFilter.SymbolPath = "ECD_1.FilterConstantPulse";
            // 
            // m_labelFilter
            // 
            resources.ApplyResources( this.m_labelFilter, "m_labelFilter" );
            this.m_labelFilter.Name = "m_labelFilter";
            // 
            // m_propCBoxFilter
            // 
            this.m_propCBoxFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_propCBoxFilter.FormattingEnabled = true;
            resources.ApplyResources( this.m_propCBoxFilter, "m_propCBoxFilter" );
            this.m_propCBoxFilter.Name = "m_propCBoxFilter";
            this.m_propCBoxFilter.SymbolPath = "ECD_1.FilterConstantPulse";
            // 
            // m_labelRangeAcqOff
            // 
            resources.ApplyResources( this.m_labelRangeAcqOff, "m_labelRangeAcqOff" );
            this.m_labelRangeAcqOff.Name = "m_labelRangeAcqOff";
            // 
            // m_labelRangeAcqOn
            // 
            resources.ApplyResources( this.m_labelRangeAcqOn, "m_labelRangeAcqOn" );
            this.m_labelRangeAcqOn.Name = "m_labelRangeAcqOn";
            // 
            // PulseModePage
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.m_propCBoxFilter );
            this.Controls.Add( this.m_rangeFilter );
            this.Controls.Add( this.m_labelFilter );
            this.Controls.Add( this.m_rangeAcqDelay );
            this.Controls.Add( this.m_labelAcqDelay );
            this.Controls.Add( this.m_propTBoxAcqDelay );
            this.Controls.Add( this.m_rangeE1_PulseWidth );
            this.Controls.Add( this.m_rangeE2_PulseWidth );
            this.Controls.Add( this.m_rangeE3_PulseWidth );
            this.Controls.Add( this.m_rangeE4_PulseWidth );
            this.Controls.Add( this.m_rangePotential );
            this.Controls.Add( this.m_labelPulseWidth );
            this.Controls.Add( this.m_labelPot );
            this.Controls.Add( this.m_labelE4 );
            this.Controls.Add( this.m_labelE3 );
            this.Controls.Add( this.m_labelE2 );
            this.Controls.Add( this.m_labelE1 );
            this.Controls.Add( this.m_propTBoxE4_PulseWidth );
            this.Controls.Add( this.m_propTBoxE4_Potential );
            this.Controls.Add( this.m_propTBoxE3_PulseWidth );
            this.Controls.Add( this.m_propTBoxE3_Potential );
            this.Controls.Add( this.m_propTBoxE2_PulseWidth );
            this.Controls.Add( this.m_propTBoxE2_Potential );
            this.Controls.Add( this.m_propTBoxE1_PulseWidth );
            this.Controls.Add( this.m_propTBoxE1_Potential );
            this.Controls.Add( this.propertyRangeLabelDataCollectionRate );
            this.Controls.Add( this.comboBoxDataCollectionRate );
            this.Controls.Add( this.label8 );
            this.Controls.Add( this.m_textBoxAcqOff );
            this.Controls.Add( this.m_chkboxDetectorActive );
            this.Controls.Add( this.m_labelRangeAcqOff );
            this.Controls.Add( this.m_textBoxAcqOn );
            this.Controls.Add( this.m_labelAcqOff );
            this.Controls.Add( this.m_labelRangeAcqOn );
            this.Controls.Add( this.m_labelAcqOn );
            this.Controls.Add( this.m_panelTemperature );
            this.Controls.Add( this.m_sepChannelSettings );
            this.Controls.Add( this.separatorLineDataColl );
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "PulseModePage";
            this.m_panelTemperature.ResumeLayout( false );
            this.m_panelTemperature.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

		} // InitializeComponent()
		#endregion Component Designer generated code

    }
}
