/*
 * Entry action of the CheckVIState state. It clears the device's ready flag, reads the VI status,
 * and posts OnVIReadyToDownload (leading to Ready) or OnVINotConnected (leading toward Final). Any
 * other status posts nothing, so the machine stays here until another event arrives. Nothing
 * happens when the run context is not an MSDevice.
 */
namespace CodeGenerator
{
    internal class CCheckVIState : Framework.RTCommonState
    {
        public CCheckVIState(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void CheckVIStateAndResetReadyProperty(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            if (msDevice != null)
            {
                msDevice.ResetReadyProperty();
                if (msDevice.VIDeviceStatus == Brimerel.LegacyMSDriver.Communication.DeviceStatus.ReadyToDownload)
                {
                    m_stateMachine.PostEvent(EventType.OnVIReadyToDownload, null);
                }
                else if (msDevice.VIDeviceStatus == Brimerel.LegacyMSDriver.Communication.DeviceStatus.NotConnected)
                {
                    m_stateMachine.PostEvent(EventType.OnVINotConnected, null);
                }
            }
        }
    }
}
