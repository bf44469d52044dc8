/*
 * A WinForms page for an instrument method editor that edits injector settings: position and
 * volume, four wash counts and viscosity. Each input field is bound to a child property of the
 * injector symbol, so typed values reach the method script. The constructor creates the controls
 * and subscribes to dual-inject mode changes and device selection. Initialize must run next: it
 * binds the fields, hooks page entry and subsystem selection, and registers a wait-for-Ready
 * component. Every trigger leads to UpdatePageEnabled, which recomputes whether the page is
 * enabled and whether the volume/position area is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;

namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
    public class InjectorPage : UserControl, IInitPage
    {
        private readonly PlugIn m_MyPlugIn;
        /// <summary>
        /// Reports whether the injector hardware device is selected, which
        /// IsInjectoreDeviceSelected reads for every enable decision.
        /// </summary>
        private readonly BasicInjectorComponent m_BasicInjectorComp;
        private readonly ISymbol m_InjectorSymbol;
        private IEditorComponent m_EditorComponent;
        /// <summary>
        /// Kept, unlike the other field controllers, so UpdatePageEnabled can enable or disable the
        /// volume field's editor component in the script.
        /// </summary>
        private PropertyValueExpressionController m_InjectVolumeController;
        private PropertyValueExpressionController m_InjectPositionController;
        /// <summary>
        /// Null until Initialize runs; UpdatePageEnabled skips all page and layout work while it is
        /// null.
        /// </summary>
        private IPage m_Page;
        /// <summary>
        /// Stays null unless the injector's parent symbol has a "Ready" child; its enabled state
        /// follows device selection.
        /// </summary>
        private IEditorComponent m_WaitReadyComponent;

        private IContainer components;
        private SeparatorLine m_WashSettingsHeadline;
        private Label m_LabelPost_A;
        private TextBox m_PostAInputField;
        private Label m_RangeLabelPostA;
        private Label m_RangeLabelPostB;
        private TextBox m_PostBInputField;
        private Label m_LabelPost_B;
        private Label m_RangeLabelPreWash;
        private TextBox m_PreWashInputField;
        private Label m_LabelPrewash;
        private Label m_RangeLabelPumps;
        private TextBox m_PumpsInputField;
        private Label m_LabelPumps;
        private TableLayoutPanel m_TableFlowLayoutPanel;
        private Panel m_UserDefinedInjectParams;
        private Label m_RangeLabelVolume;
        private TextBox m_VolumeInputField;
        private Label m_LabelVolume;
        private Label m_RangeLabelPosition;
        private TextBox m_PositionInputField;
        private Label m_LabelPosition;
        private Panel m_GeneralSettingsPanel;
        private Label m_RangeLabelViscosity;
        private TextBox m_ViscosityInputField;
        private Label m_LabelViscosity;
        private Panel m_WashPanel;

        /// <summary>
        /// The plugIn argument is dereferenced at once to subscribe, so it must be non-null here.
        /// The page, editor component and script bindings are set later in Initialize.
        /// </summary>
        public InjectorPage(PlugIn plugIn, ISymbol injectDeviceSymbol, IDeviceModel deviceModel)
        {
            // Runs first so all child controls exist before Initialize binds them to properties.
            InitializeComponent();
            m_MyPlugIn = plugIn;
            m_MyPlugIn.OnDualInjectModeChanged += OnDualInjectModeChanged;

            m_InjectorSymbol = injectDeviceSymbol;

            // injector HW device handling
            m_BasicInjectorComp = new BasicInjectorComponent(deviceModel, injectDeviceSymbol)
            {
                AutoEnableDeviceComponentOnSelectionChange = false // (m_Enabled will be updated)
            };
            // Selection changes on this component's own device go to the same handler as
            // subsystem-wide selection changes, so both recompute the page state.
            m_BasicInjectorComp.InjectorDevice.OnApplyDeviceSelection += InjectorDevices_OnApplyInjectorSelection;
        }

        #region IInitPage Members

        /// <summary>
        /// Stores the page and its editor component, which InjectorSubsystem, the event handlers
        /// and UpdatePageEnabled all rely on.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Page = page;
            // set the online HELP ID (defined in Help.ddw)
            (m_Page as IPageHelpSupport).TopicId = (HelpTopicId)(UInt32)29400200;

            m_EditorComponent = page.Component;

            // Without an injector symbol nothing is bound and the page is hidden and disabled.
            if (m_InjectorSymbol != null)
            {
                WireControlsToPropertyController();
                page.Component.PageEnterEvent += Component_PageEnterEvent;
                page.Component.SystemComponent.InjectorSubsystem.InjectorDevices.OnApplyInjectorSelection += InjectorDevices_OnApplyInjectorSelection;

                // The first update passes false, so only the on-screen state changes and the
                // script is left as it is.
                UpdatePageEnabled(false);

                // situation/symbol: injector - "Ready" property: sample_present
                if (m_InjectorSymbol.Parent != null && m_InjectorSymbol.Parent.Child("Ready") != null)
                {
                    // The new child component is also registered under the parent symbol in the
                    // subsystem's ReadyForInjectDevices, so the ready wait is linked to this
                    // injector's device.
                    m_WaitReadyComponent = m_EditorComponent.Children.Add(m_InjectorSymbol.Parent, "Ready");

                    InjectorSubsystem.ReadyForInjectDevices.Add(m_InjectorSymbol.Parent, m_WaitReadyComponent);
                }
            }
            else
            {
                page.Visible = page.Enabled = false;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Only valid after Initialize has set m_EditorComponent.
        /// </summary>
        private IInjectorSubsystem InjectorSubsystem
        {
            get { return m_EditorComponent.SystemComponent.InjectorSubsystem; }
        }

        /// <summary>
        /// In order to synchronize user input with the script, the input fields must be
        /// wired to a property controller.
        /// In case a symbol is not a property, its input fields are hidden.
        /// </summary>
        private void WireControlsToPropertyController()
        {
            // A missing child (null) leaves its fields visible but unbound. Only a child that
            // exists but is not an IProperty hides its fields.
            ISymbol symbol = m_InjectorSymbol.Child("Position");
            if (symbol != null)
            {
                var injPositionProp = symbol as IProperty;
                if (injPositionProp != null)
                {
                    // Position gets an expression controller with FailOnConstraintError set, and
                    // the controller is kept so its editor component can be toggled later.
                    m_InjectPositionController = new PropertyValueExpressionController(m_EditorComponent, m_PositionInputField, injPositionProp)
                    {
                        FailOnConstraintError = true
                    };
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelPosition, injPositionProp);
                }
                else
                {
                    m_PositionInputField.Visible = false;
                    m_RangeLabelPosition.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Post_a");
            if (symbol != null)
            {
                var postAProp = symbol as IProperty;
                if (postAProp != null)
                {
                    // The wash counts and viscosity use step-text controllers that are not stored;
                    // nothing toggles them after wiring.
                    new PropertyStepTextController(m_EditorComponent, m_PostAInputField, postAProp);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelPostA, postAProp);
                }
                else
                {
                    m_PostAInputField.Visible = false;
                    m_RangeLabelPostA.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Post_b");
            if (symbol != null)
            {
                var postBProp = symbol as IProperty;
                if (postBProp != null)
                {
                    new PropertyStepTextController(m_EditorComponent, m_PostBInputField, postBProp);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelPostB, postBProp);
                }
                else
                {
                    m_PostBInputField.Visible = false;
                    m_RangeLabelPostB.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Prewash");
            if (symbol != null)
            {
                var prewashProp = symbol as IProperty;
                if (prewashProp != null)
                {
                    new PropertyStepTextController(m_EditorComponent, m_PreWashInputField, prewashProp);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelPreWash, prewashProp);
                }
                else
                {
                    m_PreWashInputField.Visible = false;
                    m_RangeLabelPreWash.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Pumps");
            if (symbol != null)
            {
                var proppumpWashCounter = symbol as IProperty;
                if (proppumpWashCounter != null)
                {
                    new PropertyStepTextController(m_EditorComponent, m_PumpsInputField, proppumpWashCounter);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelPumps, proppumpWashCounter);
                }
                else
                {
                    m_PumpsInputField.Visible = false;
                    m_RangeLabelPumps.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Viscosity");
            if (symbol != null)
            {
                var viscosityProp = symbol as IProperty;
                if (viscosityProp != null)
                {
                    new PropertyStepTextController(m_EditorComponent, m_ViscosityInputField, viscosityProp);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelViscosity, viscosityProp);
                }
                else
                {
                    m_ViscosityInputField.Visible = false;
                    m_RangeLabelViscosity.Visible = false;
                }
            }

            symbol = m_InjectorSymbol.Child("Volume");
            if (symbol != null)
            {
                var injVolumeProp = symbol as IProperty;
                if (injVolumeProp != null)
                {
                    // Volume uses an expression controller like Position, but without
                    // FailOnConstraintError.
                    m_InjectVolumeController = new PropertyValueExpressionController(m_EditorComponent, m_VolumeInputField, injVolumeProp);
                    new PropertyRangeTextController(m_EditorComponent, m_RangeLabelVolume, injVolumeProp);
                }
                else
                {
                    m_VolumeInputField.Visible = false;
                    m_RangeLabelVolume.Visible = false;
                }
            }
        }

        /// <param name="updateScript">If 'true' the script will be updated (after modifying the m_Enabled).
        /// It depends on the actual situation/caller, because it might be costly to update the script
        /// too often.</param>
        private void UpdatePageEnabled(bool updateScript)
        {
            // Before Initialize, only the Ready component update at the end can run, and that
            // component is still null then.
            if (m_Page != null)
            {
                bool isDualMode = IsDualMode;

                bool isInjectoreDeviceSelected = IsInjectoreDeviceSelected;

                // Examples: dual mode on and no device selected gives an enabled page with the
                // volume/position area shown. A selected device gives an enabled page with the
                // area hidden, in either mode. Dual mode off with no device gives a disabled page.
                bool isVisible = (isDualMode && !isInjectoreDeviceSelected);

                m_Page.Enabled = (isInjectoreDeviceSelected || isDualMode);

                // 'user parameter' area
                m_UserDefinedInjectParams.Visible = isVisible;
                m_UserDefinedInjectParams.Enabled = isVisible;
                // dynamic layout change
                if (isVisible)
                {
                    // Re-adding at column 0, row 1 puts the area back between the general settings
                    // (row 0) and the wash panel (row 2), matching the layout set in
                    // InitializeComponent.
                    m_TableFlowLayoutPanel.Controls.Add(m_UserDefinedInjectParams, 0, 1);
                }
                else
                {
                    // Removing the panel from the table, rather than only hiding it, takes it out
                    // of the layout entirely.
                    m_TableFlowLayoutPanel.Controls.Remove(m_UserDefinedInjectParams);
                }

                // the page is NOT a G-Component (hence, not included into m_Page.Component.Children)
                // -> Hence, the actual page visibility IS NOT controlled within the .gmc file.
                // -> We have to update the page enabled within the script file
                if (updateScript)
                {
                    // The page's enabled state is copied into the script component only here,
                    // since the page is not a child component handled elsewhere.
                    m_Page.Component.Enabled = m_Page.Enabled;
                    if (m_InjectPositionController != null)
                        m_InjectPositionController.EditorComponent.Enabled = isVisible;
                    if (m_InjectVolumeController != null)
                        m_InjectVolumeController.EditorComponent.Enabled = isVisible;
                }
            }

            // reflects visibility into the 'ready script' (therefore updateScript)
            if (m_WaitReadyComponent != null)
                m_WaitReadyComponent.SetEnabled(IsInjectoreDeviceSelected, updateScript);
        }

        private bool IsInjectoreDeviceSelected
        {
            // Reads the selection flag of the device owned by m_BasicInjectorComp.
            get { return m_BasicInjectorComp.InjectorDevice.Selected; }
        }

        private bool IsDualMode
        {
            // Counts as not dual mode when there is no plug-in.
            get { return m_MyPlugIn != null && m_MyPlugIn.DualInjectActive; }
        }

        /// <summary>
        /// On entering the page the script is rewritten only if the method is already modified;
        /// otherwise only the display is refreshed.
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_MyPlugIn != null)
                UpdatePageEnabled(m_EditorComponent.EditMethod.Modified);
        }

        /// <summary>
        /// Whether the script is rewritten is decided by the event's UpdateScript flag.
        /// </summary>
        private void InjectorDevices_OnApplyInjectorSelection(object sender, DeviceSelectionChangeArgs e)
        {
            // decide to Disable (= hide) the page
            UpdatePageEnabled(e.UpdateScript);
        }

        /// <summary>
        /// The subscription is made in the constructor, so this can fire before Initialize; the
        /// null check skips the update until m_EditorComponent is set.
        /// </summary>
        private void OnDualInjectModeChanged(object o, DualInjectModeChangedEventArgs e)
        {
            // decide to Disable (= hide) the page
            if (m_EditorComponent != null)
                UpdatePageEnabled(m_EditorComponent.EditMethod.Modified);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the form's resources. The table rows are general
        /// settings (0), volume/position (1) and wash (2). Layout is suspended while controls are
        /// added and resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InjectorPage));
            this.m_WashSettingsHeadline = new SeparatorLine();
            this.m_LabelPost_A = new Label();
            this.m_PostAInputField = new TextBox();
            this.m_RangeLabelPostA = new Label();
            this.m_RangeLabelPostB = new Label();
            this.m_PostBInputField = new TextBox();
            this.m_LabelPost_B = new Label();
            this.m_RangeLabelPreWash = new Label();
            this.m_PreWashInputField = new TextBox();
            this.m_LabelPrewash = new Label();
            this.m_RangeLabelPumps = new Label();
            this.m_PumpsInputField = new TextBox();
            this.m_LabelPumps = new Label();
            this.m_TableFlowLayoutPanel = new TableLayoutPanel();
            this.m_WashPanel = new Panel();
            this.m_UserDefinedInjectParams = new Panel();
            this.m_RangeLabelVolume = new Label();
            this.m_VolumeInputField = new TextBox();
            this.m_LabelVolume = new Label();
            this.m_RangeLabelPosition = new Label();
            this.m_PositionInputField = new TextBox();
            this.m_LabelPosition = new Label();
            this.m_GeneralSettingsPanel = new Panel();
            this.m_RangeLabelViscosity = new Label();
            this.m_ViscosityInputField = new TextBox();
            this.m_LabelViscosity = new Label();
            this.m_TableFlowLayoutPanel.SuspendLayout();
            this.m_WashPanel.SuspendLayout();
            this.m_UserDefinedInjectParams.SuspendLayout();
            this.m_GeneralSettingsPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // m_WashSettingsHeadline
            //
            resources.ApplyResources(this.m_WashSettingsHeadline, "m_WashSettingsHeadline");
            this.m_WashSettingsHeadline.BackColor = Color.Transparent;
            this.m_WashSettingsHeadline.LineColor = Color.LightGray;
            this.m_WashSettingsHeadline.Name = "m_WashSettingsHeadline";
            this.m_WashSettingsHeadline.TabStop = false;
            //
            // m_LabelPost_A
            //
            resources.ApplyResources(this.m_LabelPost_A, "m_LabelPost_A");
            this.m_LabelPost_A.Name = "m_LabelPost_A";
            //
            // m_PostAInputField
            //
            resources.ApplyResources(this.m_PostAInputField, "m_PostAInputField");
            this.m_PostAInputField.Name = "m_PostAInputField";
            //
            // m_RangeLabelPostA
            //
            resources.ApplyResources(this.m_RangeLabelPostA, "m_RangeLabelPostA");
            this.m_RangeLabelPostA.Name = "m_RangeLabelPostA";
            //
            // m_RangeLabelPostB
            //
            resources.ApplyResources(this.m_RangeLabelPostB, "m_RangeLabelPostB");
            this.m_RangeLabelPostB.Name = "m_RangeLabelPostB";
            //
            // m_PostBInputField
            //
            resources.ApplyResources(this.m_PostBInputField, "m_PostBInputField");
            this.m_PostBInputField.Name = "m_PostBInputField";
            //
            // m_LabelPost_B
            //
            resources.ApplyResources(this.m_LabelPost_B, "m_LabelPost_B");
            this.m_LabelPost_B.Name = "m_LabelPost_B";
            //
            // m_RangeLabelPreWash
            //
            resources.ApplyResources(this.m_RangeLabelPreWash, "m_RangeLabelPreWash");
            this.m_RangeLabelPreWash.Name = "m_RangeLabelPreWash";
            //
            // m_PreWashInputField
            //
            resources.ApplyResources(this.m_PreWashInputField, "m_PreWashInputField");
            this.m_PreWashInputField.Name = "m_PreWashInputField";
            //
            // m_LabelPrewash
            //
            resources.ApplyResources(this.m_LabelPrewash, "m_LabelPrewash");
            this.m_LabelPrewash.Name = "m_LabelPrewash";
            //
            // m_RangeLabelPumps
            //
            resources.ApplyResources(this.m_RangeLabelPumps, "m_RangeLabelPumps");
            this.m_RangeLabelPumps.Name = "m_RangeLabelPumps";
            //
            // m_PumpsInputField
            //
            resources.ApplyResources(this.m_PumpsInputField, "m_PumpsInputField");
            this.m_PumpsInputField.Name = "m_PumpsInputField";
            //
            // m_LabelPumps
            //
            resources.ApplyResources(this.m_LabelPumps, "m_LabelPumps");
            this.m_LabelPumps.Name = "m_LabelPumps";
            //
            // m_TableFlowLayoutPanel
            //
            resources.ApplyResources(this.m_TableFlowLayoutPanel, "m_TableFlowLayoutPanel");
            this.m_TableFlowLayoutPanel.Controls.Add(this.m_WashPanel, 0, 2);
            this.m_TableFlowLayoutPanel.Controls.Add(this.m_UserDefinedInjectParams, 0, 1);
            this.m_TableFlowLayoutPanel.Controls.Add(this.m_GeneralSettingsPanel, 0, 0);
            this.m_TableFlowLayoutPanel.Name = "m_TableFlowLayoutPanel";
            //
            // m_WashPanel
            //
            this.m_WashPanel.Controls.Add(this.m_RangeLabelPumps);
            this.m_WashPanel.Controls.Add(this.m_PumpsInputField);
            this.m_WashPanel.Controls.Add(this.m_WashSettingsHeadline);
            this.m_WashPanel.Controls.Add(this.m_LabelPumps);
            this.m_WashPanel.Controls.Add(this.m_RangeLabelPreWash);
            this.m_WashPanel.Controls.Add(this.m_PreWashInputField);
            this.m_WashPanel.Controls.Add(this.m_LabelPrewash);
            this.m_WashPanel.Controls.Add(this.m_RangeLabelPostB);
            this.m_WashPanel.Controls.Add(this.m_PostBInputField);
            this.m_WashPanel.Controls.Add(this.m_LabelPost_B);
            this.m_WashPanel.Controls.Add(this.m_RangeLabelPostA);
            this.m_WashPanel.Controls.Add(this.m_PostAInputField);
            this.m_WashPanel.Controls.Add(this.m_LabelPost_A);
            resources.ApplyResources(this.m_WashPanel, "m_WashPanel");
            this.m_WashPanel.Name = "m_WashPanel";
            //
            // m_UserDefinedInjectParams
            //
            this.m_UserDefinedInjectParams.Controls.Add(this.m_RangeLabelVolume);
            this.m_UserDefinedInjectParams.Controls.Add(this.m_VolumeInputField);
            this.m_UserDefinedInjectParams.Controls.Add(this.m_LabelVolume);
            this.m_UserDefinedInjectParams.Controls.Add(this.m_RangeLabelPosition);
            this.m_UserDefinedInjectParams.Controls.Add(this.m_PositionInputField);
            this.m_UserDefinedInjectParams.Controls.Add(this.m_LabelPosition);
            resources.ApplyResources(this.m_UserDefinedInjectParams, "m_UserDefinedInjectParams");
            this.m_UserDefinedInjectParams.Name = "m_UserDefinedInjectParams";
            //
            // m_RangeLabelVolume
            //
            resources.ApplyResources(this.m_RangeLabelVolume, "m_RangeLabelVolume");
            this.m_RangeLabelVolume.Name = "m_RangeLabelVolume";
            //
            // m_VolumeInputField
            //
            resources.ApplyResources(this.m_VolumeInputField, "m_VolumeInputField");
            this.m_VolumeInputField.Name = "m_VolumeInputField";
            //
            // m_LabelVolume
            //
            resources.ApplyResources(this.m_LabelVolume, "m_LabelVolume");
            this.m_LabelVolume.Name = "m_LabelVolume";
            //
            // m_RangeLabelPosition
            //
            resources.ApplyResources(this.m_RangeLabelPosition, "m_RangeLabelPosition");
            this.m_RangeLabelPosition.Name = "m_RangeLabelPosition";
            //
            // m_PositionInputField
            //
            resources.ApplyResources(this.m_PositionInputField, "m_PositionInputField");
            this.m_PositionInputField.Name = "m_PositionInputField";
            //
            // m_LabelPosition
            //
            resources.ApplyResources(this.m_LabelPosition, "m_LabelPosition");
            this.m_LabelPosition.Name = "m_LabelPosition";
            //
            // m_GeneralSettingsPanel
            //
            this.m_GeneralSettingsPanel.Controls.Add(this.m_RangeLabelViscosity);
            this.m_GeneralSettingsPanel.Controls.Add(this.m_ViscosityInputField);
            this.m_GeneralSettingsPanel.Controls.Add(this.m_LabelViscosity);
            resources.ApplyResources(this.m_GeneralSettingsPanel, "m_GeneralSettingsPanel");
            this.m_GeneralSettingsPanel.Name = "m_GeneralSettingsPanel";
            //
            // m_RangeLabelViscosity
            //
            resources.ApplyResources(this.m_RangeLabelViscosity, "m_RangeLabelViscosity");
            this.m_RangeLabelViscosity.Name = "m_RangeLabelViscosity";
            //
            // m_ViscosityInputField
            //
            resources.ApplyResources(this.m_ViscosityInputField, "m_ViscosityInputField");
            this.m_ViscosityInputField.Name = "m_ViscosityInputField";
            //
            // m_LabelViscosity
            //
            resources.ApplyResources(this.m_LabelViscosity, "m_LabelViscosity");
            this.m_LabelViscosity.Name = "m_LabelViscosity";
            //
            // InjectorPage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_TableFlowLayoutPanel);
            this.Name = "InjectorPage";
            this.m_TableFlowLayoutPanel.ResumeLayout(false);
            this.m_WashPanel.ResumeLayout(false);
            this.m_WashPanel.PerformLayout();
            this.m_UserDefinedInjectParams.ResumeLayout(false);
            this.m_UserDefinedInjectParams.PerformLayout();
            this.m_GeneralSettingsPanel.ResumeLayout(false);
            this.m_GeneralSettingsPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
