// Code tables of the IntegralSP sample-preparation module: the register ids read and written
// through Comm.SendGetCmd (CID, Enums.ID_CMD), the command codes sent through Comm.Send
// (OSPCommands, CommandCode, the Gemini* tables, IntegralSPMain.PGMCommand), the queue selectors
// and the status and mode values. A command code below 512 writes the register with the id
// code - 256; the module stand-in in stubs/Mivotor.Chromeleon.IntegralSP.Module uses the same
// numbers.
using System;

namespace Mivotor.Chromeleon.IntegralSP
{
    /// <summary>Register ids of the module, read (and for the Set* ids written) with SendGetCmd.</summary>
    internal static class CID
    {
        public const ushort GetFirmwareMajorVer = 1;
        public const ushort GetFirmwareMinorVer = 2;
        public const ushort GetFirmwareBugfixVer = 3;
        public const ushort GetBootMajorVer = 4;
        public const ushort GetBootMinorVer = 5;
        public const ushort GetBootBugfixVer = 6;
        public const ushort GetBootBlockID = 7;
        public const ushort GetBootBlockUniqueID = 8;
        /// <summary>The two decimal option words that make up the hardware option string.</summary>
        public const ushort GetHardwareOption1 = 9;
        public const ushort GetHardwareOption2 = 10;

        /// <summary>
        /// Pump 1 registers. Each pump 2 register sits 9 above its pump 1 counterpart: mode 46
        /// becomes 55, flow rate 48 becomes 57 and stroke percentage 53 becomes 62. Pump 1's mode
        /// register is also the target of OSP_CMD_SETPUMP1MODE, since 302 - 256 = 46.
        /// </summary>
        public const ushort GetPumpMode_1 = 46;
        public const ushort GetPumpActualFlowRate_1 = 48;
        /// <summary>
        /// Shares id 48 with GetPumpActualFlowRate_1. SendGetCmd without a request reads this
        /// register and with a request writes it, so only the name tells the direction.
        /// OSP_CMD_SETPUMP1SPEED reaches the same register, since 304 - 256 = 48.
        /// </summary>
        public const ushort SetPumpFlowRange_1 = 48;
        public const ushort GetPumpPercentStroke_1 = 53;
        public const ushort GetPumpMode_2 = 55;
        public const ushort GetPumpActualFlowRate_2 = 57;
        /// <summary>
        /// Same register as GetPumpActualFlowRate_2, also reached by OSP_CMD_SETPUMP2SPEED, since
        /// 313 - 256 = 57.
        /// </summary>
        public const ushort SetPumpFlowRange_2 = 57;
        public const ushort GetPumpPercentStroke_2 = 62;

        /// <summary>
        /// The vessel heater block runs from 66 to 70. The vial cooler repeats the layout 11
        /// higher, from 77 to 81, so mode, set point, temperature, status and control mode keep the
        /// same order in both blocks.
        /// </summary>
        public const ushort GetVesselHeaterMode = 66;
        public const ushort GetVesselHeaterSetPoint = 67;
        /// <summary>
        /// Same id as the set point read above. OSP_CMD_SETVESSELHEATERNOMINAL addresses it as
        /// well, because 323 - 256 = 67.
        /// </summary>
        public const ushort SetVesselHeaterTemp = 67;
        public const ushort GetVesselHeaterTemp = 68;
        public const ushort GetVesselHeaterStatus = 69;
        public const ushort GetVesselHeaterControlMode = 70;
        public const ushort GetVialCoolerMode = 77;
        public const ushort GetVialCoolerSetPoint = 78;
        /// <summary>
        /// The vial cooler's set point register, also addressed by OSP_CMD_SETVIALCOOLERNOMINAL,
        /// because 334 - 256 = 78.
        /// </summary>
        public const ushort SetVialCoolerTemp = 78;
        public const ushort GetVialCoolerTemp = 79;
        public const ushort GetVialCoolerStatus = 80;
        public const ushort GetVialCoolerControlMode = 81;

        /// <summary>
        /// Flow sensor 1 uses 88 to 90, and flow sensor 2 uses the same layout 9 higher, at 97 to
        /// 99. The limit registers are written through the command codes
        /// OSP_CMD_SETFLOWSENSORLLIMIT and OSP_CMD_SETFLOWSENSORHLIMIT: 345 - 256 = 89 and 346 -
        /// 256 = 90.
        /// </summary>
        public const ushort GetFlowSensorFlowRate_1 = 88;
        public const ushort FLOW1_LOW_LIMIT = 89;
        public const ushort FLOW1_HIGH_LIMIT = 90;
        public const ushort GetFlowSensorFlowRate_2 = 97;
        public const ushort FLOW2_LOW_LIMIT = 98;
        public const ushort FLOW2_HIGH_LIMIT = 99;

