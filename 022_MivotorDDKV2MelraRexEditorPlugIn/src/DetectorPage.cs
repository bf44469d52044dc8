using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.SharedComponents.AdvancedControls;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.GcComponents;

namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
    /// <summary>
    /// Editor page for GC detectors.
    /// </summary>
    /// <threadsafety static="true" instance="false" />
    public partial class DetectorPage : UserControl, IInitPage, IGcPage, ISupportGcSubPages
    {
        #region private enums 

        /// <summary>
        /// Declares the control class which have to be created for a property.
        /// </summary>
        internal enum PropertyControlClass
        {
            SimpleEdit,     // Creates a label and a text box
            CheckBox,       // Creates a check box
            LegalValues,    // Creates a label and a combo box
            TempCtrl,       // Creates e GroupBox with a check box and a text box
        }

        #endregion private enums

        #region internal structs

        /// <summary>
        /// Composite structure containing the enumeration of control class and the control which
        /// is supposed to represent the property.
        /// </summary>
        internal struct PropDef
        {
            #region private fields 

            // We keep the class of the control (e.g. Temp)...
            private readonly PropertyControlClass m_Class;

            // ... and the name of the property (e.g. Temp)
            private readonly string m_Name;

            // Furthermore we keep the created control (e.g. a temperature control box)
            private System.Windows.Forms.Control m_Control;

            #endregion private fields

            /// <summary>
            /// The control stays null until AddControl is called.
            /// </summary>
            internal PropDef(PropertyControlClass propClass, string propName)
            {
                m_Class = propClass;
                m_Name = propName;
                m_Control = null;
            }

            /// <summary>
            /// This changes only the struct instance it is called on.
            /// </summary>
            internal void AddControl(System.Windows.Forms.Control ctrl)
            {
                m_Control = ctrl;
            }

            /// <summary>
            /// Gets the control which has been created for the property.
            /// </summary>
            internal System.Windows.Forms.Control Control
            {
                get { return m_Control; }
            }

            /// <summary>
            /// Gets the class of the creating control.
            /// </summary>
            internal PropertyControlClass Class
            {
                get { return m_Class; }
            }

            /// <summary>
            /// Gets the name (symbol name) of the property which has to be represented by the control.
            /// </summary>
            internal String Name
            {
                get { return m_Name; }
            }

            /// <summary>
            /// Gets a value indicating if the property is assigned to the filament on/off check box (m_FilamentOnCtrl).
            /// </summary>
            internal bool IsFilamentControl
            {
                get
                {
                    // True for any name that contains "Filament" but is not exactly "Filament".
                    // For example, "ConstFilamentTemp" gives true and "Filament" gives false.
                    return String.Compare(m_Name, "Filament", StringComparison.InvariantCulture) != 0 &&
                           m_Name.Contains("Filament");
                }
            }
        }

        #endregion internal structs

        #region internal struct

        /// <summary>
        /// Static class to hold constants of all possible properties that might occur on a GC detector.
        /// </summary>
        internal static class DetectorProperties
        {
            public const string Autozero = "Autozero";

            // Predefines the begining order of the detector properties.
            // This means, that either the below mentioned propertiess are always added to the beginning
            // of the panel, or due to a declared layout setting.
            public static PropDef[] DetectorPropertyList =
            {
                // Mandatory properties
                new PropDef(PropertyControlClass.TempCtrl,     "DetTemp"),
                new PropDef(PropertyControlClass.TempCtrl,     "Temp"),

                // FID / TCD / NPD
                new PropDef(PropertyControlClass.CheckBox,     "Flame"),  // FID
                new PropDef(PropertyControlClass.CheckBox,     "FlameoutRetry"),  // FID
                new PropDef(PropertyControlClass.SimpleEdit,   "LitOffset"),      // FID / TCD / NPD

                // ECD / NPD
                new PropDef(PropertyControlClass.CheckBox,     "HighVoltageMode"),// ECD / NPD

                // NPD
                new PropDef(PropertyControlClass.LegalValues,  "ColumnSource"),   // NPD

                // NPD / FPD / TCD
                new PropDef(PropertyControlClass.CheckBox,     "Filament"),       // NPD / FPD / TCD
                new PropDef(PropertyControlClass.LegalValues,  "ConstFilamentTemp"), // NPD / TCD
                new PropDef(PropertyControlClass.CheckBox,     "AdjustOffset"),   // NPD / TCD

                // NPD
                new PropDef(PropertyControlClass.CheckBox,     "BeadPower"),      // NPD
                new PropDef(PropertyControlClass.SimpleEdit,   "BeadCurrent"),    // NPD
                new PropDef(PropertyControlClass.CheckBox,     "H2Delay"),        // NPD
                new PropDef(PropertyControlClass.SimpleEdit,   "H2DelayTime"),    // NPD
                new PropDef(PropertyControlClass.SimpleEdit,   "PolVoltage"),     // NPD

                // ECD
                new PropDef(PropertyControlClass.SimpleEdit,   "TargetOutput"),   // ECD
                new PropDef(PropertyControlClass.LegalValues,  "PulseWidth"),     // ECD
                new PropDef(PropertyControlClass.SimpleEdit,   "PulseAmplitude"), // ECD
                new PropDef(PropertyControlClass.SimpleEdit,   "RefCurrent"),     // ECD
                new PropDef(PropertyControlClass.CheckBox,     "Pulser"),         // ECD

                // TCD
                new PropDef(PropertyControlClass.CheckBox,     "HighCurrentMode"),// TCD
                new PropDef(PropertyControlClass.CheckBox,     "Lamp"),           // TCD
            };
        }

        #endregion internal struct

        #region private constants

        // We allow analysis up to 999 minutes, since method editing
        // for more will be highly ineffective anyway.
        private const double MinAcqTime = 0F;
        /// <summary>
        /// Bounds the diagram range in CreateChannelEditor and the AcqOff check. With "F3" it is
        /// shown as "999.990".
        /// </summary>
        private const double MaxAcqTime = 999.99;

        #endregion private constants


        #region private fields 

        // Keep a reference to the autozero step
        private ISymbolStep m_AutozeroStep = null;

        // The data acquisition component of the detector
        private DataAcquisitionComponent m_DacComp;

        // The detector belonging to the symbol
        private IDetector m_Detector;

        // The channel editor providing the diagram for on/off
        private IChannelEditor m_Editor;

        // Pointer to the component associated with this page.
        private IEditorComponent m_EditorComponent;

        private ISymbol m_AutoZeroCmd;

        // Reference to the detector channel
        private readonly IChannel m_Channel;

        // Reference to the enclosing PlugIn
        private readonly IEditorPlugIn m_PlugIn;

        // The type of the detector
        private readonly MelraRexDetectorType m_DetectorType;

        // We keep a pointer to the Filament switch to establish dependencies
        private ControlledPropertyControl m_FilamentOnCtrl;

        private readonly List<IGcPage> m_SubPages;
        private ControlledPropertyControl m_H2DelayCtrl;
        private ControlledPropertyControl m_SourceCtrl;
        private IPage m_Page;
        private LegalValuesPropertyControl m_FilamentTempModeCtrl;
        private ITypeNumeric m_FilamentTempModeType;
        /// <summary>
        /// Shared state written by UpdateActiveFilamentTemperatureMode and read by the enable
        /// conditions of both the mode box and the filament switch. Null means the mode is unknown,
        /// and then neither the constant nor the dynamic controls are enabled.
        /// </summary>
        private bool? m_ConstFilamentTempModeActivated; // if false, the filament temperature control will be activated
        private readonly List<Control> m_FilamentRelatedControls;
        private IEditMethod m_EditMethod;
        #endregion private fields

        #region construction / destruction

        /// <summary>
        /// Constructor which takes the referenced symbol in order to check its existence on
        /// the device. The path of the method instance is needed to establish instances on the device.
        /// </summary>
        public DetectorPage(IChannel channel, MelraRexDetectorType detType, IEditorPlugIn plugIn)
        {
            // Must run first, because CreateControls fills m_SignalPanel and m_DetectorPanel,
            // which are created by the designer code.
            InitializeComponent();

            m_AutozeroStep = null;
            m_Channel = channel;
            m_PlugIn = plugIn;
            m_DetectorType = detType;
            m_SubPages = new List<IGcPage>();
            // Capacity 4 matches the most controls ever added: mode box, nominal temperature,
            // voltage and upper limit.
            m_FilamentRelatedControls = new List<Control>(4);

            // Controls are bound to the channel only. The editor component, method and event
            // wiring are attached later in Initialize.
            CreateControls();
        }
        #endregion construction / destruction

        #region public methods

        /// <summary>
        /// Update the detector controls.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            var helpSupport = page as IPageHelpSupport;
            if (helpSupport != null)
            {
                helpSupport.TopicId = Chromeleon.Help.HelpTopicId.GCDetector;
            }

            // m_EditorComponent must be set before InitDataAcqPanel and CreateChannelEditor, which
            // both pass it on.
            m_EditorComponent = page.Component;
            m_Page = page;
            m_EditorComponent.PageEnterEvent += PageEnterEvent;
            m_EditorComponent.PageValidationEvent += PageValidationEvent;
            m_EditMethod = editMethod;
            
            m_AutoZeroCmd = m_Channel.Child("Autozero");

            if (editMethod.Mode == EditMode.DeviceConfiguration)
            {
                m_Detector = m_PlugIn.System.DataAcquisition.Detectors.Add(m_Channel);
                // Selected is set before SelectedChanged is subscribed, so this initial assignment
                // does not run DetectorSelectionChanged.
                m_Detector.Selected = false;
                m_Detector.SelectedChanged += DetectorSelectionChanged;
                // InitDataAcqPanel reads m_Detector.Symbol, so it must run after the detector has
                // been added.
                InitDataAcqPanel();
                // An autozero step already in the method is reused, so PageValidationEvent does
                // not add a second one.
                AdvancedControlsHelper.TryToGetSymbolStep(m_AutoZeroCmd, editMethod, out m_AutozeroStep);
            }

            if (editMethod.Mode == EditMode.MethodEdit)
            {
                // In method edit the acquisition times are edited through the channel editor
                // diagram, so the text box panel is taken off the page.
                m_SignalPanel.Controls.Remove(m_AcqParamPanel);
                CreateChannelEditor();
                // In method edit an autozero step is always created at AutoZeroStage.
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent,
                                                                   AdvancedControlsHelper.AutoZeroStage);
            }
        }

        #endregion public methods

        #region private methods 

        /// <summary>
        /// Create controls for all editable detector properties.
        /// </summary>
        private void CreateControls()
        {
            // the ordering of the controls is important, so we can activate/deactivate several controls with dependencies
            // e.g. ColumnSource, Filament and the ControlledPropertyControl
            // on the Chromeleon object, it would be possible to have values in the ColumnSource, even if the Filament is turned off...

            // Add the data acquisition panel
            m_SignalPanel.Controls.Add(m_AcqParamPanel);

            // Create controlls for detector signal
            FillSignalPanel();

            // Create controls for individual detector properties
            FillDetectorPanel();
        }

        /// <summary>
        /// Called when page receives focus.
        /// switches the detector signal
        /// </summary>
        private void PageEnterEvent(object sender, PageEnterArgs e)
        {
            // In method edit only the diagram editor is activated, and the page's enabled state is
            // not recomputed.
            if (m_EditorComponent.EditMethod.Mode == EditMode.MethodEdit)
            {
                m_Editor.Activated = true;
                return;
            }

            // In device configuration the page is enabled only if the method already holds steps
            // for this channel.
            bool pageCondition = AdvancedControlsHelper.CheckMethodForSymbolStepsOfDevice(m_Channel,
                                                                                           m_EditorComponent.EditMethod);
            ActivateDeactivatePage(pageCondition);
        }

        /// <summary>
        /// Runs when the page is left.
        /// </summary>
        private void PageValidationEvent(object sender, PageValidationArgs e)
        {
            // if no steps have been created and the detector is switched on, ensure that additionally the
            // autozero symbol has been added on leaving the page
            if ((m_AutozeroStep == null) && (checkBoDetectorActive.CheckState == CheckState.Checked))
            {
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent,
                                                                   AdvancedControlsHelper.AutoZeroStage);
            }
        }

        /// <summary>
        /// List all writable variables on the device and show them in the detector panel.
        /// </summary>
        private void FillDetectorPanel()
        {
            try
            {
                m_DetectorPanel.SuspendLayout();
                var count = 0;
                // The order of DetectorPropertyList matters here. "Filament" must come before
                // "ConstFilamentTemp", "H2Delay" before "H2DelayTime" and "BeadPower" before
                // "BeadCurrent". Otherwise the stored switch fields are still null when the
                // dependent entry is processed, and the dependent controls are not grouped with
                // their switch.
                foreach (PropDef prop in DetectorProperties.DetectorPropertyList)
                {
                    bool addAtBeginning = false;
                    System.Windows.Forms.Control ctrl = null;

                    switch (prop.Class)
                    {
                        case PropertyControlClass.TempCtrl:
                            {
                                // A temperature entry binds two symbols: the switch "<Name>Ctrl"
                                // and the value "<Name>.Nominal". For example, "DetTemp" uses
                                // "DetTempCtrl" and "DetTemp.Nominal", and its labels come from
                                // the resources "DetTempCtrl" and "DetTemp".
                                ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                                                                              m_Channel,
                                                                                              prop.Name + "Ctrl",
                                                                                              prop.Name + ".Nominal",
                                                                                              GetResourceString(
                                                                                                                prop.Name +
                                                                                                                "Ctrl"), 
                                                                                              GetResourceString(
                                                                                                                prop.
                                                                                                                    Name));
                                break;
                            }

                        case PropertyControlClass.SimpleEdit:
                            {
                                // Resource keys use underscores where the symbol name has dots.
                                // For example, "FilamentTemperature.Nominal" is looked up as
                                // "FilamentTemperature_Nominal".
                                var resourceSimpleEdit = (!prop.Name.Contains(".")) ? prop.Name : prop.Name.Replace('.', '_');

                                ctrl = AdvancedControlFactory.CreateSimpleNumericPropertyControl(
                                                                                                 m_Channel,
                                                                                                 prop.Name,
                                                                                                 GetResourceString(
                                                                                                                   resourceSimpleEdit));
                                break;
                            }

                        case PropertyControlClass.CheckBox:
                            {
                                ctrl = AdvancedControlFactory.CreateControlledPropertyControl(
                                                                                              m_Channel,
                                                                                              prop.Name,
                                                                                              GetResourceString(prop.Name));

                                // A null control is tolerated; the property then gets nothing on
                                // the page.
                                if (ctrl != null)
                                {
                                    // we set the 3 state to false, so we can work with enabling and disabling the controls
                                    ((ControlledPropertyControl)ctrl).ThreeState = false;
                                }

                                break;
                            }

                        case PropertyControlClass.LegalValues:
                            {
                                // ConstFilamentTemp leaves ctrl null, so it skips the general add
                                // block below and is not counted. Its mode box and the temperature
                                // controls reach the panel only through
                                // m_FilamentOnCtrl.AddControlsOnlyToPanel. Without a filament
                                // switch they are created but added to no panel here.
                                if (String.Compare(prop.Name, "ConstFilamentTemp", StringComparison.InvariantCulture) == 0)
                                {
                                    // Filament Options
                                    m_FilamentTempModeCtrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(
                                        m_Channel, prop.Name, GetResourceString(prop.Name));

                                    if (m_FilamentTempModeCtrl != null)
                                    {
                                        // we need the datatype to get a IDicreteValue(T) corresponding to the value
                                        var filamentModeSymbol = m_Channel.Child("ConstFilamentTemp") as INumericProperty;
                                        if (filamentModeSymbol != null)
                                        {
                                            m_FilamentTempModeType = filamentModeSymbol.DataType;
                                        }

                                        if (m_FilamentOnCtrl != null)
                                        {
                                            // group filament on/off with the FilamentTempModeCtrl
                                            m_FilamentOnCtrl.AddControlsOnlyToPanel(new List<Control>
                                                {
                                                    m_FilamentTempModeCtrl
                                                });

                                            m_FilamentRelatedControls.Add(m_FilamentTempModeCtrl);

                                            // use the FilamentTempModeCtrl in the For Live Activation
                                            m_FilamentOnCtrl.AddEnableCondition(IsFilamentCtrlChecked, new List<Control> 
                                                { 
                                                    m_FilamentTempModeCtrl 
                                                });

                                            // we activate the FilamentTempModeCtrl on CheckChange per default,
                                            // then we override it for the below created controls with the filament check change
                                            m_FilamentOnCtrl.AttachToCheckChanged(DeactivateAllFilamentControls);
                                        }

                                        // Filament in Constant-temperature mode
                                        SimpleNumericPropertyControl constFilTemp = AdvancedControlFactory.
                                            CreateSimpleNumericPropertyControl(m_Channel, "FilamentTemperature.Nominal", GetResourceString("FilamentTemperature_Nominal"));

                                        // the Filament temperature is always activated, if the FilamentTempModeCtrl indicates the constant temperature
                                        // it is not necessary to handle changed filament temperature types, because it is expected, that the
                                        // 'Constant' FilamentTemperatureType is passed on autozero or on changing from another type
                                        m_FilamentTempModeCtrl.AddEnableCondition(d =>
                                            {
                                                // The condition first stores the current mode, so
                                                // the filament switch conditions below read the same
                                                // value.
                                                UpdateActiveFilamentTemperatureMode(d);
                                                return m_ConstFilamentTempModeActivated.HasValue && m_ConstFilamentTempModeActivated.Value;
                                                // the FilamentTemperatureType is set to 'constant' (m_ConstFilamentTempModeActivated == true
                                            }, new List<Control> { constFilTemp });

                                        // enable/disable the temperature control too
                                        if (m_FilamentOnCtrl != null && constFilTemp != null)
                                        {
                                            m_FilamentOnCtrl.AddControlsOnlyToPanel(new List<Control> { constFilTemp });

                                            // The nominal temperature has conditions on both the
                                            // mode box and the filament switch. This one requires
                                            // the switch on and the stored mode constant.
                                            m_FilamentOnCtrl.AddEnableCondition(
                                                value => m_ConstFilamentTempModeActivated.HasValue &&
                                                m_ConstFilamentTempModeActivated.Value && IsFilamentCtrlChecked(value), new List<Control> { constFilTemp });

                                            m_FilamentRelatedControls.Add(constFilTemp);
                                        }

                                        // Filament in Dynamic-temperature mode
                                        List<Control> dynFilTempCtrl = new List<Control>(2);

                                        // filament voltage
                                        constFilTemp = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, "FilamentVoltage", GetResourceString("FilamentVoltage"));
                                        // constFilTemp is reused here for the dynamic-mode
                                        // controls; a null result is simply left out of the list.
                                        if (constFilTemp != null)
                                        {
                                            dynFilTempCtrl.Add(constFilTemp);
                                            m_FilamentRelatedControls.Add(constFilTemp);
                                        }

                                        // filament upper temperature limit
                                        constFilTemp = AdvancedControlFactory.CreateSimpleNumericPropertyControl(m_Channel, "FilamentTemperature.UpperLimit", GetResourceString("FilamentTemperature_UpperLimit"));
                                        if (constFilTemp != null)
                                        {
                                            dynFilTempCtrl.Add(constFilTemp);
                                            m_FilamentRelatedControls.Add(constFilTemp);
                                        }

                                        // the Filament temperature is only activated, if the FilamentTempModeCtrl indicates the dynamic temperature mode is set
                                        m_FilamentTempModeCtrl.AddEnableCondition(d =>
                                        {
                                            UpdateActiveFilamentTemperatureMode(d);
                                            return m_ConstFilamentTempModeActivated.HasValue && (!m_ConstFilamentTempModeActivated.Value);
                                            // the FilamentTemperatureType is set to 'dynamic' (m_ConstFilamentTempModeActivated == false
                                        }, dynFilTempCtrl);

                                        // This is registered only if at least one dynamic control
                                        // was created.
                                        if (m_FilamentOnCtrl != null && dynFilTempCtrl.Count > 0)
                                        {
                                            // activate / deactivate additionally the dynamic filament temperature control
                                            m_FilamentOnCtrl.AddControlsOnlyToPanel(dynFilTempCtrl);

                                            m_FilamentOnCtrl.AddEnableCondition(
                                                value => m_ConstFilamentTempModeActivated.HasValue &&
                                                !m_ConstFilamentTempModeActivated.Value && IsFilamentCtrlChecked(value), dynFilTempCtrl);
                                        }
                                    }

                                }
                                else
                                {
                                    ctrl = AdvancedControlFactory.CreateLegalValuesPropertyControl(
                                                                                                   m_Channel,
                                                                                                   prop.Name,
                                                                                                   GetResourceString(
                                                                                                                     prop.
                                                                                                                         Name));
                                }

                                break;
                            }
                    }
                    // Null controls are neither counted nor added.
                    if (ctrl != null)
                    {
                        prop.AddControl(ctrl);

                        // Assignment of special filament controls - can only
                        // occur after dynamic controls have been laid out
                        if (String.Compare("H2Delay", prop.Name, StringComparison.InvariantCulture) == 0)
                        {
                            // H2 Delay Check Box store it for H2DelayTime
                            m_H2DelayCtrl = ctrl as ControlledPropertyControl;
                        }
                        else if (String.Compare("BeadPower", prop.Name, StringComparison.InvariantCulture) == 0)
                        {
                            // Bead Power Check Box - store it for Bead Current
                            m_SourceCtrl = ctrl as ControlledPropertyControl;

                        }
                        else if (String.Compare("Filament", prop.Name, StringComparison.InvariantCulture) == 0)
                        {
                            // Filament Switch - add it before "FilamentVoltage",
                            // store it for all other filament controls
                            m_FilamentOnCtrl = ctrl as ControlledPropertyControl;
                        }
                        else if (String.Compare("H2DelayTime", prop.Name, StringComparison.InvariantCulture) == 0)
                        {
                            // H2 Delay Time - add it to H2Delay CheckBox 
                            if (m_H2DelayCtrl != null)
                            {
                                m_H2DelayCtrl.AddControl(ctrl);
                                // The time edit is now hosted by the H2Delay check box and is not
                                // added to the panel directly. If that check box is missing,
                                // addAtBeginning stays false and the edit is added as a standalone
                                // control.
                                addAtBeginning = true;
                            }
                        }
                        else if (String.Compare("BeadCurrent", prop.Name, StringComparison.InvariantCulture) == 0)
                        {
                            // Source Current - add it to Source CheckBox
                            // Set the new enabled state
                            if (m_SourceCtrl != null)
                            {
                                m_SourceCtrl.AddControl(ctrl);
                                addAtBeginning = true;
                            }
                        }
                        count++;
                        if (!addAtBeginning)
                        {
                            // Panel order follows the list order, after the designer's separator
                            // line.
                            m_DetectorPanel.Controls.Add(ctrl);
                        }
                    }
                }
                // With no property controls the panel is emptied completely, including the
                // separator line from the designer, because deleteHeadlineToo is true.
                if (count == 0)
                {
                    ClearPanel(m_DetectorPanel, true);
                }
                // do not forget to resume the layout, if SuspendLayout has been called to achieve performance benefits
                m_DetectorPanel.ResumeLayout(true);

                // This aligns the whole table, so it also covers the signal panel controls added
                // earlier by FillSignalPanel.
                AdvancedControlsLayoutManager layoutManager = new AdvancedControlsLayoutManager();
                layoutManager.AlignControlsAccordingToLabels(m_TableLayoutPanel);
            }
            catch (Exception)
            {
                // ignore exception (altough usability hurts)
            }
        }

        /// <summary>
        /// Add additonal variables to panel.
        /// </summary>
        private void FillSignalPanel()
        {
            try
            {
                // We do not use the DataSignalComponent since its implementation does not fit to
                // our concept of combining in place changes
                // But we add a Labeled Property Control too
                LegalValuesPropertyWithRangeLabelControl ctrl = AdvancedControlFactory.
                    CreateLegalValuesPropertyWithRangeLabelControl(m_Channel, "Data_Collection_Rate", Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.DataCollectionRate);
                // Data_Collection_Rate is requested without a Child check; a null result just adds
                // nothing.
                if (ctrl != null)
                {
                    m_SignalPanel.Controls.Add(ctrl);
                }

                // Check for existence of SignalSource because not all detectors have it
                if (m_Channel.Child("SignalSource") != null)
                {
                    ctrl = AdvancedControlFactory.
                        CreateLegalValuesPropertyWithRangeLabelControl(m_Channel, "SignalSource", Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.SignalSource);
                    if (ctrl != null)
                    {
                        m_SignalPanel.Controls.Add(ctrl);
                    }
                }

                // Check for existence of Range because not all detectors have it
                if (m_Channel.Child("Range") != null)
                {
                    ctrl = AdvancedControlFactory.
                        CreateLegalValuesPropertyWithRangeLabelControl(m_Channel, "Range", Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.Range);
                    if (ctrl != null)
                    {
                        m_SignalPanel.Controls.Add(ctrl);
                    }
                }

                // Check for existence of Gain because not all detectors have it
                if (m_Channel.Child("Gain") != null)
                {
                    ctrl = AdvancedControlFactory.
                        CreateLegalValuesPropertyWithRangeLabelControl(m_Channel, "Gain", Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.Gain);
                    if (ctrl != null)
                    {
                        m_SignalPanel.Controls.Add(ctrl);
                    }
                }

                // Check for existence of Polarity because not all detectors have it
                if (m_Channel.Child("Polarity") != null)
                {
                    ctrl = AdvancedControlFactory.
                        CreateLegalValuesPropertyWithRangeLabelControl(m_Channel, "Polarity", Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.Polarity);
                    if (ctrl != null)
                    {
                        m_SignalPanel.Controls.Add(ctrl);
                    }
                }
            }
            catch (Exception)
            {
                // ignore exception (altough usability hurts)
            }
        }

        /// <summary>
        /// Retrieve and display information from device.
        /// </summary>
        private void InitDataAcqPanel()
        {
            // This fills the range text, for example "0.000" to "999.990" with the minutes unit,
            // via the LabelMinutesRange pattern.
            RangeLabelAcqOff.Text =
                    string.Format(Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.LabelMinutesRange,
                                  AdvancedControlsHelper.ConvertToString("F3", MinAcqTime),
                                  AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime),
                                  Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.UnitMinutes);

            // The component is built only once, so a repeated call does not subscribe the text box
            // and check box handlers a second time.
            if (m_DacComp == null)
            {
                // pass detector path to the IChannelDescription too to respect child elements of the detector (a command group could be mapped to LabeledChannel which is invalid)
                IChannelDescription channelDescriptor = m_PlugIn.System.DataAcquisition.CreateChannelDescription(m_Detector.Symbol);

                // The channel starts deactivated until the check box or detector selection turns
                // it on.
                channelDescriptor.InitiallyActivated = false;
                m_DacComp = new DataAcquisitionComponent(m_EditorComponent, channelDescriptor, teboAcqOn, teboAcqOff, checkBoDetectorActive);
                // Sharing the editor here means CreateChannelEditor finds m_Editor already set and
                // does not create a second one.
                m_Editor = m_DacComp.Editor;

                // Setup of acquisition enable/disable text boxes
                teboAcqOff.TextChanged += AcqOffTime_Changed;

                // we remove the automatic activation on edit complete (m_DacComp.Editor.Activated = checkBoDetectorActive.Checked;) for a more user friendly behavior
                // higher degree of control for the user
                checkBoDetectorActive.CheckedChanged += CheckBoDetectorActiveCheckedChanged;

                teboAcqOff.Validated += TeboAcqOffValidated;
                teboAcqOff.Validating += TeboAcqOffValidating;
            }

            // This is needed because the panel can be disabled or hidden from an earlier state.
            m_AcqParamPanel.Visible = m_AcqParamPanel.Enabled = true;
        }

        // Checks the input for AcqOff and shows an error if it exceeds the maximum acquisition time
        private bool CheckAcqOffTime()
        {
            // With the detector inactive, nothing is checked and the error is cleared, so
            // Validating never cancels.
            if (!checkBoDetectorActive.Checked)
            {
                m_ErrorProvider.Clear();
                return true;
            }

            // even if the value is outside the bounds, a valid display value will be returned - so we need to verify its range again
            float fTime;
            // Parsing uses the current culture and NumberStyles.Number, so group separators are
            // accepted. In a culture with '.' as decimal point, "999.99" passes, while "1000" and
            // "1,000" both parse to 1000 and fail. Only the upper bound is checked here.
            if (float.TryParse(teboAcqOff.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out fTime) &&
                fTime <= MaxAcqTime)
            {
                m_ErrorProvider.Clear();
                return true;
            }

            // The message shows the maximum in "F3" format, for example "999.990".
            m_ErrorProvider.SetError(teboAcqOff,
                                     string.Format(Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.Resources.
                                                       ErrInvalidAcqOffTime,
                                                   AdvancedControlsHelper.ConvertToString("F3", MaxAcqTime)));

            // False cancels Validating, so focus stays in the AcqOff box.
            return false;
        }

        private void ActivateDeactivatePage(bool state)
        {
            // The autozero step is removed only when deactivating and only while a device view
            // session is open. Otherwise the reference is kept for a later reactivation.
            if ((m_AutozeroStep != null) && (!m_AutozeroStep.Removed) && (!state) && m_EditorComponent.EditMethod.IsDeviceViewSessionOpen)
            {
                m_AutozeroStep.Remove();
                m_AutozeroStep = null;
            }

            // A step that was removed elsewhere is dropped, so the next check can create a fresh
            // one.
            if ((m_AutozeroStep != null) && (m_AutozeroStep.Removed))
            {
                m_AutozeroStep = null;
            }

            // This keeps at most one autozero step per page, because a step is created only when
            // none is held.
            if ((m_AutozeroStep == null) & state)
            {
                m_AutozeroStep = AdvancedControlsHelper.CreateStep(m_AutoZeroCmd, m_EditorComponent,
                                                                   AdvancedControlsHelper.AutoZeroStage);
            }

            if (m_SubPages != null)
            {
                // Sub-pages follow this page's enabled state.
                m_SubPages.ForEach(elem => elem.PageEnabled = state);
            }

            // go throuh the signal panel and deactivate all controls except the acquisition panel (name cannot accessed from outside the assemby as it is defined as private)
            foreach (Control c in m_SignalPanel.Controls)
            {
                // The acquisition panel is skipped because it holds checkBoDetectorActive.
                // Disabling it would leave no way to switch the detector back on from this page.
                if (c.Name != m_AcqParamPanel.Name)
                { 
                    c.Enabled = state; 
                }
            }

            // go throuh the detector panel and deactivate all controls
            foreach (var ctl in m_DetectorPanel.Controls)
            {
                ((Control)ctl).Enabled = state;
            }

            // The editor component follows the page state as well, not just the visible controls.
            m_EditorComponent.Enabled = state;

            // main panels be always disabled. This is especialy important if a MTV is active.
            m_DetectorPanel.Enabled = state;

            // The label resource is keyed by the detector type name. If no entry is found,
            // GetString returns null and the label shows nothing.
            laActiveDetectorType.Text = Properties.DetectorLabels.ResourceManager.GetString(m_DetectorType.ToString());
        }

        /// <summary>
        /// Create the channel editor to draw the on/off diagram.
        /// </summary>
        private void CreateChannelEditor()
        {
            // The "as" casts give null if these children are missing or are not commands.
            var commandOn = m_Channel.Child("AcqOn") as ICommand;
            var commandOff = m_Channel.Child("AcqOff") as ICommand;
            // The diagram accepts 0 to 999.99 minutes, the same bounds as the AcqOff check.
            var range = new MethodTimeRange(MethodTime.FromMinutes(MinAcqTime), MethodTime.FromMinutes(MaxAcqTime));
            IChannelDescription channelDescr = m_EditorComponent.SystemComponent.DataAcquisition.
                CreateChannelDescription(m_Channel, commandOn, commandOff, range);

            // The editor is created at most once per page.
            if (m_Editor == null)
            {
                channelDescr.InitiallyActivated = false;
                m_Editor = channelDescr.CreateChannelEditor(m_EditorComponent);
                // Always deactivate when editing - otherwise left-behind diagrams block out buttons
                // as they occupy the whole page and do not support event trigger
                m_Editor.Activated = false;
            }
        }

        /// <summary>
        /// Clear the contents of Panel 'c'
        /// </summary>		
        private void ClearPanel(Control c, bool deleteHeadlineToo)
        {
            // When deleteHeadlineToo is false, the first control (the headline) is kept. Controls
            // are removed from the end.
            int first = deleteHeadlineToo ? 0 : 1;
            while (c.Controls.Count > first)
            {
                System.Diagnostics.Debug.Assert(c.Controls[c.Controls.Count - 1] != null);
                c.Controls.RemoveAt(c.Controls.Count - 1);
            }
        }

        private string GetResourceString(string itemName)
        {
            // A detector-specific key "<type><item>" is tried first, then the plain item name. The
            // result is null if neither key exists.
            string resourceString = Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.DetectorLabels.ResourceManager.GetString(m_DetectorType.ToString() + itemName);
            if (string.IsNullOrEmpty(resourceString))
            {
                resourceString = Mivotor.DDK.V2.MelraRex.EditorPlugIn.Properties.DetectorLabels.ResourceManager.GetString(itemName);
            }

            return resourceString;
        }

        void UpdateActiveFilamentTemperatureMode(double d)
        {
            // dynamic controls
            var uv = m_FilamentTempModeType != null ? m_FilamentTempModeType.DiscreteValues.Find(d) : null;
            // A value with no matching discrete value, or no known type, sets the mode to unknown.
            if (uv != null)
            {
                // A discrete value above 0.5 means constant mode, for example 1 gives constant and
                // 0 gives dynamic.
                m_ConstFilamentTempModeActivated = (uv.Value > 0.5);
            }
            else
            {
                m_ConstFilamentTempModeActivated = null;
            }
        }

         // if the value is greater than 0.5, the filament control is activated
        private bool IsFilamentCtrlChecked(double val)
        {
            // 1.0 means on and 0.0 means off, with the cut at 0.5.
            return val > 0.5;
        }

        private void CheckBoDetectorActiveCheckedChanged(object sender, EventArgs e)
        {
            // An indeterminate check state counts as off.
            ActivateDeactivatePage(checkBoDetectorActive.CheckState == CheckState.Checked);
        }

        private void AcqOffTime_Changed(object sender, EventArgs e)
        {
            // No range check while the detector is inactive.
            if (checkBoDetectorActive.Checked == false)
            {
                return;
            }
            CheckAcqOffTime();
        }

        private void TeboAcqOffValidated(object sender, EventArgs e)
        {
            // Once validation has passed, any earlier error mark is removed.
            m_ErrorProvider.Clear();
        }

        private void TeboAcqOffValidating(object sender, CancelEventArgs e)
        {
            e.Cancel = !CheckAcqOffTime();
        }

        /// <summary>
        /// Called when user has changed selection of detector control which contains this page.
        /// This is only neccessary if the form appears in DeviceConfiguration mode. In MethodEdit
        /// mode this methodis of no significance, because the control does not allow user interaction.
        /// </summary>
        private void DetectorSelectionChanged(object sender, EventArgs e)
        {
            // Selection changes only matter in device configuration.
            if ((m_EditorComponent.EditMethod != null) && (m_EditorComponent.EditMethod.Mode == EditMode.DeviceConfiguration))
            { 
                ActivateDeactivatePage(m_Detector.Selected);
            }
        }

        /// <summary>
        /// Deactivate the filament Control, if the status is off.
        /// This method is neccessary because due to the Filament control's documentation
        /// the FilamentTempModeCtrl and the FilamentTemperature.Nominal control should only be reactivated,
        /// if the filament control is switched on.
        /// </summary>
        private void DeactivateAllFilamentControls(object sender, EventArgs e)
        {
            // This method only disables; enabling is left to the registered enable conditions. An
            // indeterminate state counts as off.
            if (m_FilamentOnCtrl != null && m_FilamentOnCtrl.CheckState != CheckState.Checked)
            {
                // After disabling content of a control like TextBox-Control, the editor component will not be set to
                // modified, even if the value is changed from 1.0 to 0.0: this is cot he fact, that a disabled control
                // will not validate its own content -> So it is implicated, that the Method has not been Modified.
                // If we set the component to enabled = false, its content will be taken care of and the modified flag
                // on the method works as expected
                // But: not set the component state to false, when we are in DeviceConfiguration mode, because then we
                // will return to the Editor_Activate and Editor_Deactivate methods to disable main DetectorControl
                // for editing controls: We need this behaviour, to lock other sublevel detector pages from editing
                bool setComponentState = m_EditMethod.Mode == EditMode.MethodEdit || m_EditMethod.Modified;

                // Every control in m_FilamentRelatedControls is disabled, whatever the current
                // temperature mode.
                foreach (Control c in m_FilamentRelatedControls)
                {
                    c.Enabled = false;
                    // The editor component is disabled too only in method edit or when the method
                    // is already modified.
                    if (setComponentState && c is ISupportEditorComponent)
                    {
                        IEditorComponent comp = ((ISupportEditorComponent) c).EditorComponent;
                        if (comp != null)
                        {
                            comp.Enabled = false;
                        }
                    }
                }
            }
        }

        #endregion private methods 

        #region IGcPage

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName
        {
            // Gives an empty string when there is no channel.
            get { return m_Channel == null ? String.Empty : m_Channel.Name; }
        }

        /// <summary>
        /// Gets the side of the channel.
        /// </summary>
        public Int32? GcSide
        {
            get { return GcPageHelper.GetGcSideAttributeValue(m_Channel); }
        }

        /// <summary>
        /// Sets the pages visibility in wizard
        /// </summary>
        public bool ShowPageInWizard
        {
            set
            {
                // The page state is applied before the page is shown or hidden.
                ActivateDeactivatePage(value);
                
                // m_Page is null until Initialize has run.
                if (m_Page != null)
                {
                    m_Page.Enabled = value;
                    m_Page.Visible = value;
                }

                if (m_SubPages != null)
                {
                    m_SubPages.ForEach(elem => elem.ShowPageInWizard = value);
                }
            }
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        public IDevice Device
        {
            get { return m_Channel; }
        }

        /// <summary>
        /// Sets the pageEnabled flag.
        /// </summary>
        public bool PageEnabled
        {
            set
            {
                ActivateDeactivatePage(value);
            }
        }

        #endregion IGcPage

        #region ISupportGcSubPages

        /// <summary>
        /// Adds a sub page.
        /// </summary>
        /// <param name="subPage">The sub page to be added.</param>
        public void AddSubPages(IGcPage subPage)
        {
            // Adding the same sub-page twice has no effect.
            if ((m_SubPages != null) && (!m_SubPages.Contains(subPage)))
            {
                m_SubPages.Add(subPage);
            }
        }

        /// <summary>
        /// Gets all sub pages.
        /// </summary>
        public IList<IGcPage> SubPages
        {
            // This returns the live list, so changes by callers affect which pages follow this
            // one.
            get { return m_SubPages; }
        }
        #endregion ISupportGcSubPages
    }
}
