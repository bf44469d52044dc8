// Stand-in for the IntegralSP sample-preparation module, the instrument that the IntegralSP driver
// (013) controls over its USB link. It keeps the module's state in registers: command codes
// (Send) set it, register reads (Query) report it, register writes (Query with a request) store
// into it. Pumps deliver their volume over time at their flow rate, heater and cooler hold their
// set point, valves move where they are sent, and a calibration started by its command runs for
// a few mode reads and then leaves its result in a result register. What the module measures from
// the outside world (sensor readings, TTL inputs, device errors) is set through SetFloat,
// SetWord, SetTtlInput and RaiseError.
using System;
using System.Collections.Generic;
using System.Text;

namespace Mivotor.Chromeleon.IntegralSP.Module
{
    public partial class IntegralSPModule
    {
        private static readonly Dictionary<string, IntegralSPModule> s_Modules = new Dictionary<string, IntegralSPModule>();

        private readonly object m_Lock = new object();
        private readonly Dictionary<ushort, byte[]> m_Registers = new Dictionary<ushort, byte[]>();
        private readonly ushort[] m_Solenoids = new ushort[10];
        private readonly bool[] m_TtlInputs = new bool[8];
        private readonly List<KeyValuePair<ushort, ushort>> m_Errors = new List<KeyValuePair<ushort, ushort>>();
        private readonly Delivery[] m_Pumps = { new Delivery(48, 194, 47, 49, 46, 227), new Delivery(57, 192, 56, 58, 55, 228) };
        private readonly List<ushort> m_PendingResults = new List<ushort>();
        private readonly List<float> m_PendingValues = new List<float>();
        private ushort m_Mode;
        private ushort m_Calibration;
        private int m_CalibrationReadsLeft;

        private IntegralSPModule(string address)
        {
            Address = address;
            SetFloat(RegRtd1, 22.0f);
            SetFloat(RegRtd2, 25.0f);
            SetWord(53, 100);
            SetWord(62, 100);
            m_Registers[RegSerialNumber] = Encoding.ASCII.GetBytes(("SP-" + Address).PadRight(32));
            // Factory calibration: 0.22 mL per pump stroke, slopes 1 and offsets 0, in the
            // current, previous and factory slots (the slope slot follows the offset slot), each
            // with the factory date in the driver's format, the upper half of DateTime.ToBinary.
            uint date = BitConverter.ToUInt32(BitConverter.GetBytes(new DateTime(2024, 1, 15).ToBinary()), 4);
            foreach (ushort pump in new ushort[] { 50, 51, 52, 59, 60, 61 })
                SetCalibration(pump, 0.22f, date);
            foreach (ushort first in new ushort[] { 71, 82, 91, 100, 128, 143, 150, 157, 164, 196, 202 })
                for (int slot = 0; slot < 6; slot++)
                    SetCalibration((ushort)(first + slot), slot % 2 == 0 ? 0.0f : first >= 143 && first <= 164 ? AnalogInputSlope : 1.0f, date);
            // The result registers hold the last result, at first the current values.
            ushort[] currentSlots = { 50, 59, 71, 72, 82, 83, 128, 129, 91, 92, 100, 101, 143, 144, 150, 151, 157, 158, 164, 165, 196, 197, 202, 203 };
            for (int i = 0; i < currentSlots.Length; i++)
                m_Registers[(ushort)(227 + i)] = m_Registers[currentSlots[i]];
        }

        private void SetCalibration(ushort register, float value, uint date)
        {
            byte[] data = new byte[8];
            BitConverter.GetBytes(value).CopyTo(data, 0);
            BitConverter.GetBytes(date).CopyTo(data, 4);
            m_Registers[register] = data;
        }

        /// <summary>The module at this address; it is there from its first use on.</summary>
        public static IntegralSPModule Open(string address)
        {
            lock (s_Modules)
            {
                IntegralSPModule module;
                if (!s_Modules.TryGetValue(address ?? string.Empty, out module))
                {
                    module = new IntegralSPModule(address ?? string.Empty);
                    s_Modules.Add(module.Address, module);
                }
                return module;
            }
        }