        /// <summary>
        /// Each rotary valve has three registers: desired position, actual position and type. Valve
        /// n therefore starts at 107 + 3 * (n - 1), so valve 3 starts at 113. Each
        /// OSP_CMD_SETROTARYVALVEnPOS lands on the desired-position id, for example 366 - 256 = 110
        /// for valve 2.
        /// </summary>
        public const ushort GetRotaryValveDesiredPosition_1 = 107;
        public const ushort GetRotaryValveActuaPosition_1 = 108;
        public const ushort GetRotaryValveType_1 = 109;
        public const ushort GetRotaryValveDesiredPosition_2 = 110;
        public const ushort GetRotaryValveActuaPosition_2 = 111;
        public const ushort GetRotaryValveType_2 = 112;
        public const ushort GetRotaryValveDesiredPosition_3 = 113;
        public const ushort GetRotaryValveActuaPosition_3 = 114;
        public const ushort GetRotaryValveType_3 = 115;

        /// <summary>
        /// Mixer motor 1 uses 119 and 120. OSP_CMD_SETMIXERMOTOR1MODE reaches 119 (375 - 256) and
        /// OSP_CMD_SETMIXERMOTOR1NOMINAL reaches 120 (376 - 256).
        /// </summary>
        public const ushort GetMixerMotorCntrlMode_1 = 119;
        public const ushort GetMixerMotorNominalLevel_1 = 120;
        /// <summary>
        /// Same id as GetMixerMotorNominalLevel_1, so writing the speed and reading the nominal
        /// level touch one register.
        /// </summary>
        public const ushort SetMixerMotorSpeed = 120;
        public const ushort GetMixerMotorSpeed = 121;
        public const ushort SetMixerMotor1SenseControl = 122;
        /// <summary>
        /// These are the registers the mixer motor 2 command codes reach: 379 - 256 = 123 for the
        /// control mode and 380 - 256 = 124 for the level.
        /// </summary>
        public const ushort GetDCVoltCtrlCntrlMode = 123;
        public const ushort GetDCVoltCtrlLevel = 124;
        public const ushort SetDCVoltCtrlLevel = 124;
        public const ushort GetPresTransducerMeasuredValue = 125;

        public const ushort GetLEDGroupStates = 140;
        /// <summary>
        /// Analog inputs 1 to 4 and liquid level sensors 1 to 4 are consecutive ids. Analog input n
        /// is therefore 169 + n, and liquid level sensor n is 173 + n.
        /// </summary>
        public const ushort GetAnalogInput1 = 170;
        public const ushort GetAnalogInput2 = 171;
        public const ushort GetAnalogInput3 = 172;
        public const ushort GetAnalogInput4 = 173;
        public const ushort GetLiquidLevelSensor_1 = 174;
        public const ushort GetLiquidLevelSensor_2 = 175;
        public const ushort GetLiquidLevelSensor_3 = 176;
        public const ushort GetLiquidLevelSensor_4 = 177;
        public const ushort RTD1Get = 178;
        public const ushort RTD2Get = 179;
        public const ushort GetSolenoidGroupStateInfo = 180;
        public const ushort Solenoid_9_Device_Control = 181;
        public const ushort Solenoid_10_Device_Control = 182;
        /// <summary>
        /// These two ids do not follow pump order, since pump 2 sits below pump 1, so keep them as
        /// listed rather than computing one from the other. OSP_CMD_SETPUMP1DELIVERVOLUME maps to
        /// 194 under the code - 256 rule (450 - 256).
        /// </summary>
        public const ushort GetPumpOperatedStrokes_2 = 192;
        public const ushort GetPumpOperatedStrokes_1 = 194;

        /// <summary>
        /// The control modes of rotary valves 1 to 3 sit at 208 to 210. They are written by
        /// OSP_CMD_SETROTARYVALVE1MODE to OSP_CMD_SETROTARYVALVE3MODE, because 464 to 466 minus 256
        /// gives 208 to 210.
        /// </summary>
        public const ushort GetRotaryValveCntrlMode_1 = 208;
        public const ushort GetRotaryValveCntrlMode_2 = 209;
        public const ushort GetRotaryValveCntrlMode_3 = 210;
        public const ushort GetTTL1Mode = 211;
        public const ushort GetTTL2Mode = 212;
        public const ushort GetTTL3Mode = 213;
        public const ushort GetTTL4Mode = 214;
        public const ushort GetTTL5Mode = 215;
        public const ushort GetTTL6Mode = 216;
        public const ushort GetTTL7Mode = 217;
        public const ushort GetTTL8Mode = 218;
        /// <summary>
        /// Each SetTTLnMode equals its GetTTLnMode, which is 210 + n for input n. Whether the
        /// register is read or written depends only on whether SendGetCmd is given a request
        /// buffer.
        /// </summary>
        public const ushort SetTTL1Mode = 211;
        public const ushort SetTTL2Mode = 212;
        public const ushort SetTTL3Mode = 213;
        public const ushort SetTTL4Mode = 214;
        public const ushort SetTTL5Mode = 215;
        public const ushort SetTTL6Mode = 216;
        public const ushort SetTTL7Mode = 217;
        public const ushort SetTTL8Mode = 218;
        public const ushort GetTTLGroupMode = 219;
        public const ushort GetTTLGroupStatus = 220;
        public const ushort GetRelayGroupStatus = 221;
        /// <summary>
        /// OSP_CMD_SETSERIALNO addresses this register, because 478 - 256 = 222.
        /// </summary>
        public const ushort GetSerialNumber = 222;
    }

