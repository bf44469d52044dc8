using System;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// One eluent row of the pump's general page: the label, the eluent name and the eluent type of one
    /// solvent channel (for example "%A", or a selector choice such as "%A1").
    /// </summary>
    internal class SolventFields
    {
        private readonly string m_ChannelName;
        private readonly Label m_Label;
        private readonly TextBox m_NameTextBox;
        private readonly ComboBox m_TypeComboBox;
        private IProperty m_NameProperty;
        private IProperty m_TypeProperty;

        public SolventFields(string channelName, Label label, TextBox nameTextBox, ComboBox typeComboBox)
        {
            if (channelName == null)
                throw new ArgumentNullException("channelName");
            m_ChannelName = channelName;
            m_Label = label;
            m_NameTextBox = nameTextBox;
            m_TypeComboBox = typeComboBox;
        }

        /// <summary>Gets the controller of the eluent name; null when the pump has no name for the channel.</summary>
        public PropertyStepTextController EluentNameController { get; private set; }

        /// <summary>Gets the controller of the eluent type; null when the pump has no type for the channel.</summary>
        public PropertyStepComboBoxController EluentTypeController { get; private set; }

        /// <summary>Gets whether the pump has the eluent name of this channel (known after CreateControllers).</summary>
        public bool HasSymbol()
        {
            return m_NameProperty != null;
        }

        /// <summary>
        /// Connects the row to the channel's "Equate" (name) and "Type" properties of the pump; a
        /// row whose channel the pump lacks is hidden.
        /// </summary>
        public void CreateControllers(IDevice pump, IEditorComponent component)
        {
            m_NameProperty = FindProperty(pump, "Equate");
            m_TypeProperty = FindProperty(pump, "Type");
            if (m_NameProperty != null)
                EluentNameController = new PropertyStepTextController(component, m_NameTextBox, m_NameProperty);
            if (m_TypeProperty != null)
                EluentTypeController = new PropertyStepComboBoxController(component, m_TypeComboBox, m_TypeProperty);
            m_Label.Visible = m_NameProperty != null;
            m_NameTextBox.Visible = m_NameProperty != null;
            m_TypeComboBox.Visible = m_TypeProperty != null;
        }

        private IProperty FindProperty(IDevice pump, string name)
        {
            if (pump == null)
                return null;
            // A channel struct holds its name as "%A.Equate"; a selector channel as "%A1_Equate".
            return (pump.Child(m_ChannelName + "." + name) ?? pump.Child(m_ChannelName + "_" + name)) as IProperty;
        }
    }
}
