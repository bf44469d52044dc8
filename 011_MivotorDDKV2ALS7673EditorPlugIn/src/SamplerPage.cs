using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.Help;
namespace Mivotor.DDK.V2.ALS7673.EditorPlugIn
{
    using Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions;
    using Chromeleon.DDK.V2.Symbols;
    using Chromeleon.DDK.V2.Symbols.Client;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Type containing the GUI editing methods for the AS.
    /// </summary>
    public partial class SamplerPage : UserControl, IInitPage
    {
        /// <summary>
        /// Receives the dual-inject mode this page reads, so the injector pages can be told when it
        /// changes.
        /// </summary>
        private readonly PlugIn m_MyPlugIn;
        private IEditorComponent m_EditorComponent;

        /// <summary>
        /// Null when the device has no DualInject child; the page is then hidden and the method is
        /// never read.
        /// </summary>
        private ISymbol m_DualModeSymbol;
        /// <summary>
        /// Non-null only after a handler has been attached to this value.
        /// </summary>
        private INumericSymbolValue m_DualModeNumSymVal;

        /// <summary>
        /// CTor of <see cref="SamplerPage"/>.
        /// </summary>.
        public SamplerPage(PlugIn plugIn)
        {
            this.InitializeComponent();
            this.m_MyPlugIn = plugIn;
        }

        /// <summary>
        /// This method is called after plugIn construction and all designer elements are set up and associated with a controller
        /// </summary>
        /// <param name="page"></param>
        /// <param name="editMethod"></param>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            // set the page's help ID
            (page as IPageHelpSupport).TopicId = (HelpTopicId)29400100;

            this.m_EditorComponent = page.Component;

            // handle this so our page's controls can follow any state dependency
            this.m_EditorComponent.PageValidationEvent += this.ComponentPageValidationEvent;
            // Value-change handling is attached on page enter and detached on page leave.
            this.m_EditorComponent.PageEnterEvent += this.Component_PageEnterEvent;
            this.m_EditorComponent.PageLeaveEvent += this.Component_PageLeaveEvent;
            // find a symbol for dual mode: active DualInject = dual mode, inactive DualInject = single mode
            this.FindDualModeSymbol(page);

            // Without the symbol, DualInjectActive keeps its current value, which starts as false.
            if (this.m_DualModeSymbol != null)
            {
                // detect initial mode
                this.ReadDualInjectFromMethod(editMethod);
            }
            else
            {
                // can't use/interpret current method
                page.Enabled = false;
                page.Visible = false;
            }
        }

        /// <summary>
        /// Any property change on the value re-reads the check box, not only a change of Value.
        /// </summary>
        void SamplerPage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           this.UpdateDualInjectMode();
        }


        /// <summary>
        /// Validation re-reads the check box so the mode follows edits made without a property
        /// change.
        /// </summary>
        private void ComponentPageValidationEvent(object sender, PageValidationArgs e)
        {
            this.UpdateDualInjectMode();
        }

        /// <summary>
        /// Unregister for property value changed events
        /// </summary>
        private void Component_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            if (this.m_DualModeNumSymVal != null)
            {
                this.m_DualModeNumSymVal.PropertyChanged -= this.SamplerPage_PropertyChanged;
                this.m_DualModeNumSymVal = null;
            }
        }

        /// <summary>
        /// Register for property value changed events
        /// </summary>
        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            RegisterForPropertyValueChanged();
        }

        private void FindDualModeSymbol(IPage page)
        {
            // Must match the check box's SymbolPath "DualInject"; the result is null when the
            // device has no such child.
            m_DualModeSymbol = page.Component.Symbol.Child("DualInject");
        }

        private void RegisterForPropertyValueChanged()
        {
            // only need to register once, and then there needs to be something to which we can register
            if (this.m_DualModeNumSymVal == null && this.m_DualInjectCheckBox.Controller != null && ((PropertyStepController)m_DualInjectCheckBox.Controller).SymbolValue != null)
            {
                // A value that is not numeric gives null here, and then no handler is attached.
                INumericSymbolValue symVal = ((PropertyStepController)this.m_DualInjectCheckBox.Controller).SymbolValue as INumericSymbolValue;
                if (symVal != null)
                {
                    // register
                    symVal.PropertyChanged += this.SamplerPage_PropertyChanged;
                    this.m_DualModeNumSymVal = symVal;
                }
            }

        }

        /// <summary>
        /// Later time steps overwrite earlier ones, so the last step that holds a value wins. For
        /// example, steps with 1.0 and then 0.0 give inactive. Steps without a value change
        /// nothing.
        /// </summary>
        private void ReadDualInjectFromMethod(IEditMethod editMethod)
        {
            if (this.m_DualModeSymbol != null)
            {
                // look for last setting of any time step
                foreach (var timeStep in editMethod.Stages.GetAllTimeSteps())
                {
                    var matchingSymbolSteps = from step in timeStep.SymbolSteps
                                              where step.Symbol == this.m_DualModeSymbol
                                              select step;
                    // Count() and Last() each run the query over the step's symbol steps.
                    if (matchingSymbolSteps.Count() > 0)
                    {
                        // use last symbol step setting
                        ISymbolStep lastSymbolStep = matchingSymbolSteps.Last();

                        if (lastSymbolStep != null && lastSymbolStep is IPropertyStep)
                        {
                            ISymbolValue symValue = (lastSymbolStep as IPropertyStep).SymbolValue;
                            if (symValue != null && symValue is INumericSymbolValue)
                            {
                                double? doubleValue = (symValue as INumericSymbolValue).Value;

                                if (doubleValue != null)
                                {
                                    // positive means "active", otherwise "inactive"
                                    this.m_MyPlugIn.DualInjectActive = doubleValue.Value > 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To be called on property changed
        /// </summary>
        private void UpdateDualInjectMode()
        {
            // The mode is taken from the check box state shown on the page, not from the stored
            // symbol value.
            if (this.m_MyPlugIn != null)
            {
                if (this.m_DualInjectCheckBox.Controller != null)
                {
                    CheckBox controlAsCheckBox = ((PropertyStepController)this.m_DualInjectCheckBox.Controller).Control as CheckBox;
                    if (controlAsCheckBox != null)
                    {
                        // Set DualInject mode according to the currently selected value
                        this.m_MyPlugIn.DualInjectActive = controlAsCheckBox.Checked;
                    }
                }
            }

        }
    }
}