    internal static class Enums
    {
        /// <summary>
        /// Calibration registers. CMD_SET_*_DATA hold the current, previous and factory value and
        /// date of a slot (read back at connect with the same id); CMD_GET_*_DATA hold the result of
        /// the last calibration run.
        /// </summary>
        internal enum ID_CMD : ushort
        {
            /// <summary>
            /// Each slot takes three consecutive ids: current, previous and factory. A single-value
            /// slot such as pump 1 force takes 50 to 52. Two-value sensors interleave offset and
            /// slope, so the vessel heater offset uses 71, 73 and 75 and its slope uses 72, 74 and
            /// 76.
            /// </summary>
            CMD_SET_PUMP1_FORCE_CURRENT_DATA = 50, CMD_SET_PUMP1_FORCE_PREVIOUS_DATA = 51, CMD_SET_PUMP1_FORCE_FACTORY_DATA = 52,
            CMD_SET_PUMP2_FORCE_CURRENT_DATA = 59, CMD_SET_PUMP2_FORCE_PREVIOUS_DATA = 60, CMD_SET_PUMP2_FORCE_FACTORY_DATA = 61,
            CMD_SET_VESSEL_HEATER_OFFSET_CURRENT_DATA = 71, CMD_SET_VESSEL_HEATER_SLOPE_CURRENT_DATA = 72,
            CMD_SET_VESSEL_HEATER_OFFSET_PREVIOUS_DATA = 73, CMD_SET_VESSEL_HEATER_SLOPE_PREVIOUS_DATA = 74,
            CMD_SET_VESSEL_HEATER_OFFSET_FACTORY_DATA = 75, CMD_SET_VESSEL_HEATER_SLOPE_FACTORY_DATA = 76,
            CMD_SET_VIAL_COOLER_OFFSET_CURRENT_DATA = 82, CMD_SET_VIAL_COOLER_SLOPE_CURRENT_DATA = 83,
            CMD_SET_VIAL_COOLER_OFFSET_PREVIOUS_DATA = 84, CMD_SET_VIAL_COOLER_SLOPE_PREVIOUS_DATA = 85,
            CMD_SET_VIAL_COOLER_OFFSET_FACTORY_DATA = 86, CMD_SET_VIAL_COOLER_SLOPE_FACTORY_DATA = 87,
            CMD_SET_FLOW_SENSOR1_OFFSET_CURRENT_DATA = 91, CMD_SET_FLOW_SENSOR1_SLOPE_CURRENT_DATA = 92,
            CMD_SET_FLOW_SENSOR1_OFFSET_PREVIOUS_DATA = 93, CMD_SET_FLOW_SENSOR1_SLOPE_PREVIOUS_DATA = 94,
            CMD_SET_FLOW_SENSOR1_OFFSET_FACTORY_DATA = 95, CMD_SET_FLOW_SENSOR1_SLOPE_FACTORY_DATA = 96,
            CMD_SET_FLOW_SENSOR2_OFFSET_CURRENT_DATA = 100, CMD_SET_FLOW_SENSOR2_SLOPE_CURRENT_DATA = 101,
            CMD_SET_FLOW_SENSOR2_OFFSET_PREVIOUS_DATA = 102, CMD_SET_FLOW_SENSOR2_SLOPE_PREVIOUS_DATA = 103,
            CMD_SET_FLOW_SENSOR2_OFFSET_FACTORY_DATA = 104, CMD_SET_FLOW_SENSOR2_SLOPE_FACTORY_DATA = 105,
            CMD_SET_PRESSURE_OFFSET_CURRENT_DATA = 128, CMD_SET_PRESSURE_SLOPE_CURRENT_DATA = 129,
            CMD_SET_PRESSURE_OFFSET_PREVIOUS_DATA = 130, CMD_SET_PRESSURE_SLOPE_PREVIOUS_DATA = 131,
            CMD_SET_PRESSURE_OFFSET_FACTORY_DATA = 132, CMD_SET_PRESSURE_SLOPE_FACTORY_DATA = 133,
            CMD_SET_ANALOG_INPUT1_OFFSET_CURRENT_DATA = 143, CMD_SET_ANALOG_INPUT1_SLOPE_CURRENT_DATA = 144,
            CMD_SET_ANALOG_INPUT1_OFFSET_PREVIOUS_DATA = 145, CMD_SET_ANALOG_INPUT1_SLOPE_PREVIOUS_DATA = 146,
            CMD_SET_ANALOG_INPUT1_OFFSET_FACTORY_DATA = 147, CMD_SET_ANALOG_INPUT1_SLOPE_FACTORY_DATA = 148,
            CMD_SET_ANALOG_INPUT2_OFFSET_CURRENT_DATA = 150, CMD_SET_ANALOG_INPUT2_SLOPE_CURRENT_DATA = 151,
            CMD_SET_ANALOG_INPUT2_OFFSET_PREVIOUS_DATA = 152, CMD_SET_ANALOG_INPUT2_SLOPE_PREVIOUS_DATA = 153,
            CMD_SET_ANALOG_INPUT2_OFFSET_FACTORY_DATA = 154, CMD_SET_ANALOG_INPUT2_SLOPE_FACTORY_DATA = 155,
            CMD_SET_ANALOG_INPUT3_OFFSET_CURRENT_DATA = 157, CMD_SET_ANALOG_INPUT3_SLOPE_CURRENT_DATA = 158,
            CMD_SET_ANALOG_INPUT3_OFFSET_PREVIOUS_DATA = 159, CMD_SET_ANALOG_INPUT3_SLOPE_PREVIOUS_DATA = 160,
            CMD_SET_ANALOG_INPUT3_OFFSET_FACTORY_DATA = 161, CMD_SET_ANALOG_INPUT3_SLOPE_FACTORY_DATA = 162,
            CMD_SET_ANALOG_INPUT4_OFFSET_CURRENT_DATA = 164, CMD_SET_ANALOG_INPUT4_SLOPE_CURRENT_DATA = 165,
            CMD_SET_ANALOG_INPUT4_OFFSET_PREVIOUS_DATA = 166, CMD_SET_ANALOG_INPUT4_SLOPE_PREVIOUS_DATA = 167,
            CMD_SET_ANALOG_INPUT4_OFFSET_FACTORY_DATA = 168, CMD_SET_ANALOG_INPUT4_SLOPE_FACTORY_DATA = 169,
            CMD_SET_AMBIENT_TEMP_OFFSET_CURRENT_DATA = 196, CMD_SET_AMBIENT_TEMP_SLOPE_CURRENT_DATA = 197,
            CMD_SET_AMBIENT_TEMP_OFFSET_PREVIOUS_DATA = 198, CMD_SET_AMBIENT_TEMP_SLOPE_PREVIOUS_DATA = 199,
            CMD_SET_AMBIENT_TEMP_OFFSET_FACTORY_DATA = 200, CMD_SET_AMBIENT_TEMP_SLOPE_FACTORY_DATA = 201,
            CMD_SET_ENCLOSURE_TEMP_OFFSET_CURRENT_DATA = 202, CMD_SET_ENCLOSURE_TEMP_SLOPE_CURRENT_DATA = 203,
            CMD_SET_ENCLOSURE_TEMP_OFFSET_PREVIOUS_DATA = 204, CMD_SET_ENCLOSURE_TEMP_SLOPE_PREVIOUS_DATA = 205,
            CMD_SET_ENCLOSURE_TEMP_OFFSET_FACTORY_DATA = 206, CMD_SET_ENCLOSURE_TEMP_SLOPE_FACTORY_DATA = 207,

