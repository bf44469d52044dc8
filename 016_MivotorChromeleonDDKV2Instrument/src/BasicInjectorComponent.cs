using System;
using System.ComponentModel;
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.InternalComponents;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    /// <summary>
    /// Represents a basic component for the modelling of injector devices.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This component does the following:
    /// </para>
    /// <list type="bullet">
    /// <item>Creates and manages instances of the <see cref="IInjectorDevice"/> interface 
    /// through the <see cref="InjectorDevice"/> property.</item>
    /// <item>Installs the injector device into the injector subsystem of the instrument configuration.</item>
    /// <item>Acts as a command handler for the inject command through the <see cref="InjectCommandHandler"/> property.</item>
    /// <item>Creates a method component based on the ready propery (symbol child called "Ready") of the device symbol 
    /// if that symbol exists and registers it as a ready-for-inject device of the injector subsystem.</item>
    /// </list>
    /// </remarks>
    public class BasicInjectorComponent
    {
        private const string SymbolNameInject = "Inject";
        private const string SymbolNameReady = "Ready";
        private IInjectorDevice m_InjectorDevice;
        private InjectCommandHandler m_InjectorCommmandHandler;
        private IDeviceModel m_DeviceModel;
        private IEditorComponent m_WaitReadyComponent;

        private bool m_AutoEnableDeviceComponentOnSelectionChange = true;

        /// <summary>
        /// Creates an instance of the <see cref="BasicInjectorComponent"/> class with the specified 
        /// model and device symbol. 
        /// The model is created with an injector device, that has an inject command but doesn't provide an injection parameter.
        /// </summary>
        /// <param name="deviceModel">Model whose component is used to install the injector device.</param>
        /// <param name="deviceSymbol">Symbol of the injector device.</param>
        /// <exception cref="ArgumentNullException">Thrown if either of the parameters is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="deviceSymbol"/> does not have an 'Inject' command.</exception>
        public BasicInjectorComponent(IDeviceModel deviceModel, ISymbol deviceSymbol)
        {
            if (deviceModel == null)
                throw new ArgumentNullException("deviceModel");
            if (deviceSymbol == null)
                throw new ArgumentNullException("deviceSymbol");
            // The 'Inject' child must be a command. A missing child or a child of another type
            // fails here, before anything is added to the injector subsystem, so a rejected symbol
            // leaves no device registered.
            if (!(deviceSymbol.Child(SymbolNameInject) is ICommand))
                throw new ArgumentException("Symbol of injector device must have an 'Inject' command.", "deviceSymbol");

            m_DeviceModel = deviceModel;
            IEditorComponent editor = deviceModel.Component;
            // Adding the symbol to the subsystem's injector devices is what creates the device;
            // each component instance adds exactly one.
            m_InjectorDevice = editor.SystemComponent.InjectorSubsystem.InjectorDevices.Add(deviceSymbol);
            Construct(m_InjectorDevice, editor, null);
        }

        /// <summary>
        /// Creates an instance of the <see cref="BasicInjectorComponent"/> class with the specified 
        /// model, device symbol, and injection parameter.
        /// The model is created with an injector device, that has an inject command with a parameter.
        /// </summary>
        /// <param name="deviceModel">Model whose component is used to install the injector device.</param>
        /// <param name="deviceSymbol">Symbol of the injector device.</param>
        /// <param name="injectParameter">Injection parameter passed to the inject command handler.</param>
        /// <exception cref="ArgumentNullException">Thrown if either of the parameters except for <paramref name="injectParameter"/> is null.</exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="deviceSymbol"/> does not have an 'Inject' command.</exception>
        public BasicInjectorComponent(IDeviceModel deviceModel, ISymbol deviceSymbol, string injectParameter)
        {
            if (deviceModel == null)
                throw new ArgumentNullException("deviceModel");
            if (deviceSymbol == null)
                throw new ArgumentNullException("deviceSymbol");
            if (!(deviceSymbol.Child(SymbolNameInject) is ICommand))
                throw new ArgumentException("Symbol of injector device must have an 'Inject' command.", "deviceSymbol");

            m_DeviceModel = deviceModel;
            IEditorComponent editor = deviceModel.Component;
            m_InjectorDevice = editor.SystemComponent.InjectorSubsystem.InjectorDevices.Add(deviceSymbol);
            Construct(m_InjectorDevice, editor, injectParameter);
        }

        /// <summary>
        /// Shared by both constructors. injectParameter is null when the constructor without an
        /// injection parameter is used.
        /// </summary>
        private void Construct(IInjectorDevice injectorDevice, IEditorComponent injectorComponent, string injectParameter)
        {
            m_InjectorDevice = injectorDevice;
            m_InjectorCommmandHandler = new InjectCommandHandler(injectorDevice, injectorComponent, injectParameter);

            // The ready component exists only when the device symbol has a numeric 'Ready' child.
            // Otherwise m_WaitReadyComponent stays null, and the selection handler has to allow
            // for that.
            if (injectorDevice.Symbol.Child(SymbolNameReady) is INumericProperty)
            {
                m_WaitReadyComponent = injectorComponent.Children.Add(injectorDevice.Symbol, "Injector_Ready_Property");
                // Registered under the device symbol, which pairs this device with its ready
                // component in the subsystem.
                this.InjectorSubsystem.ReadyForInjectDevices.Add(m_InjectorDevice.Symbol, m_WaitReadyComponent);

                // This runs during construction, while the field still holds its initial true, so
                // the ready component is always enabled here. Changing the property later only
                // affects the selection handler.
                if (m_AutoEnableDeviceComponentOnSelectionChange)
                    m_WaitReadyComponent.SetEnabled(true, false);
            }

            // From here on, selection changes drive the enabled state through the handler below.
            m_InjectorDevice.OnApplyDeviceSelection += InjectorDevice_OnApplyDeviceSelection;
        }

        /// <summary>
        /// With auto-enable on, the whole device model component follows Selected. With it off,
        /// only the ready component follows Selected, and nothing happens if the device has no
        /// ready component. e.UpdateScript is passed through unchanged in both cases.
        /// </summary>
        private void InjectorDevice_OnApplyDeviceSelection(object sender, DeviceSelectionChangeArgs e)
        {
            if (m_AutoEnableDeviceComponentOnSelectionChange)
                m_DeviceModel.Component.SetEnabled(InjectorDevice.Selected, e.UpdateScript);
            else if (m_WaitReadyComponent != null)
                m_WaitReadyComponent.SetEnabled(InjectorDevice.Selected, e.UpdateScript);
        }

        #region public properties

        /// <summary>
        /// Gets the injector device created by an instance of <see cref="BasicInjectorComponent"/>.
        /// </summary>
        public IInjectorDevice InjectorDevice
        {
            get
            {
                return m_InjectorDevice;
            }
        }
        
        /// <summary>
        /// Gets the instance of class <see cref="InjectCommandHandler"/> which is created 
        /// to handle the inject command of the <see cref="InjectorDevice"/>.
        /// </summary>
        public InjectCommandHandler InjectCommandHandler
        {
            get
            {
                return m_InjectorCommmandHandler;
            }
        }

        /// <summary>
        /// Gets or sets a value which indicates if this component
        /// automatically enables or disables the component of the device model inside apply device
        /// selection handler.
        /// </summary>
        /// <remarks>
        /// <para>
        /// By default, this property is <b>true</b> and the enable status of the component of the device model 
        /// is tightly coupled to <see cref="IInjectorDevice.Selected"/>.
        /// </para>
        /// <para> 
        /// If this property is set to <b>false</b>, only the ready component follows 
        /// <see cref="IInjectorDevice.Selected"/> in the apply device selection handler.
        /// </para>
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">Thrown when the device view session is open.</exception>
        public bool AutoEnableDeviceComponentOnSelectionChange
        {
            get
            {
                return m_AutoEnableDeviceComponentOnSelectionChange;
            }
            set
            {
                // The mode can only be changed while no device view session is open. Otherwise the
                // setter throws and the old value is kept.
                if (m_DeviceModel.Component.EditMethod.IsDeviceViewSessionOpen)
                    throw new InvalidOperationException("To set this property, the device view session must not be open.");

                m_AutoEnableDeviceComponentOnSelectionChange = value;
            }
        }
        #endregion public properties

        #region private properties
        /// <summary>
        /// Gets the instance of interface <see cref="IInjectorSubsystem"/> 
        /// of the instrument configuration.
        /// </summary>
        private IInjectorSubsystem InjectorSubsystem
        {
            get
            {
                // Read through the device model on every access rather than cached in a field.
                return m_DeviceModel.Component.SystemComponent.InjectorSubsystem;
            }
        }


        #endregion private properties
    }
}
