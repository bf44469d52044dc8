/*
 * Running state whose entry action tells the device that acquisition has started; it is entered
 * from StartRun or Waiting once the device reports OnVIRunning.
 */
using Mivotor.Chromeleon.Symbols;

namespace CodeGenerator
{
    internal class CRunning : Framework.RTCommonState
    {
        public CRunning(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void NotifyAcquisitionStarted(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            // Skipped when the run context is not an MSDevice.
            if (msDevice != null)
            {
                msDevice.AcquisitionStarted();
            }
        }
        public void NotifyAcquisitionFinalized(Framework.RTEvent evt, Framework.RTTransition transition)
        {
        }
    }
}