            /// <summary>Read: the module's operating mode (WellnessOperation).</summary>
            CMD_SET_CALIBRATION = 224,
            /// <summary>Read: the calibration the module runs or ran last.</summary>
            CMD_GET_CALIBRATION = 225,
            /// <summary>Read: the active device errors, a ushort count and per error a ushort code and severity.</summary>
            CMD_SET_ERROR_STATUS = 226,

            /// <summary>
            /// Last-run results use one id per value from 227 to 250. Their order differs from the
            /// SET group: both pump force entries come first, and pressure comes before the flow
            /// sensors.
            /// </summary>
            CMD_GET_PUMP1_FORCE_CALIB_DATA = 227, CMD_GET_PUMP2_FORCE_CALIB_DATA = 228,
            CMD_GET_VESSEL_HEATER_OFFSET_DATA = 229, CMD_GET_VESSEL_HEATER_SLOPE_DATA = 230,
            CMD_GET_VIAL_COOLER_OFFSET_DATA = 231, CMD_GET_VIAL_COOLER_SLOPE_DATA = 232,
            CMD_GET_PRESSURE_OFFSET_DATA = 233, CMD_GET_PRESSURE_SLOPE_DATA = 234,
            CMD_GET_FLOW_SENSOR1_OFFSET_DATA = 235, CMD_GET_FLOW_SENSOR1_SLOPE_DATA = 236,
            CMD_GET_FLOW_SENSOR2_OFFSET_DATA = 237, CMD_GET_FLOW_SENSOR2_SLOPE_DATA = 238,
            CMD_GET_ANALOG_INPUT1_OFFSET_DATA = 239, CMD_GET_ANALOG_INPUT1_SLOPE_DATA = 240,
            CMD_GET_ANALOG_INPUT2_OFFSET_DATA = 241, CMD_GET_ANALOG_INPUT2_SLOPE_DATA = 242,
            CMD_GET_ANALOG_INPUT3_OFFSET_DATA = 243, CMD_GET_ANALOG_INPUT3_SLOPE_DATA = 244,
            CMD_GET_ANALOG_INPUT4_OFFSET_DATA = 245, CMD_GET_ANALOG_INPUT4_SLOPE_DATA = 246,
            CMD_GET_AMBIENT_TEMP_OFFSET_DATA = 247, CMD_GET_AMBIENT_TEMP_SLOPE_DATA = 248,
            CMD_GET_ENCLOSURE_TEMP_OFFSET_DATA = 249, CMD_GET_ENCLOSURE_TEMP_SLOPE_DATA = 250,
        }

