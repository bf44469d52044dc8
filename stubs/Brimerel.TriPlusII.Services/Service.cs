// Stand-in for the TriPlus II virtual instrument service (a device server): one simulated autosampler per
// instrument id, keeping its configuration, trays and vials, syringe, status, injections, barcodes and
// operation lock, and answering the calls a driver makes through the service proxy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Utilities;
using Ctc.Palplus.Integration.Driver;
using Ctc.Palplus.Integration.Driver.Modules;

namespace Brimerel.TriPlusII.Services
{
    public delegate void DataEventHandler(object sender, DataEventArgs args);

    public partial class DataEventArgs : EventArgs
    {
        public DataEventArgs(object data) { Data = data; }
        public object Data { get; private set; }
    }

    /// <summary>The server side: the simulated instruments by instrument id.</summary>
    public static partial class VirtualInstrumentServer
    {
        private static readonly Dictionary<int, TriPlusIIVirtualInstrumentService> s_Instruments = new Dictionary<int, TriPlusIIVirtualInstrumentService>();

        public static TriPlusIIVirtualInstrumentService GetInstrument(int instID)
        {
            lock (s_Instruments)
            {
                TriPlusIIVirtualInstrumentService instrument;
                if (!s_Instruments.TryGetValue(instID, out instrument))
                    s_Instruments[instID] = instrument = new TriPlusIIVirtualInstrumentService(instID);
                return instrument;
            }
        }
    }

    /// <summary>A simulated autosampler. Positions count from 1 over all trays, container by container.</summary>
    public partial class TriPlusIIVirtualInstrumentService
    {
        private static readonly Dictionary<string, int> s_TrayCapacity = new Dictionary<string, int>
        {
            { "VT54", 54 }, { "R60", 60 }, { "R32 LiqCooled", 32 }, { "MTP96ITSP", 96 }, { "DWP96", 96 }, { "DWP96ITSP", 96 },
            { "ITSP96", 96 }, { "MTP96", 96 }, { "VT15", 15 }, { "VT12", 12 }, { "VT70", 70 }, { "MTP384", 384 },
        };

        private readonly object m_Lock = new object();
        private TriPlusIIConfigurationData m_Configuration = new TriPlusIIConfigurationData();
        private readonly List<KeyValuePair<string, List<ITray>>> m_Containers = new List<KeyValuePair<string, List<ITray>>>();
        private readonly HashSet<int> m_Empty = new HashSet<int>();
        private readonly Dictionary<int, string> m_Barcodes = new Dictionary<int, string>();
        private readonly TriPlusIIStatusData m_Status = new TriPlusIIStatusData { StatusMessage = "Not connected" };
        private bool m_Connected;
        private int? m_CurrentVial;
        private string m_VialError = "";
        private int m_RunId;
        private SequenceInfo m_Sequence;
        private int m_Row = -1;
        private TriPlusIIMethodData m_Method;
        private double m_InjectionVolume = -1;

        public TriPlusIIVirtualInstrumentService(int instID) { InstID = instID; }

        public int InstID { get; private set; }
        /// <summary>Switched on and cabled; false makes the instrument stop answering.</summary>
        public bool IsPresent { get; set; } = true;
        /// <summary>Who holds the operation lock (the hand-held terminal, another program); null when free.</summary>
        public string LockOwner { get; set; }
        public int InjectDelayMs { get; set; } = 300;
        public int DoneDelayMs { get; set; } = 300;
        /// <summary>µL</summary>
        public double MountedSyringe { get; private set; }
        public int Injections { get; private set; }

        public event DataEventHandler SampleInjected;
        /// <summary>Data: string[] { user (empty when the instrument exchanged it itself), syringe }.</summary>
        public event DataEventHandler SyringeExchanged;

        public int PositionCount { get { lock (m_Lock) return m_Containers.SelectMany(c => c.Value).Sum(t => (int)t.Parameters["Count"]); } }

