/*
 * Builds the device's instrument symbols: liquid-level sensors, a mixer motor and a DC voltage
 * control, six panel lights, a pressure transducer, two RTD temperatures, OPC lamp outputs and TTL
 * inputs, calibration objects and TTL input objects. Each section follows the same pattern. It
 * builds a value type (an int or double range with named values or a unit), creates properties
 * either directly on m_CmDevice or inside a struct, sets the audit level, and seeds an initial
 * value with Update. Writable properties get set and preflight handlers. Most sections are gated
 * by an enable flag, and the created symbols are kept in fields for the rest of the partial class.
 */
namespace Mivotor.Chromeleon.IntegralSP
{
    using Mivotor.Chromeleon;
    using Symbols;

    internal partial class IntegralSPDevice
    {

        #region Event handlers
        /// <summary>
        /// Generic set handler that accepts a write by storing the requested NewValue back into the
        /// property. It is attached to the OPC TTL input properties and handed to each
        /// IntegralSPInput. Argument types other than the three matched here fall through the
        /// switch, and the property is left unchanged.
        /// </summary>
        public void SimplyUpdateProperty(SetPropertyEventArgs arguments)
        {
            switch (arguments)
            {
                // The cast assumes a property raising an int event implements IIntProperty. A
                // mismatch would throw InvalidCastException instead of being ignored. The same
                // holds for the double and string cases below.
                case SetIntPropertyEventArgs e:
                    ((IIntProperty)e.Property).Update(e.NewValue);
                    break;
                case SetDoublePropertyEventArgs e:
                    ((IDoubleProperty)e.Property).Update(e.NewValue);
                    break;
                case SetStringPropertyEventArgs e:
                    ((IStringProperty)e.Property).Update(e.NewValue);
                    break;
            }
        }
        #endregion

        #region Liquid Level Sensor
        /// <summary>
        /// Creates up to four liquid-level properties named LiquidLevelSensor_1 to _4 directly on
        /// the device, not inside a struct, each only when its own enable flag is set. No set or
        /// preflight handler is attached here, so they are only filled through Update calls.
        /// </summary>
        void CreateLiquitLevelSensorSymbols()
        {
            // Shared by all four blocks and overwritten before each use.
            string hidText;

            // One 0..1 type serves every sensor. It is created even when no sensor is enabled.
            ITypeInt liquidLevelSensorType = m_DDK.CreateInt(0, 1);
            liquidLevelSensorType.AddNamedValue("NoLiquid", 0);
            liquidLevelSensorType.AddNamedValue("HasLiquid", 1);

            if (LiquidLevelSensor1Enabled)
            {
                // The sensor number is passed as the single format argument, so the resource
                // string must take one placeholder for the number.
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LiquidSensor, 1);
                m_LiquidLevelSensor1Property = m_CmDevice.CreateProperty("LiquidLevelSensor_1", hidText, liquidLevelSensorType);
                m_LiquidLevelSensor1Property.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                // Seeds the value 0 (NoLiquid), so the property has a defined value before any
                // reading arrives.
                m_LiquidLevelSensor1Property.Update(0);
            }

