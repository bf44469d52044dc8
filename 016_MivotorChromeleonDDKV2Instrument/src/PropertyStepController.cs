using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>
    /// Connects a control on a page with the step that sets one property in the initial conditions of
    /// the method. The controller owns a child component of the page component; when the page is
    /// first entered it finds the property's step (or creates it), shows the step's value in the control
    /// and writes what the user enters back. The step is kept after the page is left; it is looked up
    /// again only when it was removed while the component is enabled (a disabled component keeps it).
    /// </summary>
    public abstract class PropertyStepController
    {
        private readonly Control m_Control;
        private readonly IProperty m_Property;
        private readonly IEditorComponent m_Component;
        private IPropertyStep m_PropertyStep;
        private ErrorProvider m_ErrorProvider;
        private ToolTip m_HelpBubble;
        private bool m_Updating;

        protected PropertyStepController(IEditorComponent parentComponent, Control control, string symbolPath)
            : this(parentComponent, control, ResolveProperty(parentComponent, symbolPath), true)
        {
        }

        protected PropertyStepController(IEditorComponent parentComponent, Control control, IProperty property)
            : this(parentComponent, control, property, false)
        {
        }

        /// <summary>
        /// A control placed for a property that the device does not have (named by its symbol path)
        /// stays unbound and disabled: no component, no step.
        /// </summary>
        private PropertyStepController(IEditorComponent parentComponent, Control control, IProperty property, bool mayBeMissing)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (control == null)
                throw new ArgumentNullException("control");
            if (property == null && !mayBeMissing)
                throw new ArgumentNullException("property");

            m_Control = control;
            m_Property = property;
            ShowHelpBubble = true;
            ShowErrorProvider = true;
            if (property == null)
            {
                control.Enabled = false;
                return;
            }
            m_Component = parentComponent.Children.Add(property, property.Name);
            m_Component.PageEnterEvent += Component_PageEnterEvent;
            m_Component.PageValidationEvent += Component_PageValidationEvent;
        }

        private static IProperty ResolveProperty(IEditorComponent parentComponent, string symbolPath)
        {
            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");
            if (string.IsNullOrEmpty(symbolPath))
                throw new ArgumentNullException("symbolPath");
            return parentComponent.Symbol.Child(symbolPath) as IProperty;
        }

        /// <summary>Gets the control that shows the value.</summary>
        public Control Control
        {
            get { return m_Control; }
        }

        /// <summary>Gets the property that the step sets.</summary>
        public IProperty Property
        {
            get { return m_Property; }
        }

        /// <summary>Gets the component that owns the property step.</summary>
        public IEditorComponent EditorComponent
        {
            get { return m_Component; }
        }

        /// <summary>Gets the connected property step; null until the page is first entered.</summary>
        public IPropertyStep PropertyStep
        {
            get { return m_PropertyStep; }
        }

        /// <summary>Gets the value of the connected step; null until the page is first entered.</summary>
        public ISymbolValue SymbolValue
        {
            get { return m_PropertyStep == null ? null : m_PropertyStep.SymbolValue; }
        }

        /// <summary>Gets or sets whether a tool tip tells the allowed values.</summary>
        public bool ShowHelpBubble { get; set; }

        /// <summary>Gets or sets whether an invalid value is marked beside the control.</summary>
        public bool ShowErrorProvider { get; set; }

        /// <summary>Gets or sets whether a constraint error on the value fails the page validation.</summary>
        public bool FailOnConstraintError { get; set; }

        /// <summary>Occurs after the controller connected to the property step.</summary>
        public event EventHandler PropertyStepConnected;

        /// <summary>Occurs before the controller lets the property step go.</summary>
        public event EventHandler PropertyStepDisconnecting;

        /// <summary>Shows the value of <see cref="SymbolValue"/> in the control.</summary>
        protected abstract void UpdateControl();

        /// <summary>Starts and stops listening to the control's edits.</summary>
        protected abstract void AttachControl(bool attach);

        /// <summary>Writes the text the user entered into the step; an invalid text is marked.</summary>
        protected void WriteValue(string text)
        {
            if (m_Updating || SymbolValue == null)
                return;
            m_Updating = true;
            try
            {
                WriteValueCore(text);
            }
            catch (FormatException ex)
            {
                SetError(ex.Message);
                return;
            }
            finally
            {
                m_Updating = false;
            }
            UpdateError();
        }

        /// <summary>Writes the text into the step; the base sets the binding value.</summary>
        protected virtual void WriteValueCore(string text)
        {
            SymbolValue.BindingValue = text;
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            if (m_PropertyStep != null && (!m_PropertyStep.Removed || !m_Component.Enabled))
                return;
            if (m_PropertyStep != null)
                Disconnect();
            m_PropertyStep = Components.Grid.GridSteps.GetInitialStep(m_Component, m_Property);
            SymbolValue.PropertyChanged += SymbolValue_PropertyChanged;
            SymbolValue.OnValidation += SymbolValue_OnValidation;
            ShowValue();
            AttachControl(true);
            UpdateHelpBubble();
            if (PropertyStepConnected != null)
                PropertyStepConnected(this, EventArgs.Empty);
        }

        private void Disconnect()
        {
            if (m_PropertyStep == null)
                return;
            if (PropertyStepDisconnecting != null)
                PropertyStepDisconnecting(this, EventArgs.Empty);
            AttachControl(false);
            SymbolValue.PropertyChanged -= SymbolValue_PropertyChanged;
            SymbolValue.OnValidation -= SymbolValue_OnValidation;
            m_PropertyStep = null;
            SetError(string.Empty);
        }

        private void Component_PageValidationEvent(object sender, PageValidationArgs e)
        {
            ISymbolValue value = SymbolValue;
            if (value == null)
                return;
            string error = GetValidationError();
            if (!string.IsNullOrEmpty(error))
            {
                e.Fail(error);
                return;
            }
            IConstraintError constraintError = ConstraintErrorOf(value);
            if (FailOnConstraintError && constraintError != null && constraintError.HasError)
                e.Fail(constraintError.Message);
        }

        /// <summary>Gets the message why the shown value is invalid; null or empty when it is valid.</summary>
        protected virtual string GetValidationError()
        {
            return SymbolValue.ValidationState.Failed ? SymbolValue.ValidationState.ErrorMessage : null;
        }

        private static IConstraintError ConstraintErrorOf(ISymbolValue value)
        {
            ISupportConstraintError support = value as ISupportConstraintError;
            return support == null ? null : support.ConstraintError;
        }

        private void SymbolValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!m_Updating)
                ShowValue();
            UpdateError();
        }

        private void SymbolValue_OnValidation(object sender, ValidationEventArgs e)
        {
            UpdateError();
        }

        private void ShowValue()
        {
            m_Updating = true;
            try
            {
                UpdateControl();
            }
            finally
            {
                m_Updating = false;
            }
            UpdateError();
        }

        private void UpdateError()
        {
            ISymbolValue value = SymbolValue;
            if (value == null)
                return;
            string error = GetValidationError();
            IConstraintError constraintError = ConstraintErrorOf(value);
            if (string.IsNullOrEmpty(error) && constraintError != null && constraintError.HasError)
                error = constraintError.Message;
            SetError(error);
        }

        private void SetError(string message)
        {
            if (!ShowErrorProvider)
                return;
            if (m_ErrorProvider == null)
            {
                if (string.IsNullOrEmpty(message))
                    return;
                m_ErrorProvider = new ErrorProvider();
                m_ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                m_ErrorProvider.Icon = Components.Properties.Resources.ErrorProvider;
            }
            m_ErrorProvider.SetError(m_Control, message ?? string.Empty);
        }

        /// <summary>Gets the error text beside the control ("" when none).</summary>
        public string ErrorText
        {
            get { return m_ErrorProvider == null ? string.Empty : m_ErrorProvider.GetError(m_Control); }
        }

        private void UpdateHelpBubble()
        {
            if (!ShowHelpBubble)
                return;
            string text = Components.PropertyRangeTextController.GetRangeText(m_Property);
            if (string.IsNullOrEmpty(text))
                return;
            if (m_HelpBubble == null)
                m_HelpBubble = new ToolTip { ToolTipIcon = ToolTipIcon.Info, ToolTipTitle = m_Property.Name };
            m_HelpBubble.SetToolTip(m_Control, text);
        }
    }
}
