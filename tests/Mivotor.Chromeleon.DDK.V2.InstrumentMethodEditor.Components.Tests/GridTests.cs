/*
 * Tests the Syncfusion-based time grid controls on test hosts, reading results back from the
 * method's time table stage or from the grid cells. Cells are addressed as [row, column] with row
 * 0 holding headers, so row 1 is the first data row. TimeGridControl writes one time step per row.
 * ChannelTimeGridComponent adds a channel column and buttons whose enabled state follows rows,
 * selection and errors. ChannelGridControl shows one row per channel with property columns and
 * obtains defaults through an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class GridTests
    {
        private static string[] TimeTable(TestHost host)
        {
            // Returns an empty array when the method has no time table stage yet; otherwise it
            // gives one "minutes: path = value" line per property step, in stage order.
            var stage = host.Method.Stages.GetStage(SeparationMethodStage.TimeTable, false);
            return stage == null ? new string[0] : stage.TimeSteps.SelectMany(t => t.SymbolSteps.OfType<IPropertyStep>()
                .Select(s => t.Time.Minutes + ": " + s.Symbol.Path + " = " + s.SymbolValue.BindingValue)).ToArray();
        }

        private static IList<IChannelDescription> Channels(TestHost host)
        {
            // Descriptions for both UV_VIS channels, so channel index 0 is UV_VIS_1 and 1 is
            // UV_VIS_2.
            return new[] { "UV_VIS_1", "UV_VIS_2" }.Select(n => host.System.DataAcquisition.CreateChannelDescription(host.Device.Child(n))).ToList();
        }

        [Fact]
        public void TimeGridControl_AddsInsertsSortsAndRemovesRowsOfTheTimeTable()
        {
            var host = new TestHost("Pump");
            var control = new TimeGridControl();
            var page = host.Model.CreatePage(control, "Gradient", host.Device);
            var flow = (IProperty)host.Device.Child("Flow");
            control.Init(page.Component, new[] { flow });
            // Init runs twice to show that a repeated call still leaves a single grid control.
            control.Init(page.Component, new[] { flow });
            var grid = control.Controls.OfType<GridControl>().Single();

            // Each AddRow appends a step, first at 0 and then at 1 minute, with flow 1.000. Column
            // 1 is time and column 2 is Flow, so the edit below sets the second row's flow to 3.
            control.AddRow();
            control.AddRow();
            grid.SetCellText(2, 2, "3");
            Assert.Equal(new[] { "0: Pump.Flow = 1.000", "1: Pump.Flow = 3.000" }, TimeTable(host));

            // The row added last remains selected.
            Assert.Equal(new[] { 2 }, grid.SelectedRows);
            Assert.True(control.CanInsertRowAtSelection);
            // Inserting before row 2 takes the midpoint time (0 + 1) / 2 = 0.500 and the flow
            // 3.000 of the row it lands before.
            control.InsertRowAtSelection();
            Assert.Equal("0.500", grid[2, 1].Text);
            Assert.Equal("3.000", grid[2, 2].Text);

            // Row 1, at time 0, is changed to 5. Sort then orders the rows by time: 0.5, 1, 5.
            grid.SetCellText(1, 1, "5");
            control.Sort();
            Assert.Equal(new[] { "0.500", "1.000", "5.000" }, Enumerable.Range(1, 3).Select(r => grid[r, 1].Text));

            // After the sort row 1 is the 0.500 row; a flow of 50 is out of range and sets
            // HasError.
            grid.SetCellText(1, 2, "50");
            Assert.True(control.HasError);
            grid.SelectRows(2, 2, true);
            // While an erroneous row exists, inserting is not offered even at another row.
            Assert.False(control.CanInsertRowAtSelection);
            grid.ClearSelection();
            grid.SelectRows(1, 1, true);
            Assert.True(control.CanRemoveSelectedRows);
            // Removing the bad 0.500 row clears the error; the rows at 1 and 5 minutes keep flows
            // 3 and 1.
            control.RemoveSelectedRows();
            Assert.False(control.HasError);
            Assert.Equal(new[] { "1: Pump.Flow = 3.000", "5: Pump.Flow = 1.000" }, TimeTable(host));
        }

        [Fact]
        public void ChannelTimeGridComponent_ButtonsFollowRowsSelectionAndErrors_AndRowsFollowTheirChannel()
        {
            var host = new TestHost("UV");
            var component = new ChannelTimeGridComponent();
            var page = (Page)host.Model.CreatePage(component, "Timetable", host.Device);
            var channels = Channels(host);
            channels[0].CreateChannelEditor(page.Component);
            component.Init(page.Component, channels, new[] { new ChannelGridColumnInfo("Wavelength", "Wavelength") });
            int removed = 0;
            component.GridRowsRemoved += (s, e) => removed++;
            host.Enter(page);
            var add = TestHost.Find<Button>(component, "m_ButtonAdd");
            var insert = TestHost.Find<Button>(component, "m_ButtonInsert");
            var remove = TestHost.Find<Button>(component, "m_ButtonRemove");
            var sort = TestHost.Find<Button>(component, "m_ButtonSort");
            var grid = TestHost.Find<ChannelTimeGridControl>(component, "m_ChannelTimeGrid").Controls.OfType<GridControl>().Single();

            Assert.True(add.Enabled);
            // With no rows only Add is enabled; a selected row enables Sort, Remove and Insert.
            Assert.False(sort.Enabled || remove.Enabled || insert.Enabled);
            add.PerformClick();
            add.PerformClick();
            grid.SelectRows(2, 2, true);
            Assert.True(sort.Enabled && remove.Enabled && insert.Enabled);
            // Column 2 is Channel and column 3 is Wavelength, whose header gets the unit appended.
            Assert.Equal("Channel", grid[0, 2].Text);
            Assert.Equal("Wavelength [nm]", grid[0, 3].Text);

            // Row 2 is switched to UV_VIS_2. Values come back in row order with times 0 and 1.
            grid.SetCellText(2, 2, "UV_VIS_2");
            grid.SetCellText(2, 3, "300");
            var values = component.GetGridRowValues();
            Assert.Equal(new[] { "UV_VIS_1", "UV_VIS_2" }, values.Select(v => v.Channel.Name));
            Assert.Equal(new[] { 0.0, 1.0 }, values.Select(v => v.Time.Minutes));
            // GetValues takes a zero-based row index, so 1 is the second row and 2, past the end,
            // gives null.
            Assert.Equal("300", component.GetValues(1).Value.Values.Single().BindingValue);
            Assert.Null(component.GetValues(2));

            // A wavelength of 9999 makes the first row invalid and disables Add and Sort.
            grid.SetCellText(1, 3, "9999");
            Assert.False(add.Enabled || sort.Enabled);
            Assert.False(component.GetValues(0).Value.IsValid);

            component.ShowChannelColumn = false;
            // Hiding the channel column hides grid column 2.
            Assert.True(grid.HideCols[2]);

            // After the page is entered again one row remains, and the dropped row is reported by
            // a single GridRowsRemoved event.
            host.Leave(page);
            host.Enter(page);
            Assert.Equal(1, component.GridRowCount);
            Assert.Equal(1, removed);
        }

        [Fact]
        public void ChannelGridControl_ShowsChannelPropertiesAndAppliesDefaults()
        {
            var host = new TestHost("UV");
            var control = new ChannelGridControl();
            var page = host.Model.CreatePage(control, "Channels", host.Device);
            var channels = Channels(host);
            // Channels throws until Init has run.
            Assert.Throws<InvalidOperationException>(() => control.Channels);
            control.Init(page.Component, channels, new List<string> { "Wavelength", "Bandwidth" });
            var grid = control.Controls.OfType<GridControl>().Single();
            var changes = new List<string>();
            control.PropertyValueChanged += (s, e) => changes.Add(e.PropertyName + "@" + e.ChannelIndex);
            int requests = 0;
            control.RequestPropertyDefaultValue += (s, e) => { requests++; if (e.RowIndex == 1) e.SetDefaultValue(500); };

            // The first channel's wavelength starts at 254. The second channel has no Bandwidth
            // symbol value, and index 2 is out of range with two channels.
            Assert.Equal(254, control.GetValue("Wavelength", 0));
            Assert.Null(control.GetSymbolValue("Bandwidth", 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => control.GetSymbolValue("Wavelength", 2));
            // Column 5 is Wavelength, so row 1 sets the first channel. PropertyValueChanged
            // reports the property name with the zero-based channel index.
            grid.SetCellText(1, 5, "300");
            Assert.Equal(300, control.GetValue("Wavelength", 0));
            Assert.Equal(new[] { "Wavelength@0" }, changes);

            // The handler's RowIndex counts channels from 0, so 1 gives the second channel 500.
            // The first has no default set and returns to 254.
            control.ApplyDefaultValues();
            Assert.Equal(254, control.GetValue("Wavelength", 0));
            Assert.Equal(500, control.GetValue("Wavelength", 1));

            control.SetPropertyColumnVisible("Bandwidth", false);
            control.SetChannelRowVisible(channels[1], false);
            control.AcquisitionTimesVisible = false;
            // Bandwidth is column 6 and the acquisition times are columns 3 and 4; a hidden
            // channel row gets height 0.
            Assert.True(grid.HideCols[6] && grid.HideCols[3] && grid.HideCols[4]);
            Assert.Equal(0, grid.RowHeights[2]);

            var rows = new[] { new ChannelGridRowInfo(channels[1].CreateChannelEditor(page.Component)) };
            // Init with row infos replaces the channels with the editor's single channel, and the
            // header takes the given caption λ.
            control.Init(page.Component, rows, new[] { new ChannelGridColumnInfo("Wavelength", "λ", false) });
            Assert.Equal(new[] { "UV_VIS_2" }, control.Channels.Select(c => c.Name));
            Assert.Equal("λ", grid[0, 5].Text);
            // A row info built without an editor is refused.
            Assert.Throws<ArgumentException>(() => control.Init(page.Component, new[] { new ChannelGridRowInfo() }, new ChannelGridColumnInfo[0]));

            int before = requests;
            // After Dispose, the grid's ApplyDefaultValues raises no more default requests through
            // the control.
            control.Dispose();
            ((Grid.ChannelGrid)grid).ApplyDefaultValues();
            Assert.Equal(before, requests);
        }
    }
}