            if (LiquidLevelSensor2Enabled)
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LiquidSensor, 2);
                m_LiquidLevelSensor2Property = m_CmDevice.CreateProperty("LiquidLevelSensor_2", hidText, liquidLevelSensorType);
                m_LiquidLevelSensor2Property.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LiquidLevelSensor2Property.Update(0);
            }

            if (LiquidLevelSensor3Enabled)
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LiquidSensor, 3);
                m_LiquidLevelSensor3Property = m_CmDevice.CreateProperty("LiquidLevelSensor_3", hidText, liquidLevelSensorType);
                m_LiquidLevelSensor3Property.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LiquidLevelSensor3Property.Update(0);
            }

            if (LiquidLevelSensor4Enabled)
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LiquidSensor, 4);
                m_LiquidLevelSensor4Property = m_CmDevice.CreateProperty("LiquidLevelSensor_4", hidText, liquidLevelSensorType);
                m_LiquidLevelSensor4Property.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LiquidLevelSensor4Property.Update(0);
            }

        }
        #endregion

        #region MixerMotor
        /// <summary>
        /// Creates two optional structs: MixerMotor, controlled in percent, and DCVoltageControl,
        /// controlled in volts. Both share the Off/On mode type and the same pair of set and
        /// preflight handlers.
        /// </summary>
        void CreateMixerMotorSymbols()
        {
            #region Create Symbols
            ITypeInt mixerModeType = m_DDK.CreateInt(0, 1);
            mixerModeType.AddNamedValue("Off", 0);
            mixerModeType.AddNamedValue("On", 1);

            // The voltage type is used only by the DC voltage control's Voltage property.
            ITypeDouble mixerMotor2NominalType = m_DDK.CreateDouble(0.0, 22.65, 2);
            mixerMotor2NominalType.Unit = "V";

            // The percent type is shared by the mixer motor's Speed and ActualSpeed, so the
            // setpoint and the reading have the same 0..100 range.
            ITypeInt mixerMotorNominalType = m_DDK.CreateInt(0, 100);
            mixerMotorNominalType.Unit = "%";
            #endregion
            if (Mixermotor1Enabled)
            {
                m_MixerMotor1_Struct = m_CmDevice.CreateStruct("MixerMotor", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_MixerMotorDevice);

                m_MixerMotor1ModeProperty = m_MixerMotor1_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_MixerMotorMode, mixerModeType);
                m_MixerMotor1ModeProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_MixerMotor1ModeProperty.Update(0);
                // OnSetPropertyMixerMotor and OnPreflightSetPropertyMixerMotor are also attached
                // to Speed here and to Mode and Voltage of DCVoltageControl, so one pair of
                // handlers receives writes from four properties.
                m_MixerMotor1ModeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyMixerMotor);
                m_MixerMotor1ModeProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyMixerMotor);

                m_MixerMotor1NominalProperty = m_MixerMotor1_Struct.CreateProperty("Speed", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_MixerMotorSetSpeed, mixerMotorNominalType);
                m_MixerMotor1NominalProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_MixerMotor1NominalProperty.Update(0);
                m_MixerMotor1NominalProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyMixerMotor);
                m_MixerMotor1NominalProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyMixerMotor);

                // ActualSpeed gets no handlers. It is only refreshed through Update.
                m_MixerMotor1ValueProperty = m_MixerMotor1_Struct.CreateProperty("ActualSpeed", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_MixerMotorGetSpeed, mixerMotorNominalType);
                m_MixerMotor1ValueProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_MixerMotor1ValueProperty.Update(0);
                // Reading the struct itself returns ActualSpeed, while writing to it goes to
                // Speed, so get and set refer to different values.
                m_MixerMotor1_Struct.DefaultGetProperty = m_MixerMotor1ValueProperty;
                m_MixerMotor1_Struct.DefaultSetProperty = m_MixerMotor1NominalProperty;
            }
            // This struct has no separate measured-value property, so both its default get and its
            // default set point at Voltage, and reading returns the last setpoint.
            if (Mixermotor2Enabled)
            {
                m_MixerMotor2_Struct = m_CmDevice.CreateStruct("DCVoltageControl", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_DCVoltageDevice);

                m_MixerMotor2ModeProperty = m_MixerMotor2_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_DCVoltageMode, mixerModeType);
                m_MixerMotor2ModeProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_MixerMotor2ModeProperty.Update(0);
                m_MixerMotor2ModeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyMixerMotor);
                m_MixerMotor2ModeProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyMixerMotor);

                m_MixerMotor2NominalProperty = m_MixerMotor2_Struct.CreateProperty("Voltage", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_DCVoltageSetVolt, mixerMotor2NominalType);
                m_MixerMotor2NominalProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                // Seeded with 0.0 rather than 0 because the property uses the double type.
                m_MixerMotor2NominalProperty.Update(0.0);
                m_MixerMotor2NominalProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyMixerMotor);
                m_MixerMotor2NominalProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyMixerMotor);

                m_MixerMotor2_Struct.DefaultGetProperty = m_MixerMotor2NominalProperty;
                m_MixerMotor2_Struct.DefaultSetProperty = m_MixerMotor2NominalProperty;
            }
        }
        #endregion

        #region LED Status Symbols

        /// <summary>
        /// Always creates all six panel-light structs, PanelLight_1 to _6, with no enable flag.
        /// Each has a writable Mode (Off/On/Flashing) with set and preflight handlers, and a Status
        /// (Off/On) with no handlers. Writing the struct goes to Mode, and reading it returns
        /// Status.
        /// </summary>
        void CreateLEDStatusSymbols()

        {
            #region Create Symbols
            string hidText;

            // Three named states in a 0..2 range, so Mode accepts 2 (Flashing) while Status below
            // does not.
            ITypeInt ledStatusType = m_DDK.CreateInt(0, 2);
            ledStatusType.AddNamedValue("Off", 0);
            ledStatusType.AddNamedValue("On", 1);
            ledStatusType.AddNamedValue("Flashing", 2);

            ITypeInt ledPositionType = m_DDK.CreateInt(0, 1);
            ledPositionType.AddNamedValue("Off", 0);
            ledPositionType.AddNamedValue("On", 1);

            #endregion

            {
                // The unnamed braces only group the statements for each light. They add no
                // condition.
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 1);
                m_PanelLight1_Struct = m_CmDevice.CreateStruct("PanelLight_1", hidText);

                m_LED1StatusProperty = m_PanelLight1_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED1StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED1StatusProperty.Update(0);
                // All six Mode properties share OnSetPropertyLEDStatus and
                // OnPreflightSetPropertyLEDStatus.
                m_LED1StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED1StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED1PositionProperty = m_PanelLight1_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED1PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED1PositionProperty.Update(0);
                // Reading the struct returns Status, and writing it sets Mode.
                m_PanelLight1_Struct.DefaultGetProperty = m_LED1PositionProperty;
                m_PanelLight1_Struct.DefaultSetProperty = m_LED1StatusProperty;
            }
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 2);
                m_PanelLight2_Struct = m_CmDevice.CreateStruct("PanelLight_2", hidText);

                m_LED2StatusProperty = m_PanelLight2_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED2StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED2StatusProperty.Update(0);
                m_LED2StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED2StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED2PositionProperty = m_PanelLight2_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED2PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED2PositionProperty.Update(0);
                m_PanelLight2_Struct.DefaultGetProperty = m_LED2PositionProperty;
                m_PanelLight2_Struct.DefaultSetProperty = m_LED2StatusProperty;
            }
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 3);
                m_PanelLight3_Struct = m_CmDevice.CreateStruct("PanelLight_3", hidText);

                m_LED3StatusProperty = m_PanelLight3_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED3StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED3StatusProperty.Update(0);
                m_LED3StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED3StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED3PositionProperty = m_PanelLight3_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED3PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED3PositionProperty.Update(0);
                m_PanelLight3_Struct.DefaultGetProperty = m_LED3PositionProperty;
                m_PanelLight3_Struct.DefaultSetProperty = m_LED3StatusProperty;
            }
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 4);
                m_PanelLight4_Struct = m_CmDevice.CreateStruct("PanelLight_4", hidText);

                m_LED4StatusProperty = m_PanelLight4_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED4StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED4StatusProperty.Update(0);
                m_LED4StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED4StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED4PositionProperty = m_PanelLight4_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED4PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED4PositionProperty.Update(0);
                m_PanelLight4_Struct.DefaultGetProperty = m_LED4PositionProperty;
                m_PanelLight4_Struct.DefaultSetProperty = m_LED4StatusProperty;
            }
            {
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 5);
                m_PanelLight5_Struct = m_CmDevice.CreateStruct("PanelLight_5", hidText);

                m_LED5StatusProperty = m_PanelLight5_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED5StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED5StatusProperty.Update(0);
                m_LED5StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED5StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED5PositionProperty = m_PanelLight5_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED5PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED5PositionProperty.Update(0);
                m_PanelLight5_Struct.DefaultGetProperty = m_LED5PositionProperty;
                m_PanelLight5_Struct.DefaultSetProperty = m_LED5StatusProperty;
            }
            {
                // The sixth and last light. Its number count of six matches the six
                // SP_OPC_PanelLight outputs created in CreateOPCStuffSymbols.
                hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PanelLight, 6);
                m_PanelLight6_Struct = m_CmDevice.CreateStruct("PanelLight_6", hidText);

                m_LED6StatusProperty = m_PanelLight6_Struct.CreateProperty("Mode", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDControl, ledStatusType);
                m_LED6StatusProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED6StatusProperty.Update(0);
                m_LED6StatusProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPropertyLEDStatus);
                m_LED6StatusProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPropertyLEDStatus);

                m_LED6PositionProperty = m_PanelLight6_Struct.CreateProperty("Status", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LEDStatus, ledPositionType);
                m_LED6PositionProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_LED6PositionProperty.Update(0);
                m_PanelLight6_Struct.DefaultGetProperty = m_LED6PositionProperty;
                m_PanelLight6_Struct.DefaultSetProperty = m_LED6StatusProperty;
            }
        }
        #endregion

        #region Pressure Transducer
        /// <summary>
        /// Creates the PressureTransducer struct with a single MeasuredPressure reading, only when
        /// the transducer is enabled. It has no set handlers and no default set property, so the
        /// struct can only be read.
        /// </summary>
        void CreatePresTransducerSymbols()
        {
            if (PresTransducerEnabled)
            {
                m_Transducer_Struct = m_CmDevice.CreateStruct("PressureTransducer", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_PressureTransducer);

                // Unlike most other sections, the value type is created inside the gate, so
                // nothing is built when the transducer is disabled.
                ITypeDouble presTransducerType = m_DDK.CreateDouble(0.0, 5000.0, 1);
                presTransducerType.Unit = "psi";

                m_PresTransducerProperty = m_Transducer_Struct.CreateProperty("MeasuredPressure", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_MeasuredPressureTransducer, presTransducerType);
                m_PresTransducerProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_PresTransducerProperty.Update(0.0);
                m_Transducer_Struct.DefaultGetProperty = m_PresTransducerProperty;
            }
        }
        #endregion

        #region RTD
        /// <summary>
        /// Creates the AmbientRTD and EnclosureRTD structs, each with a 0..100 °C Temperature
        /// reading and a default get only. RTD1Enabled and RTD2Enabled also gate the matching
        /// calibrations dx800_cal_12 and dx800_cal_13 in CreateCalibrationSymbols.
        /// </summary>
        void CreateRTDSymbols()
        {
            if (RTD1Enabled)
            {
                ITypeDouble RTDTempInType = m_DDK.CreateDouble(0.0, 100.0, 1);
                RTDTempInType.Unit = "°C";

                m_RTD1_Struct = m_CmDevice.CreateStruct("AmbientRTD", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_AmbientTemperature);

                m_RTD1TemperatureProperty = m_RTD1_Struct.CreateProperty("Temperature", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_Temperature, RTDTempInType);
                m_RTD1TemperatureProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_RTD1TemperatureProperty.Update(0.0);

                m_RTD1_Struct.DefaultGetProperty = m_RTD1TemperatureProperty;
            }
            if (RTD2Enabled)
            {
                m_RTD2_Struct = m_CmDevice.CreateStruct("EnclosureRTD", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_EnclosureTemperature);

                // Each RTD builds its own identical type instance instead of sharing one.
                ITypeDouble RTDTempInType = m_DDK.CreateDouble(0.0, 100.0, 1);
                RTDTempInType.Unit = "°C";

                m_RTD2TemperatureProperty = m_RTD2_Struct.CreateProperty("Temperature", Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_Temperature, RTDTempInType);
                m_RTD2TemperatureProperty.AuditLevel = DDKDef.DDK_REFRESH_WRITE_AUDIT;
                m_RTD2TemperatureProperty.Update(0.0);

                m_RTD2_Struct.DefaultGetProperty = m_RTD2TemperatureProperty;
            }
        }
        #endregion

        #region OPC Output Symbols
        /// <summary>
        /// Creates six OPC panel-light outputs on every call. When IOBoardEnabled is set, it also
        /// creates eight OPC TTL input properties. Both are flat device properties with the
        /// DDK_WRITE_AUDIT level, unlike the DDK_REFRESH_WRITE_AUDIT level used by the other
        /// sections.
        /// </summary>
        void CreateOPCStuffSymbols()
        {
            #region Create Symbols
            ITypeInt OPCOutputType = m_DDK.CreateInt(0, 1);
            OPCOutputType.AddNamedValue("Off", 0);
            OPCOutputType.AddNamedValue("On", 1);
            #endregion

            // i runs from 0 to 5 and names use i + 1, so i = 0 gives SP_OPC_PanelLight_1 and i = 5
            // gives SP_OPC_PanelLight_6. m_OPCLEDStatusProperty must already hold at least six
            // elements, or the indexing throws.
            for (int i = 0; i < 6; i++)
            {
                string name = "SP_OPC_PanelLight_" + (i + 1).ToString();
                string hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_LampStatus, i + 1);
                m_OPCLEDStatusProperty[i] = m_CmDevice.CreateProperty(name, hidText, OPCOutputType);
                m_OPCLEDStatusProperty[i].AuditLevel = DDKDef.DDK_WRITE_AUDIT;
                m_OPCLEDStatusProperty[i].Update(0);
                // Only a set handler is attached. There is no preflight handler, unlike the
                // panel-light Mode properties.
                m_OPCLEDStatusProperty[i].OnSetProperty += new SetPropertyEventHandler(OnSetPropertyOPCLEDStatus);
            }


            // This checks the IOBoardEnabled property, while CreateTTLSymbols checks the
            // m_IOBoardEnabled field.
            if (IOBoardEnabled)
            {
                ITypeInt OPCInputType = m_DDK.CreateInt(0, 1);
                // The named values here are the texts "0" and "1" rather than Off/On.
                OPCInputType.AddNamedValue("0", 0);
                OPCInputType.AddNamedValue("1", 1);

                // Indices 0 to 7 produce SP_OPC_TTL_In_1 to _8. m_OPCTTLStateProperty must already
                // hold at least eight elements.
                for (int i = 0; i < 8; i++)
                {
                    string name = "SP_OPC_TTL_In_" + (i + 1).ToString();
                    string hidText = string.Format(Mivotor.Chromeleon.IntegralSP.Properties.Resources.HID_OPCTTLState, i + 1);
                    m_OPCTTLStateProperty[i] = m_CmDevice.CreateProperty(name, hidText, OPCInputType);
                    m_OPCTTLStateProperty[i].AuditLevel = DDKDef.DDK_WRITE_AUDIT;
                    m_OPCTTLStateProperty[i].Update(0);
                    // When m_EnableSymbols is false, the inputs are still created and seeded with
                    // 0, but this code attaches no set handler to them.
                    if (m_EnableSymbols)
                    {
                        m_OPCTTLStateProperty[i].OnSetProperty += new SetPropertyEventHandler(SimplyUpdateProperty);
                    }
                }

            }
        }
        #endregion


        #region Calibration
        /// <summary>
        /// Creates the CmSymbols calibration objects for the available DX800 modules
        /// </summary>
        void CreateCalibrationSymbols()
        {
            // Each calibration key dx800_cal_N is checked against the configuration with the fixed
            // key. The calibration object is then built under the sub-device name the
            // configuration returns for that key. Modules that are disabled or have calibration
            // turned off leave their field unassigned here.
            string name = "dx800_cal_1";
            // Because && short-circuits, the configuration is only asked when the module flag is
            // set.
            if (LoadPumpEnabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                name = Driver.Cfg.SubDeviceName(name);
                // Pump calibrations receive everything in their constructor. The other calibration
                // types are constructed with the driver and then set up by a separate Create call.
                m_LoadingPumpCalib = new PumpCalibration(Driver, DDK, name, Device, PumpType.Loading);
            }

            name = "dx800_cal_2";
            if (DilutionPumpEnabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                name = Driver.Cfg.SubDeviceName(name);
                m_DilutionPumpCalib = new PumpCalibration(Driver, DDK, name, Device, PumpType.Dilution);
            }

            name = "dx800_cal_3";
            if (FlowSensor1Enabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                // The last argument to Create selects the sensor: 0 for flow sensor 1 here and 1
                // for flow sensor 2 below.
                m_FlowSensor1Calib = new FlowSensorCalibration(this.Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_FlowSensor1Calib.Create(DDK, name, Device, 0);
            }

            name = "dx800_cal_4";
            if (FlowSensor2Enabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_FlowSensor2Calib = new FlowSensorCalibration(this.Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_FlowSensor2Calib.Create(DDK, name, Device, 1);
            }

            name = "dx800_cal_5";
            if (VesselHeaterEnabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_VesselHeaterCalib = new VesselHeaterCalibration(Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_VesselHeaterCalib.Create(DDK, name, Device);
            }

            name = "dx800_cal_6";
            if (VialCoolerEnabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_VialCoolerCalib = new VialCoolerCalibration(Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_VialCoolerCalib.Create(DDK, name, Device);
            }

            name = "dx800_cal_7";
            // Gated by the same flag as the PressureTransducer struct, so this calibration exists
            // only alongside that struct.
            if (PresTransducerEnabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_PressureTransducerCalib = new PressureTransducerCalibration(Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_PressureTransducerCalib.Create(DDK, name, Device);
            }

            // A fresh four-element array is allocated on every call. Entries stay null for inputs
            // whose option is off or whose calibration is disabled.
            m_UserAnalogInputCalib = new UserAnalogInputCalibration[4];
            for (int i = 0; i != m_UserAnalogInputCalib.Length; i++)
            {
                // Keys continue the numbering after dx800_cal_7: i = 0 gives dx800_cal_8 and i = 3
                // gives dx800_cal_11, which leaves dx800_cal_12 for the ambient RTD.
                name = "dx800_cal_" + (8 + i).ToString();
                // m_AnalogInputOption must have at least four entries, one per analog input.
                if (m_AnalogInputOption[i] && Driver.Cfg.IsDeviceCalEnabled(name))
                {
                    name = Driver.Cfg.SubDeviceName(name);
                    m_UserAnalogInputCalib[i] = new UserAnalogInputCalibration(Driver);
                    // The loop index i is passed to Create, so calibration entry i belongs to
                    // analog input i.
                    m_UserAnalogInputCalib[i].Create(DDK, name, Device, i);
                }
            }
            name = "dx800_cal_12";
            // Tied to RTD1Enabled, the same flag that creates the AmbientRTD struct.
            if (RTD1Enabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_AmbientTemperatureCalib = new AmbientTemperatureCalibration(Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_AmbientTemperatureCalib.Create(DDK, name, Device);
             }
            name = "dx800_cal_13";
            // Tied to RTD2Enabled, the same flag that creates the EnclosureRTD struct.
            if (RTD2Enabled && Driver.Cfg.IsDeviceCalEnabled(name))
            {
                m_EnclosureTemperatureCalib = new EnclosureTemperatureCalibration(Driver);
                name = Driver.Cfg.SubDeviceName(name);
                m_EnclosureTemperatureCalib.Create(DDK, name, Device);
            }
        }
        #endregion

        #region TTL Input
        /// <summary>
        /// When the I/O board field is set, it allocates eight IntegralSPInput slots and builds one
        /// object for each input the configuration enables. Each object gets its index, the
        /// m_EnableSymbols flag and SimplyUpdateProperty as its set handler. When the flag is off,
        /// m_Input is not assigned by this method.
        /// </summary>
        void CreateTTLSymbols()
        {
            if (m_IOBoardEnabled)
            {
                m_Input = new IntegralSPInput[8];
                for (int i = 0; i != m_Input.Length; i++)
                {
                    // i = 0 gives dx800_input_1 and i = 7 gives dx800_input_8. This uses
                    // IsDeviceEnabled, not the IsDeviceCalEnabled check used for calibrations.
                    string name = "dx800_input_" + (i + 1).ToString();
                    if (Driver.Cfg.IsDeviceEnabled(name))
                    {
                        name = Driver.Cfg.SubDeviceName(name);
                        m_Input[i] = new IntegralSPInput(Driver);
                        // Disabled inputs leave their slot null. Enabled ones are built under the
                        // configured sub-device name and share the same update handler as the OPC
                        // TTL inputs.
                        m_Input[i].Create(DDK, name, Device, i, this.m_EnableSymbols, SimplyUpdateProperty);
                    }
                }
            }
        }
        #endregion

    }
}