        public string Address { get; private set; }

        /// <summary>A module that is off answers nothing.</summary>
        public bool PoweredOn { get; set; } = true;

        /// <summary>Fitted hardware, first word: IO board, rotary valves 1-3, solenoids 1-10.</summary>
        public uint OptionWord1 { get; set; } = 0x3FFF;

        /// <summary>Fitted hardware, second word: pumps, heater, cooler, flow, level, mixers, pressure, RTDs, analog inputs.</summary>
        public uint OptionWord2 { get; set; } = 0x3DFFFC;

        /// <summary>Style of each rotary valve (the index of the driver's ValveType named values).</summary>
        public int[] ValveStyles { get; } = { 0, 1, 2 };

        /// <summary>Mode reads a calibration takes before it finishes.</summary>
        public int CalibrationReads { get; set; } = 2;

        /// <summary>Every command received, in order: code and value bytes.</summary>
        public List<KeyValuePair<ushort, byte[]>> Received { get; } = new List<KeyValuePair<ushort, byte[]>>();

        public void SetFloat(ushort register, float value) { lock (m_Lock) m_Registers[register] = BitConverter.GetBytes(value); }

        public void SetWord(ushort register, ushort value) { lock (m_Lock) m_Registers[register] = BitConverter.GetBytes(value); }

        public float GetFloat(ushort register) { lock (m_Lock) return BitConverter.ToSingle(Read(register, 4), 0); }

        public ushort GetWord(ushort register) { lock (m_Lock) return BitConverter.ToUInt16(Read(register, 2), 0); }

        public void SetTtlInput(int index, bool high) { lock (m_Lock) m_TtlInputs[index] = high; }

        public void RaiseError(ushort code, ushort severity)
        {
            lock (m_Lock)
            {
                m_Errors.RemoveAll(e => e.Key == code);
                m_Errors.Add(new KeyValuePair<ushort, ushort>(code, severity));
            }
        }

        public void ClearError(ushort code) { lock (m_Lock) m_Errors.RemoveAll(e => e.Key == code); }

        /// <summary>A command: a code below 512 writes the register code - 256; the others start actions.</summary>
        public bool Send(ushort code, byte[] data)
        {
            if (!PoweredOn)
                return false;
            lock (m_Lock)
            {
                Received.Add(new KeyValuePair<ushort, byte[]>(code, data));
                if (StartCalibration(code, data))
                    return true;
                if (code >= CodeSolenoid1 && code <= CodeSolenoid1 + 18 && (code - CodeSolenoid1) % 2 == 0)
                {
                    m_Solenoids[(code - CodeSolenoid1) / 2] = Word(data);
                    return true;
                }
                if (code == CodeSerialNumber)
                {
                    m_Registers[RegSerialNumber] = data;
                    return true;
                }
                if (code == CodeDeliverVolume1 || code == CodeDeliverVolume2)
                {
                    m_Registers[m_Pumps[code - CodeDeliverVolume1].VolumeRegister] = data;
                    return true;
                }
                if (code < 256 || code >= 512)
                    return false;
                ushort register = (ushort)(code - 256);
                m_Registers[register] = data.Length == 0 ? new byte[2] : data;
                foreach (Delivery pump in m_Pumps)
                {
                    if (register == pump.ModeRegister)
                        pump.Start(this, Word(data));
                }
                return true;
            }
        }

        /// <summary>Reads responseLength bytes of a register, or, given a request, writes the register.</summary>
        public bool Query(ushort id, byte[] request, uint requestLength, byte[] response, uint responseLength)
        {
            if (!PoweredOn)
                return false;
            lock (m_Lock)
            {
                byte[] value;
                if (request != null && requestLength > 0)
                {
                    value = new byte[requestLength];
                    Array.Copy(request, value, requestLength);
                    m_Registers[id] = value;
                    value = new byte[2];
                }
                else
                {
                    value = Read(id, (int)responseLength);
                }
                for (int i = 0; i < responseLength && i < response.Length; i++)
                    response[i] = i < value.Length ? value[i] : (byte)0;
                return true;
            }
        }