        public void SetConfiguration(TriPlusIIConfigurationData configuration)
        {
            lock (m_Lock)
            {
                m_Configuration = configuration;
                m_Containers.Clear();
                foreach (TrayContainerData container in configuration.TrayContainers)
                {
                    List<ITray> trays = new List<ITray>();
                    foreach (TrayData t in container.Trays)
                    {
                        int count;
                        Tray tray = new Tray(container.Name + " slot " + t.SlotIndex);
                        tray.Parameters["Name"] = tray.Name;
                        tray.Parameters["Count"] = s_TrayCapacity.TryGetValue(t.TrayType ?? "", out count) ? count : 0;
                        tray.Parameters["SlotIndex"] = t.SlotIndex;
                        tray.Parameters["SlotName"] = "Slot" + t.SlotIndex;
                        tray.Parameters["TrayType"] = t.TrayType;
                        tray.Parameters["TrayVialTypeName"] = t.VialType;
                        trays.Add(tray);
                    }
                    m_Containers.Add(new KeyValuePair<string, List<ITray>>(container.Name, trays));
                }
                m_Empty.Clear();
                m_Barcodes.Clear();
                foreach (VialData v in configuration.Vials)
                {
                    if (v.Empty) m_Empty.Add(v.Position);
                    if (!string.IsNullOrEmpty(v.Barcode)) m_Barcodes[v.Position] = v.Barcode;
                }
                MountedSyringe = configuration.MountedSyringe;
            }
        }

        /// <summary>Connects to the instrument; false when it does not answer.</summary>
        public bool Initialize()
        {
            lock (m_Lock)
            {
                if (!IsPresent)
                {
                    m_Status.LastError = "The autosampler does not answer.";
                    return false;
                }
                m_Connected = true;
                // These are fixed texts here: the hardware name is a constant, and the firmware
                // version is this assembly's own version rather than anything read from an
                // autosampler.
                m_Status.HardwareVersion = "TriPlus 100 LS (simulated)";
                m_Status.FirmwareVersion = typeof(TriPlusIIVirtualInstrumentService).Assembly.GetName().Version.ToString();
                m_Status.StatusMessage = "Idle";
                return true;
            }
        }

        public bool IsConnected() { lock (m_Lock) return m_Connected; }

        public void Disconnect()
        {
            lock (m_Lock)
            {
                m_Connected = false;
                m_RunId++;
                m_Status.IsPreviousSampleDone = true;
                m_Status.StatusMessage = "Not connected";
            }
        }

        public TriPlusIIStatusData GetStatus()
        {
            lock (m_Lock)
            {
                bool alive = m_Connected && IsPresent;
                if (m_Connected && !IsPresent) m_Status.LastError = "The autosampler does not answer.";
                return new TriPlusIIStatusData
                {
                    StatusMessage = m_Status.StatusMessage, LastError = m_Status.LastError, HardwareVersion = m_Status.HardwareVersion,
                    FirmwareVersion = m_Status.FirmwareVersion, IsAlive = alive,
                    VirInstStatus = !m_Connected ? VirInstStatus.NOT_CONNECTED : !alive || m_Status.IsHasErrorInSequenceRun ? VirInstStatus.ERROR
                        : m_Status.IsPreviousSampleDone ? VirInstStatus.IDLE : VirInstStatus.BUSY,
                    IsPreviousSampleDone = m_Status.IsPreviousSampleDone, ErrorMessage = m_Status.ErrorMessage,
                    IsHasErrorInSequenceRun = m_Status.IsHasErrorInSequenceRun,
                };
            }
        }

        // ---- trays and vials -------------------------------------------------------------

        public string[] GetTrayContainerNames() { lock (m_Lock) return m_Containers.Select(c => c.Key).ToArray(); }

        public ITray[] GetTraysForContainerName(string name) { lock (m_Lock) return m_Containers.Where(c => c.Key == name).SelectMany(c => c.Value).ToArray(); }

        /// <summary>The agitator (Pos1Config: the vial type it takes), or null when none is installed.</summary>
        public IModule GetAgitatorModule()
        {
            lock (m_Lock)
            {
                if (string.IsNullOrEmpty(m_Configuration.AgitatorVialType)) return null;
                Module agitator = new Module("Agitator");
                agitator.Parameters["Pos1Config"] = m_Configuration.AgitatorVialType;
                return agitator;
            }
        }

        private ITray TrayOf(int position)
        {
            int total = 0;
            foreach (ITray tray in m_Containers.SelectMany(c => c.Value))
            {
                total += (int)tray.Parameters["Count"];
                if (position <= total) return tray;
            }
            return null;
        }