        /// <summary>The calibration kinds, equal to the CID_START_* codes that name them.</summary>
        internal enum ID_CMD_TYPE : uint
        {
            /// <summary>
            /// Values run from 0x1000 to 0x1015 in steps of one, 22 kinds in all. The order is not
            /// that of CalibrationDataOffset: pressure slope is 0x1004, before pressure offset at
            /// 0x1005, while the slot table puts offset at 0 and slope at 1. Map between the two
            /// tables by name, not by arithmetic.
            /// </summary>
            CMD_WELLNESS_PUMP1_FORCE_DONE = 0x1000,
            CMD_WELLNESS_PUMP2_FORCE_DONE = 0x1001,
            CMD_WELLNESS_VESSEL_HEATER_DONE = 0x1002,
            CMD_WELLNESS_VIAL_COOLER_DONE = 0x1003,
            CMD_WELLNESS_PRESSURE_SLOPE_DONE = 0x1004,
            CMD_WELLNESS_PRESSURE_OFFSET_DONE = 0x1005,
            CMD_WELLNESS_FLOW_SENSOR1_SLOPE_DONE = 0x1006,
            CMD_WELLNESS_FLOW_SENSOR1_OFFSET_DONE = 0x1007,
            CMD_WELLNESS_FLOW_SENSOR2_SLOPE_DONE = 0x1008,
            CMD_WELLNESS_FLOW_SENSOR2_OFFSET_DONE = 0x1009,
            CMD_WELLNESS_ANALOG_INPUT1_SLOPE_DONE = 0x100A,
            CMD_WELLNESS_ANALOG_INPUT1_OFFSET_DONE = 0x100B,
            CMD_WELLNESS_ANALOG_INPUT2_SLOPE_DONE = 0x100C,
            CMD_WELLNESS_ANALOG_INPUT2_OFFSET_DONE = 0x100D,
            CMD_WELLNESS_ANALOG_INPUT3_SLOPE_DONE = 0x100E,
            CMD_WELLNESS_ANALOG_INPUT3_OFFSET_DONE = 0x100F,
            CMD_WELLNESS_ANALOG_INPUT4_SLOPE_DONE = 0x1010,
            CMD_WELLNESS_ANALOG_INPUT4_OFFSET_DONE = 0x1011,
            CMD_WELLNESS_AMBIENT_TEMP_SLOPE_DONE = 0x1012,
            CMD_WELLNESS_AMBIENT_TEMP_OFFSET_DONE = 0x1013,
            CMD_WELLNESS_ENCLOSURE_TEMP_SLOPE_DONE = 0x1014,
            CMD_WELLNESS_ENCLOSURE_TEMP_OFFSET_DONE = 0x1015,
        }