        private byte[] Read(ushort id, int length)
        {
            foreach (Delivery pump in m_Pumps)
                pump.Update(this);
            switch (id)
            {
                case 1: return new byte[] { 2, 0 };
                case 2: return new byte[] { 1, 0 };
                case 3: return new byte[] { 0, 0 };
                case 4: return new byte[] { 1, 0 };
                case 5: return new byte[] { 0, 0 };
                case 6: return new byte[] { 3, 0 };
                case 7: return Encoding.ASCII.GetBytes("SPBOOT");
                case 8: return Encoding.ASCII.GetBytes("SP-" + Address);
                case 9: return BitConverter.GetBytes(OptionWord1);
                case 10: return BitConverter.GetBytes(OptionWord2);
                case 68: return BitConverter.GetBytes(Temperature(66, 67, RegRtd1));
                case 69: return BitConverter.GetBytes(TemperatureStatus(66, 67, RegRtd1));
                case 79: return BitConverter.GetBytes(Temperature(77, 78, RegRtd1));
                case 80: return BitConverter.GetBytes(TemperatureStatus(77, 78, RegRtd1));
                case 88: return BitConverter.GetBytes(m_Pumps[0].Flow(this));
                case 97: return BitConverter.GetBytes(m_Pumps[1].Flow(this));
                case 108: return Stored(107, length);
                case 111: return Stored(110, length);
                case 114: return Stored(113, length);
                case 109: return BitConverter.GetBytes((ushort)(1 << ValveStyles[0]));
                case 112: return BitConverter.GetBytes((ushort)(1 << ValveStyles[1]));
                case 115: return BitConverter.GetBytes((ushort)(1 << ValveStyles[2]));
                case 121: return BitConverter.GetBytes((short)(StoredWord(119) == 1 ? StoredWord(120) : 0));
                case 140: return BitConverter.GetBytes(LedGroup());
                case 180: return BitConverter.GetBytes(SolenoidGroup());
                case 193: return BitConverter.GetBytes(m_Pumps[0].Remaining);
                case 195: return BitConverter.GetBytes(m_Pumps[1].Remaining);
                case 219: return BitConverter.GetBytes(TtlModeGroup());
                case 220: return BitConverter.GetBytes(TtlInputGroup());
                case 221: return BitConverter.GetBytes(RelayGroup());
                case 224: return BitConverter.GetBytes(CalibrationMode());
                case 225: return BitConverter.GetBytes(m_Calibration);
                case 226: return ErrorBuffer();
                default: return Stored(id, length);
            }
        }

        private byte[] Stored(ushort id, int length)
        {
            byte[] value;
            return m_Registers.TryGetValue(id, out value) ? value : new byte[Math.Max(length, 4)];
        }

        private ushort StoredWord(ushort id) => BitConverter.ToUInt16(Stored(id, 2), 0);

        private float StoredFloat(ushort id) => BitConverter.ToSingle(Stored(id, 4), 0);

        private static ushort Word(byte[] data) => data.Length >= 2 ? BitConverter.ToUInt16(data, 0) : (ushort)0;

        private float Temperature(ushort mode, ushort setPoint, ushort ambient) => StoredWord(mode) == 1 ? StoredFloat(setPoint) : StoredFloat(ambient);

        /// <summary>0 under, 1 over, 2 at the set point.</summary>
        private ushort TemperatureStatus(ushort mode, ushort setPoint, ushort ambient)
        {
            float difference = Temperature(mode, setPoint, ambient) - StoredFloat(setPoint);
            return (ushort)(difference < -0.5f ? 0 : difference > 0.5f ? 1 : 2);
        }

        /// <summary>LED n (registers 134 to 139) takes bits 4 + 2(n - 1) and the next.</summary>
        private uint LedGroup()
        {
            uint states = 0;
            for (int i = 0; i < 6; i++)
                states |= (uint)(StoredWord((ushort)(134 + i)) & 0x03) << (4 + 2 * i);
            return states;
        }

