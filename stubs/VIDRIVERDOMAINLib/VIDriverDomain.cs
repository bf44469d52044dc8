// Stand-in for the VI server of a mass spectrometer (its COM interop, VIDRIVERDOMAINLib): a plain
// simulated instrument that answers the interface functions that 023's driver calls by name,
// reports its status changes to the event sink that the driver advises, and describes and
// reports a few instrument properties.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VIDRIVERDOMAINLib
{
    /// <summary>Connection of the driver's event sink (IVirEvent, IVirMessage) to the VI.</summary>
    public interface IVIDriverDomain
    {
        void Advise(object eventSink);
        void Unadvise(object eventSink);
    }

    [ProgId("VIDriverDomain.VIDriver")]
    public class VIDriver : IVIDriverDomain, IDisposable
    {
        // The VI's status codes.
        private const int Initializing = 0, ReadyToDownload = 1, ReadyForRun = 4, WaitingForContactClosure = 5, Running = 6, NotConnected = 10, Standby = 11, Off = 12;
        private const int ContactClosure = 1;

        private readonly object m_lock = new object();
        private readonly List<object> m_sinks = new List<object>();
        private int m_status = Initializing;
        private byte[] m_configuration = new byte[0];
        private bool m_locked;
        private DateTime m_runStart;

        public void Advise(object eventSink)
        {
            lock (m_lock)
            {
                m_sinks.Add(eventSink);
            }
        }

        public void Unadvise(object eventSink)
        {
            lock (m_lock)
            {
                m_sinks.Remove(eventSink);
            }
        }

        private void SetStatus(int status)
        {
            object[] sinks;
            lock (m_lock)
            {
                if (m_status == status)
                {
                    return;
                }
                m_status = status;
            }
            Notify("IVirEvent", "VISendEvents", status);
        }

        private void SendMessage(string message)
        {
            Notify("IVirMessage", "VISendMessage", 0, message, 0, 0, Environment.TickCount);
        }

        /// <summary>Calls a method of the named sink interface on every advised sink.</summary>
        private void Notify(string sinkInterface, string method, params object[] arguments)
        {
            object[] sinks;
            lock (m_lock)
            {
                sinks = m_sinks.ToArray();
            }
            foreach (object sink in sinks)
            {
                sink.GetType().GetInterface(sinkInterface).GetMethod(method).Invoke(sink, arguments);
            }
        }

        /// <summary>False while the instrument is unplugged: the VI then reports NotConnected and an error record.</summary>
        public static bool InstrumentConnected = true;

        public long GetStatus()
        {
            if (!InstrumentConnected && m_status != NotConnected)
            {
                SetStatus(NotConnected);
                SendErrorRecord("error", "Instrument connection lost");
            }
            return m_status;
        }

        private void SendErrorRecord(string severity, string message)
        {
            string xml = string.Format("<addErrorRecords><errorRecord seqNo=\"1\" time=\"{0:HH:mm:ss}\" severity=\"{1}\"><errorMsg>{2}</errorMsg></errorRecord></addErrorRecords>", DateTime.Now, severity, System.Security.SecurityElement.Escape(message));
            Notify("IVirEvent", "VIAddErrorRecords", xml);
        }

        public bool Initialize()
        {
            SetStatus(ReadyToDownload);
            return true;
        }

        /// <summary>Prepares a run; with a contact-closure start the VI then waits for the closure.</summary>
        public bool PrepareForRun(string rawFileName, string methodFileName, string sequenceFileName, int sampleRow, object idStartMode, string vial, double injectionVolume, object idFlags)
        {
            // This stub ignores the file names, sample row, vial, volume and flags and writes no
            // raw file, unlike a real VI, which acquires into the named raw file.
            if (m_status != ReadyToDownload)
            {
                return false;
            }
            SetStatus(ReadyForRun);
            if (Convert.ToInt32(idStartMode) == ContactClosure)
            {
                SetStatus(WaitingForContactClosure);
            }
            return true;
        }

        public bool StartRun()
        {
            if (m_status != ReadyForRun && m_status != WaitingForContactClosure)
            {
                return false;
            }
            m_runStart = DateTime.Now;
            SetStatus(Running);
            SendMessage("Acquisition running");
            return true;
        }

        public bool StopRun()
        {
            SetStatus(ReadyToDownload);
            return true;
        }

        public bool Lock()
        {
            lock (m_lock)
            {
                if (m_locked)
                {
                    return false;
                }
                m_locked = true;
                return true;
            }
        }

        public bool Unlock()
        {
            m_locked = false;
            return true;
        }

        public bool InstrumentHasStopped(long deviceType)
        {
            return m_status != Running;
        }

        /// <summary>An empty answer means the method is valid; a missing method file is refused.</summary>
        public string ValidateMethod2(string methodFileName, string sequenceFileName, int sequenceRow)
        {
            return System.IO.File.Exists(methodFileName) ? string.Empty : "Method file not found: " + methodFileName;
        }

        public bool ChangeOperatingMode(object idOperatingMode)
        {
            switch (Convert.ToInt32(idOperatingMode))
            {
                case 0:
                    SetStatus(Off);
                    break;
                case 1:
                    SetStatus(ReadyToDownload);
                    break;
                case 2:
                    SetStatus(Standby);
                    break;
                default:
                    return false;
            }
            return true;
        }

        public bool GetConfiguration(ref byte[] configuration)
        {
            configuration = m_configuration;
            return true;
        }

        public bool SetConfiguration(byte[] configuration, ref int restart)
        {
            bool changed = !((System.Collections.IStructuralEquatable)m_configuration).Equals(configuration, EqualityComparer<byte>.Default);
            m_configuration = configuration ?? new byte[0];
            restart = changed ? 1 : 0;
            return true;
        }

        public bool CompareConfiguration(byte[] configuration, ref bool match)
        {
            match = ((System.Collections.IStructuralEquatable)m_configuration).Equals(configuration, EqualityComparer<byte>.Default);
            return true;
        }

        public object QueryInformation(int type)
        {
            return type == 0 ? (object)1 : false;
        }

        /// <summary>Describes the properties that the VI reports through GetProperties.</summary>
        public bool GetPropertyDescriptions(ref string description)
        {
            description =
                "<Properties>" +
                "<Property ID=\"1\" Name=\"RunTime\"><Description>Time since the run started</Description><Type>Double</Type><Category>Dynamic</Category><Units>s</Units><DecimalPlaces>1</DecimalPlaces></Property>" +
                "<Property ID=\"2\" Name=\"Acquiring\"><Type>Boolean</Type><Category>Dynamic</Category></Property>" +
                "<Group Name=\"Instrument\"><Description>Instrument data</Description>" +
                "<Property ID=\"3\" Name=\"StatusCode\"><Type>Int32</Type><Category>Static</Category></Property>" +
                "</Group>" +
                "</Properties>";
            return true;
        }

        /// <summary>The current values of the given property IDs, in their order.</summary>
        public bool GetProperties(short[] ids, ref object[] values)
        {
            values = new object[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                switch (ids[i])
                {
                    case 1:
                        values[i] = m_status == Running ? Math.Round((DateTime.Now - m_runStart).TotalSeconds, 1) : 0.0;
                        break;
                    case 2:
                        values[i] = m_status == Running;
                        break;
                    case 3:
                        values[i] = m_status;
                        break;
                }
            }
            return true;
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                m_sinks.Clear();
            }
        }
    }
}
