// Stand-in for the host system's DDK V2 data binding helpers (namespace Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding):
// binds a control's text to a symbol value and shows the value's errors beside the control.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding
{
    /// <summary>Binds Control.Text to ISymbolValue.BindingValue, both ways.</summary>
    public partial class SymbolValueTextBinding : Binding
    {
        public SymbolValueTextBinding(ISymbolValue symbolValue)
            : base("Text", symbolValue, "BindingValue", false, DataSourceUpdateMode.OnValidation)
        {
            SymbolValue = symbolValue;
        }

        public ISymbolValue SymbolValue { get; private set; }
    }

    /// <summary>Shows the validation or constraint error of the bound symbol value beside a control.</summary>
    public partial class SymbolValueErrorProvider : IDisposable
    {
        private readonly Control m_Control;
        private readonly ErrorProvider m_ErrorProvider = new ErrorProvider();
        private readonly ToolTip m_ToolTip = new ToolTip();
        private ISymbolValue m_SymbolValue;
        private string m_HelpText;

        public SymbolValueErrorProvider(Control control)
        {
            if (control == null) throw new ArgumentNullException("control");
            m_Control = control;
            m_ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>The tool tip of the control while there is no error.</summary>
        public string HelpText
        {
            get { return m_HelpText; }
            set { m_HelpText = value; m_ToolTip.SetToolTip(m_Control, value); }
        }

        /// <summary>The error shown now ("" when none).</summary>
        public string ErrorText { get { return m_ErrorProvider.GetError(m_Control); } }

        public void BindSymbolValue(ISymbolValue symbolValue)
        {
            UnbindSymbolValue();
            m_SymbolValue = symbolValue;
            if (m_SymbolValue == null) return;
            m_SymbolValue.PropertyChanged += SymbolValue_PropertyChanged;
            if (m_SymbolValue.ConstraintError != null)
                m_SymbolValue.ConstraintError.ErrorChanged += ConstraintError_ErrorChanged;
            UpdateError();
        }

        public void UnbindSymbolValue()
        {
            if (m_SymbolValue != null)
            {
                m_SymbolValue.PropertyChanged -= SymbolValue_PropertyChanged;
                if (m_SymbolValue.ConstraintError != null)
                    m_SymbolValue.ConstraintError.ErrorChanged -= ConstraintError_ErrorChanged;
            }
            m_SymbolValue = null;
            UpdateError();
        }

        private void SymbolValue_PropertyChanged(object sender, PropertyChangedEventArgs e) { UpdateError(); }
        private void ConstraintError_ErrorChanged(object sender, EventArgs e) { UpdateError(); }

        private void UpdateError()
        {
            string error = string.Empty;
            if (m_SymbolValue != null)
            {
                if (m_SymbolValue.ValidationState != null && m_SymbolValue.ValidationState.Failed)
                    error = m_SymbolValue.ValidationState.ErrorMessage;
                if (error.Length == 0 && m_SymbolValue.ConstraintError != null && m_SymbolValue.ConstraintError.HasError)
                    error = m_SymbolValue.ConstraintError.Message ?? string.Empty;
            }
            m_ErrorProvider.SetError(m_Control, error);
            m_ToolTip.SetToolTip(m_Control, error.Length > 0 ? error : m_HelpText);
        }

        public void Dispose()
        {
            UnbindSymbolValue();
            m_ErrorProvider.Dispose();
            m_ToolTip.Dispose();
        }
    }
}
