/*
 * Loads the instrument's option flags from the driver configuration into fields, then registers
 * the control-system symbols (properties, commands and structs) that expose the device.
 * ReadDeviceConfiguration copies each enable flag and valve style from Driver.Cfg. In Normal demo
 * mode it also queries the hardware options at the configured USB address and passes them to
 * GetDeviceOption. The Create* methods build value types through m_DDK, create symbols on
 * m_CmDevice, seed initial values and attach set, command and preflight handlers.
 * CreateSampleOverlapCommandSymbols reads m_RunSampleOverlap, so the configuration must be read
 * first for the SampleOverlap property to be seeded correctly.
 */
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.UsbTcpComm;
using System.Runtime.CompilerServices;
using Mivotor.Chromeleon.IntegralSP.Properties;

namespace Mivotor.Chromeleon.IntegralSP
{
    // Note that all entities created by an IDDK instance become invalid when this instance is disposed.
    internal partial class IntegralSPDevice
    {
        #region Method

        /// <summary>
        /// Cfg calls take 1-based indexes, while the option arrays filled here are 0-based, so
        /// option n is stored at index n-1.
        /// </summary>
        internal void ReadDeviceConfiguration()
        {
            // SampleOverlap
            m_RunSampleOverlap = Driver.Cfg.SampleOverlapEnabled();

            // Other Options
            m_IOBoardEnabled = Driver.Cfg.IOBoardEnabled();

            m_VesselHeaterEnabled = Driver.Cfg.VesselHeaterEnabled();
            m_VialCoolerEnabled = Driver.Cfg.VialCoolerEnabled();

            // Pump index 1 sets the load-pump flag and pump index 2 sets the dilution-pump flag.
            m_LoadPumpEnabled = Driver.Cfg.PumpEnabled(1);
            m_DilutionPumpEnabled = Driver.Cfg.PumpEnabled(2);
            m_PresTransducerEnabled = Driver.Cfg.TransducerEnabled();

            m_LiquidLevelSensor1Enabled = Driver.Cfg.LiquidlevelSensorEnabled(1);
            m_LiquidLevelSensor2Enabled = Driver.Cfg.LiquidlevelSensorEnabled(2);
            m_LiquidLevelSensor3Enabled = Driver.Cfg.LiquidlevelSensorEnabled(3);
            m_LiquidLevelSensor4Enabled = Driver.Cfg.LiquidlevelSensorEnabled(4);

            m_RTD1Enabled = Driver.Cfg.RtdEnabled(1);
            m_RTD2Enabled = Driver.Cfg.RtdEnabled(2);

            // Rotary valves
            m_RotaryOption[0] = m_RotaryValve1Enabled = Driver.Cfg.RotaryValveEnabled(1);
            // Each chained assignment stores the valve flag in both its own field and
            // m_RotaryOption. Code that uses either form sees the same value.
            m_RotaryOption[1] = m_RotaryValve2Enabled = Driver.Cfg.RotaryValveEnabled(2);
            m_RotaryOption[2] = m_RotaryValve3Enabled = Driver.Cfg.RotaryValveEnabled(3);

            // The style values are read whether or not the valve is enabled. AddRotaryValveSymbol
            // treats 0 and 1 as distinct position-name sets and gives any other value the A/B
            // names.
            m_RotaryValve1Style = Driver.Cfg.RotaryValveType(1);
            m_RotaryValve2Style = Driver.Cfg.RotaryValveType(2);
            m_RotaryValve3Style = Driver.Cfg.RotaryValveType(3);

            m_FlowSensor1Enabled = Driver.Cfg.FlowSensorEnabled(1);
            m_FlowSensor2Enabled = Driver.Cfg.FlowSensorEnabled(2);
            m_Mixermotor1Enabled = Driver.Cfg.MixermotorEnabled(1);
            m_Mixermotor2Enabled = Driver.Cfg.MixermotorEnabled(2);

            // Analog inputs
            m_AnalogInputOption[0] = m_AnalogInput1Enabled = Driver.Cfg.IsDeviceEnabled(Analoginput1);
            // Analog inputs follow the same dual-store pattern. They are looked up with
            // IsDeviceEnabled and a device identifier rather than a numeric index, giving four
            // entries at indexes 0 to 3.
            m_AnalogInputOption[1] = m_AnalogInput2Enabled = Driver.Cfg.IsDeviceEnabled(Analoginput2);
            m_AnalogInputOption[2] = m_AnalogInput3Enabled = Driver.Cfg.IsDeviceEnabled(Analoginput3);
            m_AnalogInputOption[3] = m_AnalogInput4Enabled = Driver.Cfg.IsDeviceEnabled(Analoginput4);

            // TTL 9Pin outputs
            m_TTLOption[0] = m_TTL1Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput1);
            // Eight TTL entries fill indexes 0 to 7 of m_TTLOption.
            m_TTLOption[1] = m_TTL2Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput2);
            m_TTLOption[2] = m_TTL3Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput3);
            m_TTLOption[3] = m_TTL4Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput4);
            m_TTLOption[4] = m_TTL5Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput5);
            m_TTLOption[5] = m_TTL6Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput6);
            m_TTLOption[6] = m_TTL7Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput7);
            m_TTLOption[7] = m_TTL8Enabled = Driver.Cfg.IsDeviceEnabled(TTLinput8);

            // Relays
            m_RelayOption[0] = m_Relay1Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput1);
            // Nine relay entries fill indexes 0 to 8 of m_RelayOption.
            m_RelayOption[1] = m_Relay2Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput2);
            m_RelayOption[2] = m_Relay3Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput3);
            m_RelayOption[3] = m_Relay4Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput4);
            m_RelayOption[4] = m_Relay5Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput5);
            m_RelayOption[5] = m_Relay6Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput6);
            m_RelayOption[6] = m_Relay7Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput7);
            m_RelayOption[7] = m_Relay8Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput8);
            m_RelayOption[8] = m_Relay9Enabled = Driver.Cfg.IsDeviceEnabled(Relayoutput9);

            // Solenoids
            this.m_SolenoidOption[0] = Driver.Cfg.IsDeviceEnabled(Solenoid1);
            // Solenoids are stored only in m_SolenoidOption, with no individual fields, across ten
            // entries at indexes 0 to 9.
            this.m_SolenoidOption[1] = Driver.Cfg.IsDeviceEnabled(Solenoid2);
            this.m_SolenoidOption[2] = Driver.Cfg.IsDeviceEnabled(Solenoid3);
            this.m_SolenoidOption[3] = Driver.Cfg.IsDeviceEnabled(Solenoid4);
            this.m_SolenoidOption[4] = Driver.Cfg.IsDeviceEnabled(Solenoid5);
            this.m_SolenoidOption[5] = Driver.Cfg.IsDeviceEnabled(Solenoid6);
            this.m_SolenoidOption[6] = Driver.Cfg.IsDeviceEnabled(Solenoid7);
            this.m_SolenoidOption[7] = Driver.Cfg.IsDeviceEnabled(Solenoid8);
            this.m_SolenoidOption[8] = Driver.Cfg.IsDeviceEnabled(Solenoid9);

            // Only solenoids 9 and 10 carry a device-control flag, and it is read only when that
            // solenoid is enabled. When a solenoid is disabled, its device-control field keeps
            // whatever value it already held.
            if (this.m_SolenoidOption[8])
            {
                m_Solenoid9DeviceControl = Driver.Cfg.IsSolenoidDeviceControl(Solenoid9);
            }
            this.m_SolenoidOption[9] = Driver.Cfg.IsDeviceEnabled(Solenoid10);

            if (this.m_SolenoidOption[9])
            {
                m_Solenoid10DeviceControl = Driver.Cfg.IsSolenoidDeviceControl(Solenoid10);
            }

            // Read the configuration directly from the driver object, if in live mode.
            if (Driver.Cfg.DemoMode() == DemoModeType.Normal)
            {
                // In any demo mode other than Normal, the hardware is not queried and only the
                // configuration values above apply. GetDeviceOption runs after all the
                // configuration reads, using the options reported for the configured USB address.
                Driver.GetHardwareOptions(Driver.Cfg.UsbAddress(), out var hardwareOptions);

                GetDeviceOption(hardwareOptions);
            }
        }

        /// <summary>
        /// Creates the identity symbols. Each string property gets its own fixed-length string type
        /// (20, 16 or 32 characters) and a placeholder value: "0.0.0" for versions, empty for IDs
        /// and the serial number.
        /// </summary>
        private void CreateStandardSymbols()
        {
            var strFirmwareType = m_DDK.CreateString(20);
            m_FirmwareVersionProperty = m_CmDevice.CreateProperty("FirmwareVersion", Resources.HID_Firmware_version, strFirmwareType);
            m_FirmwareVersionProperty.Update("0.0.0");

            var strBootBlockType = m_DDK.CreateString(20);
            m_BootBlockVersionProperty = m_CmDevice.CreateProperty("BootBlockVersion", Resources.HID_BootBlock_version, strBootBlockType);
            m_BootBlockVersionProperty.Update("0.0.0");

            var strBootBlockIDType = m_DDK.CreateString(20);
            m_BootBlockIDProperty = m_CmDevice.CreateProperty("BootBlockIDString", Resources.HID_BootBlock_IDString, strBootBlockIDType);
            m_BootBlockIDProperty.Update("");

            var strBootBlockUIDType = m_DDK.CreateString(20);
            m_BootBlockUniqueIDProperty = m_CmDevice.CreateProperty("BootBlockUniqueIDString", Resources.HID_BootBlock_UIDString, strBootBlockUIDType);
            m_BootBlockUniqueIDProperty.Update("");

            var strDeviceType = m_DDK.CreateString(16);
            m_DeviceTypeProperty = m_CmDevice.CreateProperty("DeviceType", Resources.HID_DeviceType, strDeviceType);
            m_DeviceTypeProperty.Update("SP");

            var strModelType = m_DDK.CreateString(20);
            // Model and serial number are registered through standard property IDs rather than
            // custom names.
            m_ModelNoProperty = m_CmDevice.CreateStandardProperty(StandardPropertyID.ModelNumber, strModelType);
            m_ModelNoProperty.Update("ModelNo_SPPA");

            var strSerialType = m_DDK.CreateString(32);
            m_SerialNoProperty = m_CmDevice.CreateStandardProperty(StandardPropertyID.SerialNumber, strSerialType);
            m_SerialNoProperty.Update("");

            // The single SetSerialNumber parameter is required and uses a 32-character string, the
            // same width as the serial-number property. OnCommand_SetSerialNo handles the command,
            // and its audit level is System.
            m_CmdSetSerialNo = Device.CreateCommand("SetSerialNumber", Resources.HID_CmdSetSerialNo);
            m_CmdSetSerialNo.OnCommand += OnCommand_SetSerialNo;
            m_CmdSetSerialNo.AuditLevel = AuditLevel.System;
            m_CmdSetSerialNo.AddParameter("SetSerialNumber", Resources.HID_CmdSetSerialNo, m_DDK.CreateString(32)).Required = true;
        }

        // Property and command symbols needed for overlapped sample prep
        private void CreateSampleOverlapCommandSymbols()
        {
            // This 0/1 type with False/True names is used for SPStreamInUse.
            var intFalseTrueType = m_DDK.CreateInt(0, 1);
            intFalseTrueType.AddNamedValue("False", 0);
            intFalseTrueType.AddNamedValue("True", 1);

            // All three sample-prep commands share OnPreflightExecCommand for preflight checks but
            // each has its own execution handler.
            m_BeginSP = m_CmDevice.CreateCommand("BeginSPSamplePrep", Resources.HID_BEGINSP);
            m_BeginSP.OnCommand += OnCommandBeginSP;
            m_BeginSP.OnPreflightCommand += OnPreflightExecCommand;

            m_DelaySP = m_CmDevice.CreateCommand("DelaySP", Resources.HID_DELAYSP);
            m_DelaySP.OnCommand += OnCommandDelaySP;
            m_DelaySP.OnPreflightCommand += OnPreflightExecCommand;

            // Duration is accepted from 0.01 to 99.99 minutes with two decimals. Unlike the
            // serial-number parameter, it is not marked Required.
            var duration = m_DDK.CreateDouble(0.01, 99.99, 2);
            duration.Unit = "min";
            m_DelaySP.AddParameter("Duration", Resources.HID_DelayDuration, duration);

            m_EndSP = m_CmDevice.CreateCommand("EndSPSamplePrep", Resources.HID_ENDSP);
            m_EndSP.OnCommand += OnCommandEndSP;
            m_EndSP.OnPreflightCommand += OnPreflightExecCommand;

            // This Running/Completed type is shared by both the complete and started properties,
            // so the started property's values also display with these names.
            var intSPCompleteType = m_DDK.CreateInt(0, 1);
            intSPCompleteType.AddNamedValue("Running", 0);
            intSPCompleteType.AddNamedValue("Completed", 1);
            m_SamplePrepProperty = m_CmDevice.CreateProperty("SPSamplePrepComplete", Resources.HID_SamplePrepStatus, intSPCompleteType);
            m_SamplePrepProperty.AuditLevel = AuditLevel.Status;
            // Completion starts at 1 (Completed) while the started property starts at 0.
            m_SamplePrepProperty.Update(1);

            m_SamplePrepStartedProperty = m_CmDevice.CreateProperty("SPSamplePrepStarted", Resources.HID_SamplePrepStatus, intSPCompleteType);
            m_SamplePrepStartedProperty.AuditLevel = AuditLevel.Status;
            m_SamplePrepStartedProperty.Update(0);

            var intSampOverlapType = m_DDK.CreateInt(0, 1);
            intSampOverlapType.AddNamedValue("Disabled", 0);
            intSampOverlapType.AddNamedValue("Enabled", 1);
            m_SampleOverlapProperty = m_CmDevice.CreateProperty("SampleOverlap", Resources.HID_SampleOverlap, intSampOverlapType);
            m_SampleOverlapProperty.AuditLevel = AuditLevel.Status;
            // Maps the configuration flag to the property's integer range: true becomes 1
            // (Enabled) and false becomes 0 (Disabled).
            int overlapConfig = m_RunSampleOverlap ? 1 : 0;
            m_SampleOverlapProperty.Update(overlapConfig);

            m_StreamInUseProperty = m_CmDevice.CreateProperty("SPStreamInUse", Resources.HID_SreamInUse, intFalseTrueType);

            // Writes to SPStreamInUse go through the preflight handler and the set handler. The
            // property is seeded with 0 (False).
            m_StreamInUseProperty.OnSetProperty += OnSetPropertyStreamInUse;
            m_StreamInUseProperty.OnPreflightSetProperty += OnPreflightSetPropertyStreamInUse;
            m_StreamInUseProperty.AuditLevel = AuditLevel.Status;
            m_StreamInUseProperty.Update(0);

            // Stream positions range from 0 to 21 with no named values, so they are shown as plain
            // numbers.
            var intStreamPosType = m_DDK.CreateInt(0, 21);

            m_StreamPosProperty = m_CmDevice.CreateProperty("Stream", Resources.HID_StreamPos, intStreamPosType);
            m_StreamPosProperty.OnSetProperty += OnSetPropertyStreamPos;
            m_StreamPosProperty.OnPreflightSetProperty += OnPreflightSetPropertyStreamPos;
            m_StreamPosProperty.AuditLevel = AuditLevel.Status;
            m_StreamPosProperty.Update(0);
        }

        // Property and structure symbols needed for the flow sensors
        private void CreateFlowSensorSymbols()
        {
            // Creates a flow-rate struct only for each enabled sensor. Every value type spans 0 to
            // 5 mL/min with two decimals. Each type object is shared by the matching property of
            // both sensors.
            string description;
            var doubleLowType = m_DDK.CreateDouble(0, 5, 2);
            doubleLowType.Unit = "mL/min";

            var doubleFlowRateType = m_DDK.CreateDouble(0, 5, 2);
            doubleFlowRateType.Unit = "mL/min";

            var doubleHighType = m_DDK.CreateDouble(0, 5, 2);
            doubleHighType.Unit = "mL/min";

            if (FlowSensor1Enabled)
            {
                description = string.Format(Resources.HID_FlowSensorDevice, 1);
                m_FlowSensor1_Struct = m_CmDevice.CreateStruct("FlowSensor_1", description);

                m_FlowSensor1FlowRateProperty = m_FlowSensor1_Struct.CreateProperty("FlowRate", Resources.HID_FlowSensorFlowRate, doubleFlowRateType);
                m_FlowSensor1FlowRateProperty.AuditLevel = AuditLevel.Status;
                m_FlowSensor1FlowRateProperty.Update(0);

                m_FlowSensor1LLimitProperty = m_FlowSensor1_Struct.CreateProperty("Low_Limit", Resources.HID_FlowSensorLowFlowRate, doubleLowType);
                m_FlowSensor1LLimitProperty.AuditLevel = AuditLevel.Status;
                // Both limit properties of both sensors route writes to the same
                // OnSetPropertyFlowSensor handler. The handler must use the property it receives
                // to tell which limit changed.
                m_FlowSensor1LLimitProperty.OnSetProperty += OnSetPropertyFlowSensor;
                m_FlowSensor1LLimitProperty.Update(0);

                m_FlowSensor1HLimitProperty = m_FlowSensor1_Struct.CreateProperty("High_Limit", Resources.HID_FlowSensorHighFlowRate, doubleHighType);
                m_FlowSensor1HLimitProperty.AuditLevel = AuditLevel.Status;
                m_FlowSensor1HLimitProperty.OnSetProperty += OnSetPropertyFlowSensor;
                // The low limit is seeded with 0 and the high limit with 5.00, so the initial
                // window covers the whole 0 to 5 range.
                m_FlowSensor1HLimitProperty.Update(5.00);

                // Makes the measured flow rate the struct's default property, rather than either
                // limit.
                m_FlowSensor1_Struct.DefaultGetProperty = m_FlowSensor1FlowRateProperty;
            }
            // Sensor 2 is handled independently of sensor 1. When a sensor is disabled, its struct
            // and property fields are not assigned by this method.
            if (FlowSensor2Enabled)
            {
                description = string.Format(Resources.HID_FlowSensorDevice, 2);
                m_FlowSensor2_Struct = m_CmDevice.CreateStruct("FlowSensor_2", description);

                m_FlowSensor2FlowRateProperty = m_FlowSensor2_Struct.CreateProperty("FlowRate", Resources.HID_FlowSensorFlowRate, doubleFlowRateType);
                m_FlowSensor2FlowRateProperty.AuditLevel = AuditLevel.Status;
                m_FlowSensor2FlowRateProperty.Update(0);

                m_FlowSensor2LLimitProperty = m_FlowSensor2_Struct.CreateProperty("Low_Limit", Resources.HID_FlowSensorLowFlowRate, doubleLowType);
                m_FlowSensor2LLimitProperty.AuditLevel = AuditLevel.Status;
                m_FlowSensor2LLimitProperty.OnSetProperty += OnSetPropertyFlowSensor;
                m_FlowSensor2LLimitProperty.Update(0);

                m_FlowSensor2HLimitProperty = m_FlowSensor2_Struct.CreateProperty("High_Limit", Resources.HID_FlowSensorHighFlowRate, doubleHighType);
                m_FlowSensor2HLimitProperty.AuditLevel = AuditLevel.Status;
                m_FlowSensor2HLimitProperty.OnSetProperty += OnSetPropertyFlowSensor;
                m_FlowSensor2HLimitProperty.Update(5.00);

                m_FlowSensor2_Struct.DefaultGetProperty = m_FlowSensor2FlowRateProperty;
            }
        }

        /// <summary>
        /// Adds names for values 0 and 1 to the caller's integer type according to the valve style.
        /// The type object is modified through its methods, not replaced. For example, style 1
        /// gives 0 = "6_1" and 1 = "1_2", style 0 gives 0 = "10_1", and style 2 gives 0 = "A" and 1
        /// = "B".
        /// </summary>
        private void AddRotaryValveSymbol(int style, ref ITypeInt Pos2Type)
        {
            if (0 == style)
            {
                Pos2Type.AddNamedValue("10_1", 0);
                Pos2Type.AddNamedValue("1_2", 1);
            }
            else if (1 == style)
            {
                Pos2Type.AddNamedValue("6_1", 0);
                Pos2Type.AddNamedValue("1_2", 1);
            }
            else // Not supported in SPPA
            {
                Pos2Type.AddNamedValue("A", 0);
                Pos2Type.AddNamedValue("B", 1);
            }
        }
        #endregion
    }
}
