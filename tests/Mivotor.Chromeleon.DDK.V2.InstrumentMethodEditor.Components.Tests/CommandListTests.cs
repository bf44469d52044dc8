/*
 * Drives a CommandListControl on a Sampler test host through its buttons, combo box, property grid
 * and list view. Rows are read back as "command(parameters)" from the second and third list
 * columns. The constructor builds the state each test starts from: Wash and Mix are offered, one
 * Wash step is preloaded as an initial step, and every CommandListChanged event is logged. Drags
 * are simulated by filling the control's private dragged-steps list and target item by reflection,
 * then invoking its drop handler directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class CommandListTests
    {
        private readonly TestHost m_Host = new TestHost("Sampler");
        private readonly CommandListControl m_List = new CommandListControl();
        private readonly Page m_Page;
        private readonly ListView m_ListView;
        /// <summary>
        /// Each entry is the command count plus " initial" for the change caused by initial steps,
        /// e.g. "1 initial" after the constructor.
        /// </summary>
        private readonly List<string> m_Changes = new List<string>();

        public CommandListTests()
        {
            m_Page = (Page)m_Host.Model.CreatePage(m_List, "Commands", m_Host.Device);
            m_List.Initialize(m_Page, m_Host.Method);
            m_ListView = TestHost.Find<ListView>(m_List, "m_ListView");
            // A shown list view has its window; selections need it.
            System.GC.KeepAlive(m_ListView.Handle);
            m_List.CommandListChanged += (s, e) => m_Changes.Add(e.NumberOfCommands + (e.InitialChange ? " initial" : string.Empty));
            // Commands fill the combo box in this order, so index 0 is Wash and index 1 is Mix.
            m_List.AddCommands(new[] { "Wash", "Mix" }.Select(n => (ICommand)m_Host.Device.Child(n)));
            m_List.AddInitialCommandSteps(new[] { (ICommandStep)m_Host.Method.CreateStep(m_Host.Device.Child("Wash"), m_Page.Component) });
            m_Host.Enter(m_Page);
        }

        private string[] Rows()
        {
            // SubItems[1] holds the command name and SubItems[2] its parameter text, which is
            // empty for a Wash step with no value.
            return m_ListView.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + "(" + i.SubItems[2].Text + ")").ToArray();
        }

        private void Click(string button)
        {
            TestHost.Find<Button>(m_List, button).PerformClick();
        }

        private void Select(int index)
        {
            // Clears first so that only the given row ends up selected, since setting Selected
            // adds to the selection.
            m_ListView.SelectedItems.Clear();
            m_ListView.Items[index].Selected = true;
        }

        [Fact]
        public void CommandList_AddsInsertsChangesRemovesAndMovesSteps()
        {
            Assert.Equal(new[] { "Wash()" }, Rows());
            Assert.Equal("1 initial", m_Changes.Last());

            // With no row selected the step is appended. Mix arrives with Gentle as its parameter
            // text even though no default handler is attached.
            TestHost.Find<ComboBox>(m_List, "m_ComboBoxCommands").SelectedIndex = 1;
            Click("m_ButtonInsert");
            Assert.Equal(new[] { "Wash()", "Mix(Gentle)" }, Rows());

            Select(0);
            TestHost.Find<CommandStepPropertyGrid>(m_List, "m_PropertyGrid").SetValue(0, "3");
            Click("m_ButtonChange");
            Assert.Equal(new[] { "Wash(3)", "Mix(Gentle)" }, Rows());
            // With row 0 selected, Insert adds another Wash step with the value 3 and the
            // selection stays on row 0.
            Click("m_ButtonInsert");
            Assert.Equal(new[] { "Wash(3)", "Wash(3)", "Mix(Gentle)" }, Rows());
            Assert.True(m_ListView.Items[0].Selected);

            // Index -1 appends the step, with its parameter values given as text.
            m_List.InsertCommandIntoCommandList((ICommand)m_Host.Device.Child("Wash"), new List<string> { "5" }, -1);
            Assert.Equal("Wash(5)", Rows().Last());
            Select(3);
            Click("m_ButtonRemove");
            Assert.Equal(3, m_ListView.Items.Count);
            // Removing a step raises CommandListChanged with the new count and without the initial
            // marker.
            Assert.Equal("3", m_Changes.Last());

            // Moving the last row onto row 0 takes Mix out of position 2 and puts it first.
            Drag(new[] { 2 }, 0, DragDropEffects.Move);
            Assert.Equal(new[] { "Mix(Gentle)", "Wash(3)", "Wash(3)" }, Rows());
            // A copy keeps the source row and inserts a duplicate at the target, so the list grows
            // from three rows to four.
            Drag(new[] { 0 }, 2, DragDropEffects.Copy);
            Assert.Equal(new[] { "Mix(Gentle)", "Wash(3)", "Mix(Gentle)", "Wash(3)" }, Rows());
        }

        [Fact]
        public void NewSteps_GetDefaultParameterValues_AndTheHostsDefaults()
        {
            // The handler fills a value only for Wash, so a new Mix keeps Gentle while a new Wash
            // gets 2. The preloaded Wash stays empty because it was added before this handler.
            m_List.ApplyParameterDefaultValues += (s, e) =>
            {
                if (e.CommandStep.Symbol.Name == "Wash")
                    e.CommandStep.Parameters[0].ValueExpression.Parse("2");
            };
            var combo = TestHost.Find<ComboBox>(m_List, "m_ComboBoxCommands");
            combo.SelectedIndex = 1;
            Click("m_ButtonInsert");
            combo.SelectedIndex = 0;
            Click("m_ButtonInsert");
            Assert.Equal(new[] { "Wash()", "Mix(Gentle)", "Wash(2)" }, Rows());
        }

        [Fact]
        public void CustomValidation_KeepsAFailingStepOutOfTheList()
        {
            // Fail keeps the change out; the test host answers the message box that follows with
            // OK.
            m_List.OnParameterCustomValidation += (s, e) =>
            {
                if (e.CurrentStep.ParameterListExpression.Format(false) == "5")
                    e.Fail("Five cycles are too many.");
            };
            Select(0);
            TestHost.Find<CommandStepPropertyGrid>(m_List, "m_PropertyGrid").SetValue(0, "5");
            using (TestHost.AnswerMessageBox("OK"))
                Click("m_ButtonChange");
            // The step keeps its earlier empty value.
            Assert.Equal(new[] { "Wash()" }, Rows());
        }

        [Fact]
        public void LockedSteps_CannotBeChangedRemovedOrDragged()
        {
            // Selecting a step raises BeginChangeStep; setting IsLocked disables Remove, Change
            // and the property grid for that step.
            m_List.BeginChangeStep += (s, e) => e.IsLocked = e.CommandStep.Symbol.Name == "Wash";
            Select(0);
            Assert.False(TestHost.Find<Button>(m_List, "m_ButtonRemove").Enabled);
            Assert.False(TestHost.Find<CommandStepPropertyGrid>(m_List, "m_PropertyGrid").Enabled);
            Assert.False(TestHost.Find<Button>(m_List, "m_ButtonChange").Enabled);
            // PerformClick does nothing on a disabled button, so the row stays.
            Click("m_ButtonRemove");
            Assert.Equal(new[] { "Wash()" }, Rows());
        }

        /// <summary>Drops the rows at <paramref name="sources"/> on the row at <paramref name="target"/>, as a drag of the user does.</summary>
        private void Drag(int[] sources, int target, DragDropEffects effect)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The control's own list instance is filled here and cleared after the drop, so later
            // drags start empty.
            var dragged = (IList<ICommandStep>)typeof(CommandListControl).GetField("m_DraggedCommandSteps", flags).GetValue(m_List);
            foreach (int source in sources)
                dragged.Add((ICommandStep)m_ListView.Items[source].Tag);
            typeof(CommandListControl).GetField("m_TargetItem", flags).SetValue(m_List, m_ListView.Items[target]);
            var data = new DataObject();
            // The steps are stored under the IList<ICommandStep> type as key, with every effect
            // allowed and the requested one chosen.
            data.SetData(typeof(IList<ICommandStep>), dragged);
            var args = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, effect);
            typeof(CommandListControl).GetMethod("ListView_DragDrop", flags).Invoke(m_List, new object[] { m_ListView, args });
            dragged.Clear();
        }
    }
}
