using System.ComponentModel;
using System.Windows.Forms;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Check box which reads and writes an instrument property (on/off) when placed on an
    /// <see cref="IPage"/> control.
    /// </summary>
    public class PropertyStepCheckBox : CheckBox, IInitPage, ISupportEditorComponent
    {
        private string m_SymbolPath = string.Empty;
        private PropertyStepCheckBoxController m_Controller;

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
        /// Accesses the controller object containing the model for the component; null before Initialize.
        /// </summary>
        [Browsable(false)]
        public PropertyStepCheckBoxController Controller
        {
            get { return m_Controller; }
        }

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            m_Controller = new PropertyStepCheckBoxController(page.Component, this, m_SymbolPath);
        }

        public IEditorComponent EditorComponent
        {
            get { return ((PropertyStepController)m_Controller).EditorComponent; }
        }
    }

    /// <summary>
    /// Label which shows the range of values that an instrument property allows.
    /// </summary>
    public class PropertyRangeLabel : Label, IInitPage
    {
        private string m_SymbolPath = string.Empty;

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

        public void Initialize(IPage page, IEditMethod editMethod)
        {
            new PropertyRangeTextController(page.Component, this, m_SymbolPath);
        }
    }

    /// <summary>
    /// A control that edits its values through its own editor component.
    /// </summary>
    public interface ISupportEditorComponent
    {
        /// <summary>Gets the editor component of the control.</summary>
        IEditorComponent EditorComponent { get; }
    }
}
