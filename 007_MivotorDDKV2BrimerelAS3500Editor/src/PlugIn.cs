#region Using
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Driver;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System.Windows.Forms;
using Mivotor.DDK.V2.Brimerel.AS3500.EditorPlugIn.Properties;
#endregion

namespace Mivotor.DDK.V2.Brimerel.AS3500.EditorPlugIn
{
  /// <summary>
  /// Editor plug-in for the AS3500 driver. It registers the device as an injector and adds the
  /// options page to the wizard and the editor.
  /// </summary>
  [DriverID("AS3500")]
  public class PlugIn :
    IInitEditorPlugIn
  {
    internal IInjectorDevice InjectorDevice { get; private set; }
    #region Implementation of IEditorPlugIn

    IDeviceModel m_DeviceModel;
    IPage m_OptionsPage;

    public void Initialize(IEditorPlugIn plugIn)
    {
      // Must run first, because UpdateEnablePlugIn reads InjectorDevice, which is set here.
      RegisterSystemComponents(plugIn);

      //Register EditorDeviceModel for AS
      m_DeviceModel = plugIn.DeviceModels.Add(plugIn.Symbol , DeviceIcon.Sampler);

      //Add a new page to edit the Options.
      m_OptionsPage = m_DeviceModel.CreatePage(new OptionsPage(), Resources.PageCaptionOptions, plugIn.Symbol);

      // Register this page in wizard 
      m_DeviceModel.WizardPages.Add(m_OptionsPage, WizardPageOrder.ProviderOptions);

      // Register this page in Editor views
      m_DeviceModel.EditorDeviceViews.Add(EditorViewOrder.Providers).Pages.Add(m_OptionsPage);

      // Subscribe to InjectorDevices_InjectorSelectionChanged
      plugIn.System.InjectorSubsystem.InjectorDevices.InjectorSelectionChanged += InjectorDevices_InjectorSelectionChanged;

      // Sets the initial enabled and visible state before any selection change arrives.
      UpdateEnablePlugIn();

    }

    private void RegisterSystemComponents(IEditorPlugIn plugIn)
    {
      InjectorDevice =                 plugIn.System.InjectorSubsystem.InjectorDevices.Add(plugIn.Symbol);
      plugIn.System.InjectorSubsystem.ReadyForInjectDevices.Add(plugIn.Symbol);
    }
    #endregion

    void InjectorDevices_InjectorSelectionChanged(object sender, EventArgs e)
    {
      UpdateEnablePlugIn();
    }
    /// <summary>
    /// Keeps the device component enabled and the options page visible only while this injector is
    /// selected.
    /// </summary>
    void UpdateEnablePlugIn()
    {
      // Ignore event if we are in "Wizard" mode. Because the symbol equals active, irrespective of the setup
      if (m_DeviceModel.Component.EditMethod.Mode == EditMode.Wizard)
        return;

      // This plug-in is only enabled if the injector symbol element is selected in the injector device symbol
      bool isPlugInActive = InjectorDevice.Selected;
      m_DeviceModel.Component.Enabled = isPlugInActive;
      m_OptionsPage.Visible = isPlugInActive;
    }
  }
}
