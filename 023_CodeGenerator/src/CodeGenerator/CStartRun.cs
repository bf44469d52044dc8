/*
 * StartRun state whose entry action tells the device to start the run, reached from the
 * synchronization junction or WaitingForStart; skipped without an MSDevice run context.
 */
namespace CodeGenerator
{
    internal class CStartRun : Framework.RTCommonState
    {
        public CStartRun(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void StartRun(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            if (msDevice != null)
            {
                msDevice.StartRun();
            }
        }
    }
}
