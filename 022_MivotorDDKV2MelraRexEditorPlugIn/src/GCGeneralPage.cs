/*
 * Builds a Windows Forms page that shows a GC device's general settings as property controls
 * inside one flow layout panel. The device constructor stores the device and calls CreateControls.
 * CreateControls adds equilibration-time and prep-run-timeout controls. Outside Focus mode it also
 * adds a post-run group and a block-temperature group, but only when the device exposes the
 * matching controlling child. Initialize must then be called with the editor page, which records
 * the page and its component; ShowPageInWizard and PageEnabled later enable or hide them.
 * DeviceName, GcSide and Device expose the wrapped device through the GC page interfaces.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mivotor.Chromeleon.Help;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties;


namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    /// <summary>
    /// Summary description for GCGeneralPage.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Existing design"),
    SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing design")]
    public class GCGeneralPage : UserControl, IInitPage, IGcPage 
    {
        /// <summary>
        /// Property paths that are looked up as children of the device or passed to the control
        /// factory. BlockTemperature is a dotted path, unlike the others.
        /// </summary>
        internal static class GeneralProperties
        {
            public const string PostRunTemperature = "PostRunTemperature";
            public const string PostRunTempCtrl = "PostRunTempCtrl";
            public const string PostRunTime = "PostRunTime";
            public const string BlockTemperature = "BlockTemperature.Nominal";
            public const string BlockTempCtrl = "BlockTempCtrl";
        }
        #region Member attributes

        /// <summary>
        /// Taken from the page passed to Initialize, so it stays null until Initialize runs.
        /// </summary>
        private IEditorComponent m_EditorComponent;
        /// <summary>
        /// Assigned only when the post-run group is built, so it stays null in Focus mode or when
        /// the device has no PostRunTempCtrl child.
        /// </summary>
        private ControlledPropertyControl m_postRunCtrl;
        /// <summary>
        /// Assigned only when the block-temperature group is built, under the same conditions as
        /// the post-run control.
        /// </summary>
        private ControlledPropertyControl m_blockTempCtrl;
        /// <summary>
        /// Set only by the device constructor; the designer constructor leaves it null.
        /// </summary>
        private IDevice m_Device;
        /// <summary>
        /// The editor page from Initialize; ShowPageInWizard and PageEnabled toggle it.
        /// </summary>
        private IPage m_Page;
        //True when rendering the screen for Focus
        private bool m_bIsFocus = false;
    
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Parameter-less constructor for designer purposes only!!!
        /// </summary>
        public GCGeneralPage()
        {
            // No device is set and CreateControls is not called, so the designer sees an empty
            // panel and DeviceName returns an empty string.
            m_bIsFocus = false;
            InitializeComponent();
        }
        
        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="device">the device to take the general settings from </param>
        public GCGeneralPage(IDevice device, bool isFocus)
        {
            // The flag must be set before CreateControls, because it decides which groups are
            // built. InitializeComponent must also run first, because it creates the panel that
            // CreateControls fills.
            m_bIsFocus = isFocus;
            InitializeComponent();
            m_Device = device;
            CreateControls();
        }

        #endregion

        #region Create Controls

        /// <summary>
        /// Create the controls for this page
        /// </summary>
        private void CreateControls()
        {
            // The flow panel lays controls out in the order they are added, so these two always
            // come first.
            generalPageLayoutPanel.Controls.Add(AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "EquilibrationTime", Resources.EquilibrationTime));
            generalPageLayoutPanel.Controls.Add(AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device, "PrepRunTimeout", Resources.PrepRunTimeout));

            // The group is built only when the device has a PostRunTempCtrl child; without one, no
            // separator and no controlling control are added.
            if (!m_bIsFocus && m_Device.Child(GeneralProperties.PostRunTempCtrl) != null)
            {
                //Post run temperature is not available in Focus
                generalPageLayoutPanel.Controls.Add(CreateSeperatorLine(GeneralLabels.PostRun));

                // The controlling control goes straight into the panel, while the numeric controls
                // below are nested inside it instead of being added to the panel.
                m_postRunCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Device,
                                                                                        GeneralProperties.PostRunTempCtrl,
                                                                                        GeneralLabels.PostRunTempCtrl);
                m_postRunCtrl.ThreeState = false;
                generalPageLayoutPanel.Controls.Add(m_postRunCtrl);

                SimpleNumericPropertyControl postRunTemp =
                    AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device,
                                                                              GeneralProperties.PostRunTemperature,
                                                                              GeneralLabels.PostRunTemperature);
                // The factory result is null-checked before use, so a numeric control that was not
                // created is simply left out of the group.
                if (postRunTemp != null)
                {
                    m_postRunCtrl.AddControl(postRunTemp);
                }
                 
                SimpleNumericPropertyControl postRunTime =
                      AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Device,
                                                                                GeneralProperties.PostRunTime,
                                                                                GeneralLabels.PostRunTime);
                if (postRunTime != null)
                {
                    m_postRunCtrl.AddControl(postRunTime);
                }
            }

            // Uses the same gating as the post-run group, keyed on the BlockTempCtrl child.
            if (!m_bIsFocus && m_Device.Child(GeneralProperties.BlockTempCtrl) != null)
            {
                //Block temperature is not available in Focus
                generalPageLayoutPanel.Controls.Add(CreateSeperatorLine(GeneralLabels.BlockTempCaption));
                
                // This overload takes both the controlling path and the value path, so the nominal
                // block temperature lives inside this one control and no separate numeric control
                // is added.
                m_blockTempCtrl = AdvancedControlFactory.CreateControlledPropertyControl(m_Device,
                                                                                        GeneralProperties.BlockTempCtrl,
                                                                                        GeneralProperties.BlockTemperature,
                                                                                        GeneralLabels.BlockTempCtrl,
                                                                                        GeneralLabels.BlockTemperature);
                m_blockTempCtrl.ThreeState = false;
                generalPageLayoutPanel.Controls.Add(m_blockTempCtrl);
            }

            //Align all controls after additionn
            AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
            // Alignment works on the panel's controls as they exist at this moment, so it has to
            // run after every add above.
            layoutManager.AlignControlsAccordingToLabels(generalPageLayoutPanel);
        }

        /// <summary>
        /// Creates the seperator line
        /// </summary>
        /// <param name="caption">the caption to set it too</param>
        /// <returns>the component</returns>
        private SeparatorLine CreateSeperatorLine(string caption)
        {
            // Each separator has a fixed 400 by 40 size and is anchored top-left inside the flow
            // panel.
            return new SeparatorLine
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                Text = caption,
                Size = new System.Drawing.Size(400, 40)
            };
        }
    
        #endregion

        #region IEditorContrView Members

        /// <summary>
        /// Initializes the editor component
        /// </summary>
        /// <param name="page">the page</param>
        /// <param name="editMethod">the edit method</param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // Both values are kept for the ShowPageInWizard and PageEnabled setters.
            m_EditorComponent = page.Component;
            m_Page = page;

            //Set the MMI Help Id
            ( page as IPageHelpSupport).TopicId = (HelpTopicId)27600700;
        }

        #endregion

        #region IGcPage Members

        /// <summary>
        /// The name of the device
        /// </summary>
        public string DeviceName
        {
            get
            {
                // Returns an empty string when the page was built with the designer constructor.
                return (null != m_Device) ? m_Device.Name : string.Empty;
            }
        }

        /// <summary>
        /// The channels Gc side
        /// </summary>
        public int? GcSide
        {
            get
            {
                // The side is read from the device through the shared GC helper; the nullable type
                // leaves room for a device with no side value.
                return GcPageHelper.GetGcSideAttributeValue(m_Device); 
            }
        }

        /// <summary>
        /// Sets if the page shall be visible or invisible in Wizard Mode
        /// </summary>
        public bool ShowPageInWizard
        {
            // The null checks let this setter run before Initialize; in that case nothing is
            // changed.
            set
            {
                if (m_EditorComponent != null)
                {
                    m_EditorComponent.Enabled = value;
                }

                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }
            }
        }

        /// <summary>
        /// Returns null for a page built with the designer constructor.
        /// </summary>
        public IDevice Device
        {
            get { return m_Device; }
        }

        #endregion
    
        /// <summary>
        /// Unlike ShowPageInWizard, this setter has no null checks, so Initialize must already have
        /// been called. It also changes only Enabled, never Visible.
        /// </summary>
        public bool PageEnabled
        {
            set 
            {
                m_EditorComponent.Enabled = value;
                m_Page.Enabled = value;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent; every control built by CreateControls goes into this
        /// panel.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel generalPageLayoutPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; child controls go through the base
            // Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GCGeneralPage));
            this.generalPageLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // generalPageLayoutPanel
            // 
            resources.ApplyResources(this.generalPageLayoutPanel, "generalPageLayoutPanel");
            this.generalPageLayoutPanel.Name = "generalPageLayoutPanel";
            // 
            // GCGeneralPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.generalPageLayoutPanel);
            this.Name = "GCGeneralPage";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