        /// <summary>Slots of m_CalibrationData.</summary>
        internal enum CalibrationDataOffset
        {
            /// <summary>
            /// Slots run from 0 to 23 without gaps, so a table indexed by them needs 24 entries.
            /// The pump force slots, 10 and 11, hold one value each. Every other sensor has an
            /// offset slot followed by its slope slot, including the vessel heater and vial cooler,
            /// which have only one calibration kind in ID_CMD_TYPE.
            /// </summary>
            CAL_OFFSET_PRESSURE_OFFSET = 0, CAL_OFFSET_PRESSURE_SLOPE = 1,
            CAL_OFFSET_FLOW_SENSOR1_OFFSET = 2, CAL_OFFSET_FLOW_SENSOR1_SLOPE = 3,
            CAL_OFFSET_FLOW_SENSOR2_OFFSET = 4, CAL_OFFSET_FLOW_SENSOR2_SLOPE = 5,
            CAL_OFFSET_VESSEL_HEATER_OFFSET = 6, CAL_OFFSET_VESSEL_HEATER_SLOPE = 7,
            CAL_OFFSET_VIAL_COOLER_OFFSET = 8, CAL_OFFSET_VIAL_COOLER_SLOPE = 9,
            CAL_OFFSET_PUMP1_FORCE = 10, CAL_OFFSET_PUMP2_FORCE = 11,
            CAL_OFFSET_ANALOG_INPUT1_OFFSET = 12, CAL_OFFSET_ANALOG_INPUT1_SLOPE = 13,
            CAL_OFFSET_ANALOG_INPUT2_OFFSET = 14, CAL_OFFSET_ANALOG_INPUT2_SLOPE = 15,
            CAL_OFFSET_ANALOG_INPUT3_OFFSET = 16, CAL_OFFSET_ANALOG_INPUT3_SLOPE = 17,
            CAL_OFFSET_ANALOG_INPUT4_OFFSET = 18, CAL_OFFSET_ANALOG_INPUT4_SLOPE = 19,
            CAL_OFFSET_AMBIENT_TEMP_OFFSET = 20, CAL_OFFSET_AMBIENT_TEMP_SLOPE = 21,
            CAL_OFFSET_ENCLOSURE_TEMP_OFFSET = 22, CAL_OFFSET_ENCLOSURE_TEMP_SLOPE = 23,
        }
    }

    /// <summary>One calibration slot: current, previous and factory value with their dates.</summary>
    internal struct CalibrationData
    {
        /// <summary>
        /// Each of the three generations is a float value paired with a uint date. A
        /// default-initialised struct has all six fields zero.
        /// </summary>
        public float m_CurValue;
        public uint m_CurDate;
        public float m_PrevValue;
        public uint m_PrevDate;
        public float m_FacValue;
        public uint m_FacDate;
    }

    /// <summary>Command codes sent with Comm.Send.</summary>
    internal enum OSPCommands : ushort
    {
        /// <summary>
        /// Codes below 512 map to a register as code - 256. Pump 1 mode 302 writes 46, total volume
        /// 303 writes 47 and total stroke 305 writes 49. The pump 2 codes sit 9 higher, as its
        /// registers do.
        /// </summary>
        OSP_CMD_SETPUMP1MODE = 302,
        OSP_CMD_SETPUMP1TOTALVOLUME = 303,
        OSP_CMD_SETPUMP1SPEED = 304,
        OSP_CMD_SETPUMP1TOTALSTROKE = 305,
        OSP_CMD_SETPUMP1DEVICENEWACOUP = 309,
        OSP_CMD_SETPUMP2MODE = 311,
        OSP_CMD_SETPUMP2TOTALVOLUME = 312,
        OSP_CMD_SETPUMP2SPEED = 313,
        OSP_CMD_SETPUMP2TOTALSTROKE = 314,
        OSP_CMD_SETPUMP2DEVICENEWACOUP = 318,
        OSP_CMD_SETVESSELHEATERMODE = 322,
        OSP_CMD_SETVESSELHEATERNOMINAL = 323,
        OSP_CMD_SETVIALCOOLERMODE = 333,
        OSP_CMD_SETVIALCOOLERNOMINAL = 334,
        OSP_CMD_SETFLOWSENSORLLIMIT = 345,
        OSP_CMD_SETFLOWSENSORHLIMIT = 346,
        OSP_CMD_SETFLOWSENSORLLIMIT2 = 354,
        OSP_CMD_SETFLOWSENSORHLIMIT2 = 355,
        OSP_CMD_SETROTARYVALVE1POS = 363,
        OSP_CMD_SETROTARYVALVE2POS = 366,
        OSP_CMD_SETROTARYVALVE3POS = 369,
        OSP_CMD_SETMIXERMOTOR1MODE = 375,
        OSP_CMD_SETMIXERMOTOR1NOMINAL = 376,
        OSP_CMD_SETMIXERMOTOR2MODE = 379,
        OSP_CMD_SETMIXERMOTOR2NOMINAL = 380,
        /// <summary>
        /// The deliver volume codes 450 and 451 map to registers 194 and 195 under the code - 256
        /// rule.
        /// </summary>
        OSP_CMD_SETPUMP1DELIVERVOLUME = 450,
        OSP_CMD_SETPUMP2DELIVERVOLUME = 451,
        OSP_CMD_SETROTARYVALVE1MODE = 464,
        OSP_CMD_SETROTARYVALVE2MODE = 465,
        OSP_CMD_SETROTARYVALVE3MODE = 466,
        OSP_CMD_SETSERIALNO = 478,
        /// <summary>
        /// Codes from 3840 on are above 512, so the register rule does not apply to them. They
        /// carry the same values as GeminiLSCommandCode and the sample preparation entries of
        /// CommandCode.
        /// </summary>
        OSP_CMD_BEGINSP = 3840,
        OSP_CMD_DELAYSP = 3841,
        OSP_CMD_ENDSP = 3842,
        OSP_CMD_SETLOADINGPUMPMODE = 3843,
        OSP_CMD_SETDILUTIONPUMPMODE = 3844,
    }

