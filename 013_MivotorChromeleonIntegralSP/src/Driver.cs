// The IntegralSP driver: the class the instrument controller loads. Init reads the configuration
// and creates the IntegralSPDevice with its symbols, Connect opens the module and starts the
// polling, Disconnect and Exit close both.
using System;
using System.IO;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.IntegralSP
{
    [DriverID("Mivotor.Chromeleon.IntegralSP")]
    public class Driver : IDriver
    {
        /// <summary>The configuration file read when the controller gives none: beside the driver assembly.</summary>
        public const string DefaultConfigurationFile = "IntegralSP.config.xml";

        private readonly string m_ConfigurationFile;
        private IDDK m_DDK;
        private Timer m_PollTimer;

        public Driver()
            : this(Path.Combine(Path.GetDirectoryName(typeof(Driver).Assembly.Location), DefaultConfigurationFile))
        {
        }

        public Driver(string configurationFile)
        {
            m_ConfigurationFile = configurationFile;
        }

        internal IntegralSPDevice Main { get; private set; }

        internal DriverConfiguration Cfg { get; private set; }

        internal ModuleComm Comm { get; private set; }

        /// <summary>Guards the device's queues and its polling.</summary>
        internal object DataLock { get; } = new object();

        public void Init(IDDK ddk)
        {
            m_DDK = ddk;
            Cfg = DriverConfiguration.Load(m_ConfigurationFile);
            Comm = new ModuleComm();
            Main = new IntegralSPDevice(this, ddk, Cfg.DeviceName());
            Main.Init();
        }

        /// <summary>Opens the module and starts polling. Called while connected, it reconnects.</summary>
        public void Connect()
        {
            Comm.Connect(Cfg.UsbAddress());
            Main.OnReconnect();
            int interval = Cfg.PollInterval();
            if (interval > 0 && m_PollTimer == null)
                m_PollTimer = new Timer(OnPollTimer, null, interval, interval);
        }

        public void Disconnect()
        {
            StopPolling();
            Main.OnDisconnect();
            Comm.Disconnect();
        }

        public void Exit()
        {
            StopPolling();
            Main.Exit();
            Comm.Disconnect();
        }

        /// <summary>
        /// One polling pass. When the device dropped the module link after a communication fault,
        /// the link is opened again and the device reconnected first.
        /// </summary>
        internal void Poll()
        {
            if (Main.IsConnected && !Comm.IsConnected)
            {
                Comm.Connect(Cfg.UsbAddress());
                Main.OnReconnect();
            }
            Main.ProcessDeviceTask();
        }

        private void OnPollTimer(object state)
        {
            try
            {
                Poll();
            }
            catch (Exception ex)
            {
                m_DDK.AuditMessage(AuditLevel.Error, ex.Message);
            }
        }

        private void StopPolling()
        {
            if (m_PollTimer != null)
            {
                m_PollTimer.Dispose();
                m_PollTimer = null;
            }
        }

        /// <summary>
        /// Reads the hardware option string from the module at usbAddress, over a link of its own,
        /// since the configuration is read before the driver connects.
        /// </summary>
        internal void GetHardwareOptions(string usbAddress, out string hardwareOptions)
        {
            var comm = new ModuleComm();
            comm.Connect(usbAddress);
            hardwareOptions = ReadHardwareOption(comm);
            comm.Disconnect();
        }

        /// <summary>The option string "first#second" of the two option words; a failed read gives 0.</summary>
        internal string ReadHardwareOption(ModuleComm comm)
        {
            byte[] data = new byte[4];
            uint first = comm.SendGetCmd(CID.GetHardwareOption1, data, 4) ? BitConverter.ToUInt32(data, 0) : 0;
            data = new byte[4];
            uint second = comm.SendGetCmd(CID.GetHardwareOption2, data, 4) ? BitConverter.ToUInt32(data, 0) : 0;
            return first + "#" + second;
        }

        /// <summary>
        /// The module reports a rotary valve type as one bit, 1 &lt;&lt; style; this turns it into the
        /// style, the index of the ValveType named values. Any other value stays as it is.
        /// </summary>
        internal void ConvertOptionToIndex(ref ushort value)
        {
            for (ushort index = 0; index < 16; index++)
            {
                if (value == (1 << index))
                {
                    value = index;
                    return;
                }
            }
        }
    }
}
