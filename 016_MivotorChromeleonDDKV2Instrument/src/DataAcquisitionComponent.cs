/*
 * Links an acquisition-on text box, an acquisition-off text box and an activation check box to a
 * channel editor that the component creates from the given channel. The constructor validates its
 * arguments, adds "set to default" context menus, tooltips and error providers, and subscribes to
 * the check box and the parent's page enter and leave events. Text bindings and error-provider
 * bindings exist only between a page enter and the next page leave. The Activated state of the
 * channel editor decides the check box state and whether the text boxes are enabled.
 */
using System;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Properties;
using Mivotor.Chromeleon.DDK.V2.Symbols.DataBinding;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// A component to edit the acquisition on and off times for a channel
    /// </summary>
    public class DataAcquisitionComponent
    {
        #region Private fields

        // References to components
        IEditorComponent m_ParentComponent;
        IChannelDescription m_Channel;

        // References to editor corresponding to ther channel
        IChannelEditor m_ChannelEditor;

        // References to user interface components
        TextBox m_TextBoxAcqOn;
        TextBox m_TextBoxAcqOff;
        CheckBox m_CheckBoxActivate;

        //Internal variables
        IAcquisitionStepEditor m_AcqOnStepEditor;
        IAcquisitionStepEditor m_AcqOffStepEditor;
        SymbolValueErrorProvider m_AcqOnErrorProvider;
        SymbolValueErrorProvider m_AcqOffErrorProvider;
        IEditMethod m_EditMethod;

        // ToolTip
        ToolTip m_ToolTip = new ToolTip();

        #endregion

        #region Constructor

        /// <summary>
        /// All five arguments are required; any null throws ArgumentNullException. One channel
        /// editor is created per component and kept for its lifetime.
        /// </summary>
        public DataAcquisitionComponent(IEditorComponent parentComponent,
            IChannelDescription channel, TextBox acqOnTextBox, TextBox acqOffTextBox,
            CheckBox checkBoxActivate)
        {
            #region parameter checks

            if (parentComponent == null)
                throw new ArgumentNullException("parentComponent");

            if (channel == null)
                throw new ArgumentNullException("channel");

            if (acqOnTextBox == null)
                throw new ArgumentNullException("acqOnTextBox");

            if (acqOffTextBox == null)
                throw new ArgumentNullException("acqOffTextBox");

            if (checkBoxActivate == null)
                throw new ArgumentNullException("checkBoxActivate");

            #endregion

            // Create context menues for the text boxes
            acqOnTextBox.ContextMenu = new ContextMenu();
            // Each text box gets a new context menu with one item, which calls SetDefault on the
            // matching step editor. The handlers read the step editor fields only when clicked,
            // which is after the constructor has set them.
            acqOnTextBox.ContextMenu.MenuItems.Add(
                new MenuItem(Resources.SetToDefault, m_ContextAcqOn_DefaultClick));
            acqOffTextBox.ContextMenu = new ContextMenu();
            acqOffTextBox.ContextMenu.MenuItems.Add(
                new MenuItem(Resources.SetToDefault, m_ContextAcqOff_DefaultClick));

            m_ParentComponent = parentComponent;
            m_EditMethod = m_ParentComponent.EditMethod;

            //Init variables
            m_Channel = channel;
            m_TextBoxAcqOn = acqOnTextBox;
            m_TextBoxAcqOff = acqOffTextBox;
            m_CheckBoxActivate = checkBoxActivate;
            m_ToolTip.SetToolTip(acqOnTextBox, Resources.DefaultAcquisitionTimeToolTip);
            m_ToolTip.SetToolTip(acqOffTextBox, Resources.DefaultAcquisitionTimeToolTip);

            // Create error providers
            m_AcqOnErrorProvider = new SymbolValueErrorProvider(m_TextBoxAcqOn);
            m_AcqOnErrorProvider.HelpText = Resources.AcqOnTimeToolTip;
            
            m_AcqOffErrorProvider = new SymbolValueErrorProvider(m_TextBoxAcqOff);
            m_AcqOffErrorProvider.HelpText = Resources.AcqOffTimeToolTip;

            // The step editors taken from the channel editor are the sources for both the text
            // bindings and the default resets.
            m_ChannelEditor = m_Channel.CreateChannelEditor(m_ParentComponent);
            m_AcqOnStepEditor = m_ChannelEditor.AcquisitionOnEditor;
            m_AcqOffStepEditor = m_ChannelEditor.AcquisitionOffEditor;

            // Attach event handlers
            m_CheckBoxActivate.CheckedChanged += new EventHandler(m_CheckBoxActivate_CheckedChanged);
            // The page handlers attach bindings on enter and remove them on leave.
            m_ParentComponent.PageEnterEvent +=new EventHandler<PageEnterArgs>(m_ParentComponent_PageEnterEvent);
            m_ParentComponent.PageLeaveEvent +=new EventHandler<PageLeaveArgs>(m_ParentComponent_PageLeaveEvent);
        }

        #endregion

        #region Private helper functions

        private void m_ContextAcqOn_DefaultClick(object sender, EventArgs e)
        {
            m_AcqOnStepEditor.SetDefault();
        }

        private void m_ContextAcqOff_DefaultClick(object sender, EventArgs e)
        {
            m_AcqOffStepEditor.SetDefault();
        }

        /// <summary>
        /// The check box value is written to the editor, then EnableControls reads Activated back.
        /// If the editor does not take the value, the check box shows the editor's state. Setting
        /// Checked to its current value raises no CheckedChanged, so this does not recurse.
        /// </summary>
        private void m_CheckBoxActivate_CheckedChanged(object sender, EventArgs e)
        {
            m_ChannelEditor.Activated = m_CheckBoxActivate.Checked;
            EnableControls();
        }

        /// <summary>
        /// Clears both text bindings and both error-provider bindings, undoing what the page-enter
        /// handler added.
        /// </summary>
        private void m_ParentComponent_PageLeaveEvent(object sender, PageLeaveArgs e)
        {
            m_TextBoxAcqOn.DataBindings.Clear();
            m_TextBoxAcqOff.DataBindings.Clear();

            m_AcqOnErrorProvider.UnbindSymbolValue();
            m_AcqOffErrorProvider.UnbindSymbolValue();
        }

        /// <summary>
        /// Binds each text box and its error provider to the same acquisition time value, then
        /// syncs the controls with the editor's current Activated value on every entry.
        /// </summary>
        private void m_ParentComponent_PageEnterEvent(object sender, PageEnterArgs e)
        {
            m_TextBoxAcqOn.DataBindings.Add(new SymbolValueTextBinding(m_AcqOnStepEditor.AcquisitionTimeValue));
            m_TextBoxAcqOff.DataBindings.Add(new SymbolValueTextBinding(m_AcqOffStepEditor.AcquisitionTimeValue));

            m_AcqOnErrorProvider.BindSymbolValue(m_AcqOnStepEditor.AcquisitionTimeValue);
            m_AcqOffErrorProvider.BindSymbolValue(m_AcqOffStepEditor.AcquisitionTimeValue);
            
            EnableControls();
        }

        /// <summary>
        /// Activated is the single source: the check box mirrors it, and the time boxes are
        /// editable only while the channel is activated.
        /// </summary>
        private void EnableControls()
        {
            m_CheckBoxActivate.Checked = m_ChannelEditor.Activated;
            m_TextBoxAcqOn.Enabled = m_ChannelEditor.Activated;
            m_TextBoxAcqOff.Enabled = m_ChannelEditor.Activated;
        }

        #endregion

        #region Public fields

        /// <summary>
        /// Exposes the channel editor created in the constructor, including its Activated state and
        /// step editors.
        /// </summary>
        public IChannelEditor Editor
        {
            get
            {
                return m_ChannelEditor;
            }
        }

        #endregion
    }
}