        /// <summary>Null when a vial stands at the position, else why not.</summary>
        private string CheckVial(string vial, out int position)
        {
            if (!int.TryParse(vial, NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
                return "'" + vial + "' is not a vial position.";
            if (position < 1 || position > PositionCount)
                return string.Format(CultureInfo.InvariantCulture, "Position {0} is not on a tray (1 to {1}).", position, PositionCount);
            if (m_Empty.Contains(position))
                return string.Format(CultureInfo.InvariantCulture, "There is no vial at position {0} ({1}).", position, TrayOf(position).Name);
            return null;
        }

        /// <summary>0 when a vial stands at the position (selected for the next injection if select), 1 when not (see GetNextVial).</summary>
        public int ValidateVial(string vial, string trayName, bool select)
        {
            lock (m_Lock)
            {
                int position;
                m_VialError = CheckVial(vial, out position) ?? "";
                if (m_VialError.Length > 0) return 1;
                if (select) m_CurrentVial = position;
                return 0;
            }
        }

        /// <summary>The next position holding a vial after the selected one ("" when none); errorMessage: why the last vial was refused.</summary>
        public string GetNextVial(ref string errorMessage, string trayName, string vial)
        {
            lock (m_Lock)
            {
                errorMessage = m_VialError;
                for (int p = (m_CurrentVial ?? 0) + 1; p <= PositionCount; p++)
                    if (!m_Empty.Contains(p)) return p.ToString(CultureInfo.InvariantCulture);
                return "";
            }
        }

        public void GetMinMaxVial(ref int min, ref int max)
        {
            lock (m_Lock)
            {
                min = 1;
                max = PositionCount;
            }
        }

        // ---- barcodes, lock, syringes --------------------------------------------------

        public bool IsBarcodeAvailable() { lock (m_Lock) return m_Configuration.IsReadBarcode; }

        /// <summary>The barcode read at the position, null when its vial has no label.</summary>
        public bool GetBarcode2(int position, ref SampleResultInfo result)
        {
            lock (m_Lock)
            {
                string barcode;
                result = m_Barcodes.TryGetValue(position, out barcode) ? new SampleResultInfo(position, barcode) : null;
                return result != null;
            }
        }

        public bool CheckLockOperation() { return LockOwner == null; }

        /// <summary>Puts another syringe on the injector: by a user at the instrument, or by the instrument itself (user empty).</summary>
        public void ExchangeSyringe(string user, double volume)
        {
            lock (m_Lock) MountedSyringe = volume;
            SyringeExchanged?.Invoke(this, new DataEventArgs(new[] { user ?? "", volume.ToString(CultureInfo.InvariantCulture) + " µL syringe" }));
        }

        private bool HasSyringe(double volume)
        {
            return MountedSyringe == volume || m_Configuration.ToolRackSyringes().Contains(volume);
        }

        // ---- methods, sequences, injections ---------------------------------------------

        /// <summary>Empty when the instrument can run the method, else why not.</summary>
        public string ValidateMethodForRun(string scriptName, Dictionary<string, string> parameters, string methodScript)
        {
            lock (m_Lock)
            {
                if (!m_Connected) return "The autosampler is not connected.";
                Definitions.eWorkingMode mode;
                string modeText;
                if (scriptName == null || !parameters.TryGetValue("WorkingMode", out modeText) || scriptName != "TriPlusII." + modeText
                    || !Enum.TryParse(modeText, out mode))
                    return "Unknown method script " + scriptName + ".";
                if (mode != Definitions.eWorkingMode.EI_LC_NONFT && string.IsNullOrEmpty(m_Configuration.AgitatorVialType))
                    return "The " + mode + " method needs the agitator, which is not installed.";
                double syringe = double.Parse(parameters["Syringe"], CultureInfo.InvariantCulture);
                if (!HasSyringe(syringe))
                    return string.Format(CultureInfo.InvariantCulture, "The method needs a {0} µL syringe, which is neither mounted nor in the tool rack.", syringe);
                return "";
            }
        }

        /// <summary>
        /// Readies the sequence row numbered rowNumber: takes the sequence when it is new or changed, checks the row's vial
        /// (blank rows have none), puts on the method's syringe. overlappedSamples: how many rows are prepared from this one
        /// (2 when an incubating method prepares the next row during this run). Empty when ready, else why not.
        /// </summary>
        public string PrepareForRun3(byte[] methodData, ref SequenceInfo sequence, int rowNumber, string position, double volume,
            bool sequenceChanged, ref int overlappedSamples, bool usePrepNextSample)
        {
            double exchange = 0;
            lock (m_Lock)
            {
                if (!m_Connected) return "The autosampler is not connected.";
                if (m_Sequence == null || sequenceChanged) m_Sequence = sequence;
                int row = m_Sequence.RowNumbers.IndexOf(rowNumber);
                if (row < 0) return "Row " + rowNumber + " is not in the sequence.";
                TriPlusIIMethodData method = MethodUtility.Deserialize<TriPlusIIMethodData>(methodData);
                if (method == null) return "Row " + rowNumber + " has no TriPlus II method.";
                int vial = 0;
                string error = m_Sequence.BlankRun[row] ? null : CheckVial(position, out vial);
                if (error != null) return error;
                if (MountedSyringe != method.SyringeVolume)
                {
                    if (!HasSyringe(method.SyringeVolume))
                        return string.Format(CultureInfo.InvariantCulture, "The method needs a {0} µL syringe, which is neither mounted nor in the tool rack.", method.SyringeVolume);
                    exchange = method.SyringeVolume;
                }
                m_Row = row;
                m_Method = method;
                m_CurrentVial = m_Sequence.BlankRun[row] ? (int?)null : vial;
                m_InjectionVolume = m_Configuration.IsExtractInjectionVolumeFromMethod ? method.FirstInjectorData.InjectionVolume : -1;
                overlappedSamples = usePrepNextSample && method.IsIncubating && row + 1 < m_Sequence.RowNumbers.Count && !m_Sequence.BlankRun[row + 1] ? 2 : 1;
                m_Status.StatusMessage = "Prepared row " + rowNumber;
            }
            if (exchange > 0) ExchangeSyringe("", exchange);
            return "";
        }

        /// <summary>The volume the method gives, -1 when the sequence's volume is used.</summary>
        public double GetInjectionVolume() { lock (m_Lock) return m_InjectionVolume; }

        /// <summary>Starts the injection from the selected vial (a blank row injects nothing); false when locked, busy or not connected.</summary>
        public bool Inject(ref bool isLocked)
        {
            isLocked = false;
            int run;
            lock (m_Lock)
            {
                bool blank = m_Sequence != null && m_Row >= 0 && m_Sequence.BlankRun[m_Row];
                if (!m_Connected || !IsPresent) { m_Status.LastError = "The autosampler is not connected."; return false; }
                if (LockOwner != null) { isLocked = true; m_Status.LastError = "The autosampler is locked by " + LockOwner + "."; return false; }
                if (!m_Status.IsPreviousSampleDone) { m_Status.LastError = "The autosampler is busy."; return false; }
                if (m_CurrentVial == null && !blank) { m_Status.LastError = "No vial is selected."; return false; }
                run = ++m_RunId;
                m_Status.IsPreviousSampleDone = false;
                m_Status.ErrorMessage = "";
                m_Status.IsHasErrorInSequenceRun = false;
                m_Status.StatusMessage = blank ? "Blank run" : "Injecting from position " + m_CurrentVial;
            }
            // The injection is simulated with timers. After InjectDelayMs the sample counts as
            // injected, and after a further DoneDelayMs the status returns to done. Nothing waits
            // on an instrument.
            Task.Delay(InjectDelayMs).ContinueWith(t => Injected(run));
            return true;
        }

        private void Injected(int run)
        {
            string error = "";
            bool injected = false;
            int? vial;
            lock (m_Lock)
            {
                if (run != m_RunId) return;
                vial = m_CurrentVial;
                bool blank = m_Sequence != null && m_Row >= 0 && m_Sequence.BlankRun[m_Row];
                string agitator = m_Configuration.AgitatorVialType;
                if (blank) { }
                else if (m_Method != null && m_Method.IsIncubating && m_CurrentVial != null && (string)TrayOf(m_CurrentVial.Value).Parameters["TrayVialTypeName"] != agitator)
                    error = "Cannot transport the vial. Vial and destination is incompatible.";
                else
                {
                    injected = true;
                    Injections++;
                }
            }
            if (injected) SampleInjected?.Invoke(this, new DataEventArgs(vial));
            Task.Delay(DoneDelayMs).ContinueWith(t =>
            {
                lock (m_Lock)
                {
                    if (run != m_RunId) return;
                    m_Status.ErrorMessage = error;
                    m_Status.IsHasErrorInSequenceRun = error.Length > 0 && m_Sequence != null;
                    if (error.Length > 0) m_Status.LastError = error;
                    m_Status.IsPreviousSampleDone = true;
                    m_Status.StatusMessage = "Idle";
                }
            });
        }

        /// <summary>Stops the sequence run: a pending injection is dropped.</summary>
        public void StopRun()
        {
            lock (m_Lock)
            {
                m_RunId++;
                m_Sequence = null;
                m_Row = -1;
                m_Method = null;
                m_InjectionVolume = -1;
                m_Status.IsPreviousSampleDone = true;
                m_Status.StatusMessage = "Stopped";
            }
        }
    }

    /// <summary>The driver's calls to the service, for one instrument.</summary>
    public partial class TriPlusIIVirtualInstrumentServiceProxy
    {
        private readonly TriPlusIIVirtualInstrumentService m_Service;

        public TriPlusIIVirtualInstrumentServiceProxy(TriPlusIIVirtualInstrumentService service) { m_Service = service; }

        public void SetConfiguration(TriPlusIIConfigurationData configuration) { m_Service.SetConfiguration(configuration); }
        public bool Initialize() { return m_Service.Initialize(); }
        public bool IsConnected() { return m_Service.IsConnected(); }
        public void Disconnect() { m_Service.Disconnect(); }
        public TriPlusIIStatusData GetStatus() { return m_Service.GetStatus(); }
        public int ValidateVial(string vial, string trayName, bool select) { return m_Service.ValidateVial(vial, trayName, select); }
        public string GetNextVial(ref string errorMessage, string trayName, string vial) { return m_Service.GetNextVial(ref errorMessage, trayName, vial); }
        public void GetMinMaxVial(ref int min, ref int max) { m_Service.GetMinMaxVial(ref min, ref max); }
        public bool IsBarcodeAvailable() { return m_Service.IsBarcodeAvailable(); }
        public bool GetBarcode2(int position, ref SampleResultInfo result) { return m_Service.GetBarcode2(position, ref result); }
        public bool CheckLockOperation() { return m_Service.CheckLockOperation(); }
        public string ValidateMethodForRun(string scriptName, Dictionary<string, string> parameters, string methodScript) { return m_Service.ValidateMethodForRun(scriptName, parameters, methodScript); }
        public string PrepareForRun3(byte[] methodData, ref SequenceInfo sequence, int rowNumber, string position, double volume,
            bool sequenceChanged, ref int overlappedSamples, bool usePrepNextSample)
        {
            return m_Service.PrepareForRun3(methodData, ref sequence, rowNumber, position, volume, sequenceChanged, ref overlappedSamples, usePrepNextSample);
        }
        public double GetInjectionVolume() { return m_Service.GetInjectionVolume(); }
        public bool Inject(ref bool isLocked) { return m_Service.Inject(ref isLocked); }
        public void StopRun() { m_Service.StopRun(); }
    }

    /// <summary>The instrument's modules and events, for one instrument.</summary>
    public partial class VirInstService
    {
        private readonly TriPlusIIVirtualInstrumentService m_Service;

        public VirInstService(TriPlusIIVirtualInstrumentService service) { m_Service = service; }

        public event DataEventHandler SampleInjected { add { m_Service.SampleInjected += value; } remove { m_Service.SampleInjected -= value; } }
        public event DataEventHandler SyringeExchanged { add { m_Service.SyringeExchanged += value; } remove { m_Service.SyringeExchanged -= value; } }

        public IModule GetAgitatorModule() { return m_Service.GetAgitatorModule(); }
        public string[] GetTrayContainerNames() { return m_Service.GetTrayContainerNames(); }
        public ITray[] GetTraysForContainerName(string name) { return m_Service.GetTraysForContainerName(name); }
    }
}