        /// <summary>Three bits per solenoid: state, position, fitted.</summary>
        private uint SolenoidGroup()
        {
            uint states = 0;
            for (int i = 0; i < 10; i++)
            {
                bool fitted = i < 4 ? (OptionWord1 & (0x10u << i)) != 0 : ((OptionWord1 >> 8) & (1u << (i - 4))) != 0;
                uint bits = (m_Solenoids[i] != 0 ? 0x03u : 0) | (fitted ? 0x04u : 0);
                states |= bits << (3 * i);
            }
            return states;
        }

        private uint TtlModeGroup()
        {
            uint modes = 0;
            for (int i = 0; i < 8; i++)
                modes |= (uint)(StoredWord((ushort)(211 + i)) & 0x03) << (2 * i);
            return modes;
        }

        private uint TtlInputGroup()
        {
            uint states = 0;
            for (int i = 0; i < 8; i++)
                states |= m_TtlInputs[i] ? 1u << i : 0;
            return states;
        }

        /// <summary>Relays 1 to 9 are written with codes 293 to 301, registers 37 to 45.</summary>
        private uint RelayGroup()
        {
            uint states = 0;
            for (int i = 0; i < 9; i++)
                states |= StoredWord((ushort)(37 + i)) != 0 ? 1u << i : 0;
            return states;
        }

        private byte[] ErrorBuffer()
        {
            byte[] buffer = new byte[2 + 4 * m_Errors.Count];
            BitConverter.GetBytes((ushort)m_Errors.Count).CopyTo(buffer, 0);
            for (int i = 0; i < m_Errors.Count; i++)
            {
                BitConverter.GetBytes(m_Errors[i].Key).CopyTo(buffer, 2 + 4 * i);
                BitConverter.GetBytes(m_Errors[i].Value).CopyTo(buffer, 4 + 4 * i);
            }
            return buffer;
        }

        /// <summary>The operating mode: 1 while a calibration runs, 0 (direct control) otherwise.</summary>
        private ushort CalibrationMode()
        {
            if (m_Mode == 1 && --m_CalibrationReadsLeft <= 0)
            {
                for (int i = 0; i < m_PendingResults.Count; i++)
                {
                    byte[] result = new byte[8];
                    BitConverter.GetBytes(m_PendingValues[i]).CopyTo(result, 0);
                    m_Registers[m_PendingResults[i]] = result;
                }
                m_Mode = 0;
            }
            return m_Mode;
        }

        /// <summary>
        /// Calibration commands: pump volume per stroke (306, 315), pressure (513, 514), flow
        /// sensors (515 to 518), vessel heater and vial cooler from two set points and the
        /// temperatures measured there (519, 520), analog inputs (529 to 536), ambient (537, 538)
        /// and enclosure temperature (539, 540). An offset cancels the present reading, a slope
        /// scales the current slope so that the present reading becomes the reference value sent.
        /// </summary>
        private bool StartCalibration(ushort code, byte[] data)
        {
            if (code != 306 && code != 315 && (code < 513 || code > 540 || (code > 520 && code < 529)))
                return false;
            m_PendingResults.Clear();
            m_PendingValues.Clear();
            float reference = data.Length >= 4 ? BitConverter.ToSingle(data, 0) : 0;
            if (code == 306 || code == 315)
            {
                Result((ushort)(code == 306 ? 227 : 228), reference);
            }
            else if (code == 519 || code == 520)
            {
                float s1 = BitConverter.ToSingle(data, 0), s2 = BitConverter.ToSingle(data, 4);
                float m1 = BitConverter.ToSingle(data, 8), m2 = BitConverter.ToSingle(data, 12);
                float slope = s2 == s1 ? 1 : (m2 - m1) / (s2 - s1);
                ushort offsetRegister = (ushort)(code == 519 ? 229 : 231);
                Result(offsetRegister, m1 - slope * s1);
                Result((ushort)(offsetRegister + 1), slope);
            }
            else
            {
                // reading register, first result register (offset), current offset slot (the
                // current slope slot follows it)
                ushort reading, result, current;
                if (code == 513 || code == 514) { reading = 125; result = 233; current = 128; }
                else if (code == 515 || code == 516) { reading = 88; result = 235; current = 91; }
                else if (code == 517 || code == 518) { reading = 97; result = 237; current = 100; }
                else if (code >= 529 && code <= 536) { int n = (code - 529) / 2; reading = (ushort)(170 + n); result = (ushort)(239 + 2 * n); current = (ushort)(143 + 7 * n); }
                else if (code == 537 || code == 538) { reading = RegRtd1; result = 247; current = 196; }
                else if (code == 539 || code == 540) { reading = RegRtd2; result = 249; current = 202; }
                else return false;
                float measured = BitConverter.ToSingle(Read(reading, 4), 0);
                if ((code - 513) % 2 == 0)
                    Result(result, -measured);
                else
                    Result((ushort)(result + 1), measured == 0 ? StoredFloat((ushort)(current + 1)) : StoredFloat((ushort)(current + 1)) * reference / measured);
            }
            m_Calibration = code;
            m_Mode = 1;
            m_CalibrationReadsLeft = CalibrationReads;
            return true;
        }

