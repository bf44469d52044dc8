/*
 * Checks the SmartX plug-in for the pump module end to end. Each test loads the pump description
 * XML and may rewrite parts of its text. It then lets the plug-in initialize a fresh context the
 * way Start sets it up. The test walks the startup, shutdown and standby settings trees with Node
 * and changes selections or values. Finally it reads the generated steps through Steps and Texts,
 * comparing their rendered time and text. Every test calls Start anew, so no settings or steps
 * carry over, and text replacement is the only way a test varies the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.SmartX;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.DDK.V2.VPump.SmartXPlugIn;
using Xunit;

namespace Mivotor.DDK.V2.VPump.SmartXPlugIn.Tests
{
    public class SmartXPlugInTests
    {
        /// <summary>
        /// Prefix of the pump's symbol path as it appears in step texts, e.g. Pump + "Flow = 1.000
        /// ml/min".
        /// </summary>
        const string Pump = "PumpModule.Pump.";

        /// <summary>Loads the pump description (with text replaced), and initializes the plug-in the way the host
        /// does: the class with the module's driver ID that implements IInitSmartXPlugIn.</summary>
        static SmartXPlugInContext Start(params string[] replacements)
        {
            // The description is read from the test output folder, so VPump.device.xml has to sit
            // next to the test assembly.
            string xml = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VPump.device.xml"));
            // Arguments come as find/replace pairs applied in order with string.Replace on every
            // occurrence, so a later pair sees the text left by earlier ones; an odd count makes
            // replacements[i + 1] run past the array.
            for (int i = 0; i < replacements.Length; i += 2) xml = xml.Replace(replacements[i], replacements[i + 1]);
            var table = DeviceDescription.Parse(XDocument.Parse(xml));
            // Single demands exactly one device with this driver, so a replacement that adds or
            // removes such a device makes Start throw.
            var module = table.FindDevicesOfDriver("Brimerel.Vanquish.BinaryPump").Single();
            var context = new SmartXPlugInContext(module, new EditMethod(table, EditMode.Edit));
            // The plug-in class is looked up by the module's driver ID and the IInitSmartXPlugIn
            // interface in the assembly that holds PlugIn; Single fails the test if none or
            // several match.
            var type = MethodEditorSession.FindPlugInTypes(typeof(PlugIn).Assembly, module.DriverID, typeof(IInitSmartXPlugIn)).Single();
            ((IInitSmartXPlugIn)Activator.CreateInstance(type)).Initialize(context);
            return context;
        }

        /// <summary>
        /// Steps are built anew on each call, so tests call this again after changing a selection
        /// or value to see the effect.
        /// </summary>
        static SmartXStep[] Steps(SmartStartupContext smartX, StartupScope scope = StartupScope.Startup)
        {
            return smartX.Tasks.CreateSteps(scope).ToArray();
        }

        static string[] Texts(IEnumerable<SmartXStep> steps, string stage)
        {
            // Each entry renders as whole seconds, the letter s and the step text, e.g. "5s Wait
            // PumpModule.Pump.Purge = Off"; steps of other stages are dropped.
            return steps.Where(s => s.Stage == stage).Select(s => s.Time.Seconds.ToString("0") + "s " + s.Text).ToArray();
        }

        static SmartXSettingsNode Node(ISmartXSettingsNode parent, string name)
        {
            // Depth-first pre-order search by exact name: the parent itself wins, otherwise the
            // first child subtree with a match, so with duplicate names the first in tree order is
            // returned, and null when nothing matches.
            var found = parent.Name == name ? parent : parent.Children.Select(c => Node(c, name)).FirstOrDefault(n => n != null);
            // The cast lets null through but throws if the match is not a SmartXSettingsNode.
            return (SmartXSettingsNode)found;
        }

        /// <summary>
        /// The stock description carries the Horizon model text, so Start(Horizon, FSeries)
        /// switches the pump to the other series.
        /// </summary>
        const string Horizon = "VH-P10-A", FSeries = "VF-P20-A";

        [Fact]
        public void Initialize_HangsEachFlowDeviceIntoStartupShutdownAndStandby()
        {
            // An empty Tray device is inserted before the pump; the Single calls show only the
            // pump reaches each tree, under its module in startup and directly below the root in
            // shutdown and standby.
            var context = Start("<Device name=\"Pump\">", "<Device name=\"Tray\" />\n<Device name=\"Pump\">");

            var module = context.Startup.Settings.Root.Children.Single();
            Assert.Equal("PumpModule", module.Name);
            Assert.Equal("Pump", module.Children.Single().Name);
            Assert.Equal("Pump", context.Shutdown.Settings.Root.Children.Single().Name);
            Assert.Equal("Pump", context.Standby.Settings.Root.Children.Single().Name);
        }

        [Fact]
        public void StartupPump_RampsFlowFromZeroOverOneMinute()
        {
            var steps = Steps(Start().Startup);

            // Time.Minutes gives the ramp's ends: flow 0.000 at minute 0 and the final 1.000
            // ml/min at minute 1.
            var flow = steps.Where(s => s.Text.StartsWith(Pump + "Flow =")).Select(s => s.Time.Minutes + " " + s.Text).ToArray();
            Assert.Equal(new[] { "0 " + Pump + "Flow = 0.000 ml/min", "1 " + Pump + "Flow = 1.000 ml/min" }, flow);
        }

        [Fact]
        public void StartupPump_ConvertsAndClipsTheFinalFlowIntoTheFlowUnit()
        {
            // With the flow range changed to max 500 µl/min, the 1.000 ml/min final flow becomes
            // 1000 µl/min, above the maximum, so the step is clipped to 500.000.
            var steps = Steps(Start("max=\"5\" unit=\"ml/min\"", "max=\"500\" unit=\"µl/min\"").Startup);

            Assert.Contains(steps, s => s.Text == Pump + "Flow = 500.000 µl/min");
        }

        [Fact]
        public void StartupPump_SmartStrokeOnlyForHorizonModels()
        {
            var horizon = Start();
            var other = Start(Horizon, FSeries);

            // The SmartStroke category exists on the Horizon model but starts unselected and adds
            // no step until selected; the other series has no such node at all.
            var category = Node(horizon.Startup.Settings.Root, "SmartStroke");
            Assert.False(category.Selected);
            Assert.DoesNotContain(Steps(horizon.Startup), s => s.Text.Contains("SmartStroke"));
            category.Selected = true;
            Assert.Contains(Steps(horizon.Startup), s => s.Stage == "System" && s.Text == Pump + "SmartStroke = Off");
            Assert.Null(Node(other.Startup.Settings.Root, "SmartStroke"));
        }

        [Fact]
        public void StartupPump_ManualPurgeTellsAboutTheScrewAndTurnsThePurgeOffAfterFiveSeconds()
        {
            // On the other series with stock purge settings the pump is purged by hand, with purge
            // flow 3.0 and purge time 60 as defaults.
            var context = Start(Horizon, FSeries);

            Assert.Equal(3.0, ((SmartXPropertyNode)Node(context.Startup.Settings.Root, "Purge flow")).Value);
            Assert.Equal(60, ((SmartXPropertyNode)Node(context.Startup.Settings.Root, "Purge time")).Value);
            var equilibrate = Texts(Steps(context.Startup), "Equilibrate");
            // Take(2) keeps the first two screw or Purge lines of the stage in order, so the open
            // message must precede Purge = On, both at 0 s.
            Assert.Equal(new[] { "0s Message Open the purge screw of the pump.", "0s " + Pump + "Purge = On" },
                equilibrate.Where(t => t.Contains("screw") || t.Contains("Purge =")).Take(2));
            // At 5 s the purge is switched off and the user is told to close the screw; the
            // DaedalusReady marker at 5 s keeps that step from starting earlier.
            Assert.Contains("5s Wait " + Pump + "Purge = Off", equilibrate);
            Assert.Contains("5s Message Close the purge screw of the pump.", equilibrate);
            Assert.Contains("5s (DaedalusReady starts no earlier than this)", equilibrate);
            Assert.NotNull(Node(context.Startup.Settings.Root, "Flush system"));
        }

        [Theory]
        [InlineData(Horizon, "No")]
        [InlineData(FSeries, "Yes")]
        public void StartupPump_NoManualPurgeForHorizonOrPurgeViaSampler(string model, string purgeViaSampler)
        {
            // The first pair picks the model, the second the purge-via-sampler value; both the
            // Horizon model with No and the other series with Yes get purge flow 2.0, time 30, no
            // screw message and no Flush system node.
            var context = Start(Horizon, model, "values=\"No=0;Yes=1\" value=\"No\"", "values=\"No=0;Yes=1\" value=\"" + purgeViaSampler + "\"");
            var root = context.Startup.Settings.Root;

            Assert.Equal(2.0, ((SmartXPropertyNode)Node(root, "Purge flow")).Value);
            Assert.Equal(30, ((SmartXPropertyNode)Node(root, "Purge time")).Value);
            Assert.DoesNotContain(Steps(context.Startup), s => s.Text.Contains("screw"));
            Assert.Null(Node(root, "Flush system"));
        }

        [Fact]
        public void StartupPump_PurgeStepsOnlyWhenDeviceAndPurgeCategoryAreSelected()
        {
            var context = Start(Horizon, FSeries);
            // Deselecting only the purge category removes the purge steps and the DaedalusReady
            // marker; deselecting the pump device itself leaves no startup steps at all.
            Node(context.Startup.Settings.Root, "Purge pump").Selected = false;

            var equilibrate = Texts(Steps(context.Startup), "Equilibrate");
            Assert.DoesNotContain(equilibrate, t => t.Contains("Purge =") || t.Contains("screw") || t.Contains("DaedalusReady"));
            Node(context.Startup.Settings.Root, "Purge pump").Selected = true;
            Node(context.Startup.Settings.Root, "Pump").Selected = false;
            Assert.Empty(Steps(context.Startup));
        }

        [Fact]
        public void StartupPump_IsocraticPumpSetsNoComposition()
        {
            // Without the default attribute on the %B struct there is neither a %B node nor a
            // %B.Value step.
            var context = Start("<Struct name=\"%B\" default=\"Value\">", "<Struct name=\"%B\">");

            Assert.Null(Node(context.Startup.Settings.Root, "%B"));
            Assert.DoesNotContain(Steps(context.Startup), s => s.Text.Contains("%B.Value"));
        }

        [Fact]
        public void StartupPump_DeviceWithoutFlowIsRejected()
        {
            var context = Start();
            var device = context.Symbol.Child("Pump");
            // The category node only gives the component a valid parent; the failing argument is
            // Pressure, a symbol without a flow property.
            var node = context.Startup.Settings.CreateCategoryNode(new SettingsID(device, "Other"), "Other");
            var noFlow = context.Symbol.Child("Pump.Pressure");

            var error = Assert.Throws<ArgumentException>(() => new StartupPumpFlowDeviceComponent(context.Startup, noFlow, node));
            Assert.StartsWith("The device must have a flow property.", error.Message);
        }

        [Theory]
        [InlineData(Horizon, "1.0 %")]
        [InlineData(FSeries, "3.0 %")]
        public void StartupPressure_RippleDefaultDependsOnSeries(string model, string ripple)
        {
            var steps = Steps(Start(Horizon, model).Startup);

            // Substring(3) strips a three-character time prefix such as "0s ", so the match holds
            // only for steps before 10 s.
            Assert.Contains(Pump + "Pressure.Ripple.UpperLimit = " + ripple, Texts(steps, "Standby").Select(t => t.Substring(3)));
        }

        [Theory]
        [InlineData("bar", "5.0 bar", 100, 104)]
        [InlineData("psi", "72.5 psi", 100, 172)]
        public void StartupPressure_UpperLimitMustExceedLowerByFiveBar(string unit, string gap, double lower, double upper)
        {
            // Every unit="bar" in the description is replaced; the gap is five bar in the chosen
            // unit, so in psi 100 and 172 (gap 72 below 72.5) fail while 173 passes, and in bar
            // 104 fails and 105 passes.
            var context = Start("unit=\"bar\"", "unit=\"" + unit + "\"");
            var lowerNode = (SmartXPropertyNode)Node(context.Startup.Settings.Root, "Lower pressure limit");
            var upperNode = (SmartXPropertyNode)Node(context.Startup.Settings.Root, "Upper pressure limit");

            lowerNode.Value = lower;
            upperNode.Value = upper;
            Assert.Equal("The upper pressure limit must be at least " + gap + " above the lower pressure limit.", upperNode.ErrorText);
            // While the upper limit is in error no Pressure.UpperLimit step is generated.
            Assert.DoesNotContain(Steps(context.Startup), s => s.Text.StartsWith(Pump + "Pressure.UpperLimit"));
            upperNode.Value = upper + 1;
            Assert.Null(upperNode.ErrorText);
        }

        [Fact]
        public void StartupPressure_StandbyAndUnloadSetTheLowestLowerLimitAndTheUpperSetting()
        {
            // Raising the lower limit's minimum to 2 shows that standby and unload use the lowest
            // allowed value, 2.0 bar, next to the 800 bar upper setting.
            var context = Start("name=\"LowerLimit\" min=\"0\"", "name=\"LowerLimit\" min=\"2\"");
            ((SmartXPropertyNode)Node(context.Startup.Settings.Root, "Upper pressure limit")).Value = 800;

            var startup = Steps(context.Startup, StartupScope.Startup);
            var standbyActions = Steps(context.Startup, StartupScope.StandbyActions);
            var expected = new[] { "0s " + Pump + "Pressure.LowerLimit = 2.0 bar", "0s " + Pump + "Pressure.UpperLimit = 800.0 bar" };
            // Skip(1) drops the first Pressure step of the Standby stage, so only the lower and
            // upper limit steps are compared.
            Assert.Equal(expected, Texts(startup, "Standby").Where(t => t.Contains("Pressure.")).Skip(1));
            // The UnloadMethod stage is empty in the Startup scope and gets the same two steps
            // only in the StandbyActions scope.
            Assert.Empty(Texts(startup, "UnloadMethod"));
            Assert.Equal(expected, Texts(standbyActions, "UnloadMethod"));
        }

        [Fact]
        public void ShutdownStandby_CustomGradientRampDownPressureAndSmartStroke()
        {
            var context = Start();
            var shutdown = context.Shutdown.Settings.Root;
            var gradient = (SmartXCustomGradientNode)Node(shutdown, "Define flow gradient");

            // Shutdown has a flow gradient category that standby lacks, and the gradient cannot be
            // deselected.
            Assert.Equal(new[] { "Define flow gradient", "Final flow", "Pressure limits", "SmartStroke" }, shutdown.Children.Single().Children.Select(c => c.Name));
            Assert.Equal(new[] { "Final flow", "Pressure limits", "SmartStroke" }, context.Standby.Settings.Root.Children.Single().Children.Select(c => c.Name));
            Assert.False(gradient.IsSelectable);
            // Default ramp-down: 0.500 ml/min and both pressure limits at 0 s, then flow 0 at 60
            // s.
            Assert.Equal(new[] { "0s " + Pump + "Flow = 0.500 ml/min", "0s " + Pump + "Pressure.LowerLimit = 0.0 bar",
                "0s " + Pump + "Pressure.UpperLimit = 1000.0 bar", "60s " + Pump + "Flow = 0.000 ml/min" }, Texts(Steps(context.Shutdown, StartupScope.All), "RampDown"));

            // Adding a point at 2 minutes with 0.1 yields a further step at 120 s.
            gradient.Points.Add(new KeyValuePair<MethodTime, double>(MethodTime.FromMinutes(2), 0.1));
            Assert.Contains("120s " + Pump + "Flow = 0.100 ml/min", Texts(Steps(context.Shutdown, StartupScope.All), "RampDown"));

            // Only standby emits a Ready step, turning SmartStroke outside queue runs off once its
            // category is selected; shutdown never does.
            Assert.Empty(Texts(Steps(context.Standby, StartupScope.All), "Ready"));
            Node(context.Standby.Settings.Root, "SmartStroke").Selected = true;
            Assert.Equal(new[] { "0s " + Pump + "SmartStrokeOutsideQueueRun = Off" }, Texts(Steps(context.Standby, StartupScope.All), "Ready"));
            Assert.Empty(Texts(Steps(context.Shutdown, StartupScope.All), "Ready"));
        }

        [Fact]
        public void ShutdownStandby_NoSmartStrokeWithoutHorizonOrProperty()
        {
            var other = Start(Horizon, FSeries);
            // Deleting the SmartStroke property element from a Horizon description also removes
            // the SmartStroke node.
            var noProperty = Start("<Property name=\"SmartStroke\" values=\"Off=0;On=1\" value=\"Off\" />", "");

            Assert.Null(Node(other.Shutdown.Settings.Root, "SmartStroke"));
            Assert.Null(Node(noProperty.Standby.Settings.Root, "SmartStroke"));
        }

        [Theory]
        [InlineData("HPG", false)]
        [InlineData("DGP", true)]
        [InlineData("3.9999", true)]
        public void IsDualGradientPump_ComparesTheRoundedModelVariant(string variant, bool expected)
        {
            // Only the variant attribute text changes: HPG is judged not dual gradient, while DGP
            // and the numeric text are.
            var context = Start("value=\"HPG\"", "value=\"" + variant + "\"");

            Assert.Equal(expected, PlugInCommon.IsDualGradientPump(context.Symbol.Child("Pump")));
        }

        [Fact]
        public void IsFlowDeviceUsed_OnlyForAValidFlowAboveZero()
        {
            var context = Start();
            var device = context.Symbol.Child("Pump");
            // A separate edit method on the same symbol table holds one Flow step at the start of
            // the initial conditions, and each check sees later edits of that step's expression.
            var method = new EditMethod((SymbolTable)context.BaseMethod.SymbolTable, EditMode.Edit);
            var step = (IPropertyStep)method.CreateStep(device.Child("Flow"), null);
            method.Stages.GetFirstTimeStepOfStage(SeparationMethodStage.InitialConditions, true).SymbolSteps.Add(step);
            var baseMethod = new BaseMethod(method);

            // No value, 0 and 9 all count as unused and only 0.3 as used, while a symbol without a
            // flow property throws.
            Assert.False(PlugInCommon.IsFlowDeviceUsed(device, baseMethod));
            step.ValueExpression.Parse("0");
            Assert.False(PlugInCommon.IsFlowDeviceUsed(device, baseMethod));
            step.ValueExpression.Parse("9");
            Assert.False(PlugInCommon.IsFlowDeviceUsed(device, baseMethod));
            step.ValueExpression.Parse("0.3");
            Assert.True(PlugInCommon.IsFlowDeviceUsed(device, baseMethod));
            Assert.Throws<ArgumentException>(() => PlugInCommon.IsFlowDeviceUsed(device.Child("Pressure"), baseMethod));
        }
    }
}
