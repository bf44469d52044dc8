using System.ComponentModel;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// This component will display a dropdown menu containing all options from a single command's modes.
    /// </summary>
    public class PropertyStepComboBox : ComboBox, IInitPage, ISupportEditorComponent
    {
        private string m_SymbolPath;
        private PropertyStepComboBoxController m_Controller;

        /// <summary>
        /// Constructs a new PropertyStepComboBox instance.
        /// </summary>
        public PropertyStepComboBox() : base()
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
        /// Accesses the controller object containing the model for the component.
        /// </summary>
        [Browsable(false)]
        public PropertyStepComboBoxController Controller
        {
            get { return m_Controller; }
        }

        #region IInitPage Members

        /// <summary>
        /// Builds the controller from the SymbolPath value at this moment, so SymbolPath must be
        /// set before Initialize. Later changes to it do not reach the controller. Until Initialize
        /// runs, Controller is null.
        /// </summary>
        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Controller = new PropertyStepComboBoxController(
                page.Component,
                this,
                m_SymbolPath);
        }

        #endregion

        #region ISupportEditorComponent Members

        public IEditorComponent EditorComponent
        {
            // Only valid after Initialize. Before that the cast yields null and reading
            // EditorComponent throws.
            get { return ((PropertyStepController)m_Controller).EditorComponent; }
        }

        #endregion
    }
}
