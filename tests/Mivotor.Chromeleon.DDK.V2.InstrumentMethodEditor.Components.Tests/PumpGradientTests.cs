/*
 * Tests the pump gradient page's button for the equilibration stage. A stage added and removed
 * while the page stays entered goes away without a question. A stage that was already there when
 * the page was entered is removed only after the user confirms with "Yes".
 */
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Host;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components.Tests
{
    public class PumpGradientTests
    {
        [Fact]
        public void EquilibrationStage_IsAddedAndRemoved_AskingOnlyForAStageThatWasThereOnEntry()
        {
            var host = new TestHost("Pump");
            var gradient = new PumpGradientComponent();
            // The page is created before Initialize so that page.Component can be handed to the
            // component.
            var page = (Page)host.Model.CreatePage(gradient, "Gradient", host.Device);
            gradient.Initialize(host.System.PumpSubsystem.CreatePumpDescription(host.Device), page.Component);
            host.Enter(page);
            var button = TestHost.Find<Button>(gradient, "m_ButtonAddRemoveEqStage");
            var stages = host.Method.Stages;

            Assert.Equal(Properties.Resources.ButtonTextAddEqStage, button.Text);
            button.PerformClick();
            Assert.NotNull(stages.GetStage(SeparationMethodStage.Equilibration, false));
            Assert.Equal(Properties.Resources.ButtonTextRemoveEqStage, button.Text);
            button.PerformClick();
            Assert.Null(stages.GetStage(SeparationMethodStage.Equilibration, false));

            // Adds the stage again and re-enters the page, so the stage is now one that was there
            // on entry.
            button.PerformClick();
            host.Leave(page);
            host.Enter(page);
            Assert.Equal(Properties.Resources.ButtonTextRemoveEqStage, button.Text);
            // Answering "No" must keep the stage.
            using (TestHost.AnswerMessageBox("No"))
                button.PerformClick();
            Assert.NotNull(stages.GetStage(SeparationMethodStage.Equilibration, false));
            using (TestHost.AnswerMessageBox("Yes"))
                button.PerformClick();
            Assert.Null(stages.GetStage(SeparationMethodStage.Equilibration, false));
            Assert.Equal(Properties.Resources.ButtonTextAddEqStage, button.Text);
        }
    }
}
