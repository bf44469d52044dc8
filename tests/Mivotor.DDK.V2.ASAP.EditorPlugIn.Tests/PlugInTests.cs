/*
 * Checks what the ASAP plug-in sets up when a session opens: wizard pages, device models and
 * device views for the plain and capped pH descriptions, the conditions for adding the pH page,
 * and a full run of the example host. Descriptions are changed through the edit callback of
 * AsapTestHost.Open, so a single property can be altered or removed before the plug-in reads it.
 */
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Xunit;
using static Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests.AsapTestHost;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn.Tests
{
    public class PlugInTests
    {
        [Fact]
        public void InitializeAddsTheSamplerPagesAndOnlyForACappedDeviceWithAPhCellTheFractionAndPhPages()
        {
            var plain = Open(Plain, EditMode.Wizard);
            Assert.Equal(new[] { "Inject", "General", "Sample Preparation", "User-Defined Program" }, plain.WizardPages.Select(p => p.Caption));
            // The plain description yields one device model, and its device view lists the same
            // four pages as the wizard, in the same order.
            var model = plain.PlugIns[0].DeviceModelsImpl.Models.Single();
            Assert.Equal("Autosampler Settings", model.DeviceName);
            Assert.Equal("Autosampler: Sampler", model.DeviceType);
            Assert.Equal(new[] { "Inject", "General", "Sample Preparation", "User-Defined Program" },
                plain.DeviceViews.Single().Value.Pages.Select(p => p.Caption));

            var full = Open(CappedPh, EditMode.Wizard);
            // The capped pH description adds a second model, and its view orders come out as
            // AutoSampler then Fraction.
            Assert.Equal(2, full.PlugIns[0].DeviceModelsImpl.Models.Count());
            Assert.Equal(new[] { "Inject", "General", "Sample Preparation", "User-Defined Program", "pH/Conductivity", "Fraction Collection", "Fractionation" },
                full.WizardPages.Select(p => p.Caption));
            Assert.Equal(new[] { "AutoSampler", "Fraction" }, full.DeviceViews.Select(v => v.Value.Order.ToString()));
        }

        /// <summary>
        /// Each row breaks one condition: a buffer tubing volume of exactly 500, or no MaxPH
        /// property at all; either one is enough to drop the pH page.
        /// </summary>
        [Theory]
        [InlineData("BufferTubingVolume", "500")]
        [InlineData("MaxPH", null)]
        public void ThePhPageNeedsMoreThan500MicrolitersOfBufferTubingAndAMaxPh(string property, string value)
        {
            var session = Open(CappedPh, EditMode.Wizard, device =>
            {
                var element = device.Elements("Property").Single(e => (string)e.Attribute("name") == property);
                // A null value removes the property element instead of setting its value.
                if (value == null) element.Remove(); else element.SetAttributeValue("value", value);
            });
            Assert.DoesNotContain("pH/Conductivity", session.WizardPages.Select(p => p.Caption));
        }

        [Fact]
        public void TheExampleHostWalksTheWizardAndPrintsTheMethod()
        {
            var writer = new System.IO.StringWriter();
            var table = DeviceDescription.Load(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, Plain));
            // Run walks the wizard, prints the method to the writer and returns 0 on success.
            Assert.Equal(0, MethodEditorHost.Program.Run(typeof(PlugIn).Assembly, table, EditMode.Wizard, true, writer));
            string output = writer.ToString();
            Assert.Contains("Loaded Mivotor.DDK.V2.ASAP.EditorPlugIn.PlugIn for Sampler (AS-AP)", output);
            Assert.Contains("Sampler.Inject", output);
        }
    }
}
