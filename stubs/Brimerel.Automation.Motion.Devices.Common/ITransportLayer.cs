// Stand-in for the motion devices' transport layer contract (Brimerel.Automation.Motion.Devices.Common):
// sends one command packet to a device address and hands back its reply packet. The real bus is not here;
// whoever drives a device hands in an implementation.
using System;

namespace Brimerel.Automation.Motion.Devices.Common
{
    public partial interface ITransportLayer
    {
        void Transaction(ulong address, byte[] command, out byte[] reply);
    }

    public partial class TransportLayerException : Exception
    {
        public TransportLayerException(string message) : base(message)
        {
        }
    }
}
