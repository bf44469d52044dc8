/*
 * Stopping state whose entry action asks the device to stop the run; it is left once the device
 * reports it is ready to download again.
 */
namespace CodeGenerator
{
    internal class CStopping : Framework.RTCommonState
    {
        public CStopping(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void StopAcquisition(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            if (msDevice != null)
            {
                msDevice.StopRun();
            }
        }
    }
}