        private void Result(ushort register, float value)
        {
            m_PendingResults.Add(register);
            m_PendingValues.Add(value);
        }

        /// <summary>A pump delivering its deliver volume at its flow rate.</summary>
        private class Delivery
        {
            private readonly ushort m_FlowRegister, m_TotalVolumeRegister, m_TotalStrokeRegister, m_StrokeVolumeRegister;
            private DateTime m_Start;
            private float m_Volume;
            private float m_Delivered;

            public Delivery(ushort flow, ushort volume, ushort totalVolume, ushort totalStroke, ushort mode, ushort strokeVolume)
            {
                m_FlowRegister = flow;
                VolumeRegister = volume;
                m_TotalVolumeRegister = totalVolume;
                m_TotalStrokeRegister = totalStroke;
                ModeRegister = mode;
                m_StrokeVolumeRegister = strokeVolume;
            }

            public ushort VolumeRegister { get; private set; }
            public ushort ModeRegister { get; private set; }
            public float Remaining => m_Volume - m_Delivered;

            public float Flow(IntegralSPModule module) => module.StoredWord(ModeRegister) != 0 ? module.StoredFloat(m_FlowRegister) : 0;

            /// <summary>Mode 1 starts delivering the deliver volume; mode 0 stops the pump.</summary>
            public void Start(IntegralSPModule module, ushort mode)
            {
                Update(module);
                m_Volume = mode == 1 ? module.StoredFloat(VolumeRegister) : 0;
                m_Delivered = 0;
                m_Start = DateTime.UtcNow;
            }

            public void Update(IntegralSPModule module)
            {
                if (m_Volume <= 0)
                    return;
                float delivered = Math.Min(m_Volume, module.StoredFloat(m_FlowRegister) * (float)(DateTime.UtcNow - m_Start).TotalMinutes);
                float step = delivered - m_Delivered;
                m_Delivered = delivered;
                float strokeVolume = module.StoredFloat(m_StrokeVolumeRegister);
                module.m_Registers[m_TotalVolumeRegister] = BitConverter.GetBytes(module.StoredFloat(m_TotalVolumeRegister) + step);
                module.m_Registers[m_TotalStrokeRegister] = BitConverter.GetBytes(module.StoredFloat(m_TotalStrokeRegister) + step / (strokeVolume > 0 ? strokeVolume : 0.22f));
                if (m_Delivered >= m_Volume)
                {
                    m_Volume = 0;
                    m_Delivered = 0;
                    module.m_Registers[ModeRegister] = new byte[2];
                }
            }
        }

        /// <summary>Volts per count of the analog inputs' converter.</summary>
        private const float AnalogInputSlope = 1.788e-6f;
        private const ushort RegRtd1 = 178;
        private const ushort RegRtd2 = 179;
        private const ushort RegSerialNumber = 222;
        private const ushort CodeSolenoid1 = 426;
        private const ushort CodeSerialNumber = 478;
        private const ushort CodeDeliverVolume1 = 450;
        private const ushort CodeDeliverVolume2 = 451;
    }
}
