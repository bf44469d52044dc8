/*
 * A Windows Forms page for a detector's channels in an instrument method editor: a channel grid, a
 * data collection rate list, and optional guard-cell and temperature controls. Initialize must run
 * after the two-argument constructor, because it dereferences the detector and configuration that
 * only that constructor stores. It hooks the page's enter, validation and leave events. On enter,
 * the page records which channels are activated. On validation, it rejects acceptance while an
 * activated channel has an empty grid value. On leave, it compares current activation against the
 * enter snapshot to remove time table steps and to add or remove an Autozero step.
 */
#pragma warning disable SA1649, SA1402
namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Mivotor.Chromeleon.DDK.V2.Global;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
    using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Mivotor.Chromeleon.DDK.V2.Symbols;
    using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
    using Mivotor.Chromeleon.Help;
    using Mivotor.DDK.V2.Driver;

    /// <summary>
    /// User control definition of the first page of the CouloChemIII plug-in.
    /// It contains details of the various channels available.
    /// </summary>
    internal class ChannelsPage : UserControl, IInitPage
    {
        private IPage m_Page;
        private IEditMethod m_EditMethod;
        private IDetector m_Detector;
        private DetectorConfiguration m_DetectorConfiguration;
        private PropertyStepTextController m_DCRStepController;
        private IStepLink m_StepLinkSecondCell;
        /// <summary>
        /// One flag per channel editor, in the same order as ChannelsEditors, recorded on each page
        /// enter. The leave handler uses it to find channels that were active at entry and are now
        /// off.
        /// </summary>
        private bool[] m_channelActivatedInitially;

        private bool m_bChannelActivationChanged; // when true, the user changes activation of channels

        private IContainer components;
        private Label label8;
        private SeparatorLine separatorLineDataColl;
        private SeparatorLine separatorLineGuard;
        private Label labelGuardPot;
        private PropertyRangeLabel propertyRangeLabelGuardPot;
        private PropertyStepCheckBox propertyStepCheckBoxTempControl;
        private SeparatorLine separatorLineTempControl;
        private PropertyRangeLabel propertyRangeLabelTempNominal;
        private Label labelTempNominal;
        private ChannelGridControl m_ChannelGrid;
        private CheckBox m_AcquisitionTimesVisible;
        private PropertyStepTextBox propertyStepTextBoxGuardPot;
        private PropertyStepTextBox propertyStepTextBoxTempNominal;
        private ComboBox comboBoxDataCollectionRate;
        private PropertyRangeLabel propertyRangeLabelDataCollectionRate;

        public ChannelsPage()
        {
            this.InitializeComponent();
        }

        public ChannelsPage(IDetector detector, DetectorConfiguration detectorConfiguration)
        {
            if (detector == null)
            {
                throw new ArgumentNullException(nameof(detector));
            }

            if (detectorConfiguration == null)
            {
                throw new ArgumentNullException(nameof(detectorConfiguration));
            }

            this.m_Detector = detector;
            this.m_DetectorConfiguration = detectorConfiguration;

            this.InitializeComponent();
        }

        #region IInitPage Members

        /// <summary>
        /// Wires the page to the detector and grid and must run once before any page event fires.
        /// Every handler below reads the fields set here.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            (page as IPageHelpSupport).TopicId = HelpTopicIdEditorView.GeneralAndOther_ModuleChannelModeDetectorHardwareSetup_Channel;

            this.m_Page = page;
            this.m_EditMethod = editMethod;

            // When Detector is selected -> show pages, when unselected -> hide pages
            this.m_Detector.SelectedChanged += this.detector_SelectedChanged;
            this.m_Page.Visible = this.m_Detector.Selected;
            this.m_Page.Component.Enabled = this.m_Detector.Selected;

            this.m_Page.Component.PageEnterEvent += this.Component_PageEnterEvent;
            this.m_Page.Component.PageValidationEvent += this.Component_PageValidationEvent;
            this.m_Page.Component.PageLeaveEvent += this.Component_PageLeaveEvent;

            this.m_ChannelGrid.AcquisitionOnEnabled = true;
            this.m_ChannelGrid.AcquisitionTimesVisible = this.m_AcquisitionTimesVisible.Checked;
            // The grid gets a copy of the detector's channels and the configuration's grid
            // properties. The same PropertiesInGrid set drives empty-cell validation and time
            // table step removal, so all three stay aligned.
            this.m_ChannelGrid.Init(this.m_Page.Component, new List<IChannelDescription>(this.m_Detector.Channels), this.m_DetectorConfiguration.PropertiesInGrid);

            // Attach for handling channel activation
            this.m_channelActivatedInitially = new bool[this.m_ChannelGrid.ChannelsEditors.Count];

            foreach (var channelEditor in this.m_ChannelGrid.ChannelsEditors)
            {
                // Any activation change marks the page as changed for the leave handler and
                // recomputes the SecondCell value at once.
                channelEditor.ActivatedChanged += this.Channel_ActivationChanged;
            }

            // Data collection rate
            this.InitDcrValues();
            this.m_DCRStepController = new PropertyStepTextController(this.m_Page.Component, this.comboBoxDataCollectionRate, "Data_Collection_Rate");

            // Dual cell connected
            if (this.m_DetectorConfiguration.DualCellAvailable)
            {
                var symbolSecondCell = this.m_Detector.Symbol.Child("SecondCell") as INumericProperty;
                this.m_StepLinkSecondCell = this.m_EditMethod.CreateStepLink(symbolSecondCell, this.m_Page.Component, SeparationMethodStage.Equilibration);
                // The SecondCell step is created with the property's default value applied.
                // HandleSecondCellProperty then overwrites it with 1.0 or 0.0.
                this.m_StepLinkSecondCell.ApplyPropertyDefaultValueOnCreation = true;
            }
            else
            {
                // Without a dual cell the link stays null. HandleSecondCellProperty tests
                // DualCellAvailable before touching it.
                this.m_StepLinkSecondCell = null;
            }

            // Temperatue control
            if (this.m_DetectorConfiguration.TempControlAvailable)
            {
                // Ties the enabled state of the nominal temperature label, text box and range
                // label to the TempCtrl check box's step controller.
                EnableController ecTempCtrl = new EnableController(page.Component, this.propertyStepCheckBoxTempControl.Controller);
                ecTempCtrl.ControlledItems.AddRange(new Control[] {
                   this.labelTempNominal, this.propertyStepTextBoxTempNominal, this.propertyRangeLabelTempNominal });
            }
        }

        /// <summary>
        /// Takes a fresh snapshot on every entry and clears the change flag, so leave logic only
        /// reacts to edits made during this visit. Also refreshes the optional sections and the
        /// SecondCell value.
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Check if channel is activated or not and save state
            for (var i = 0; i < this.m_ChannelGrid.ChannelsEditors.Count; i++)
            {
                this.m_channelActivatedInitially[i] = this.m_ChannelGrid.ChannelsEditors[i].Activated;
            }

            this.m_bChannelActivationChanged = false;

            this.VisibilityOfPageControls();
            this.HandleSecondCellProperty();
        }

        /// <summary>
        /// Checks only on Acceptance. Channels are visited in grid order, and the first activated
        /// channel with a missing value fails the page with one message naming that property.
        /// Inactive channels are never checked.
        /// </summary>
        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            for (var i = 0; i < this.m_ChannelGrid.ChannelsEditors.Count; i++)
            {
                if (this.m_ChannelGrid.ChannelsEditors[i].Activated)
                {
                    if (e.Context == PageEventContext.Acceptance)
                    {
                        var strMiss = this.FirstEmptyGridCell(i);

                        if (strMiss != null)
                        {
                            var info = string.Format(Resource.RecommendedValue, strMiss);

                            e.Fail(info);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel, an unselected detector or a closed device view session leave the method
        /// untouched. Acceptance only ensures an Autozero step exists when a channel is active; it
        /// never removes one.
        /// </summary>
        private void Component_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            if (e.Context == PageEventContext.Cancel)
            {
                return;
            }

            if (!this.m_Detector.Selected || !this.m_EditMethod.IsDeviceViewSessionOpen)
            {
                return;
            }

            if (e.Context == PageEventContext.Acceptance)
            {
                if (this.NumberOfActivatedChannels > 0)
                {
                    this.CreateAutozeroCommand(this.m_Page.Component.Symbol);
                }
            }
            else if (this.m_bChannelActivationChanged)
            {
                for (var i = 0; i < this.m_ChannelGrid.ChannelsEditors.Count; i++)
                {
                    var channelEditor = this.m_ChannelGrid.ChannelsEditors[i];

                    if (!channelEditor.Activated && this.m_channelActivatedInitially[i])
                    {
                        // now make sure that the associated time table steps are removed
                        this.RemoveTimeTableStepsForDeactivatedChannel(channelEditor);
                    }
                }

                if (this.NumberOfActivatedChannels > 0)
                {
                    this.CreateAutozeroCommand(this.m_Page.Component.Symbol);
                }
                else
                {
                    // With no channel left active, the Autozero step is taken out of the Autozero
                    // stage.
                    this.RemoveAutozeroCommand(this.m_Page.Component.Symbol);
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the number of activated channels.
        /// </summary>
        public int NumberOfActivatedChannels
        {
            // Counts editors whose Activated is true; with no editors the result is 0.
            get
            {
                var numActiveChannels = 0;
                for (var i = 0; i < this.m_ChannelGrid.ChannelsEditors.Count; i++)
                {
                    if (this.m_ChannelGrid.ChannelsEditors[i].Activated)
                    {
                        numActiveChannels++;
                    }
                }

                return numActiveChannels;
            }
        }

        #region Event Handlers

        // When Detector is selected -> show pages, when unselected -> hide pages
        private void detector_SelectedChanged(object sender, EventArgs e)
        {
            // Repeats the visibility and enable logic from Initialize so the page follows later
            // selection changes of the detector.
            this.m_Page.Visible = this.m_Detector.Selected;
            this.m_Page.Component.Enabled = this.m_Detector.Selected;
        }

        private void Channel_ActivationChanged(object sender, EventArgs e)
        {
            this.m_bChannelActivationChanged = true;
            this.HandleSecondCellProperty();
        }

        private void checkBoxEditAcq_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the grid's acquisition-times display in step with the check box; Initialize
            // sets the starting value the same way.
            this.m_ChannelGrid.AcquisitionTimesVisible = this.m_AcquisitionTimesVisible.Checked;
        }
        #endregion

        #region Control Handling
        /// <summary>
        /// Shows or hides the guard-cell and temperature groups from the detector configuration,
        /// each group as a whole. It runs on every page enter.
        /// </summary>
        private void VisibilityOfPageControls()
        {
            // GUARD CELL?
            this.separatorLineGuard.Visible = this.m_DetectorConfiguration.GuardCellAvailable;
            this.labelGuardPot.Visible = this.m_DetectorConfiguration.GuardCellAvailable;
            this.propertyStepTextBoxGuardPot.Visible = this.m_DetectorConfiguration.GuardCellAvailable;
            this.propertyRangeLabelGuardPot.Visible = this.m_DetectorConfiguration.GuardCellAvailable;

            // TEMPERATURE CONTROL?
            this.separatorLineTempControl.Visible = this.m_DetectorConfiguration.TempControlAvailable;
            this.propertyStepCheckBoxTempControl.Visible = this.m_DetectorConfiguration.TempControlAvailable;
            this.labelTempNominal.Visible = this.m_DetectorConfiguration.TempControlAvailable;
            this.propertyStepTextBoxTempNominal.Visible = this.m_DetectorConfiguration.TempControlAvailable;
            this.propertyRangeLabelTempNominal.Visible = this.m_DetectorConfiguration.TempControlAvailable;
        }

        /// <summary>
        /// Populates the Data Collection Rate values in the combo box control.
        /// </summary>
        private void InitDcrValues()
        {
            // Fills the list only while it holds at most one item, so repeated calls don't append
            // the rates again. The first entry is always an empty string, followed by each
            // configured rate formatted with the Data_Collection_Rate symbol's numeric data type.
            if (this.comboBoxDataCollectionRate.Items.Count <= 1)
            {
                this.comboBoxDataCollectionRate.Items.Clear();
                this.comboBoxDataCollectionRate.Items.Add(string.Empty);

                var numTypeDCR = (this.m_Page.Component.Symbol.Child("Data_Collection_Rate") as INumericProperty).DataType;
                foreach (var value in this.m_DetectorConfiguration.DataCollectionRateValues)
                {
                    this.comboBoxDataCollectionRate.Items.Add(numTypeDCR.ToString(value, NumericFormatInfo.DefaultFormat));
                }
            }
        }

        /// <summary>
        /// Used to set property "SecondCell" for dual cell instruments.
        /// </summary>
        private void HandleSecondCellProperty()
        {
            // SecondCell becomes 1.0 only when a second channel (index 1) exists and is activated.
            // Example: two channels with the second on gives 1.0; a single-channel grid or the
            // second channel off gives 0.0.
            if (this.m_DetectorConfiguration.DualCellAvailable)
            {
                var symbol = this.m_StepLinkSecondCell.PropertySymbolValue as INumericSymbolValue;

                if (this.m_ChannelGrid.ChannelsEditors.Count > 1 && this.m_ChannelGrid.ChannelsEditors[1].Activated)
                {
                    symbol.Value = 1.0;
                }
                else
                {
                    symbol.Value = 0.0;
                }
            }
        }

        /// <summary>
        /// Walks the grid properties in configuration order for one channel. It returns the display
        /// name of the first one whose symbol value is missing or has an empty binding value, or
        /// null when all are filled.
        /// </summary>
        private string FirstEmptyGridCell(int channelIndex)
        {
            foreach (var channelInGrid in this.m_DetectorConfiguration.PropertiesInGrid)
            {
                var symbolValue = this.m_ChannelGrid.GetSymbolValue(channelInGrid.PropertyName, channelIndex);
                if (symbolValue == null)
                {
                    return channelInGrid.DisplayName;
                }
                else if (string.IsNullOrEmpty(symbolValue.BindingValue))
                {
                    return channelInGrid.DisplayName;
                }
            }

            return null;
        }

        private bool IsGridCellEmpty(int channelIndex, string propertyName)
        {
            var symbolValue = this.m_ChannelGrid.GetSymbolValue(propertyName, channelIndex);
            if (symbolValue == null)
            {
                return true;
            }
            else if (string.IsNullOrEmpty(symbolValue.BindingValue))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Autozero

        private int RemoveTimeTableStepsForDeactivatedChannel(IChannelEditor editor)
        {
            // Nothing is removed, and 0 is returned, when the editor has no channel description or
            // no device view session is open.
            if (editor.ChannelDescription == null || this.m_EditMethod == null || !this.m_EditMethod.IsDeviceViewSessionOpen)
            {
                return 0;
            }

            // get the list of steps belonging to deactivated channels (children symbols of the channel container symbol)
            var stepsToRemove = new List<ISymbolStep>();

            // The time table stage is looked up without creating it. A method without time table
            // steps yields 0.
            var timeTableStepCollection = this.m_EditMethod.Stages.GetStage(SeparationMethodStage.TimeTable, false)?.TimeSteps;
            if (timeTableStepCollection == null || timeTableStepCollection.Count == 0)
            {
                return 0;
            }

            foreach (var stage in timeTableStepCollection)
            {
                if (stage != null)
                {
                    foreach (var te in stage.SymbolSteps)
                    {
                        for (var j = 0; j < this.m_DetectorConfiguration.PropertiesInGrid.Count; j++)
                        {
                            // when symbol is equal, mark the step for removal
                            if (editor.ChannelDescription.Symbol.Child(this.m_DetectorConfiguration.PropertiesInGrid[j].PropertyName) == te.Symbol)
                            {
                                stepsToRemove.Add(te);
                            }
                        }
                    }
                }
            }

            // the actual removal of the steps
            var numRemoved = stepsToRemove.Count;
            foreach (var te in stepsToRemove)
            {
                te.Remove();
            }

            return numRemoved;
        }

        /// <summary>
        /// Internal helper method to append the autozero command at the begin of the initial stage.
        /// </summary>
        /// <param name="parentSymbol">The symbol of the module container.</param>
        private void CreateAutozeroCommand(ISymbol parentSymbol)
        {
            if (this.m_EditMethod.IsDeviceViewSessionOpen)
            {
                var symbolAutozero = parentSymbol.Child("Autozero");
                if (symbolAutozero != null)
                {
                    var tableEntry = this.m_EditMethod.CreateStep(symbolAutozero, this.m_Page.Component);
                    // Passing true lets the first time step of the Autozero stage be created if it
                    // does not exist yet.
                    var initialStage = this.m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Autozero, true);

                    var listContainsEventStep = FindStepInStage(symbolAutozero.Path, initialStage);

                    // Inserts at position 0 only when no step with the Autozero path is already
                    // there, so leaving the page repeatedly does not add duplicates.
                    if (listContainsEventStep == null)
                    {
                        initialStage.SymbolSteps.Insert(0, tableEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Internal helper method to remove the autozero command at the begin of the initial stage.
        /// </summary>
        /// <param name="parentSymbol">The symbol of the module container.</param>
        private void RemoveAutozeroCommand(ISymbol parentSymbol)
        {
            if (this.m_EditMethod.IsDeviceViewSessionOpen)
            {
                var commandAutozero = parentSymbol.Child("Autozero");
                // Passing false avoids creating an Autozero stage only to remove from it. If there
                // is none, nothing happens.
                var initialStage = this.m_EditMethod.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.Autozero, false);

                if (initialStage != null && commandAutozero != null)
                {
                    var tableEntryEvent = FindStepInStage(commandAutozero.Path, initialStage);

                    if (tableEntryEvent != null)
                    {
                        // Only the first step whose path matches is removed, which matches how
                        // CreateAutozeroCommand inserts at most one.
                        tableEntryEvent.Remove();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first step in the time step whose symbol path equals the given path exactly.
        /// It returns null for an empty path, a null time step or no match.
        /// </summary>
        private static ISymbolStep FindStepInStage(string path, ITimeStep stage)
        {
            if (string.IsNullOrEmpty(path) || stage == null)
            {
                return null;
            }

            foreach (var step in stage.SymbolSteps)
            {
                if (step.Symbol.Path == path)
                {
                    return step;
                }
            }

            return null;
        }
        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and binds the step and range controls to symbols by
        /// SymbolPath. The guard potential text box and range label share GuardCellPotential, and
        /// the temperature pair shares TemperatureNominal. Layout is suspended until every control
        /// has been added.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ChannelsPage));
            this.label8 = new Label();
            this.separatorLineDataColl = new SeparatorLine();
            this.separatorLineGuard = new SeparatorLine();
            this.labelGuardPot = new Label();
            this.propertyRangeLabelGuardPot = new PropertyRangeLabel();
            this.separatorLineTempControl = new SeparatorLine();
            this.propertyStepCheckBoxTempControl = new PropertyStepCheckBox();
            this.propertyRangeLabelTempNominal = new PropertyRangeLabel();
            this.labelTempNominal = new Label();
            this.m_ChannelGrid = new ChannelGridControl();
            this.m_AcquisitionTimesVisible = new CheckBox();
            this.propertyStepTextBoxGuardPot = new PropertyStepTextBox();
            this.propertyStepTextBoxTempNominal = new PropertyStepTextBox();
            this.comboBoxDataCollectionRate = new ComboBox();
            this.propertyRangeLabelDataCollectionRate = new PropertyRangeLabel();
            var labelChannelGridCaption = new Label();
            this.SuspendLayout();

            // m_LabelChannelGridCaption
            resources.ApplyResources(labelChannelGridCaption, "m_LabelChannelGridCaption");
            labelChannelGridCaption.Name = "m_LabelChannelGridCaption";

            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            // separatorLineDataColl
            this.separatorLineDataColl.BackColor = Color.Transparent;
            this.separatorLineDataColl.ForeColor = SystemColors.Desktop;
            this.separatorLineDataColl.LineColor = Color.LightGray;
            resources.ApplyResources(this.separatorLineDataColl, "separatorLineDataColl");
            this.separatorLineDataColl.Name = "separatorLineDataColl";
            this.separatorLineDataColl.TabStop = false;

            // separatorLineGuard
            this.separatorLineGuard.BackColor = Color.Transparent;
            this.separatorLineGuard.ForeColor = SystemColors.Desktop;
            this.separatorLineGuard.LineColor = Color.LightGray;
            resources.ApplyResources(this.separatorLineGuard, "separatorLineGuard");
            this.separatorLineGuard.Name = "separatorLineGuard";
            this.separatorLineGuard.TabStop = false;

            // labelGuardPot
            resources.ApplyResources(this.labelGuardPot, "labelGuardPot");
            this.labelGuardPot.Name = "labelGuardPot";

            // propertyRangeLabelGuardPot
            resources.ApplyResources(this.propertyRangeLabelGuardPot, "propertyRangeLabelGuardPot");
            this.propertyRangeLabelGuardPot.Name = "propertyRangeLabelGuardPot";
            this.propertyRangeLabelGuardPot.SymbolPath = "GuardCellPotential";

            // separatorLineTempControl
            this.separatorLineTempControl.BackColor = Color.Transparent;
            this.separatorLineTempControl.ForeColor = SystemColors.Desktop;
            this.separatorLineTempControl.LineColor = Color.LightGray;
            resources.ApplyResources(this.separatorLineTempControl, "separatorLineTempControl");
            this.separatorLineTempControl.Name = "separatorLineTempControl";
            this.separatorLineTempControl.TabStop = false;

            // propertyStepCheckBoxTempControl
            resources.ApplyResources(this.propertyStepCheckBoxTempControl, "propertyStepCheckBoxTempControl");
            this.propertyStepCheckBoxTempControl.Name = "propertyStepCheckBoxTempControl";
            this.propertyStepCheckBoxTempControl.SymbolPath = "TempCtrl";
            this.propertyStepCheckBoxTempControl.UseVisualStyleBackColor = true;

            // propertyRangeLabelTempNominal
            resources.ApplyResources(this.propertyRangeLabelTempNominal, "propertyRangeLabelTempNominal");
            this.propertyRangeLabelTempNominal.Name = "propertyRangeLabelTempNominal";
            this.propertyRangeLabelTempNominal.SymbolPath = "TemperatureNominal";

            // labelTempNominal
            resources.ApplyResources(this.labelTempNominal, "labelTempNominal");
            this.labelTempNominal.Name = "labelTempNominal";

            // m_ChannelGrid
            resources.ApplyResources(this.m_ChannelGrid, "m_ChannelGrid");
            this.m_ChannelGrid.ForeColor = SystemColors.ControlText;
            this.m_ChannelGrid.Name = "m_ChannelGrid";

            // m_AcquisitionTimesVisible
            resources.ApplyResources(this.m_AcquisitionTimesVisible, "m_AcquisitionTimesVisible");
            this.m_AcquisitionTimesVisible.Name = "m_AcquisitionTimesVisible";
            this.m_AcquisitionTimesVisible.UseVisualStyleBackColor = true;
            this.m_AcquisitionTimesVisible.CheckedChanged += this.checkBoxEditAcq_CheckedChanged;

            // propertyStepTextBoxGuardPot
            this.propertyStepTextBoxGuardPot.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxGuardPot, "propertyStepTextBoxGuardPot");
            this.propertyStepTextBoxGuardPot.Name = "propertyStepTextBoxGuardPot";
            this.propertyStepTextBoxGuardPot.SymbolInfoToolTip = null;
            this.propertyStepTextBoxGuardPot.SymbolPath = "GuardCellPotential";

            // propertyStepTextBoxTempNominal
            this.propertyStepTextBoxTempNominal.HasInfoProvider = true;
            resources.ApplyResources(this.propertyStepTextBoxTempNominal, "propertyStepTextBoxTempNominal");
            this.propertyStepTextBoxTempNominal.Name = "propertyStepTextBoxTempNominal";
            this.propertyStepTextBoxTempNominal.SymbolInfoToolTip = null;
            this.propertyStepTextBoxTempNominal.SymbolPath = "TemperatureNominal";

            // comboBoxDataCollectionRate
            this.comboBoxDataCollectionRate.DropDownHeight = 200;
            this.comboBoxDataCollectionRate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDataCollectionRate.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDataCollectionRate, "comboBoxDataCollectionRate");
            this.comboBoxDataCollectionRate.Name = "comboBoxDataCollectionRate";

            // propertyRangeLabelDataCollectionRate
            resources.ApplyResources(this.propertyRangeLabelDataCollectionRate, "propertyRangeLabelDataCollectionRate");
            this.propertyRangeLabelDataCollectionRate.Name = "propertyRangeLabelDataCollectionRate";
            this.propertyRangeLabelDataCollectionRate.SymbolPath = "Data_Collection_Rate";

            // ChannelsPage
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.propertyRangeLabelDataCollectionRate);
            this.Controls.Add(this.comboBoxDataCollectionRate);
            this.Controls.Add(this.propertyStepTextBoxTempNominal);
            this.Controls.Add(this.propertyStepTextBoxGuardPot);
            this.Controls.Add(this.m_AcquisitionTimesVisible);
            this.Controls.Add(this.m_ChannelGrid);
            this.Controls.Add(this.propertyRangeLabelTempNominal);
            this.Controls.Add(this.labelTempNominal);
            this.Controls.Add(this.propertyStepCheckBoxTempControl);
            this.Controls.Add(this.separatorLineTempControl);
            this.Controls.Add(this.propertyRangeLabelGuardPot);
            this.Controls.Add(this.labelGuardPot);
            this.Controls.Add(this.separatorLineGuard);
            this.Controls.Add(this.separatorLineDataColl);
            this.Controls.Add(labelChannelGridCaption);
            this.Controls.Add(this.label8);
            this.ForeColor = SystemColors.ControlText;
            this.Name = "ChannelsPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
