/*
 * Registers a sampler device model under the plug-in's symbol and gives it one sampler page, shown
 * both as a wizard page at the injector position and in the editor view.
 */
using System.Windows.Forms;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.DDK.V2.GalleVan.TurboMatrix.EditorPlugIn.Properties;

namespace Mivotor.DDK.V2.GalleVan.TurboMatrix.EditorPlugIn {
   [DriverID("PE_TM")]
   public class PETMPlugIn : IInitEditorPlugIn {
      void IInitEditorPlugIn.Initialize(IEditorPlugIn plugIn) {
         IDeviceModel samplerDevice = plugIn.DeviceModels.Add(
            plugIn.Symbol, DeviceIcon.Sampler
            );

         SamplerPage samplerPage = new SamplerPage(plugIn.Symbol, samplerDevice);
         // The page created here is added to both the wizard and the editor device view.
         IPage samplerWizardPage = samplerDevice.CreatePage(
             samplerPage, Resources.CaptionSamplerPage, plugIn.Symbol
             );
         samplerDevice.WizardPages.Add(
            samplerWizardPage, WizardPageOrder.InjectorPage
            );
         samplerDevice.EditorDeviceViews.Add(
            EditorViewOrder.EditorView
            ).Pages.Add(samplerWizardPage);
      }
   }
}
