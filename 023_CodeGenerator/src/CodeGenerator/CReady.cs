/*
 * Ready state whose entry action sets and exit action clears the device's ready flag, so the flag
 * is up only while the machine sits in Ready.
 */
namespace CodeGenerator
{
    internal class CReady : Framework.RTCommonState
    {
        public CReady(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void SetReadyProperty(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            // Both actions are skipped when the run context is not an MSDevice, for example with
            // the parameterless StateMachine.
            if (msDevice != null)
            {
                msDevice.SetReadyProperty();
            }
        }
        public void ResetReadyProperty(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            if (msDevice != null)
            {
                msDevice.ResetReadyProperty();
            }
        }
    }
}
