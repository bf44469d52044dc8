using System.ComponentModel;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Specialized TextBox control which reads and writes its value from and to an instrument symbol string when
    /// placed on an <see cref="InstrumentMethodEditor.IPage"/> component using designer support.
    /// </summary>
    public class PropertyStepTextBox : TextBox, IInitPage, ISupportEditorComponent
    {
        private PropertyStepTextController m_Controller;
        /// <summary>
        /// Defaults to true and is copied into the controller only during Initialize. No member
        /// shown here changes it.
        /// </summary>
        private bool m_ShowErrorProvider = true;
        private bool m_ShowHelpBubble = true;
        private string m_SymbolPath;

        /// <summary>
        /// Constructs a new PropertyStepTextBox instance.
        /// </summary>
        public PropertyStepTextBox() : base()
        {
            m_SymbolPath = string.Empty;
        }

        /// <summary>
        /// Symbol path of the symbol relative to the symbol of the page component.
        /// </summary>
        [Category("Data")]
        [Description("Specifies the symbol path of the symbol relative to the symbol of the page component.")]
        public string SymbolPath
        {
            get { return m_SymbolPath; }
            set { m_SymbolPath = value; }
        }

        /// <summary>
        /// Obsolete - always returns <c>true</c> and will not set any value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool HasInfoProvider
        {
            // Hidden from designer serialization, so designer code never writes a value for this
            // property.
            get { return true; }
            set { }
        }

        /// <summary>
        /// Obsolete - always returns <c>null</c> and will not set any value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ToolTip SymbolInfoToolTip
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Accesses the controller object containing the model for the component.
        /// </summary>
        [Browsable(false)]
        public PropertyStepTextController Controller
        {
            get { return m_Controller; }
        }

        #region IInitPage Members

        /// <summary>
        /// The controller reads SymbolPath once, here. The two flags are applied after it is
        /// created, so they must hold their final values before Initialize.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Controller = new PropertyStepTextController(page.Component, this, m_SymbolPath);
            m_Controller.ShowHelpBubble = m_ShowHelpBubble;
            m_Controller.ShowErrorProvider = m_ShowErrorProvider;
        }

        #endregion

        #region ISupportEditorComponent Members

        public IEditorComponent EditorComponent
        {
            // Only valid after Initialize. Before that the controller is null and reading this
            // throws.
            get { return ((PropertyStepController)m_Controller).EditorComponent; }
        }

        #endregion
    }
}
