/*
 * Holds the working state of the IntegralSP device driver and maps a property written by a program
 * step to its numeric device command code. The fields keep the handles to the properties, structs
 * and commands of each hardware block (pumps, heater, cooler, sensors, valves, relays, lights),
 * the option flags, the command queues, the calibration objects and the flags set while a sequence
 * is checked. GetPropertyCommandCode compares the step's property with these handles and returns
 * the code of the first match, skipping any block whose option flag is off. GetPropertyValueName
 * looks up the display name that an int property's data type gives a value.
 */
using System;
using System.Collections;
using System.Threading;

using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.Utility;
#pragma warning disable 169



namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        #region MemberVariables

        /// <summary>
        /// Array of calibration records, null until something assigns it.
        /// </summary>
        private CalibrationData[] m_CalibrationData;

        /// <summary>
        /// The calibration IDs run without gaps from 0x1000 to 0x1015, 22 values, so each one
        /// differs from the one before it by exactly 1. A new ID added after 0x1015 keeps that
        /// pattern only if it takes 0x1016.
        /// </summary>
        private const uint CID_START_LOAD_PUMP_VOLUME_CAL = 0x1000;        //4096 dec
        private const uint CID_START_DILUTE_PUMP_VOLUME_CAL = 0x1001;
        private const uint CID_START_VESSELHEATER_CAL = 0x1002;
        private const uint CID_START_VIALCOOLER_CAL = 0x1003;
        private const uint CID_START_PRESSURESLOPE_CAL = 0x1004;
        private const uint CID_START_PRESSUREOFFSET_CAL = 0x1005;
        private const uint CID_START_FLOWSENSOR1_SLOPE_CAL = 0x1006;
        private const uint CID_START_FLOWSENSOR1_OFFSET_CAL = 0x1007;
        private const uint CID_START_FLOWSENSOR2_SLOPE_CAL = 0x1008;
        private const uint CID_START_FLOWSENSOR2_OFFSET_CAL = 0x1009;
        private const uint CID_START_ANALOGINPUT1_SLOPE_CAL = 0x100A;
        private const uint CID_START_ANALOGINPUT1_OFFSET_CAL = 0x100B;
        private const uint CID_START_ANALOGINPUT2_SLOPE_CAL = 0x100C;
        private const uint CID_START_ANALOGINPUT2_OFFSET_CAL = 0x100D;
        private const uint CID_START_ANALOGINPUT3_SLOPE_CAL = 0x100E;
        private const uint CID_START_ANALOGINPUT3_OFFSET_CAL = 0x100F;
        private const uint CID_START_ANALOGINPUT4_SLOPE_CAL = 0x1010;
        private const uint CID_START_ANALOGINPUT4_OFFSET_CAL = 0x1011;
        private const uint CID_START_AMBIENTSLOPE_CAL = 0x1012;
        private const uint CID_START_AMBIENTOFFSET_CAL = 0x1013;
        private const uint CID_START_ENCLOSURESLOPE_CAL = 0x1014;
        private const uint CID_START_ENCLOSUREOFFSET_CAL = 0x1015;
        /// <summary>
        /// Preflight object of the sequence now being checked, kept so later steps can refer to it.
        /// </summary>
        private ISequencePreflight m_CurrentSequencePreflight;
        /// <summary>
        /// These five fields are static, so every IntegralSPDevice instance reads and writes the
        /// same copy. With two devices in one process, one device's values overwrite the other's.
        /// </summary>
        private static RetentionTime m_LastCmdTimeInPGM;
        private static RetentionTime m_OSPPGMTime;
        private static int m_LastCmdInPGM;
        private static float m_LastCmdParameterInPGM;
        private static bool m_RunningStateInPGM;
        /// <summary>
        /// Instance flags recorded while a program is checked. As bool fields they start false
        /// until the check sets them.
        /// </summary>
        private bool m_PfSamplePrepCompleted;
        private bool m_PfHasBeginSPInPGM;
        private bool m_PfHasEndSPInPGM;
        private bool m_PfEndSPBeforeBeginSPInPGM;
        private bool m_PfBeginSPAndEndSPNotSamePGMTime;
        private bool m_PfDelayCommandNotInOSPBlock;
        private bool m_PfPumpCommandNotInOSPBlock;
        private bool m_PfSamplePrepBeforeBeginSPInPGM;
        private bool m_PfSamplePrepInPGM;
        private bool m_PfWellnessCmdInPGM;
        /// <summary>
        /// Counters kept as short, so they hold values from -32768 to 32767 and start at 0.
        /// </summary>
        private short m_PfBeginSPNumInPGM;
        private short m_PfEndSPNumInPGM;
        /// <summary>
        /// Public access to m_PfWellnessCmdInPGM with no extra logic, so code outside the class can
        /// also set the flag directly.
        /// </summary>
        public bool IsWellnessCmdInPGM
        {
            get { return m_PfWellnessCmdInPGM; }
            set { m_PfWellnessCmdInPGM = value; }
        }
        /// <summary>
        /// These readonly fields can be assigned only in a constructor or an initializer, so the
        /// DDK, device and driver references stay fixed for the life of the instance.
        /// </summary>
        private readonly IDDK m_DDK;
        private readonly IDevice m_CmDevice;
        private readonly Driver m_Driver;
        /// <summary>
        /// ArrayList holds object items, so code reading the error lists must cast each entry back
        /// to its type.
        /// </summary>
        private ArrayList m_VecActiveErrors;
        private ArrayList m_VecInactiveErrors;
        private bool m_InitializeModule;
        private bool m_RunSampleOverlap;
        private readonly bool m_DebugMode;

        /// <summary>
        /// Three separate queues for send, wait and command traffic. Their items are untyped, so
        /// the element type is set only by the code that fills them.
        /// </summary>
        private Queue m_SendQueue;
        private Queue m_WaitQueue;
        private Queue m_CommandQueue;

        /// <summary>
        /// Timer and flag used together for delays. m_DelayWait starts false.
        /// </summary>
        private Timer m_DelayTimer;
        private bool m_DelayWait;

        #region Header Properties

        /// <summary>
        /// String properties shown in the device header, plus the command used to set the serial
        /// number.
        /// </summary>
        private IStringProperty m_ModelNoProperty;
        private IStringProperty m_DeviceTypeProperty;
        private IStringProperty m_FirmwareVersionProperty;
        private IStringProperty m_BootBlockVersionProperty;
        private IStringProperty m_SerialNoProperty;
        private IStringProperty m_BootBlockIDProperty;
        private IStringProperty m_BootBlockUniqueIDProperty;
        private ICommand m_CmdSetSerialNo;

        #endregion

        #region General Properties

        /// <summary>
        /// Device-wide values: stroke totals and their difference, measured grams, the
        /// grams-to-strokes ratio, and int state values for sample prep, stream and pump waits.
        /// </summary>
        private IDoubleProperty m_TotalStrokes1Property;
        private IDoubleProperty m_TotalStrokes2Property;
        private IDoubleProperty m_DeltaTotalStrokesProperty;
        private IDoubleProperty m_GramsMeasuredProperty;
        private IDoubleProperty m_RatioGramstoStrokesProperty;
        private IIntProperty m_SamplePrepProperty;
        private IIntProperty m_SamplePrepStartedProperty;
        private IIntProperty m_StreamPosProperty;
        private IIntProperty m_SampleOverlapProperty;
        private IIntProperty m_StreamInUseProperty;
        private IIntProperty m_LoadingPumpWaitProperty;
        private IIntProperty m_DilutionPumpWaitProperty;

        #endregion

        #region Base Commands

        /// <summary>
        /// Handles of the base commands. GetPropertyCommandCode maps only property assignments, not
        /// these commands.
        /// </summary>
        private ICommand m_BeginSP;
        private ICommand m_EndSP;
        private ICommand m_DelaySP;
        private ICommand m_LoadingPumpCommand;
        private ICommand m_DilutionPumpCommand;

        #endregion

        #region I/O Structs

        /// <summary>
        /// Per-channel I/O objects, one array per kind of channel.
        /// </summary>
        private IntegralSPRelay[] m_Relay;
        private IntegralSPInput[] m_Input;
        private IntegralSPAnalogInput[] m_AnalogInput;
        private IntegralSPSolenoid[] m_Solenoid;

        #endregion
        /// <summary>
        /// Delay counters are ushort, with a range of 0 to 65535.
        /// </summary>
        private ushort m_LoadPumpDelayCount;
        private ushort m_DilutePumpDelayCount;
        private bool m_CheckLoadPumpVolumeFinish;
        private bool m_CheckDilutePumpVolumeFinish;
        private bool m_PumpIsBusy;

        #region Device Structs

        #region Loading(1) Pump

        /// <summary>
        /// Of the seven Loading pump properties, GetPropertyCommandCode maps six: mode, flow rate,
        /// total volume, total stroke, deliver volume and percentage stroke.
        /// </summary>
        private IStruct m_Pump1_Struct;
        private IIntProperty m_Pump1ModeProperty;
        private IDoubleProperty m_Pump1FlowRateProperty;
        private IDoubleProperty m_Pump1TotalVolumeProperty;
        private IDoubleProperty m_Pump1TotalStrokeProperty;
        private IDoubleProperty m_Pump1DeliverVolumeProperty;
        private IIntProperty m_Pump1PercentageStrokeProperty;
        /// <summary>
        /// GetPropertyCommandCode has no branch for the remaining volume, so a step that assigns it
        /// gets code 0.
        /// </summary>
        private IDoubleProperty m_Pump1RemainVolumeProperty;

        #endregion

        #region Dilution(2) Pump

        /// <summary>
        /// Laid out like the Loading pump. GetPropertyCommandCode maps the same six properties here
        /// to codes 311 to 318 and 451.
        /// </summary>
        private IStruct m_Pump2_Struct;
        private IIntProperty m_Pump2ModeProperty;
        private IDoubleProperty m_Pump2FlowRateProperty;
        private IDoubleProperty m_Pump2TotalVolumeProperty;
        private IDoubleProperty m_Pump2TotalStrokeProperty;
        private IDoubleProperty m_Pump2DeliverVolumeProperty;
        private IIntProperty m_Pump2PercentageStrokeProperty;
        private IDoubleProperty m_Pump2RemainVolumeProperty;

        #endregion

        #region VesselHeater

        private IStruct m_VesselHeaterStruct;
        private IIntProperty m_VesselHeaterModeProperty;
        /// <summary>
        /// Only the mode and nominal properties of the heater, and likewise of the cooler, get a
        /// command code. Status, value and control fall through to 0.
        /// </summary>
        private IIntProperty m_VesselHeaterStatusProperty;
        private IDoubleProperty m_VesselHeaterNominalProperty;
        private IDoubleProperty m_VesselHeaterValueProperty;
        private IIntProperty m_VesselHeaterControlProperty;

        #endregion

        #region VialCooler

        private IStruct m_VialCoolerStruct;
        private IIntProperty m_VialCoolerModeProperty;
        private IIntProperty m_VialCoolerStatusProperty;
        private IDoubleProperty m_VialCoolerNominalProperty;
        private IDoubleProperty m_VialCoolerValueProperty;
        private IIntProperty m_VialCoolerControlProperty;

        #endregion

        #region FlowSenser1

        /// <summary>
        /// No flow sensor property appears in GetPropertyCommandCode, so an assignment to any of
        /// them yields code 0.
        /// </summary>
        private IStruct m_FlowSensor1_Struct;
        private IDoubleProperty m_FlowSensor1FlowRateProperty;
        private IDoubleProperty m_FlowSensor1LLimitProperty;
        private IDoubleProperty m_FlowSensor1HLimitProperty;

        #endregion

        #region FlowSenser2

        private IStruct m_FlowSensor2_Struct;
        private IDoubleProperty m_FlowSensor2FlowRateProperty;
        private IDoubleProperty m_FlowSensor2LLimitProperty;
        private IDoubleProperty m_FlowSensor2HLimitProperty;

        #endregion

        #region LeakSenser

        private IIntProperty m_LeakSensor1Property;
        private IIntProperty m_LeakSensor2Property;

        #endregion

        #region MixerMotor1

        /// <summary>
        /// Mixer 1 uses an int nominal while mixer 2 uses a double nominal. In
        /// GetPropertyCommandCode only the mode and nominal properties get codes (375/376 and
        /// 379/380).
        /// </summary>
        private IStruct m_MixerMotor1_Struct;
        private IIntProperty m_MixerMotor1ModeProperty;
        private IIntProperty m_MixerMotor1NominalProperty;
        private IIntProperty m_MixerMotor1ValueProperty;

        #endregion

        #region MixerMotor2

        private IStruct m_MixerMotor2_Struct;
        private IIntProperty m_MixerMotor2ModeProperty;
        private IDoubleProperty m_MixerMotor2NominalProperty;

        #endregion

        #region LiquidLevelSensor

        /// <summary>
        /// Liquid level sensor values. GetPropertyCommandCode has no branch for them.
        /// </summary>
        private IIntProperty m_LiquidLevelSensor1Property;
        private IIntProperty m_LiquidLevelSensor2Property;
        private IIntProperty m_LiquidLevelSensor3Property;
        private IIntProperty m_LiquidLevelSensor4Property;

        #endregion

        #region RotaryValve1

        /// <summary>
        /// For each rotary valve, only the mode and position properties get a command code. Type
        /// and actual position return 0.
        /// </summary>
        private IStruct m_RotaryValve1_Struct;
        private IIntProperty m_RotaryValve1ModeProperty;
        private IIntProperty m_RotaryValve1TypeProperty;
        private IIntProperty m_RotaryValve1PositionProperty;
        private IIntProperty m_RotaryValve1ActualPositionProperty;

        #endregion

        #region RotaryValve2

        private IStruct m_RotaryValve2_Struct;
        private IIntProperty m_RotaryValve2ModeProperty;
        private IIntProperty m_RotaryValve2TypeProperty;
        private IIntProperty m_RotaryValve2PositionProperty;
        private IIntProperty m_RotaryValve2ActualPositionProperty;

        #endregion

        #region RotaryValve3

        private IStruct m_RotaryValve3_Struct;
        private IIntProperty m_RotaryValve3ModeProperty;
        private IIntProperty m_RotaryValve3TypeProperty;
        private IIntProperty m_RotaryValve3PositionProperty;
        private IIntProperty m_RotaryValve3ActualPositionProperty;

        #endregion

        #region PresureTransducer

        /// <summary>
        /// Pressure transducer and RTD temperature readings. GetPropertyCommandCode has no branch
        /// for them.
        /// </summary>
        private IStruct m_Transducer_Struct;
        private IDoubleProperty m_PresTransducerProperty;

        #endregion

        #region RTD1

        private IStruct m_RTD1_Struct;
        private IDoubleProperty m_RTD1TemperatureProperty;

        #endregion

        #region RTD2

        private IStruct m_RTD2_Struct;
        private IDoubleProperty m_RTD2TemperatureProperty;

        #endregion
        /// <summary>
        /// Public plain int fields, kept apart from the actual-position properties above. Any code
        /// holding the instance can write them.
        /// </summary>
        public int m_RotaryValve1ActualPosition;
        public int m_RotaryValve2ActualPosition;
        public int m_RotaryValve3ActualPosition;

        /// <summary>
        /// Panel light structs with a status and a position property per LED. Status maps to codes
        /// 390 to 395, while position gets no code.
        /// </summary>
        private IStruct m_PanelLight1_Struct;
        private IStruct m_PanelLight2_Struct;
        private IStruct m_PanelLight3_Struct;
        private IStruct m_PanelLight4_Struct;
        private IStruct m_PanelLight5_Struct;
        private IStruct m_PanelLight6_Struct;
        private IIntProperty m_LED1StatusProperty;
        private IIntProperty m_LED2StatusProperty;
        private IIntProperty m_LED3StatusProperty;
        private IIntProperty m_LED4StatusProperty;
        private IIntProperty m_LED5StatusProperty;
        private IIntProperty m_LED6StatusProperty;
        private IIntProperty m_LED1PositionProperty;
        private IIntProperty m_LED2PositionProperty;
        private IIntProperty m_LED3PositionProperty;
        private IIntProperty m_LED4PositionProperty;
        private IIntProperty m_LED5PositionProperty;
        private IIntProperty m_LED6PositionProperty;

        #endregion

        #region Options

        /// <summary>
        /// Option flags start false and the valve style ints start at 0 until configuration sets
        /// them. GetPropertyCommandCode reads the pump, mixer, heater and cooler flags here, but
        /// gates valves, solenoids and relays with indexed option arrays, not with the per-item
        /// bools in this region.
        /// </summary>
        private bool m_IOBoardEnabled;
        private bool m_LiquidLevelSensor1Enabled;
        private bool m_LiquidLevelSensor2Enabled;
        private bool m_LiquidLevelSensor3Enabled;
        private bool m_LiquidLevelSensor4Enabled;
        private bool m_RTD1Enabled;
        private bool m_RTD2Enabled;
        private int m_RotaryValve1Style;
        private int m_RotaryValve2Style;
        private int m_RotaryValve3Style;
        private bool m_RotaryValve1Enabled;
        private bool m_RotaryValve2Enabled;
        private bool m_RotaryValve3Enabled;
        private bool m_FlowSensor1Enabled;
        private bool m_FlowSensor2Enabled;
        private bool m_VesselHeaterEnabled;
        private bool m_VialCoolerEnabled;
        private bool m_Mixermotor1Enabled;
        private bool m_Mixermotor2Enabled;
        private bool m_LoadPumpEnabled;
        private bool m_DilutionPumpEnabled;
        private bool m_PresTransducerEnabled;
        private bool m_AnalogInput1Enabled;
        private bool m_AnalogInput2Enabled;
        private bool m_AnalogInput3Enabled;
        private bool m_AnalogInput4Enabled;
        private bool m_TTL1Enabled;
        private bool m_TTL2Enabled;
        private bool m_TTL3Enabled;
        private bool m_TTL4Enabled;
        private bool m_TTL5Enabled;
        private bool m_TTL6Enabled;
        private bool m_TTL7Enabled;
        private bool m_TTL8Enabled;
        private bool m_Relay1Enabled;
        private bool m_Relay2Enabled;
        private bool m_Relay3Enabled;
        private bool m_Relay4Enabled;
        private bool m_Relay5Enabled;
        private bool m_Relay6Enabled;
        private bool m_Relay7Enabled;
        private bool m_Relay8Enabled;
        private bool m_Relay9Enabled;
        /// <summary>
        /// Flags for solenoids 9 and 10, separate from the indexed solenoid option entries.
        /// </summary>
        private bool m_Solenoid9DeviceControl;
        private bool m_Solenoid10DeviceControl;

        #endregion

        #region Calibrations

        /// <summary>
        /// One calibration object per calibrated part. The user analog inputs share one array.
        /// </summary>
        private PumpCalibration m_LoadingPumpCalib;
        private PumpCalibration m_DilutionPumpCalib;
        private FlowSensorCalibration m_FlowSensor1Calib;
        private FlowSensorCalibration m_FlowSensor2Calib;
        private PressureTransducerCalibration m_PressureTransducerCalib;
        private VesselHeaterCalibration m_VesselHeaterCalib;
        private VialCoolerCalibration m_VialCoolerCalib;
        private UserAnalogInputCalibration[] m_UserAnalogInputCalib;
        private AmbientTemperatureCalibration m_AmbientTemperatureCalib;
        private EnclosureTemperatureCalibration m_EnclosureTemperatureCalib;

        #endregion

        /// <summary>
        /// Current wellness operation mode.
        /// </summary>
        private WellnessOperation m_OpMode;

        /// <summary>
        /// Starts at INVALID_COMMAND (0xFFFF, 65535) rather than 0, so a check against
        /// INVALID_COMMAND finds "no command" until something assigns a real value. Being public,
        /// it can be set from outside the class.
        /// </summary>
        public uint WellnessCmd = INVALID_COMMAND;
        public const uint INVALID_COMMAND = 0xFFFF;

        /// <summary>
        /// Status of the current wellness command and whether a calibration failed. Both start
        /// false.
        /// </summary>
        private bool m_WellnessCmdFinished;
        private bool m_IsCalibrationFail;
        private int m_PollIndex;
        private string m_OptionString;
        private bool m_IsConnected;
        private DemoModeType m_DemoMode;
        private bool m_EnableSymbols;

        #endregion MemberVariables

        #region Command Codes

        /// <summary>
        /// Finds the device command code for the property that a property-assignment step writes.
        /// Each test uses == on interface references, which compares object identity, so only the
        /// very handle stored in a field matches, not an equal value. The first match returns at
        /// once, and the result is 0 when nothing matches.
        /// </summary>
        internal ushort GetPropertyCommandCode(IPropertyAssignmentStep propertyStep)
        {
            // 0 stands for "no command" and is returned when no branch below matches.
            ushort commandCode = 0;

            IProperty property = propertyStep.Property;

            // A block is skipped entirely while its option flag is false. For example, with
            // m_LoadPumpEnabled false, a step on m_Pump1FlowRateProperty skips 304 and, unless the
            // same object is held in a later field, ends with 0.
            if (m_LoadPumpEnabled)
            {
                // The codes do not follow field order. Mode is 302, total volume 303, flow rate
                // 304 and stroke 305, so check each pair on its own when editing.
                if (property == m_Pump1ModeProperty)
                {
                    commandCode = 302;
                    return commandCode;
                }
                if (property == m_Pump1FlowRateProperty)
                {
                    commandCode = 304;
                    return commandCode;
                }
                if (property == m_Pump1TotalVolumeProperty)
                {
                    commandCode = 303;
                    return commandCode;
                }
                if (property == m_Pump1TotalStrokeProperty)
                {
                    commandCode = 305;
                    return commandCode;
                }
                if (property == m_Pump1DeliverVolumeProperty)
                {
                    commandCode = 450;
                    return commandCode;
                }
                if (property == m_Pump1PercentageStrokeProperty)
                {
                    commandCode = 309;
                    return commandCode;
                }
            }

            if (m_DilutionPumpEnabled)
            {
                if (property == m_Pump2ModeProperty)
                {
                    commandCode = 311;
                    return commandCode;
                }
                if (property == m_Pump2FlowRateProperty)
                {
                    commandCode = 313;
                    return commandCode;
                }
                if (property == m_Pump2TotalVolumeProperty)
                {
                    commandCode = 312;
                    return commandCode;
                }
                if (property == m_Pump2TotalStrokeProperty)
                {
                    commandCode = 314;
                    return commandCode;
                }
                if (property == m_Pump2DeliverVolumeProperty)
                {
                    commandCode = 451;
                    return commandCode;
                }
                if (property == m_Pump2PercentageStrokeProperty)
                {
                    commandCode = 318;
                    return commandCode;
                }
            }

            if (m_Mixermotor1Enabled)
            {
                if (property == m_MixerMotor1ModeProperty)
                {
                    commandCode = 375;
                    return commandCode;
                }
                if (property == m_MixerMotor1NominalProperty)
                {
                    commandCode = 376;
                    return commandCode;
                }
            }
            if (m_Mixermotor2Enabled)
            {
                if (property == m_MixerMotor2ModeProperty)
                {
                    commandCode = 379;
                    return commandCode;
                }
                if (property == m_MixerMotor2NominalProperty)
                {
                    commandCode = 380;
                    return commandCode;
                }
            }

            if (m_VesselHeaterEnabled)
            {
                if (property == m_VesselHeaterModeProperty)
                {
                    commandCode = 322;
                    return commandCode;
                }
                if (property == m_VesselHeaterNominalProperty)
                {
                    commandCode = 323;
                    return commandCode;
                }
            }

            if (m_VialCoolerEnabled)
            {
                if (property == m_VialCoolerModeProperty)
                {
                    commandCode = 333;
                    return commandCode;
                }
                if (property == m_VialCoolerNominalProperty)
                {
                    commandCode = 334;
                    return commandCode;
                }
            }

            // Each rotary valve is gated by its own entry in an indexed option array: index 0 for
            // valve 1, 1 for valve 2, 2 for valve 3.
            if (m_RotaryOption[0])
            {
                if (property == m_RotaryValve1ModeProperty)
                {
                    commandCode = 464;
                    return commandCode;
                }
                if (property == m_RotaryValve1PositionProperty)
                {
                    commandCode = 363;
                    return commandCode;
                }
            }
            if (m_RotaryOption[1])
            {
                if (property == m_RotaryValve2ModeProperty)
                {
                    commandCode = 465;
                    return commandCode;
                }
                if (property == m_RotaryValve2PositionProperty)
                {
                    commandCode = 366;
                    return commandCode;
                }
            }
            if (m_RotaryOption[2])
            {
                if (property == m_RotaryValve3ModeProperty)
                {
                    commandCode = 466;
                    return commandCode;
                }
                if (property == m_RotaryValve3PositionProperty)
                {
                    commandCode = 369;
                    return commandCode;
                }
            }
            // Solenoid position codes rise in steps of 2. Index 0 gives 426 and index n gives 426
            // + 2n, so index 9 gives 444.
            if (m_SolenoidOption[0])
            {
                if (property == Solenoid(0).SolenoidPositionProperty)
                {
                    commandCode = 426;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[1])
            {
                if (property == Solenoid(1).SolenoidPositionProperty)
                {
                    commandCode = 428;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[2])
            {
                if (property == Solenoid(2).SolenoidPositionProperty)
                {
                    commandCode = 430;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[3])
            {
                if (property == Solenoid(3).SolenoidPositionProperty)
                {
                    commandCode = 432;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[4])
            {
                if (property == Solenoid(4).SolenoidPositionProperty)
                {
                    commandCode = 434;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[5])
            {
                if (property == Solenoid(5).SolenoidPositionProperty)
                {
                    commandCode = 436;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[6])
            {
                if (property == Solenoid(6).SolenoidPositionProperty)
                {
                    commandCode = 438;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[7])
            {
                if (property == Solenoid(7).SolenoidPositionProperty)
                {
                    commandCode = 440;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[8])
            {
                if (property == Solenoid(8).SolenoidPositionProperty)
                {
                    commandCode = 442;
                    return commandCode;
                }
            }
            if (m_SolenoidOption[9])
            {
                if (property == Solenoid(9).SolenoidPositionProperty)
                {
                    commandCode = 444;
                    return commandCode;
                }
            }
            // Relay state codes are consecutive. Index 0 gives 293 and index n gives 293 + n, so
            // index 8 gives 301.
            if (m_RelayOption[0])
            {
                if (property == Relay(0).RelayStateproperty)
                {
                    commandCode = 293;
                    return commandCode;
                }
            }
            if (m_RelayOption[1])
            {
                if (property == Relay(1).RelayStateproperty)
                {
                    commandCode = 294;
                    return commandCode;
                }
            }
            if (m_RelayOption[2])
            {
                if (property == Relay(2).RelayStateproperty)
                {
                    commandCode = 295;
                    return commandCode;
                }
            }
            if (m_RelayOption[3])
            {
                if (property == Relay(3).RelayStateproperty)
                {
                    commandCode = 296;
                    return commandCode;
                }
            }
            if (m_RelayOption[4])
            {
                if (property == Relay(4).RelayStateproperty)
                {
                    commandCode = 297;
                    return commandCode;
                }
            }
            if (m_RelayOption[5])
            {
                if (property == Relay(5).RelayStateproperty)
                {
                    commandCode = 298;
                    return commandCode;
                }
            }
            if (m_RelayOption[6])
            {
                if (property == Relay(6).RelayStateproperty)
                {
                    commandCode = 299;
                    return commandCode;
                }
            }
            if (m_RelayOption[7])
            {
                if (property == Relay(7).RelayStateproperty)
                {
                    commandCode = 300;
                    return commandCode;
                }
            }
            if (m_RelayOption[8])
            {
                if (property == Relay(8).RelayStateproperty)
                {
                    commandCode = 301;
                    return commandCode;
                }
            }
            // The LED status checks have no option flag, so they are tested whatever the
            // configuration.
            if (property == m_LED1StatusProperty)
            {
                commandCode = 390;
                return commandCode;
            }
            if (property == m_LED2StatusProperty)
            {
                commandCode = 391;
                return commandCode;
            }
            if (property == m_LED3StatusProperty)
            {
                commandCode = 392;
                return commandCode;
            }
            if (property == m_LED4StatusProperty)
            {
                commandCode = 393;
                return commandCode;
            }
            if (property == m_LED5StatusProperty)
            {
                commandCode = 394;
                return commandCode;
            }
            if (property == m_LED6StatusProperty)
            {
                commandCode = 395;
                return commandCode;
            }

            // Reached when no gated block or LED test matched, so commandCode still holds 0.
            return commandCode;
        }

        #endregion Command Codes

        /// <summary>
        /// Sets valueName to the name that intProp's data type gives value. valueName is a ref
        /// parameter, so when no name is found the caller's string is left as it was and serves as
        /// the fallback.
        /// </summary>
        private static void GetPropertyValueName(IIntProperty intProp, int value, ref string valueName)
        {
            INamedIntList nameIntList = intProp.DataType.NamedValues;
            // A data type without named values has a null list, and the method then leaves
            // valueName untouched.
            if ((nameIntList != null))
            {
                foreach (INamedInt intValue in nameIntList)
                {
                    // The first entry whose Value equals value wins and the loop stops, so if two
                    // entries share a value, the earlier one's name is used.
                    if (intValue.Value.Equals(value))
                    {
                        valueName = intValue.Name;
                        break;
                    }
                }
            }
        }
    }
}
