// The driver's link to the module: command codes with their value go out with Send, register
// ids with SendGetCmd, which reads a register or, given a request, writes it. The module at the
// configured address is reached through the stand-in in stubs/Mivotor.Chromeleon.IntegralSP.Module.
using System;
using Mivotor.Chromeleon.IntegralSP.Module;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal class ModuleComm
    {
        private IntegralSPModule m_Module;

        internal bool IsConnected => m_Module != null;

        internal void Connect(string usbAddress)
        {
            m_Module = IntegralSPModule.Open(usbAddress);
        }

        internal void Disconnect()
        {
            m_Module = null;
        }

        internal bool Send(ushort id) => Send(id, new byte[0]);

        internal bool Send(ushort id, ushort value) => Send(id, BitConverter.GetBytes(value));

        internal bool Send(ushort id, float value) => Send(id, BitConverter.GetBytes(value));

        internal bool Send(ushort id, byte[] data)
        {
            IntegralSPModule module = m_Module;
            return module != null && module.Send(id, data);
        }

        /// <summary>Reads length bytes of the register id into response.</summary>
        internal bool SendGetCmd(ushort id, byte[] response, uint length) => SendGetCmd(id, response, length, 1);

        /// <summary>Reads the register, trying up to attempts times.</summary>
        internal bool SendGetCmd(ushort id, byte[] response, uint length, uint attempts)
        {
            IntegralSPModule module = m_Module;
            for (uint attempt = 0; module != null && attempt < Math.Max(attempts, 1); attempt++)
            {
                if (module.Query(id, null, 0, response, length))
                    return true;
            }
            return false;
        }

        /// <summary>Writes requestLength bytes of request to the register id; the module's acknowledge goes to response.</summary>
        internal bool SendGetCmd(ushort id, byte[] request, uint requestLength, byte[] response, uint responseLength)
        {
            IntegralSPModule module = m_Module;
            return module != null && module.Query(id, request, requestLength, response, responseLength);
        }
    }
}