    /// <summary>The same command codes as recorded for the last program command.</summary>
    internal enum CommandCode : short
    {
        /// <summary>
        /// Declared as short rather than ushort. Every value, up to 3842, fits below 32767, so
        /// casting a shared OSPCommands value to CommandCode keeps the number unchanged.
        /// </summary>
        IDC_OSP_VESSEL_HEATER_MODE = 322,
        IDC_OSP_VESSEL_HEATER_TEMP = 323,
        IDC_OSP_VIAL_COOLER_MODE = 333,
        IDC_OSP_VIAL_COOLER_TEMP = 334,
        IDC_OSP_MIXER_MOTOR_1_MODE = 375,
        IDC_OSP_MIXER_MOTOR_1_SPEED = 376,
        IDC_OSP_MIXER_MOTOR_2_MODE = 379,
        IDC_OSP_MIXER_MOTOR_2_VALUE = 380,
        /// <summary>
        /// The LED codes have no OSPCommands member. LED n is 389 + n, so LED 1 is 390 and LED 6 is
        /// 395.
        /// </summary>
        IDC_OSP_LED_1_STATUS = 390,
        IDC_OSP_LED_2_STATUS = 391,
        IDC_OSP_LED_3_STATUS = 392,
        IDC_OSP_LED_4_STATUS = 393,
        IDC_OSP_LED_5_STATUS = 394,
        IDC_OSP_LED_6_STATUS = 395,
        IDC_OSP_BEGIN_SAMPLEPREP = 3840,
        IDC_OSP_SP_DELAY_MIN = 3841,
        IDC_OSP_END_SAMPLEPREP = 3842,
    }

    /// <summary>Queue selector of QueueCmd: Queue is the run queue, RightAway the maintenance queue.</summary>
    internal enum CommandAction : ushort
    {
        /// <summary>
        /// RightAway has the same value, 1, as GeminiHydraulicsCommandCode.Stop and
        /// IntegralSPMain.ValveType.ValvePreflightStyle1. Passing either of those as the selector
        /// therefore picks the maintenance queue.
        /// </summary>
        Queue = 0,
        RightAway = 1,
    }

    internal enum GeminiLSCommandCode : ushort
    {
        /// <summary>
        /// These values match OSP_CMD_BEGINSP through OSP_CMD_SETDILUTIONPUMPMODE one for one, so a
        /// plain cast converts a value between the two enums.
        /// </summary>
        BeginSPSamplePrep = 3840,
        DelaySP = 3841,
        EndSPSamplePrep = 3842,
        StartLoadingPumpCommand = 3843,
        StartDilutionPumpCommand = 3844,
    }

    internal static class GeminiHydraulicsCommandCode
    {
        /// <summary>Queue selector of the stop commands: the maintenance queue.</summary>
        public const ushort Stop = 1;
        /// <summary>
        /// These ushort constants equal the matching OSPCommands members. For example,
        /// Pump1PercentageStroke is 309, the same as OSP_CMD_SETPUMP1DEVICENEWACOUP, and under the
        /// code - 256 rule it writes register 53, GetPumpPercentStroke_1.
        /// </summary>
        public const ushort Pump1SetMode = 302;
        public const ushort Pump1SetTotalVol = 303;
        public const ushort Pump1SetFlow = 304;
        public const ushort Pump1SetTotalStroke = 305;
        public const ushort Pump1PercentageStroke = 309;
        public const ushort Pump2SetMode = 311;
        public const ushort Pump2SetTotalVol = 312;
        public const ushort Pump2SetFlow = 313;
        public const ushort Pump2SetTotalStroke = 314;
        public const ushort Pump2PercentageStroke = 318;
        public const ushort RotaryValve1SetPosition = 363;
        public const ushort RotaryValve2SetPosition = 366;
        public const ushort RotaryValve3SetPosition = 369;
        public const ushort Pump1SetDeliverVol = 450;
        public const ushort Pump2SetDeliverVol = 451;
        public const ushort RotaryValve1SetMode = 464;
        public const ushort RotaryValve2SetMode = 465;
        public const ushort RotaryValve3SetMode = 466;
    }

