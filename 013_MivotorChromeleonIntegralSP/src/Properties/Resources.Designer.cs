// Resources of the IntegralSP driver: the HID_* help texts and MSG_* messages the driver's symbols and audit entries use.
namespace Mivotor.Chromeleon.IntegralSP.Properties
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Mivotor.Chromeleon.IntegralSP.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Actual position of the rotary valve</summary>
        internal static string HID_ActualRotaryValve => ResourceManager.GetString("HID_ActualRotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Ambient temperature</summary>
        internal static string HID_AmbientTemperature => ResourceManager.GetString("HID_AmbientTemperature", Culture);

        /// <summary>Looks up a localized string similar to Ambient temperature calibration</summary>
        internal static string HID_AmbientTemperatureCal => ResourceManager.GetString("HID_AmbientTemperatureCal", Culture);

        /// <summary>Looks up a localized string similar to Analog input {0} calibration</summary>
        internal static string HID_AnalogInputCal => ResourceManager.GetString("HID_AnalogInputCal", Culture);

        /// <summary>Looks up a localized string similar to Analog input {0}</summary>
        internal static string HID_AnalogInputDevice => ResourceManager.GetString("HID_AnalogInputDevice", Culture);

        /// <summary>Looks up a localized string similar to Mixer motor reading on the analog input</summary>
        internal static string HID_AnalogInputMixerReading => ResourceManager.GetString("HID_AnalogInputMixerReading", Culture);

        /// <summary>Looks up a localized string similar to Measured voltage of the analog input</summary>
        internal static string HID_AnalogInputVolt => ResourceManager.GetString("HID_AnalogInputVolt", Culture);

        /// <summary>Looks up a localized string similar to Begins the sample preparation block</summary>
        internal static string HID_BEGINSP => ResourceManager.GetString("HID_BEGINSP", Culture);

        /// <summary>Looks up a localized string similar to Boot block ID</summary>
        internal static string HID_BootBlock_IDString => ResourceManager.GetString("HID_BootBlock_IDString", Culture);

        /// <summary>Looks up a localized string similar to Boot block unique ID</summary>
        internal static string HID_BootBlock_UIDString => ResourceManager.GetString("HID_BootBlock_UIDString", Culture);

        /// <summary>Looks up a localized string similar to Boot block version</summary>
        internal static string HID_BootBlock_version => ResourceManager.GetString("HID_BootBlock_version", Culture);

        /// <summary>Looks up a localized string similar to Starts the ambient temperature offset calibration</summary>
        internal static string HID_Calib_Ambient_Offset => ResourceManager.GetString("HID_Calib_Ambient_Offset", Culture);

        /// <summary>Looks up a localized string similar to Temperature read on the reference thermometer</summary>
        internal static string HID_Calib_Ambient_ReadValue => ResourceManager.GetString("HID_Calib_Ambient_ReadValue", Culture);

        /// <summary>Looks up a localized string similar to Starts the ambient temperature slope calibration</summary>
        internal static string HID_Calib_Ambient_Slope => ResourceManager.GetString("HID_Calib_Ambient_Slope", Culture);

        /// <summary>Looks up a localized string similar to Starts the analog input offset calibration</summary>
        internal static string HID_Calib_AnalogInput_Offset => ResourceManager.GetString("HID_Calib_AnalogInput_Offset", Culture);

        /// <summary>Looks up a localized string similar to Starts the analog input slope calibration</summary>
        internal static string HID_Calib_AnalogInput_Slope => ResourceManager.GetString("HID_Calib_AnalogInput_Slope", Culture);

        /// <summary>Looks up a localized string similar to Current calibration value</summary>
        internal static string HID_Calib_Data_Parameter => ResourceManager.GetString("HID_Calib_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the current calibration</summary>
        internal static string HID_Calib_Date_Parameter => ResourceManager.GetString("HID_Calib_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Starts the enclosure temperature offset calibration</summary>
        internal static string HID_Calib_Enclosure_Offset => ResourceManager.GetString("HID_Calib_Enclosure_Offset", Culture);

        /// <summary>Looks up a localized string similar to Starts the enclosure temperature slope calibration</summary>
        internal static string HID_Calib_Enclosure_Slope => ResourceManager.GetString("HID_Calib_Enclosure_Slope", Culture);

        /// <summary>Looks up a localized string similar to Factory calibration value</summary>
        internal static string HID_Calib_Factory_Data_Parameter => ResourceManager.GetString("HID_Calib_Factory_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the factory calibration</summary>
        internal static string HID_Calib_Factory_Date_Parameter => ResourceManager.GetString("HID_Calib_Factory_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Starts the flow sensor offset calibration</summary>
        internal static string HID_Calib_FlowSensor_Offset => ResourceManager.GetString("HID_Calib_FlowSensor_Offset", Culture);

        /// <summary>Looks up a localized string similar to Starts the flow sensor slope calibration</summary>
        internal static string HID_Calib_FlowSensor_Slope => ResourceManager.GetString("HID_Calib_FlowSensor_Slope", Culture);

        /// <summary>Looks up a localized string similar to Flow rate measured by weighing</summary>
        internal static string HID_Calib_FlowSensor_Slope_Value => ResourceManager.GetString("HID_Calib_FlowSensor_Slope_Value", Culture);

        /// <summary>Looks up a localized string similar to Current offset calibration value</summary>
        internal static string HID_Calib_Offset_Data_Parameter => ResourceManager.GetString("HID_Calib_Offset_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the current offset calibration</summary>
        internal static string HID_Calib_Offset_Date_Parameter => ResourceManager.GetString("HID_Calib_Offset_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Factory offset calibration value</summary>
        internal static string HID_Calib_Offset_Factory_Data_Parameter => ResourceManager.GetString("HID_Calib_Offset_Factory_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the factory offset calibration</summary>
        internal static string HID_Calib_Offset_Factory_Date_Parameter => ResourceManager.GetString("HID_Calib_Offset_Factory_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Previous offset calibration value</summary>
        internal static string HID_Calib_Offset_Prev_Data_Parameter => ResourceManager.GetString("HID_Calib_Offset_Prev_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the previous offset calibration</summary>
        internal static string HID_Calib_Offset_Prev_Date_Parameter => ResourceManager.GetString("HID_Calib_Offset_Prev_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Starts the pressure transducer offset calibration</summary>
        internal static string HID_Calib_PresTran_Offset => ResourceManager.GetString("HID_Calib_PresTran_Offset", Culture);

        /// <summary>Looks up a localized string similar to Pressure read on the reference gauge</summary>
        internal static string HID_Calib_PresTran_ReadValue => ResourceManager.GetString("HID_Calib_PresTran_ReadValue", Culture);

        /// <summary>Looks up a localized string similar to Starts the pressure transducer slope calibration</summary>
        internal static string HID_Calib_PresTran_Slope => ResourceManager.GetString("HID_Calib_PresTran_Slope", Culture);

        /// <summary>Looks up a localized string similar to Previous calibration value</summary>
        internal static string HID_Calib_Prev_Data_Parameter => ResourceManager.GetString("HID_Calib_Prev_Data_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Date of the previous calibration</summary>
        internal static string HID_Calib_Prev_Date_Parameter => ResourceManager.GetString("HID_Calib_Prev_Date_Parameter", Culture);

        /// <summary>Looks up a localized string similar to Volume delivered per pump stroke</summary>
        internal static string HID_Calib_Pump_Flow_Weight => ResourceManager.GetString("HID_Calib_Pump_Flow_Weight", Culture);

        /// <summary>Looks up a localized string similar to Starts the pump volume calibration</summary>
        internal static string HID_Calib_Pump_Volume => ResourceManager.GetString("HID_Calib_Pump_Volume", Culture);

        /// <summary>Looks up a localized string similar to Temperature measured at set point 1</summary>
        internal static string HID_Calib_Temperature_Measured1 => ResourceManager.GetString("HID_Calib_Temperature_Measured1", Culture);

        /// <summary>Looks up a localized string similar to Temperature measured at set point 2</summary>
        internal static string HID_Calib_Temperature_Measured2 => ResourceManager.GetString("HID_Calib_Temperature_Measured2", Culture);

        /// <summary>Looks up a localized string similar to Temperature set point 1</summary>
        internal static string HID_Calib_Temperature_SetPoint1 => ResourceManager.GetString("HID_Calib_Temperature_SetPoint1", Culture);

        /// <summary>Looks up a localized string similar to Temperature set point 2</summary>
        internal static string HID_Calib_Temperature_SetPoint2 => ResourceManager.GetString("HID_Calib_Temperature_SetPoint2", Culture);

        /// <summary>Looks up a localized string similar to Starts the vessel heater calibration</summary>
        internal static string HID_Calib_VesselHeater_Slope => ResourceManager.GetString("HID_Calib_VesselHeater_Slope", Culture);

        /// <summary>Looks up a localized string similar to Starts the vial cooler calibration</summary>
        internal static string HID_Calib_VialCooler_Slope => ResourceManager.GetString("HID_Calib_VialCooler_Slope", Culture);

        /// <summary>Looks up a localized string similar to Sets the serial number of the module</summary>
        internal static string HID_CmdSetSerialNo => ResourceManager.GetString("HID_CmdSetSerialNo", Culture);

        /// <summary>Looks up a localized string similar to DC voltage controller (mixer motor 2)</summary>
        internal static string HID_DCVoltageDevice => ResourceManager.GetString("HID_DCVoltageDevice", Culture);

        /// <summary>Looks up a localized string similar to Mode of the DC voltage controller</summary>
        internal static string HID_DCVoltageMode => ResourceManager.GetString("HID_DCVoltageMode", Culture);

        /// <summary>Looks up a localized string similar to Output voltage of the DC voltage controller</summary>
        internal static string HID_DCVoltageSetVolt => ResourceManager.GetString("HID_DCVoltageSetVolt", Culture);

        /// <summary>Looks up a localized string similar to Waits inside the sample preparation block</summary>
        internal static string HID_DELAYSP => ResourceManager.GetString("HID_DELAYSP", Culture);

        /// <summary>Looks up a localized string similar to Duration of the delay</summary>
        internal static string HID_DelayDuration => ResourceManager.GetString("HID_DelayDuration", Culture);

        /// <summary>Looks up a localized string similar to State of the device</summary>
        internal static string HID_DeviceState => ResourceManager.GetString("HID_DeviceState", Culture);

        /// <summary>Looks up a localized string similar to Device type</summary>
        internal static string HID_DeviceType => ResourceManager.GetString("HID_DeviceType", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump</summary>
        internal static string HID_DilutionPump => ResourceManager.GetString("HID_DilutionPump", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump calibration</summary>
        internal static string HID_DilutionPumpCal => ResourceManager.GetString("HID_DilutionPumpCal", Culture);

        /// <summary>Looks up a localized string similar to Starts delivering the dilution pump volume</summary>
        internal static string HID_DilutionPumpDelVolumeMode => ResourceManager.GetString("HID_DilutionPumpDelVolumeMode", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump has delivered its volume</summary>
        internal static string HID_DilutionPumpVolumeFinish => ResourceManager.GetString("HID_DilutionPumpVolumeFinish", Culture);

        /// <summary>Looks up a localized string similar to Ends the sample preparation block</summary>
        internal static string HID_ENDSP => ResourceManager.GetString("HID_ENDSP", Culture);

        /// <summary>Looks up a localized string similar to Enclosure temperature</summary>
        internal static string HID_EnclosureTemperature => ResourceManager.GetString("HID_EnclosureTemperature", Culture);

        /// <summary>Looks up a localized string similar to Enclosure temperature calibration</summary>
        internal static string HID_EnclosureTemperatureCal => ResourceManager.GetString("HID_EnclosureTemperatureCal", Culture);

        /// <summary>Looks up a localized string similar to Firmware version</summary>
        internal static string HID_Firmware_version => ResourceManager.GetString("HID_Firmware_version", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor {0} calibration</summary>
        internal static string HID_FlowSensorCal => ResourceManager.GetString("HID_FlowSensorCal", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor {0}</summary>
        internal static string HID_FlowSensorDevice => ResourceManager.GetString("HID_FlowSensorDevice", Culture);

        /// <summary>Looks up a localized string similar to Measured flow rate</summary>
        internal static string HID_FlowSensorFlowRate => ResourceManager.GetString("HID_FlowSensorFlowRate", Culture);

        /// <summary>Looks up a localized string similar to High flow rate limit</summary>
        internal static string HID_FlowSensorHighFlowRate => ResourceManager.GetString("HID_FlowSensorHighFlowRate", Culture);

        /// <summary>Looks up a localized string similar to Low flow rate limit</summary>
        internal static string HID_FlowSensorLowFlowRate => ResourceManager.GetString("HID_FlowSensorLowFlowRate", Culture);

        /// <summary>Looks up a localized string similar to Sample preparation module</summary>
        internal static string HID_IntegralDevice => ResourceManager.GetString("HID_IntegralDevice", Culture);

        /// <summary>Looks up a localized string similar to Mode of the LED</summary>
        internal static string HID_LEDControl => ResourceManager.GetString("HID_LEDControl", Culture);

        /// <summary>Looks up a localized string similar to Status of the LED</summary>
        internal static string HID_LEDStatus => ResourceManager.GetString("HID_LEDStatus", Culture);

        /// <summary>Looks up a localized string similar to Status lamp {0}</summary>
        internal static string HID_LampStatus => ResourceManager.GetString("HID_LampStatus", Culture);

        /// <summary>Looks up a localized string similar to Leak sensor {0} fault state</summary>
        internal static string HID_LeakSensorFault => ResourceManager.GetString("HID_LeakSensorFault", Culture);

        /// <summary>Looks up a localized string similar to Liquid level sensor {0}</summary>
        internal static string HID_LiquidSensor => ResourceManager.GetString("HID_LiquidSensor", Culture);

        /// <summary>Looks up a localized string similar to Loading pump</summary>
        internal static string HID_LoadingPump => ResourceManager.GetString("HID_LoadingPump", Culture);

        /// <summary>Looks up a localized string similar to Loading pump calibration</summary>
        internal static string HID_LoadingPumpCal => ResourceManager.GetString("HID_LoadingPumpCal", Culture);

        /// <summary>Looks up a localized string similar to Starts delivering the loading pump volume</summary>
        internal static string HID_LoadingPumpDelVolumeMode => ResourceManager.GetString("HID_LoadingPumpDelVolumeMode", Culture);

        /// <summary>Looks up a localized string similar to Loading pump has delivered its volume</summary>
        internal static string HID_LoadingPumpVolumeFinish => ResourceManager.GetString("HID_LoadingPumpVolumeFinish", Culture);

        /// <summary>Looks up a localized string similar to Measured pressure</summary>
        internal static string HID_MeasuredPressureTransducer => ResourceManager.GetString("HID_MeasuredPressureTransducer", Culture);

        /// <summary>Looks up a localized string similar to Mixer motor</summary>
        internal static string HID_MixerMotorDevice => ResourceManager.GetString("HID_MixerMotorDevice", Culture);

        /// <summary>Looks up a localized string similar to Actual mixer motor speed</summary>
        internal static string HID_MixerMotorGetSpeed => ResourceManager.GetString("HID_MixerMotorGetSpeed", Culture);

        /// <summary>Looks up a localized string similar to Mixer motor mode</summary>
        internal static string HID_MixerMotorMode => ResourceManager.GetString("HID_MixerMotorMode", Culture);

        /// <summary>Looks up a localized string similar to Nominal mixer motor speed</summary>
        internal static string HID_MixerMotorSetSpeed => ResourceManager.GetString("HID_MixerMotorSetSpeed", Culture);

        /// <summary>Looks up a localized string similar to State of TTL input {0}</summary>
        internal static string HID_OPCTTLState => ResourceManager.GetString("HID_OPCTTLState", Culture);

        /// <summary>Looks up a localized string similar to Panel light {0}</summary>
        internal static string HID_PanelLight => ResourceManager.GetString("HID_PanelLight", Culture);

        /// <summary>Looks up a localized string similar to Pressure transducer</summary>
        internal static string HID_PressureTransducer => ResourceManager.GetString("HID_PressureTransducer", Culture);

        /// <summary>Looks up a localized string similar to Pump flow rate</summary>
        internal static string HID_PumpFlowRate => ResourceManager.GetString("HID_PumpFlowRate", Culture);

        /// <summary>Looks up a localized string similar to Pump mode</summary>
        internal static string HID_PumpMode => ResourceManager.GetString("HID_PumpMode", Culture);

        /// <summary>Looks up a localized string similar to Pump stroke percentage</summary>
        internal static string HID_PumpPercentageStroke => ResourceManager.GetString("HID_PumpPercentageStroke", Culture);

        /// <summary>Looks up a localized string similar to Volume still to be delivered</summary>
        internal static string HID_PumpRemainVolume => ResourceManager.GetString("HID_PumpRemainVolume", Culture);

        /// <summary>Looks up a localized string similar to Volume to be delivered</summary>
        internal static string HID_PumpTotalDeliverVolume => ResourceManager.GetString("HID_PumpTotalDeliverVolume", Culture);

        /// <summary>Looks up a localized string similar to Total pump strokes</summary>
        internal static string HID_PumpTotalStroke => ResourceManager.GetString("HID_PumpTotalStroke", Culture);

        /// <summary>Looks up a localized string similar to Total pumped volume</summary>
        internal static string HID_PumpTotalVolume => ResourceManager.GetString("HID_PumpTotalVolume", Culture);

        /// <summary>Looks up a localized string similar to Switches the relay to its active state</summary>
        internal static string HID_RelayActiveState => ResourceManager.GetString("HID_RelayActiveState", Culture);

        /// <summary>Looks up a localized string similar to Relay {0}</summary>
        internal static string HID_RelayDevice => ResourceManager.GetString("HID_RelayDevice", Culture);

        /// <summary>Looks up a localized string similar to Switches the relay to its inactive state</summary>
        internal static string HID_RelayInactiveState => ResourceManager.GetString("HID_RelayInactiveState", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve {0}</summary>
        internal static string HID_RotaryValve => ResourceManager.GetString("HID_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Control mode of the rotary valve</summary>
        internal static string HID_RotaryValve_Mode => ResourceManager.GetString("HID_RotaryValve_Mode", Culture);

        /// <summary>Looks up a localized string similar to Type of the rotary valve</summary>
        internal static string HID_RotaryValve_Type => ResourceManager.GetString("HID_RotaryValve_Type", Culture);

        /// <summary>Looks up a localized string similar to Sample preparation overlaps the previous sample</summary>
        internal static string HID_SampleOverlap => ResourceManager.GetString("HID_SampleOverlap", Culture);

        /// <summary>Looks up a localized string similar to Status of the sample preparation</summary>
        internal static string HID_SamplePrepStatus => ResourceManager.GetString("HID_SamplePrepStatus", Culture);

        /// <summary>Looks up a localized string similar to Position of the rotary valve</summary>
        internal static string HID_SetRotaryValve => ResourceManager.GetString("HID_SetRotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve {0}</summary>
        internal static string HID_SolenoidDevice => ResourceManager.GetString("HID_SolenoidDevice", Culture);

        /// <summary>Looks up a localized string similar to Actual position of the solenoid valve</summary>
        internal static string HID_SolenoidGetPos => ResourceManager.GetString("HID_SolenoidGetPos", Culture);

        /// <summary>Looks up a localized string similar to Position of the solenoid valve</summary>
        internal static string HID_SolenoidSetPos => ResourceManager.GetString("HID_SolenoidSetPos", Culture);

        /// <summary>Looks up a localized string similar to Sample stream in use</summary>
        internal static string HID_SreamInUse => ResourceManager.GetString("HID_SreamInUse", Culture);

        /// <summary>Looks up a localized string similar to Sample stream position</summary>
        internal static string HID_StreamPos => ResourceManager.GetString("HID_StreamPos", Culture);

        /// <summary>Looks up a localized string similar to TTL input {0}</summary>
        internal static string HID_TTLDevice => ResourceManager.GetString("HID_TTLDevice", Culture);

        /// <summary>Looks up a localized string similar to Mode of the TTL input</summary>
        internal static string HID_TTLMode => ResourceManager.GetString("HID_TTLMode", Culture);

        /// <summary>Looks up a localized string similar to Temperature</summary>
        internal static string HID_Temperature => ResourceManager.GetString("HID_Temperature", Culture);

        /// <summary>Looks up a localized string similar to Internal pump calibration value</summary>
        internal static string HID_Temporary_Pump_Cal_Prop => ResourceManager.GetString("HID_Temporary_Pump_Cal_Prop", Culture);

        /// <summary>Looks up a localized string similar to Pressure transducer calibration</summary>
        internal static string HID_TransducerCal => ResourceManager.GetString("HID_TransducerCal", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater</summary>
        internal static string HID_VesselHeater => ResourceManager.GetString("HID_VesselHeater", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater calibration</summary>
        internal static string HID_VesselHeaterCal => ResourceManager.GetString("HID_VesselHeaterCal", Culture);

        /// <summary>Looks up a localized string similar to Actual vessel heater temperature</summary>
        internal static string HID_VesselHeaterGetPoint => ResourceManager.GetString("HID_VesselHeaterGetPoint", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater mode</summary>
        internal static string HID_VesselHeaterMode => ResourceManager.GetString("HID_VesselHeaterMode", Culture);

        /// <summary>Looks up a localized string similar to Nominal vessel heater temperature</summary>
        internal static string HID_VesselHeaterSetPoint => ResourceManager.GetString("HID_VesselHeaterSetPoint", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater status</summary>
        internal static string HID_VesselHeaterStatus => ResourceManager.GetString("HID_VesselHeaterStatus", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler</summary>
        internal static string HID_VialCooler => ResourceManager.GetString("HID_VialCooler", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler calibration</summary>
        internal static string HID_VialCoolerCal => ResourceManager.GetString("HID_VialCoolerCal", Culture);

        /// <summary>Looks up a localized string similar to Actual vial cooler temperature</summary>
        internal static string HID_VialCoolerGetPoint => ResourceManager.GetString("HID_VialCoolerGetPoint", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler mode</summary>
        internal static string HID_VialCoolerMode => ResourceManager.GetString("HID_VialCoolerMode", Culture);

        /// <summary>Looks up a localized string similar to Nominal vial cooler temperature</summary>
        internal static string HID_VialCoolerSetPoint => ResourceManager.GetString("HID_VialCoolerSetPoint", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler status</summary>
        internal static string HID_VialCoolerStatus => ResourceManager.GetString("HID_VialCoolerStatus", Culture);

        /// <summary>Looks up a localized string similar to Voltage read on the reference voltmeter</summary>
        internal static string HID_VoltMeterReading => ResourceManager.GetString("HID_VoltMeterReading", Culture);

        /// <summary>Looks up a localized string similar to The ambient temperature slope calibration value is out of range.</summary>
        internal static string MSG_Ambient_Slope_Calib_Value_Error => ResourceManager.GetString("MSG_Ambient_Slope_Calib_Value_Error", Culture);

        /// <summary>Looks up a localized string similar to Calibration finished.</summary>
        internal static string MSG_CAL_CALIBRATION_DONE => ResourceManager.GetString("MSG_CAL_CALIBRATION_DONE", Culture);

        /// <summary>Looks up a localized string similar to {0} calibration started.</summary>
        internal static string MSG_CAL_CALIBRATION_START => ResourceManager.GetString("MSG_CAL_CALIBRATION_START", Culture);

        /// <summary>Looks up a localized string similar to A calibration command and sample preparation commands are in the same program.</summary>
        internal static string MSG_Calib_Cmd_In_Pgm_File => ResourceManager.GetString("MSG_Calib_Cmd_In_Pgm_File", Culture);

        /// <summary>Looks up a localized string similar to A calibration is running; the command is ignored.</summary>
        internal static string MSG_Calib_Ignore_command => ResourceManager.GetString("MSG_Calib_Ignore_command", Culture);

        /// <summary>Looks up a localized string similar to The calibration temperature set points are invalid.</summary>
        internal static string MSG_Calib_InvalidTempSetPoint => ResourceManager.GetString("MSG_Calib_InvalidTempSetPoint", Culture);

        /// <summary>Looks up a localized string similar to Cleared: {0}</summary>
        internal static string MSG_Clear_Error => ResourceManager.GetString("MSG_Clear_Error", Culture);

        /// <summary>Looks up a localized string similar to The enclosure temperature slope calibration value is out of range.</summary>
        internal static string MSG_Enclosure_Slope_Calib_Value_Error => ResourceManager.GetString("MSG_Enclosure_Slope_Calib_Value_Error", Culture);

        /// <summary>Looks up a localized string similar to End of the sample preparation commands of sample {0}.</summary>
        internal static string MSG_End_NextSampleOverlap => ResourceManager.GetString("MSG_End_NextSampleOverlap", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x01.</summary>
        internal static string MSG_Err01_FlowSensor => ResourceManager.GetString("MSG_Err01_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x02.</summary>
        internal static string MSG_Err02_FlowSensor => ResourceManager.GetString("MSG_Err02_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x03.</summary>
        internal static string MSG_Err03_FlowSensor => ResourceManager.GetString("MSG_Err03_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x04.</summary>
        internal static string MSG_Err04_FlowSensor => ResourceManager.GetString("MSG_Err04_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Leak sensor error 0x05.</summary>
        internal static string MSG_Err05_LeakSensor => ResourceManager.GetString("MSG_Err05_LeakSensor", Culture);

        /// <summary>Looks up a localized string similar to Leak sensor error 0x06.</summary>
        internal static string MSG_Err06_LeakSensor => ResourceManager.GetString("MSG_Err06_LeakSensor", Culture);

        /// <summary>Looks up a localized string similar to Leak sensor error 0x07.</summary>
        internal static string MSG_Err07_LeakSensor => ResourceManager.GetString("MSG_Err07_LeakSensor", Culture);

        /// <summary>Looks up a localized string similar to Leak sensor error 0x08.</summary>
        internal static string MSG_Err08_LeakSensor => ResourceManager.GetString("MSG_Err08_LeakSensor", Culture);

        /// <summary>Looks up a localized string similar to Loading pump error 0x09.</summary>
        internal static string MSG_Err09_LoadingPump => ResourceManager.GetString("MSG_Err09_LoadingPump", Culture);

        /// <summary>Looks up a localized string similar to Loading pump error 0x0A.</summary>
        internal static string MSG_Err0A_LoadingPump => ResourceManager.GetString("MSG_Err0A_LoadingPump", Culture);

        /// <summary>Looks up a localized string similar to Loading pump error 0x0B.</summary>
        internal static string MSG_Err0B_LoadingPump => ResourceManager.GetString("MSG_Err0B_LoadingPump", Culture);

        /// <summary>Looks up a localized string similar to Loading pump error 0x0C.</summary>
        internal static string MSG_Err0C_LoadingPump => ResourceManager.GetString("MSG_Err0C_LoadingPump", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump error 0x0D.</summary>
        internal static string MSG_Err0D_DilutionPump => ResourceManager.GetString("MSG_Err0D_DilutionPump", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump error 0x0E.</summary>
        internal static string MSG_Err0E_DilutionPump => ResourceManager.GetString("MSG_Err0E_DilutionPump", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump error 0x0F.</summary>
        internal static string MSG_Err0F_DilutionPump => ResourceManager.GetString("MSG_Err0F_DilutionPump", Culture);

        /// <summary>Looks up a localized string similar to Dilution pump error 0x10.</summary>
        internal static string MSG_Err10_DilutionPump => ResourceManager.GetString("MSG_Err10_DilutionPump", Culture);

        /// <summary>Looks up a localized string similar to RS-232 communication error 0x11.</summary>
        internal static string MSG_Err11_RS232 => ResourceManager.GetString("MSG_Err11_RS232", Culture);

        /// <summary>Looks up a localized string similar to Flash memory error 0x12.</summary>
        internal static string MSG_Err12_FlashMemory => ResourceManager.GetString("MSG_Err12_FlashMemory", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater error 0x13.</summary>
        internal static string MSG_Err13_VesselHeater => ResourceManager.GetString("MSG_Err13_VesselHeater", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler error 0x14.</summary>
        internal static string MSG_Err14_VialCooler => ResourceManager.GetString("MSG_Err14_VialCooler", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x15.</summary>
        internal static string MSG_Err15_RotaryValve => ResourceManager.GetString("MSG_Err15_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x16.</summary>
        internal static string MSG_Err16_RotaryValve => ResourceManager.GetString("MSG_Err16_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x17.</summary>
        internal static string MSG_Err17_RotaryValve => ResourceManager.GetString("MSG_Err17_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Mixer motor error 0x18.</summary>
        internal static string MSG_Err18_MixerMotor => ResourceManager.GetString("MSG_Err18_MixerMotor", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x19.</summary>
        internal static string MSG_Err19_Splenoid => ResourceManager.GetString("MSG_Err19_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1A.</summary>
        internal static string MSG_Err1A_Splenoid => ResourceManager.GetString("MSG_Err1A_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1B.</summary>
        internal static string MSG_Err1B_Splenoid => ResourceManager.GetString("MSG_Err1B_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1C.</summary>
        internal static string MSG_Err1C_Splenoid => ResourceManager.GetString("MSG_Err1C_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1D.</summary>
        internal static string MSG_Err1D_Splenoid => ResourceManager.GetString("MSG_Err1D_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1E.</summary>
        internal static string MSG_Err1E_Splenoid => ResourceManager.GetString("MSG_Err1E_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x1F.</summary>
        internal static string MSG_Err1F_Splenoid => ResourceManager.GetString("MSG_Err1F_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x20.</summary>
        internal static string MSG_Err20_Splenoid => ResourceManager.GetString("MSG_Err20_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x21.</summary>
        internal static string MSG_Err21_Splenoid => ResourceManager.GetString("MSG_Err21_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Solenoid valve error 0x22.</summary>
        internal static string MSG_Err22_Splenoid => ResourceManager.GetString("MSG_Err22_Splenoid", Culture);

        /// <summary>Looks up a localized string similar to Pressure transducer error 0x23.</summary>
        internal static string MSG_Err23_PresTrans => ResourceManager.GetString("MSG_Err23_PresTrans", Culture);

        /// <summary>Looks up a localized string similar to Pressure transducer error 0x24.</summary>
        internal static string MSG_Err24_PresTrans => ResourceManager.GetString("MSG_Err24_PresTrans", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x25.</summary>
        internal static string MSG_Err25_FlowSensor => ResourceManager.GetString("MSG_Err25_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x26.</summary>
        internal static string MSG_Err26_FlowSensor => ResourceManager.GetString("MSG_Err26_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x27.</summary>
        internal static string MSG_Err27_FlowSensor => ResourceManager.GetString("MSG_Err27_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x28.</summary>
        internal static string MSG_Err28_FlowSensor => ResourceManager.GetString("MSG_Err28_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater error 0x29.</summary>
        internal static string MSG_Err29_VesselHeater => ResourceManager.GetString("MSG_Err29_VesselHeater", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater error 0x2A.</summary>
        internal static string MSG_Err2A_VesselHeater => ResourceManager.GetString("MSG_Err2A_VesselHeater", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler error 0x2B.</summary>
        internal static string MSG_Err2B_VialCooler => ResourceManager.GetString("MSG_Err2B_VialCooler", Culture);

        /// <summary>Looks up a localized string similar to Vial cooler error 0x2C.</summary>
        internal static string MSG_Err2C_VialCooler => ResourceManager.GetString("MSG_Err2C_VialCooler", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x2D.</summary>
        internal static string MSG_Err2D_AnalogInput => ResourceManager.GetString("MSG_Err2D_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x2E.</summary>
        internal static string MSG_Err2E_AnalogInput => ResourceManager.GetString("MSG_Err2E_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x2F.</summary>
        internal static string MSG_Err2F_AnalogInput => ResourceManager.GetString("MSG_Err2F_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x30.</summary>
        internal static string MSG_Err30_AnalogInput => ResourceManager.GetString("MSG_Err30_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x31.</summary>
        internal static string MSG_Err31_AnalogInput => ResourceManager.GetString("MSG_Err31_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x32.</summary>
        internal static string MSG_Err32_AnalogInput => ResourceManager.GetString("MSG_Err32_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x33.</summary>
        internal static string MSG_Err33_AnalogInput => ResourceManager.GetString("MSG_Err33_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to Analog input error 0x34.</summary>
        internal static string MSG_Err34_AnalogInput => ResourceManager.GetString("MSG_Err34_AnalogInput", Culture);

        /// <summary>Looks up a localized string similar to System error 0x35.</summary>
        internal static string MSG_Err35_System => ResourceManager.GetString("MSG_Err35_System", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x36.</summary>
        internal static string MSG_Err36_FlowSensor => ResourceManager.GetString("MSG_Err36_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Flow sensor error 0x37.</summary>
        internal static string MSG_Err37_FlowSensor => ResourceManager.GetString("MSG_Err37_FlowSensor", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x38.</summary>
        internal static string MSG_Err38_RotaryValve => ResourceManager.GetString("MSG_Err38_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x39.</summary>
        internal static string MSG_Err39_RotaryValve => ResourceManager.GetString("MSG_Err39_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Rotary valve error 0x3A.</summary>
        internal static string MSG_Err3A_RotaryValve => ResourceManager.GetString("MSG_Err3A_RotaryValve", Culture);

        /// <summary>Looks up a localized string similar to Vessel heater error 0x3B.</summary>
        internal static string MSG_Err3B_VesselHeater => ResourceManager.GetString("MSG_Err3B_VesselHeater", Culture);

        /// <summary>Looks up a localized string similar to Ambient temperature error 0x3C.</summary>
        internal static string MSG_Err3C_AmbientTemperature => ResourceManager.GetString("MSG_Err3C_AmbientTemperature", Culture);

        /// <summary>Looks up a localized string similar to Ambient temperature error 0x3D.</summary>
        internal static string MSG_Err3D_AmbientTemperature => ResourceManager.GetString("MSG_Err3D_AmbientTemperature", Culture);

        /// <summary>Looks up a localized string similar to Enclosure temperature error 0x3E.</summary>
        internal static string MSG_Err3E_EnclosureTemperature => ResourceManager.GetString("MSG_Err3E_EnclosureTemperature", Culture);

        /// <summary>Looks up a localized string similar to Enclosure temperature error 0x3F.</summary>
        internal static string MSG_Err3F_EnclosureTemperature => ResourceManager.GetString("MSG_Err3F_EnclosureTemperature", Culture);

        /// <summary>Looks up a localized string similar to The program has no BeginSPSamplePrep command.</summary>
        internal static string MSG_Error_BeginSP_Not_In_Pgm => ResourceManager.GetString("MSG_Error_BeginSP_Not_In_Pgm", Culture);

        /// <summary>Looks up a localized string similar to DelaySP is outside the BeginSPSamplePrep/EndSPSamplePrep block.</summary>
        internal static string MSG_Error_DelaySP_Not_In_OSP_Block => ResourceManager.GetString("MSG_Error_DelaySP_Not_In_OSP_Block", Culture);

        /// <summary>Looks up a localized string similar to The DelaySP duration is out of range.</summary>
        internal static string MSG_Error_DelaySP_Range => ResourceManager.GetString("MSG_Error_DelaySP_Range", Culture);

        /// <summary>Looks up a localized string similar to EndSPSamplePrep comes before BeginSPSamplePrep in the program.</summary>
        internal static string MSG_Error_EndSP_Before_BeginSP_IN_Pgm => ResourceManager.GetString("MSG_Error_EndSP_Before_BeginSP_IN_Pgm", Culture);

        /// <summary>Looks up a localized string similar to The program has no EndSPSamplePrep command.</summary>
        internal static string MSG_Error_EndSP_Not_In_Pgm => ResourceManager.GetString("MSG_Error_EndSP_Not_In_Pgm", Culture);

        /// <summary>Looks up a localized string similar to BeginSPSamplePrep and EndSPSamplePrep must be at the same program time.</summary>
        internal static string MSG_Error_Incorrect_Pgm_Time => ResourceManager.GetString("MSG_Error_Incorrect_Pgm_Time", Culture);

        /// <summary>Looks up a localized string similar to The program has more than one sample preparation block.</summary>
        internal static string MSG_Error_Multiple_OSP_Block_In_Pgm => ResourceManager.GetString("MSG_Error_Multiple_OSP_Block_In_Pgm", Culture);

        /// <summary>Looks up a localized string similar to A pump deliver volume command is outside the sample preparation block.</summary>
        internal static string MSG_Error_PumpVolume_Not_In_OSP_Block => ResourceManager.GetString("MSG_Error_PumpVolume_Not_In_OSP_Block", Culture);

        /// <summary>Looks up a localized string similar to A sample preparation command comes before BeginSPSamplePrep.</summary>
        internal static string MSG_Error_SP_Command_Before_OSP_Block => ResourceManager.GetString("MSG_Error_SP_Command_Before_OSP_Block", Culture);

        /// <summary>Looks up a localized string similar to The flow sensor slope calibration value must lie between {0} and {1}.</summary>
        internal static string MSG_FlowSensor_Slope_Calib_Value_Error => ResourceManager.GetString("MSG_FlowSensor_Slope_Calib_Value_Error", Culture);

        /// <summary>Looks up a localized string similar to Internal error: the expression is undefined.</summary>
        internal static string MSG_InternalErrorExpressionUndefined => ResourceManager.GetString("MSG_InternalErrorExpressionUndefined", Culture);

        /// <summary>Looks up a localized string similar to Invalid control mode.</summary>
        internal static string MSG_InvalidControlMode => ResourceManager.GetString("MSG_InvalidControlMode", Culture);

        /// <summary>Looks up a localized string similar to The DC voltage must lie between 0 and {0} V.</summary>
        internal static string MSG_InvalidDCVoltageControl => ResourceManager.GetString("MSG_InvalidDCVoltageControl", Culture);

        /// <summary>Looks up a localized string similar to Invalid LED value.</summary>
        internal static string MSG_InvalidLEDValue => ResourceManager.GetString("MSG_InvalidLEDValue", Culture);

        /// <summary>Looks up a localized string similar to Invalid mixer motor speed.</summary>
        internal static string MSG_InvalidMixerMotorSpeed => ResourceManager.GetString("MSG_InvalidMixerMotorSpeed", Culture);

        /// <summary>Looks up a localized string similar to The pump calibration value {0} must lie between {1} and {2}.</summary>
        internal static string MSG_InvalidPumpCal_Value => ResourceManager.GetString("MSG_InvalidPumpCal_Value", Culture);

        /// <summary>Looks up a localized string similar to The pump calibration value {0} taken from {3} must lie between {1} and {2}.</summary>
        internal static string MSG_InvalidPumpCal_Value_NoCmdParam => ResourceManager.GetString("MSG_InvalidPumpCal_Value_NoCmdParam", Culture);

        /// <summary>Looks up a localized string similar to {0} pump: the deliver volume must lie between 0 and {1} mL.</summary>
        internal static string MSG_InvalidPumpDeliverVolume => ResourceManager.GetString("MSG_InvalidPumpDeliverVolume", Culture);

        /// <summary>Looks up a localized string similar to {0} pump: the flow rate must lie between 0 and {1} mL/min.</summary>
        internal static string MSG_InvalidPumpFlowRate => ResourceManager.GetString("MSG_InvalidPumpFlowRate", Culture);

        /// <summary>Looks up a localized string similar to Invalid pump mode.</summary>
        internal static string MSG_InvalidPumpMode => ResourceManager.GetString("MSG_InvalidPumpMode", Culture);

        /// <summary>Looks up a localized string similar to The stroke percentage must lie between 15 and 100.</summary>
        internal static string MSG_InvalidPumpPercentageStroke => ResourceManager.GetString("MSG_InvalidPumpPercentageStroke", Culture);

        /// <summary>Looks up a localized string similar to {0} pump: the total stroke must lie between 0 and {1}.</summary>
        internal static string MSG_InvalidPumpStroke => ResourceManager.GetString("MSG_InvalidPumpStroke", Culture);

        /// <summary>Looks up a localized string similar to {0} pump: the total volume must lie between 0 and {1} mL.</summary>
        internal static string MSG_InvalidPumpTotalVolume => ResourceManager.GetString("MSG_InvalidPumpTotalVolume", Culture);

        /// <summary>Looks up a localized string similar to Invalid relay {0}.</summary>
        internal static string MSG_InvalidRelayID => ResourceManager.GetString("MSG_InvalidRelayID", Culture);

        /// <summary>Looks up a localized string similar to A two-position rotary valve takes position 0 or 1.</summary>
        internal static string MSG_InvalidRotaryValve_2Pos => ResourceManager.GetString("MSG_InvalidRotaryValve_2Pos", Culture);

        /// <summary>Looks up a localized string similar to An eight-position rotary valve takes positions 1 to 8.</summary>
        internal static string MSG_InvalidRotaryValve_8Pos => ResourceManager.GetString("MSG_InvalidRotaryValve_8Pos", Culture);

        /// <summary>Looks up a localized string similar to Invalid mode for rotary valve {0}.</summary>
        internal static string MSG_InvalidRotaryValve_Mode => ResourceManager.GetString("MSG_InvalidRotaryValve_Mode", Culture);

        /// <summary>Looks up a localized string similar to Invalid position for solenoid valve {0}.</summary>
        internal static string MSG_InvalidSolenoid_Pos => ResourceManager.GetString("MSG_InvalidSolenoid_Pos", Culture);

        /// <summary>Looks up a localized string similar to {0} must lie between {1} and {2}.</summary>
        internal static string MSG_InvalidTempCal_Value => ResourceManager.GetString("MSG_InvalidTempCal_Value", Culture);

        /// <summary>Looks up a localized string similar to Invalid vessel heater temperature.</summary>
        internal static string MSG_InvalidVesselHeaterTemp => ResourceManager.GetString("MSG_InvalidVesselHeaterTemp", Culture);

        /// <summary>Looks up a localized string similar to Invalid vial cooler temperature.</summary>
        internal static string MSG_InvalidVialCoolerTemp => ResourceManager.GetString("MSG_InvalidVialCoolerTemp", Culture);

        /// <summary>Looks up a localized string similar to Start of the sample preparation commands of sample {0}.</summary>
        internal static string MSG_Start_NextSampleOverlap => ResourceManager.GetString("MSG_Start_NextSampleOverlap", Culture);

        /// <summary>Looks up a localized string similar to The slope calibration value must lie between {0} and {1}.</summary>
        internal static string MSG_Trans_Slope_Calib_Value_Error => ResourceManager.GetString("MSG_Trans_Slope_Calib_Value_Error", Culture);

        /// <summary>Looks up a localized string similar to Unknown error code {0}.</summary>
        internal static string MSG_Unknow_ErrorCode => ResourceManager.GetString("MSG_Unknow_ErrorCode", Culture);
    }
}
