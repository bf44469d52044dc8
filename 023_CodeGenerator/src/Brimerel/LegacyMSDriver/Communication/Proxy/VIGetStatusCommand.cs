/*
 * Asks the VI for its current status. When built with a queue, it passes the result to that
 * queue's EmitDeviceStatusChanged, which raises status events and arms the queue's one-time static
 * property poll. CommunicationQueue creates one instance bound to itself and re-posts it about
 * every second.
 */
using System;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class VIGetStatusCommand : IVICommand, ICommunicationCommand
    {
        private CommunicationQueue m_queue = null;
        public VIGetStatusCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public VIGetStatusCommand(CommunicationQueue queue)
        {
            CmdState = CommandState.INITIALIZED;
            m_queue = queue;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                var arguments = new object[] { };
                object result;
                CommunicationResult = viController.ExecuteInterfaceFunction("GetStatus", arguments, typeof(DeviceStatus), out result);
                Result = result;
                if (m_queue != null)
                {
                    // The parameterless constructor leaves m_queue null, so such instances only
                    // store the status in Result.
                    m_queue.EmitDeviceStatusChanged((DeviceStatus)result);
                }
            }
            else
            {
                CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
            }
        }

        public CommandState CmdState { get; set; }

        public VICommunicationResult CommunicationResult { get; set; }

        public object Result { get; set; }

        public Exception CommunicationException { get; set; }
    }
}