    /// <summary>Stop commands: the mode code of the unit, sent without a value, switches it off.</summary>
    internal enum GeminiHydraulicsOperType : ushort
    {
        /// <summary>
        /// Each value is a mode command code. Pump1 equals Pump1SetMode (302), Pump2 equals
        /// Pump2SetMode (311) and MixerMotor1 equals OSP_CMD_SETMIXERMOTOR1MODE (375).
        /// </summary>
        Pump1 = 302,
        Pump2 = 311,
        MixerMotor1 = 375,
    }

    /// <summary>Rotary valve styles (the ValveType named values) by their number of positions.</summary>
    internal static class GeminiRotaryPositionCount
    {
        /// <summary>
        /// The constant is a style code from 0 to 4, not the position count. The count is the digit
        /// in the name, so Center8 has the value 2 but eight positions. The resource messages state
        /// the allowed positions: 0 or 1 for two-position valves and 1 to 8 for eight-position
        /// valves.
        /// </summary>
        public const int Center2 = 0;
        public const int Offset2 = 1;
        public const int Center8 = 2;
        public const int NearZero2 = 3;
        public const int Offset8 = 4;
    }

    internal static class IntegralSPMain
    {
        /// <summary>Solenoid position codes, in the order of the solenoid numbers 1 to 10.</summary>
        internal enum PGMCommand : ushort
        {
            /// <summary>
            /// Codes rise by 2 per solenoid, so solenoid n is 424 + 2 * n. Solenoid 1 is 426, and
            /// solenoid 9 is 442, SetPurge1.
            /// </summary>
            SetJck1 = 426,
            SetJck2 = 428,
            SetWash1 = 430,
            SetWash2 = 432,
            SetCFN1 = 434,
            SetCFN2 = 436,
            SetCFN3 = 438,
            SetBypass1 = 440,
            SetPurge1 = 442,
            SetDilution3Way = 444,
        }

        internal enum ValvePosition
        {
            /// <summary>
            /// Only two values are named here. Any other number cast to this enum is not a named
            /// position.
            /// </summary>
            PositionAtLoad = 0,
            PositionAtInject = 1,
        }

        /// <summary>Queue selector of the solenoid commands: preflight commands go to the maintenance queue.</summary>
        internal enum ValveType : ushort
        {
            /// <summary>
            /// ValveStyle2 is 0, the same value as CommandAction.Queue, so passing it as the
            /// selector picks the run queue.
            /// </summary>
            ValveStyle2 = 0,
            ValvePreflightStyle1 = 1,
        }
    }

    /// <summary>
    /// Values 0 to 2. Continuous is a separate value from On, so a test against On alone does not
    /// match a pump in Continuous mode.
    /// </summary>
    internal enum PumpMode { Off = 0, On = 1, Continuous = 2 }

    internal enum PUMP_STATUS { PUMP_PUMPING = 1 }

    internal enum PUMP_WAIT_STATUS { NOT_READY = 0, READY = 1 }

    internal enum TempMode { Off = 0, On = 1 }

    /// <summary>
    /// UnderTemperature is 0, so a default-initialised TempStatus field reads as under temperature
    /// until a real status is stored.
    /// </summary>
    internal enum TempStatus { UnderTemperature = 0, OverTemperature = 1, SetTemperature = 2 }

    /// <summary>
    /// Values start at 2, and 0 and 1 have no name here, so the default value of this enum matches
    /// neither member.
    /// </summary>
    internal enum EnumSwitchMode { IdleProtocol = 2, Stop = 3 }

    internal enum SP_TASK_STATUS { TASK_WAITING = 0, TASK_ACTIVE = 1, TASK_COMPLETED = 1 }

    internal enum SP_STREAM_STATUS { NOT_IN_USE = 0 }

    /// <summary>Severity of a device error.</summary>
    internal enum DeviceErrorCode : ushort
    {
        /// <summary>
        /// Values rise from 1 to 5 in the order listed, so a severity can be compared numerically,
        /// for example checking for ES_ERROR (3) or higher.
        /// </summary>
        ES_INFORMATIONAL = 1,
        ES_WARNING = 2,
        ES_ERROR = 3,
        ES_SERIOUS = 4,
        ES_CRITICAL = 5,
    }

    /// <summary>Operating mode of the module.</summary>
    internal enum WellnessOperation : ushort
    {
        /// <summary>
        /// A zeroed response buffer decodes as OPMODE_DIRECTCTRL, because that member is 0. Only 1
        /// means calibration mode.
        /// </summary>
        OPMODE_DIRECTCTRL = 0,
        OPMODE_CALIB = 1,
    }
}
