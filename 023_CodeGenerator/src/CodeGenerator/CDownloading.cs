/*
 * State held while method data is downloaded. Its entry action asks the device to prepare the run
 * and starts an empty event buffer, and BufferEvent appends requests that arrive meanwhile. The
 * exit action posts each buffered event again in arrival order.
 */
using System;
using System.Collections.Generic;

namespace CodeGenerator
{
    internal class CDownloading : Framework.RTCommonState
    {
        public CDownloading(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }

        public void PrepareForRun(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            if (msDevice != null)
            {
                msDevice.PrepareRun();
            }
            // A new list on each entry drops events kept from an earlier run. BufferEvent needs
            // this step to have run, because the list is null before the first entry.
            m_bufferedEvents = new List<Framework.RTEvent>();
        }

        public void RunBufferedEvent(Framework.RTEvent evt, Framework.RTTransition transition)
        {
            Brimerel.LegacyMSDriver.MSDevice msDevice = m_runContext as Brimerel.LegacyMSDriver.MSDevice;
            foreach (Framework.RTEvent bufferedEvt in m_bufferedEvents)
            {
                m_stateMachine.PostEvent(bufferedEvt.Type, bufferedEvt.AdditionalData);
                if (msDevice != null)
                {
                    msDevice.OutputAuditMessage(Mivotor.Chromeleon.Symbols.AuditLevel.MethodDetailed,
                        string.Format(Brimerel.LegacyMSDriver.Properties.Resources.msgEventExecuted, bufferedEvt.Type));
                }
            }
        }

        public void BufferEvent(Framework.RTEvent evt)
        {
            m_bufferedEvents.Add(evt);
        }

        private List<Framework.RTEvent> m_bufferedEvents;
    }
}
