namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>
    /// Selects what QueryInformation returns; the answer comes back as a plain object.
    /// </summary>
    public enum InformationType
    {

        /// <summary>
        /// Identifies the Device Family to which this type of device belongs. 
        /// All devices in a family have a common controlling interface type - some families contain only one type of device, while others may contain multiple devices.
        /// This information is used in two areas. 
        ///  First, the InstrumentSetup user interface is able to support devices that are organized into device families.
        ///    - It uses the knowledge of a device family to provide a single configuration user interface for the entire set of hardware components. 
        ///      The configuration tabs available in the instrument setup are a function of the device family to which each controller is connected. 
        ///      For example, all QuanTris devices would return a 'QuanTris', all MassTech devices would return a 'MassTech' and all TSQ and WSQ devices would return a 'Quantum'.
        /// Second, the instrument controller uses the device family to instantiate the appropriate user interface to aggregate shared peripherals. 
        /// 
        /// Valid values are currently: ICAP, LTQ, MassTech, Penelope, Pilchard, QuanTris, Quantum, PDA, IsoLink.
        /// </summary>
        DeviceFamily = 0,


        /// <summary>
        /// The help entries are numbered from 100, apart from DeviceFamily at 0. The numbers cross
        /// COM through QueryInformation, so keep them fixed.
        /// </summary>
        MethodEditorHelpAvailable = 100,

        ConfigurationHelpAvailable = 101
    }
}
