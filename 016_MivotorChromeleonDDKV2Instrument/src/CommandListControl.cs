/*
 * Lets a user build and edit an ordered list of command steps that live in the first time step of
 * the component stage of an edit method. Initialize creates a child component and hooks its
 * page-enter and active-changed events. AddCommands and AddInitialCommandSteps must follow before
 * a device view session is open, and the queued initial steps are written into the time step on
 * the first page entry in instrument mode. The time step's SymbolSteps list is the single source
 * of truth: every insert, change, remove and drag-drop edits it, and UpdateListView then rebuilds
 * the list view from it, showing only steps whose command was added. CurrentStep is a detached
 * working copy shown in the property grid; Insert and Change write clones of it into the list,
 * while host code takes part through events that fill defaults, report locked steps, validate
 * parameters and hear about list changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Use this control to build command list for an external editor component.
    /// <para>The command list can contain any command that comes from the assigned control implementation.</para>
    /// <para>Users can edit any command parameter based on this control.</para>
    /// </summary>
    /// <example>The following example shows how to use this control in your implementation of <see cref="IEditorComponent"/>.
    /// <code>
	/// private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InitialConditionsControl m_InitialConditionsControl;
	///	[Initialization]
	/// public override void Initialize(IInitializeComponent initialize)
	/// {
	///		// Initialize will be called once from the main thread. You can load component resources here. The component manager
	///		// will wait until each component has been initialized.
	/// 	if (initialize == null)
	/// 	{
	/// 		throw new ArgumentNullException("initialize");
	///		}
	///
	///		m_InitialConditionsControl = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InitialConditionsControl();
	///		m_InitialConditionsControl.Font = m_EditMethod.UserInterfaceFont;
	///		m_InitialConditionsControl.Initialize(page, m_EditMethod);
	///		m_InitialConditionsControl.ApplyParameterDefaultValues += new System.EventHandler&lt;ApplyParameterDefaultValuesEventArgs&gt;(Page_ApplyParameterDefaultValues);
	///		m_InitialConditionsControl.OnParameterCustomValidation += new System.EventHandler&lt;ParameterCustomValidationEventArgs&gt;(Page_Parameter_OnParameterCustomValidation);
	/// }
	///
	/// [ActivateIf]
	/// public override bool ShouldActivate()
	/// {
	///		// Returns true if this component should be active.
	///		return true;
	/// }
	///
	/// [Activate]
	/// public override void Activate(IActivateComponent activate)
	/// {
	///		// Active components will be supplied in the main thread.
	///		if (activate == null)
	///		{
	///			throw new ArgumentNullException("activate");
	///		}
	///
	///		m_CommandListControl.AddCommands(m_EditMethod.AvailableCommands);
	///	
	///		m_CommandListControl.AddInitialCommandSteps(
	///		new ICommandStep[] {
	///			m_EditMethod.CreateStep(m_EditMethod.AvailableCommands.FirstOrDefault(command =&gt; Constants.INITIAL_CONDITIONS_DOT == command.Name), (Component)m_Component),
	///			m_EditMethod.CreateStep(m_EditMethod.AvailableCommands.FirstOrDefault(command =&gt; Constants.INITIAL_CONDITIONS_TOTAL_FLOW == command.Name), (Component)m_Component),
	///			m_EditMethod.CreateStep(m_EditMethod.AvailableCommands.FirstOrDefault(command =&gt; Constants.INITIAL_CONDITIONS_PUMP_PRESSURE == command.Name), (Component)m_Component)
	///		});
	///
	///		m_CommandListControl.InitializeCurrentCommand(m_EditMethod.AvailableCommands.First());
	///	}
	///</code>
	/// </example>
	public class CommandListControl : UserControl, IInitPage
	{
		/// <summary>
		/// Source of step creation, stages and session state; AddCommands and every path through
		/// InitialTimeStep dereference it, so Initialize must run first.
		/// </summary>
		private IEditMethod m_EditMethod;
		/// <summary>
		/// Child component created in Initialize; new steps are created for it, and its events
		/// drive page entry and deactivation handling.
		/// </summary>
		private IEditorComponent m_Component;
        /// <summary>
        /// Working copy edited in the property grid; it is never placed in the time step itself,
        /// only clones of it are inserted.
        /// </summary>
        private ICommandStep m_CurrentStep;
		/// <summary>
		/// Steps being dragged; non-empty only between ItemDrag and the end of DoDragDrop, which
		/// also makes HandleChangedSelection ignore the selection changes DragOver makes.
		/// </summary>
		private IList<ICommandStep> m_DraggedCommandSteps = new List<ICommandStep>();
		/// <summary>
		/// Commands offered in the combo box and also the filter deciding which time-step entries
		/// UpdateListView shows; an ArrayList because it is bound as the combo box DataSource.
		/// </summary>
		private ArrayList m_Commands = new ArrayList();
        /// <summary>
        /// Steps queued by AddInitialCommandSteps; they reach the time step only in
        /// AddInitialSteps.
        /// </summary>
        private List<ICommandStep> m_InitialCommands = new List<ICommandStep>();
        /// <summary>
        /// Set once the queued initial steps are written, so later page entries do not add them
        /// again.
        /// </summary>
        private bool m_InitialStepsAdded;
        /// <summary>
        /// Lock state of CurrentStep as reported by BeginChangeStep handlers when it was assigned;
        /// it disables the edit buttons and the property grid.
        /// </summary>
        private bool m_CurrentStepLocked;
		/// <summary>
		/// List row under the pointer during a drag; selected as a drop highlight and read by
		/// ListView_DragDrop to find the drop position.
		/// </summary>
		private ListViewItem m_TargetItem;
		/// <summary>
		/// Cached by the InitialTimeStep property.
		/// </summary>
		private ITimeStep m_InitialTimeStep;
        private bool m_RemoveCommandsOnComponentDeactivated;

        /// <summary>
        /// The constructor of <see cref="CommandListControl"/>.
        /// </summary>
        public CommandListControl()
        {
            // Deactivation does not clear the list unless a host turns this on.
            RemoveCommandsOnComponentDeactivated = false;
            InitializeComponent();
        }

		/// <summary>
		/// Initializes <see cref="CommandListControl"/>.
		/// </summary>
		/// <param name="page">The view that contains this instance.</param>
		/// <param name="editMethod">Edit method for the external component.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="page"/> is <see langword="null" />.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="editMethod"/> is <see langword="null" />.</exception>
		public void Initialize(IPage page, IEditMethod editMethod)
		{
			// Both arguments are checked before any field is set, so a failed call leaves the
			// control uninitialized.
			if (page == null)
			{
				throw new ArgumentNullException("page");
			}

			if (editMethod == null)
			{
				throw new ArgumentNullException("editMethod");
			}

			m_EditMethod = editMethod;
			// Registers a child under the page's component using the page component's own symbol;
			// every step created later by CreateNewStep belongs to this child.
			m_Component = page.Component.Children.Add(page.Component.Symbol, "UdpCommandsControl");
			m_Component.PageEnterEvent += Component_PageEnterEvent;
            m_Component.IsActiveChanged += Component_IsActiveChanged;
        }

        #region Events

        /// <summary>
        /// Raises an event when need to apply the parameter default values.
        /// </summary>
        public event EventHandler<ApplyParameterDefaultValuesEventArgs> ApplyParameterDefaultValues;

        /// <summary>
        /// Raises an event when the user changes the command step.
        /// </summary>
        /// <remarks>
        /// <para>This event is used to carry modifications out which should not be possible while the device is running for example.</para>
        /// </remarks>
		public event EventHandler<BeginChangeStepEventArgs> BeginChangeStep;

        /// <summary>
        /// Raises an event to do parameter custom validation.
        /// </summary>
        public event EventHandler<ParameterCustomValidationEventArgs> OnParameterCustomValidation;

        /// <summary>
        /// Raises an event when the command list changed.
        /// </summary>
        public event EventHandler<CommandListChangedEventArgs> CommandListChanged;

        /// <summary>
        /// Get/Set remove commands on component deactivated.
        /// </summary>
        public bool RemoveCommandsOnComponentDeactivated
        {
            get { return m_RemoveCommandsOnComponentDeactivated; }
            set { m_RemoveCommandsOnComponentDeactivated = value; }
        }

		#endregion

        #region AddCommands

        /// <summary>
        /// Adds a set of commands to this instance.
        /// </summary>
        /// <param name="commands">Collection of commands to add to this instance.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="commands"/> is <see langword="null" />.</exception>
        /// <exception cref="System.InvalidOperationException">If called after the Component_PageEnterEvent event has been called.</exception>
        public void AddCommands(IEnumerable<ICommand> commands)
        {
            if (commands == null)
            {
                throw new ArgumentNullException("commands");
            }

            // Commands can only be registered before a device view session opens; afterwards the
            // call throws before anything is added.
            if (m_EditMethod.IsDeviceViewSessionOpen)
            {
                throw new InvalidOperationException("This method should be called during page initialization only.");
            }

            // Duplicates are not filtered, so adding the same command twice shows it twice in the
            // combo box.
            foreach (ICommand command in commands)
            {
                m_Commands.Add(command);
            }

            // publish the added command to the combobox
            UpdateAvailableCommandsComboBox();
        }

        /// <summary>
        /// Helper function to fire the "CommandListChanged" event.
        /// </summary>
        /// <param name="bIsInitial">If a new command list has become the active list.</param>
        private void RaiseChangedCommandListEvent(bool bIsInitial = false)
        {
            // The count sent is the number of visible rows, so steps of commands never added
            // through AddCommands are not counted; bIsInitial is true only when raised from page
            // entry.
            if (CommandListChanged != null)
            {
                CommandListChangedEventArgs args = new CommandListChangedEventArgs(m_ListView.Items.Count, bIsInitial);
                CommandListChanged(this, args);
            }
        }

        /// <summary>
        /// Sets the initial command list for this instance.
        /// <para>Need to be called after adding the commands with <see cref="AddCommands"/>.</para>
        /// </summary>
        /// <param name="steps">Command steps needs to be added.</param>
        /// <exception cref="System.InvalidOperationException">If called after the Component_PageEnterEvent event has been called.</exception>
        public void AddInitialCommandSteps(IEnumerable<ICommandStep> steps)
        {
            if (m_EditMethod.IsDeviceViewSessionOpen)
            {
                throw new InvalidOperationException("This method should be called during page initialization only.");
            }

            // Steps are only queued here; AddInitialSteps writes them into the time step on page
            // entry in instrument mode.
            m_InitialCommands.AddRange(steps);

            // Raised before the queued steps are in the time step, so the count reflects the rows
            // shown now.
            RaiseChangedCommandListEvent();
        }

        #endregion

        /// <summary>
        /// Insert a new command into the command list. A negative index appends the command at the end.
        /// </summary>
        /// <param name="command">The command that is present in the AvailableCommandList</param>
        /// <param name="parameters">The parameters that the command need.</param>
        /// <param name="index">If the index equals or exceeds the list's maximum index, the command is appended as the new last index. Use this index to position the new command in the list.</param>
        public void InsertCommandIntoCommandList(ICommand command, List<string> parameters, int index)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Create a new command step for the component
            ICommandStep commandStep = this.CreateNewStep(command);

            // If there are no parameters, we won't set any parameter values
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Count; i++)
                {
                    // Parameter strings are matched to the step's parameters by position; a
                    // shorter list leaves the remaining parameters as the new step was created,
                    // since no defaults are applied on this path.
                    commandStep.Parameters[i].ValueExpression.Parse(parameters[i]);
                }
            }

            // index counts visible rows, not time-step entries; it is turned into that row's step
            // so the new step lands just before it. Example: with three rows, index 1 inserts
            // before the second row's step, while index 3 or -1 appends after the last visible
            // step.
            if (index >= 0 && index < m_ListView.Items.Count)
            {
                this.Insert(commandStep, m_ListView.Items[index].Tag as ICommandStep);
            }
            else
            {
                this.Insert(commandStep, (ICommandStep)null);
            }

            this.UpdateListView();
            RaiseChangedCommandListEvent();
        }

        /// <summary>
        /// Deletes the first item from the command list with the given command name.
        /// </summary>
        /// <param name="command">command to delete from the list.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="command"/> is <see langword="null" />.</exception>
        public void RemoveCommandFromCommandList(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            foreach (ListViewItem item in this.m_ListView.Items)
            {
                // Matching is by the name shown in the second column, so the first row whose
                // command has that name is removed even if it holds a different command object; no
                // lock check is made on this path.
                if (item.SubItems[1].Text == command.Name)
                {
                    ICommandStep commandStep = item.Tag as ICommandStep;

                    if (commandStep == null)
                    {
                        // Stops at the first matching row whether or not it holds a step, so at
                        // most one step is removed per call.
                        break;
                    }

                    commandStep.Remove();
                    break;
                }
            }

            this.UpdateListView();
            RaiseChangedCommandListEvent();
        }

        /// <summary>
        /// Remove all the commands from the command list.
        /// </summary>
        public void ClearCommandList()
        {
            // Removing steps does not touch the list view items until UpdateListView runs, so
            // enumerating them here is not disturbed; no lock check is made, so locked steps are
            // removed as well.
            foreach (ListViewItem item in this.m_ListView.Items)
            {
                ICommandStep commandStep = item.Tag as ICommandStep;

                if (commandStep != null)
                {
                    commandStep.Remove();
                }
            }

            this.UpdateListView();
            RaiseChangedCommandListEvent();
        }

        /// <summary>
        /// Completely refresh the list
        /// </summary>
        public void UpdateCommandList()
        {
            UpdateListView();
            RaiseChangedCommandListEvent();
        }

        #region Private Methods

        private void Component_IsActiveChanged(object sender, ActiveChangedEventArgs e)
        {
            // Deactivation only clears the list when RemoveCommandsOnComponentDeactivated is set.
            if (m_RemoveCommandsOnComponentDeactivated)
            {
                // On initial first run of the method, component.IsActive will be null
                // On following calls, will be set to TRUE or FALSE
                if (m_Component.IsActive != null)
                {
                    // IsActive is nullable and only an explicit false clears; UpdateListView runs
                    // first so ClearCommandList sees a row for every current step in the time
                    // step.
                    if (m_Component.IsActive == false)
                    {
                        //clear list
                        UpdateListView();
                        ClearCommandList();
                    }
                }
            }
        }

        private void Component_PageEnterEvent(object sender, PageEnterArgs e)
        {
            // Initial steps are written only in instrument editing mode and only on the first such
            // entry; in other modes they stay queued.
            if (m_EditMethod.Mode == EditMode.Instrument)
            {
                if (!m_InitialStepsAdded)
                {
                    AddInitialSteps();
                }
            }

            // The list is rebuilt from the time step on every entry, then the page shows the
            // working step, and listeners are told with bIsInitial set to true.
            UpdateListView();
            UpdatePage();

            RaiseChangedCommandListEvent(true);
        }

        private void ComboBoxPrograms_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When editing a step we do not initialize the step according to the combobox selection
            InitializeCurrentStepByComboBoxPrograms();
        }

        private void InitializeCurrentStepByComboBoxPrograms()
        {
            if (m_ComboBoxCommands.SelectedItem != null)
            {
                ICommand command = (ICommand)m_ComboBoxCommands.SelectedItem;

                // Skipping when the working step already belongs to the selected command stops the
                // combo box update made in UpdatePage from replacing the user's edited step with a
                // fresh default one.
                if (CurrentStep == null || CurrentStep.Symbol != command)
                {
                    // A fresh step gets its defaults before it becomes current, so the property
                    // grid first shows defaulted values.
                    ICommandStep step = CreateNewStep(command);
                    ApplyDefaultValues(step);
                    CurrentStep = step;
                }
            }
        }

        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            HandleChangedSelection();
        }

        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the bare Delete key removes rows; with a modifier held KeyData differs and the
            // key is not handled here.
            if (e.KeyData == Keys.Delete)
            {
                RemoveSelectedItems();
                e.Handled = true;
            }
        }

        private void ListView_DragEnter(object sender, DragEventArgs e)
        {
            // Only the effect is allowed here; ListView_DragOver refines it on every pointer move.
            if (IsSupported(e.Data))
            {
                e.Effect = DragDropEffects.All;
            }
        }

        private void ListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Cleared first so a drag that never starts leaves no stale steps for IsSupported or
            // HandleChangedSelection.
            m_DraggedCommandSteps.Clear();

            ListViewItem item = e.Item as ListViewItem;
            // Drags start only from a selected row, and then the whole selection is dragged.
            if (item == null || !item.Selected)
            {
                return;
            }

            //Hack: Give up ownership of the focused item. The focused item displays a dotted rectangle.
            item.Focused = false;

            foreach (ListViewItem i in m_ListView.SelectedItems)
            {
                ICommandStep commandStep = i.Tag as ICommandStep;

                // One locked step cancels the drag entirely; none of the selection is moved or
                // copied.
                if (IsStepLocked(commandStep))
                {
                    m_DraggedCommandSteps.Clear();
                    return;
                }

                m_DraggedCommandSteps.Add(commandStep);
            }

            if (m_DraggedCommandSteps.Count > 0)
            {
                DataObject data = new DataObject();
                // The list instance itself goes into the data object, so IsSupported can recognise
                // this control's own drag by reference.
                data.SetData(typeof(IList<ICommandStep>), m_DraggedCommandSteps);

                // DoDragDrop blocks until the drop finishes, so ListView_DragDrop runs while
                // m_DraggedCommandSteps is still filled, and the clear afterwards ends the drag
                // state.
                m_ListView.DoDragDrop(data, DragDropEffects.All);
                m_DraggedCommandSteps.Clear();
            }
        }

        private void ListView_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_ListView.GetItemAt(e.X, e.Y) != null)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.ResetCursor();
            }
        }

        private void ListView_DragDrop(object sender, DragEventArgs e)
        {
            if (IsSupported(e.Data))
            {
                int insertIndex;
                // Dropping onto a row inserts relative to that row's step; dropping in the space
                // below the rows appends after the last visible step.
                if (m_TargetItem != null && m_TargetItem.Tag is ICommandStep)
                {
                    ICommandStep targetCommandStep = (ICommandStep)m_TargetItem.Tag;

                    insertIndex = this.InitialTimeStep.SymbolSteps.IndexOf(targetCommandStep);

                    int sourceIndex = this.InitialTimeStep.SymbolSteps.IndexOf(m_DraggedCommandSteps[0]);
                    // When moving downward the originals above the target are removed only after
                    // the clones go in, so the insert point is shifted one past the target.
                    // Example: steps A,B,C,D, moving A onto C gives index 2, raised to 3; clones
                    // make A,B,C,A',D and removing A leaves B,C,A',D. Moving D onto B keeps index
                    // 1 and gives A,D',B,C.
                    if (e.Effect == DragDropEffects.Move && sourceIndex < insertIndex)
                    {
                        insertIndex++;
                    }
                }
                else
                {
                    insertIndex = this.GetAppendCommandInsertIndex();
                }

                // ResetSteps always inserts clones and, for a move, then removes the dragged
                // originals.
                IList<ICommandStep> newSteps = this.ResetSteps(insertIndex, e.Effect);

                this.UpdateListView();
                RaiseChangedCommandListEvent();
                this.SelectListItems(newSteps);
            }
        }

        private void ListView_DragOver(object sender, DragEventArgs e)
        {
            if (IsSupported(e.Data))
            {
                // KeyState bit 4 is Shift and bit 8 is Ctrl: Shift forces a move, Ctrl a copy, and
                // otherwise a move is chosen when the source allows it.
                if (((e.KeyState & 4) == 4) && ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
                {
                    e.Effect = DragDropEffects.Move;
                }
                else if (((e.KeyState & 8) == 8) && ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else if ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move)
                {
                    e.Effect = DragDropEffects.Move;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }

            if (e.Effect != DragDropEffects.None)
            {
                // The previous highlight is cleared unless it is one of the dragged rows, which
                // must stay selected.
                if (m_TargetItem != null && !m_DraggedCommandSteps.Contains(m_TargetItem.Tag as ICommandStep))
                {
                    m_TargetItem.Selected = false;
                }

                Point mousePosition = m_ListView.PointToClient(new Point(e.X, e.Y));
                m_TargetItem = m_ListView.GetItemAt(mousePosition.X, mousePosition.Y);
                if (m_TargetItem != null)
                {
                    m_TargetItem.Selected = true;
                }
                else if (m_ListView.Items.Count == 0 || m_ListView.Items[m_ListView.Items.Count - 1].Bounds.Bottom > mousePosition.Y)
                {
                    // With no row under the pointer, the drop is refused over an empty list or
                    // when the pointer is above the last row's bottom edge, leaving only the space
                    // below the rows as an append target.
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        private void PropertyGrid_ParameterValidated(object sender, ParameterValidatedEventArgs args)
        {
            // Revalidation can change whether the grid's values are valid, which gates the Change
            // and Insert buttons.
            UpdateButtons();
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedItems();
        }

        private void ButtonChange_Click(object sender, EventArgs e)
        {
            if (CurrentStep != null)
            {
                // Custom validation runs once on the working copy before any selected row is
                // replaced.
                if (!ValidateCommandStep())
                {
                    return;
                }

                IList<ICommandStep> selectedSteps = new List<ICommandStep>();
                foreach (ListViewItem item in m_ListView.SelectedItems)
                {
                    ICommandStep prevStep = item.Tag as ICommandStep;
                    if (prevStep != null && !IsStepLocked(prevStep))
                    {
                        // Each replaced row gets its own clone, so no two list entries share one
                        // step object and CurrentStep stays detached.
                        ICommandStep currentStep = this.Clone(CurrentStep);
                        this.Replace(prevStep, currentStep);

                        selectedSteps.Add(currentStep);
                    }
                }

                this.UpdateListView();
                RaiseChangedCommandListEvent();
                this.SelectListItems(selectedSteps);
            }
        }

        private void ButtonInsert_Click(object sender, EventArgs e)
        {
            if (!ValidateCommandStep())
            {
                return;
            }

            // The inserted step is a clone, so further edits in the property grid do not alter the
            // step now in the list.
            ICommandStep currentStep = Clone(CurrentStep);
            if (m_ListView.SelectedItems.Count > 0)
            {
                // Inserts before the first selected row's step, then moves the selection to the
                // new row found by reference.
                this.Insert(currentStep, m_ListView.SelectedItems[0].Tag as ICommandStep);
                this.UpdateListView();
                m_ListView.SelectedItems.Clear();

                ListViewItem item = FindItemInList(currentStep);
                if (item != null)
                {
                    item.Selected = true;
                }
            }
            else
            {
                // With nothing selected, appends after the last visible step.
                this.Insert(currentStep, (ICommandStep)null);
                this.UpdateListView();
            }

            RaiseChangedCommandListEvent();
	}

		private void UpdateAvailableCommandsComboBox()
		{
            // An empty command list is bound as null rather than as an empty data source.
            if (m_Commands.Count > 0)
            {
                m_ComboBoxCommands.DataSource = m_Commands;
            }
            else
            {
                m_ComboBoxCommands.DataSource = null;
            }

			// Combo box items display their Name property.
			m_ComboBoxCommands.DisplayMember = "Name";

		    if (m_ComboBoxCommands.Items.Count > 0)
		    {
		        // Selecting the first command raises SelectedIndexChanged, which builds a
		        // defaulted working step for it when the current one belongs to another command.
		        m_ComboBoxCommands.SelectedIndex = 0;
		    }
		}

		private void ApplyDefaultValues(ICommandStep step)
		{
            // Built-in defaults are set first and ApplyParameterDefaultValues is raised
            // afterwards, so host handlers see them and can override them.
            foreach (ICommandStepParameter commandStepParameter in step.Parameters)
            {
                ApplyDefaultValue(commandStepParameter);
            }

            if (ApplyParameterDefaultValues != null)
            {
                ApplyParameterDefaultValues(this, new ApplyParameterDefaultValuesEventArgs() { CommandStep = step });
            }
		}

        private void ApplyDefaultValue(ICommandStepParameter parameter)
        {
            // A parameter with a choice list takes its first choice, and nothing else is tried.
            var choiceListValue =
                parameter.Symbol.ValueType.UserInterfaceHelper.GetChoiceList(FormatInfo.DefaultFormat).FirstOrDefault();
            
            if (choiceListValue != null)
            {
                parameter.SymbolValue.BindingValue = choiceListValue;
                return;
            }

		    // Non-numeric parameters without a choice list keep the value the new step was created
		    // with.
		    var numericValue = parameter.SymbolValue as INumericSymbolValue;
		    if (numericValue == null)
		    {
		        return;
		    }

            var numericSymbol = numericValue.Symbol as INumericParameter;
            var range = numericSymbol.DataType.Range;
            // Numeric parameters without a range keep their value as well.
            if (range == null)
            {
                return;
            }

			// The default is zero clamped into the range. Example: range 5 to 100 gives 5, range
			// -10 to -1 gives -1, and range -5 to 5 gives 0.
			var defaultValue = 0d;
            var minimum = range.Minimum;
            var maximum = range.Maximum;

            defaultValue = defaultValue < minimum ? minimum : defaultValue;
            defaultValue = defaultValue > maximum ? maximum : defaultValue;

            numericValue.Value = defaultValue;
        }

        private void HandleChangedSelection()
        {
            // Ignore selection change during drag operation.
            if (m_DraggedCommandSteps.Count > 0)
            {
                return;
            }

            // The first selected row's step is cloned, so edits in the property grid never touch
            // the listed step until Change is pressed; with no selection the combo box choice
            // decides the working step.
            if (m_ListView.SelectedItems.Count > 0)
            {
                ICommandStep step = m_ListView.SelectedItems[0].Tag as ICommandStep;
                this.CurrentStep = Clone(step);
            }
            else
            {
                this.InitializeCurrentStepByComboBoxPrograms();
            }
        }

        private ICommandStep CurrentStep
        {
			get
			{
			    return m_CurrentStep ;
			}
			set
			{
                // Assigning the same instance does nothing, which avoids repeated lock queries and
                // page refreshes.
                if (m_CurrentStep != value)
                {
                    m_CurrentStep = value;
                    // A null value keeps the previous lock flag, and UpdatePage then leaves the
                    // page as it was.
                    if (m_CurrentStep != null)
                    {
                        m_CurrentStepLocked = IsStepLocked(m_CurrentStep);
                    }
                    
			        UpdatePage();
                }
			}
        }

        private bool IsStepLocked(ICommandStep step)
        {
            bool locked = false;
            // With no handlers attached a step is never reported locked.
            if (BeginChangeStep != null)
            {
                BeginChangeStepEventArgs e = new BeginChangeStepEventArgs { CommandStep = step };
                // Handlers run one at a time on a shared args object, and the loop stops at the
                // first one reporting a lock, so later handlers are not called for that step.
                foreach (EventHandler<BeginChangeStepEventArgs> handler in BeginChangeStep.GetInvocationList())
                {
                    handler(this, e);
                    if (e.IsLocked)
                    {
                        locked = e.IsLocked;
                        break;
                    }
                }
            }

            return locked;
        }

        #region StepHelper Methods

        private ICommandStep CreateNewStep(ICommand command)
        {
            // Steps are created through the edit method for the child component made in
            // Initialize.
            return (ICommandStep)m_EditMethod.CreateStep(command, m_Component);
        }

        private ICommandStep Clone(ICommandStep step)
        {
            // Values are copied by formatting the parameter list to text and parsing it into a new
            // step of the same command, so the copy is a separate object carrying the same values.
            ICommandStep copy = this.CreateNewStep((ICommand)step.Symbol);
            string parameterListExpression = step.ParameterListExpression.Format(false);

            copy.ParameterListExpression.Parse(parameterListExpression, false);
            return copy;
        }

        private ITimeStep InitialTimeStep
        {
            get
            {
                if (m_InitialTimeStep == null)
                {
                    // Looked up once for the component stage; every list operation then works on
                    // the first time step of that stage only.
                    var stage = m_EditMethod.Stages.GetStage(SeparationMethodStage.Component, true);
                    m_InitialTimeStep = stage.TimeSteps[0];
                }

                return m_InitialTimeStep;
            }
        }

        #endregion

        #region Update

        private void UpdateButtons()
        {
            // Change needs a working step, a selected row, valid values and no lock; Insert needs
            // no selection; Remove needs a selection and an unlocked working step.
            bool isCurrentSelected = CurrentStep != null;
            bool isItemSelected = m_ListView.SelectedItems.Count > 0;
            bool isValueValid = m_PropertyGrid.IsValid();
            m_ButtonChange.Enabled = isCurrentSelected && isItemSelected && isValueValid && !m_CurrentStepLocked;
            m_ButtonInsert.Enabled = isCurrentSelected && isValueValid && !m_CurrentStepLocked;
            m_ButtonRemove.Enabled = isItemSelected && !m_CurrentStepLocked;

            // A locked working step is shown read-only.
            m_PropertyGrid.Enabled = !m_CurrentStepLocked;
        }

        private void UpdatePage()
        {
            bool isCurrentSelected = CurrentStep != null;

            // Nothing is refreshed while there is no working step.
            if (isCurrentSelected)
            {
                m_PropertyGrid.Parameters = isCurrentSelected ? CurrentStep.Parameters : null;
                // Setting the combo box selection triggers
                // InitializeCurrentStepByComboBoxPrograms, which finds the symbols equal and keeps
                // this step.
                m_ComboBoxCommands.SelectedItem = isCurrentSelected ? CurrentStep.Symbol : null;

                UpdateButtons();
            }
        }

        private void UpdateListView()
        {
            // Rebuilt from scratch, so any selection is lost; callers that need it reselect with
            // SelectListItems or FindItemInList.
            m_ListView.Items.Clear();

            int uid = 1;
            foreach (ISymbolStep symbolStep in this.InitialTimeStep.SymbolSteps)
            {
                ICommandStep commandStep = symbolStep as ICommandStep;
                // Only command steps whose command was registered appear; other steps in the time
                // step stay hidden but keep their positions.
                if (commandStep != null && m_Commands.Contains(commandStep.Symbol))
                {
                    // Numbers start at 1 and count visible rows only. The second column holds the
                    // command name, which RemoveCommandFromCommandList matches, and the third
                    // holds the formatted parameter list.
                    ListViewItem item = new ListViewItem(uid++.ToString(CultureInfo.CurrentCulture.NumberFormat));
                    item.Tag = commandStep;
                    item.SubItems.Add(commandStep.Symbol.Name);
                    item.SubItems.Add(commandStep.ParameterListExpression.Format(true));
                    m_ListView.Items.Add(item);
                }
            }
        }

        #endregion

        /// <summary>
        /// Validate the command step by calling all registered event handlers to do the custom validation through use of <see cref="ParameterCustomValidationEventArgs"/>.
        /// </summary>
        private bool ValidateCommandStep()
        {
            string message = this.DoParameterCustomValidation();
            // A null or empty message means the step is valid.
            if (string.IsNullOrEmpty(message))
            {
                return true;
            }

            // On failure the user sees the message in an error box and the caller abandons the
            // edit.
            MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Do parameter custom validation.
        /// </summary>
        /// <returns>If successful, return String.Empty;if failed, return the message of failure.</returns>
        private string DoParameterCustomValidation()
        {
            try
            {
                // Each registered handler gets the current step; the first error message reported is returned.
                if (OnParameterCustomValidation != null)
                {
                    ParameterCustomValidationEventArgs args = new ParameterCustomValidationEventArgs(CurrentStep);
                    foreach (EventHandler<ParameterCustomValidationEventArgs> handler
                        in OnParameterCustomValidation.GetInvocationList())
                    {
                        handler(this, args);
                        // A handler that leaves ErrorMessage empty lets the next handler run.
                        if (args.ErrorMessage != string.Empty)
                        {
                            return args.ErrorMessage;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Something unforseen happened but this function will return String.Empty
            }

            // Reached when no handler reported an error or when a handler threw, so a throwing
            // handler counts as success.
            return string.Empty;
        }

        private void Insert(ICommandStep step, ICommandStep atStep)
        {
            int index = -1;

            // An anchor step means insert before it, using its position in the whole time step
            // rather than in the list view.
            if (atStep != null)
            {
                // Inserting before the selected item on the list
                index = this.InitialTimeStep.SymbolSteps.IndexOf(atStep);
            }
            else
            {
                // Inserting after the last command of the list
                index = this.GetAppendCommandInsertIndex();
            }

            this.InitialTimeStep.SymbolSteps.Insert(index, step);
        }

        private int GetAppendCommandInsertIndex()
        {
            // Returns the time-step position just after the last visible step, so new steps stay
            // next to the listed ones rather than after hidden steps. Example: time step Other,
            // C1, Other2 with only C1 listed gives 2; with no rows it returns the end of the time
            // step.
            if (m_ListView.Items.Count > 0)
            {
                ICommandStep lastCommandStep = m_ListView.Items.OfType<ListViewItem>().Last().Tag as ICommandStep;
                if (lastCommandStep != null)
                {
                    return this.InitialTimeStep.SymbolSteps.IndexOf(lastCommandStep) + 1;
                }
            }

            return this.InitialTimeStep.SymbolSteps.Count;
        }

        private void Insert(ICommandStep step, int index)
        {
            // Negative targets clamp to the front and targets at or past the end append, so any
            // drop index is accepted.
            if (index < 0)
            {
                index = 0;
            }

            if (index < this.InitialTimeStep.SymbolSteps.Count)
            {
                this.InitialTimeStep.SymbolSteps.Insert(index, step);
            }
            else
            {
                this.InitialTimeStep.SymbolSteps.Add(step);
            }
        }

        private void AddInitialSteps()
        {
            if (m_InitialStepsAdded)
            {
                return;
            }

            // Queued steps are appended at the end of the time step in queue order.
            foreach (ICommandStep initialCommand in m_InitialCommands)
            {
                this.InitialTimeStep.SymbolSteps.Add(initialCommand);
            }

            m_InitialStepsAdded = true;
        }

        private ListViewItem FindItemInList(ICommandStep step)
        {
            foreach (ListViewItem item in m_ListView.Items)
            {
                // Compares by reference, so it finds the exact step object placed in the list.
                if (item.Tag == step)
                {
                    return item;
                }
            }

            return null;
        }

        private void RemoveSelectedItems()
        {
            if (m_ListView.SelectedItems.Count > 0)
            {
                int index = m_ListView.SelectedItems[0].Index; // Remember the first selected item to be able to restore the selection

                foreach (ListViewItem item in m_ListView.SelectedItems)
                {
                    ICommandStep step = item.Tag as ICommandStep;
                    // Locked steps are skipped and stay in the list.
                    if (step != null && !IsStepLocked(step))
                    {
                        step.Remove();
                    }
                }

                this.UpdateListView();
                RaiseChangedCommandListEvent();

                // Restore previous selection by selecting its position in command list or one lower if past the end of the list
                if (m_ListView.Items.Count > 0)
                {
                    // Keeps the selection at the same row position, or the last row if the list
                    // got shorter. Example: five rows with rows 4 and 5 removed; the remembered
                    // index 3 becomes 2.
                    if (index >= m_ListView.Items.Count)
                    {
                        index = m_ListView.Items.Count - 1;
                    }

                    m_ListView.Items[index].Selected = true;
                }
                else
                {
                    // With the list empty, the working step is rebuilt from the combo box and the
                    // combo box returns to the first command.
                    this.HandleChangedSelection();
                    if (m_ComboBoxCommands.Items.Count > 0)
                    {
                        m_ComboBoxCommands.SelectedIndex = 0;
                    }
                }
            }
        }

        private void Replace(ICommandStep oldStep, ICommandStep newStep)
        {
            // A locked step is left in place and the new step is not inserted.
            if (IsStepLocked(oldStep))
            {
                return;
            }

            int oldStepIndex = this.InitialTimeStep.SymbolSteps.IndexOf(oldStep);
            if (oldStepIndex >= 0)
            {
                // Inserting at the old position before removing the old step keeps the replacement
                // in the same place.
                this.InitialTimeStep.SymbolSteps.Insert(oldStepIndex, newStep);
                oldStep.Remove();
            }
        }

        private void SelectListItems(ICollection<ICommandStep> steps)
        {
            foreach (ICommandStep step in steps)
            {
                ListViewItem item = this.FindItemInList(step);
                if (item != null)
                {
                    item.Selected = true;
                }
            }
        }

        private static int GetCommandStepIndexInTimeTree(ICommandStep step)
        {
            int result = -1;
            ITimeStep parent = step.TimeStep;
            if (parent != null)
            {
                result = parent.SymbolSteps.IndexOf(step);
            }

            return result;
        }

        private IList<ICommandStep> ResetSteps(int targetIndex, DragDropEffects effect)
        {
            IList<ICommandStep> newSteps = new List<ICommandStep>();
            // Clones are inserted in reverse order at one fixed index, which restores the dragged
            // order. Example: dragging X,Y to index 2 inserts Y' at 2, then X' at 2 pushes Y' to
            // 3. The returned list is in reverse order and is only used for selecting.
            for (int i = m_DraggedCommandSteps.Count - 1; i >= 0; i--)
            {
                ICommandStep newStep = Clone(m_DraggedCommandSteps[i]);
                Insert(newStep, targetIndex);
                newSteps.Add(newStep);
            }

            // Originals are removed only after all clones are in, so the drop index computed
            // earlier stays valid while inserting.
            if (effect == DragDropEffects.Move)
            {
                foreach (ICommandStep oldStep in m_DraggedCommandSteps)
                {
                    oldStep.Remove();
                }
            }

            return newSteps;
        }

        private IList<ICommandStep> GetNewStepsAndRemoveOld(DragDropEffects effect)
        {
            if (effect == DragDropEffects.Move)
            {
                return m_DraggedCommandSteps;
            }

            IList<ICommandStep> newSteps = new List<ICommandStep>();
            foreach (ICommandStep step in m_DraggedCommandSteps)
            {
                newSteps.Add(Clone(step));
            }

            return newSteps;
        }

        private bool IsSupported(IDataObject dataObject)
        {
            IList<ICommandStep> dragdropData = dataObject.GetData(typeof(IList<ICommandStep>)) as IList<ICommandStep>;
            // Accepts a non-empty list of command steps, or this control's own drag list by
            // reference even when empty; anything else is rejected.
            if (dragdropData == null || dragdropData != m_DraggedCommandSteps && dragdropData.Count == 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Windows Form Designer Generated Code

        private System.ComponentModel.IContainer components;
        private Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.CommandStepPropertyGrid m_PropertyGrid;
        private System.Windows.Forms.ComboBox m_ComboBoxCommands;
        private System.Windows.Forms.Label m_Label;
        private System.Windows.Forms.Button m_ButtonInsert;
        private System.Windows.Forms.ListView m_ListView;
        private System.Windows.Forms.ColumnHeader Number;
        private System.Windows.Forms.ColumnHeader Command;
        private System.Windows.Forms.ColumnHeader Parameters;
        private System.Windows.Forms.Button m_ButtonRemove;
        private System.Windows.Forms.Button m_ButtonChange;

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when present, then the base control.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: texts and positions come from resources, and the wiring here connects
        /// the combo box, list view, buttons and property grid to the handlers above; the four list
        /// items loaded from resources are replaced by the first UpdateListView.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandListControl));
            this.m_ComboBoxCommands = new System.Windows.Forms.ComboBox();
            this.m_Label = new System.Windows.Forms.Label();
            this.m_ButtonInsert = new System.Windows.Forms.Button();
            this.m_ListView = new System.Windows.Forms.ListView();
            this.Number = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Command = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Parameters = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_ButtonRemove = new System.Windows.Forms.Button();
            this.m_ButtonChange = new System.Windows.Forms.Button();
            this.m_PropertyGrid = new Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.CommandStepPropertyGrid();
            this.SuspendLayout();
            // 
            // m_ComboBoxCommands
            // 
            resources.ApplyResources(this.m_ComboBoxCommands, "m_ComboBoxCommands");
            this.m_ComboBoxCommands.DropDownHeight = 250;
            this.m_ComboBoxCommands.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ComboBoxCommands.FormattingEnabled = true;
            this.m_ComboBoxCommands.Name = "m_ComboBoxCommands";
            this.m_ComboBoxCommands.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPrograms_SelectedIndexChanged);
            // 
            // m_Label
            // 
            resources.ApplyResources(this.m_Label, "m_Label");
            this.m_Label.Name = "m_Label";
            // 
            // m_ButtonInsert
            // 
            resources.ApplyResources(this.m_ButtonInsert, "m_ButtonInsert");
            this.m_ButtonInsert.Name = "m_ButtonInsert";
            this.m_ButtonInsert.UseVisualStyleBackColor = true;
            this.m_ButtonInsert.Click += new System.EventHandler(this.ButtonInsert_Click);
            // 
            // m_ListView
            // 
            this.m_ListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.m_ListView.AllowDrop = true;
            resources.ApplyResources(this.m_ListView, "m_ListView");
            this.m_ListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Number,
            this.Command,
            this.Parameters});
            this.m_ListView.FullRowSelect = true;
            this.m_ListView.GridLines = true;
            this.m_ListView.HideSelection = false;
            this.m_ListView.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_ListView.Items"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_ListView.Items1"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_ListView.Items2"))),
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_ListView.Items3")))});
            this.m_ListView.LabelEdit = true;
            this.m_ListView.Name = "m_ListView";
            this.m_ListView.UseCompatibleStateImageBehavior = false;
            this.m_ListView.View = System.Windows.Forms.View.Details;
            this.m_ListView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
            this.m_ListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListView_DragDrop);
            this.m_ListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ListView_MouseMove);
            this.m_ListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListView_DragEnter);
            this.m_ListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ListView_KeyDown);
            this.m_ListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.ListView_ItemDrag);
            this.m_ListView.DragOver += new System.Windows.Forms.DragEventHandler(this.ListView_DragOver);
            // 
            // Number
            // 
            resources.ApplyResources(this.Number, "Number");
            // 
            // Command
            // 
            resources.ApplyResources(this.Command, "Command");
            // 
            // Parameters
            // 
            resources.ApplyResources(this.Parameters, "Parameters");
            // 
            // m_ButtonRemove
            // 
            resources.ApplyResources(this.m_ButtonRemove, "m_ButtonRemove");
            this.m_ButtonRemove.Name = "m_ButtonRemove";
            this.m_ButtonRemove.UseVisualStyleBackColor = true;
            this.m_ButtonRemove.Click += new System.EventHandler(this.ButtonRemove_Click);
            // 
            // m_ButtonChange
            // 
            resources.ApplyResources(this.m_ButtonChange, "m_ButtonChange");
            this.m_ButtonChange.Name = "m_ButtonChange";
            this.m_ButtonChange.UseVisualStyleBackColor = true;
            this.m_ButtonChange.Click += new System.EventHandler(this.ButtonChange_Click);
            // 
            // m_PropertyGrid
            // 
            resources.ApplyResources(this.m_PropertyGrid, "m_PropertyGrid");
            this.m_PropertyGrid.Name = "m_PropertyGrid";
            this.m_PropertyGrid.ParameterValidated += new System.EventHandler<Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents.ParameterValidatedEventArgs>(this.PropertyGrid_ParameterValidated);
            // 
            // CommandListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ButtonChange);
            this.Controls.Add(this.m_ButtonRemove);
            this.Controls.Add(this.m_ListView);
            this.Controls.Add(this.m_ButtonInsert);
            this.Controls.Add(this.m_Label);
            this.Controls.Add(this.m_ComboBoxCommands);
            this.Controls.Add(this.m_PropertyGrid);
            this.Name = "CommandListControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
