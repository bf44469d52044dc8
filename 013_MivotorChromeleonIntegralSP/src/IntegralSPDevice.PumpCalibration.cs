/*
 * Sets the limits and channel names used by the device's calibration code, and builds a per-pump
 * calibration sub-device for either the loading or the dilution pump. Each PumpCalibration
 * registers one start-calibration command, a volume-per-stroke property, and current, previous and
 * factory value/date properties with the DDK. The command's preflight handler validates the
 * parameter. The run handler resolves the value, packs it with a timestamp into an 8-byte buffer
 * and queues it to the instrument through Driver.Main. Failures in every handler are caught and
 * written to the device audit trail as warnings. VesselHeaterCalibration declares the equivalent
 * slope and offset fields for the vessel heater.
 */
using System;
using System.Diagnostics;
using System.Text;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.IntegralSP.Properties;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.USBTCPComm;
using Mivotor.WellnessHub.Shared;
using Microsoft.Win32;

namespace Mivotor.Chromeleon.IntegralSP {
	internal partial class IntegralSPDevice {

		#region Class-scope Data

		private static readonly uint m_MaxRepeats = 1;
		private static readonly uint m_MinClears = 6;

		/// <summary>
		/// Accepted volume-per-stroke range in mL/stroke. The DDK double type below uses it, and so
		/// do the command and property checks, which reject anything outside it. The default 0.22
		/// written at construction lies inside it.
		/// </summary>
		private static readonly double m_MinPumpCalValue = 0.176d;
		private static readonly double m_MaxPumpCalValue = 0.264d;
		/// <summary>
		/// Setpoint and measured-value ranges are kept as separate pairs for the vial cooler and
		/// the vessel heater, so a setpoint check and a readback check can differ.
		/// </summary>
		private static readonly double m_MinSetVialCoolerCalValue = 4;
		private static readonly double m_MaxSetdVialCoolerCalValue = 15;
		private static readonly double m_MinMeasuredVialCoolerCalValue = 0;
		private static readonly double m_MaxMeasuredVialCoolerCalValue = 99;
		private static readonly double m_MinSetVesselHeaterCalValue = 15;
		private static readonly double m_MaxSetdVesselHeaterCalValue = 100;
		private static readonly double m_MinMeasuredVesselHeaterCalValue = 0;
		private static readonly double m_MaxMeasuredVesselHeaterCalValue = 99;
		private static readonly double m_MinFlowSensorCalSlopeValue = 0;
		private static readonly double m_MaxFlowSensorCalSlopeValue = 5;
		private static readonly double m_MinAnalogInputCalSlopeValue = 1;
		private static readonly double m_MaxAnalogInputCalSlopeValue = 5;
		/// <summary>
		/// Analog input calibration keeps both a slope-parameter range and much narrower slope and
		/// symmetric offset ranges as separate bounds.
		/// </summary>
		private static readonly double m_MinAnalogInputCalSlopeRange = 1.431e-6;
		private static readonly double m_MaxAnalogInputCalSlopeRange = 2.146e-6;
		private static readonly double m_MinAnalogInputCalOffsetRange = -838860;
		private static readonly double m_MaxAnalogInputCalOffsetRange = 838860;
		/// <summary>
		/// Payload length for the pump calibration command: 4 bytes of the float value plus 4 bytes
		/// of the timestamp. The buffer allocation and the queued length both use it. A size under
		/// 8 would make the copy loops index past the buffer, and that exception would only surface
		/// as a warning audit message.
		/// </summary>
		private static readonly ushort m_CalibrationDataSize = 8;

		/// <summary>
		/// Channel name strings are numbered from 1, matching the suffix in each name.
		/// </summary>
		private static readonly String TTLinput1 = "dx800_input_1";
		private static readonly String TTLinput2 = "dx800_input_2";
		private static readonly String TTLinput3 = "dx800_input_3";
		private static readonly String TTLinput4 = "dx800_input_4";
		private static readonly String TTLinput5 = "dx800_input_5";
		private static readonly String TTLinput6 = "dx800_input_6";
		private static readonly String TTLinput7 = "dx800_input_7";
		private static readonly String TTLinput8 = "dx800_input_8";
		private static readonly String Analoginput1 = "dx800_Analog_Input_1";
		private static readonly String Analoginput2 = "dx800_Analog_Input_2";
		private static readonly String Analoginput3 = "dx800_Analog_Input_3";
		private static readonly String Analoginput4 = "dx800_Analog_Input_4";
		private static readonly String Relayoutput1 = "dx800_relay_1";
		private static readonly String Relayoutput2 = "dx800_relay_2";
		private static readonly String Relayoutput3 = "dx800_relay_3";
		private static readonly String Relayoutput4 = "dx800_relay_4";
		private static readonly String Relayoutput5 = "dx800_relay_5";
		private static readonly String Relayoutput6 = "dx800_relay_6";
		private static readonly String Relayoutput7 = "dx800_relay_7";
		private static readonly String Relayoutput8 = "dx800_relay_8";
		private static readonly String Relayoutput9 = "dx800_relay_9";
		private static readonly String Solenoid1 = "dx800_Solenoid_1";
		private static readonly String Solenoid2 = "dx800_Solenoid_2";
		private static readonly String Solenoid3 = "dx800_Solenoid_3";
		private static readonly String Solenoid4 = "dx800_Solenoid_4";
		private static readonly String Solenoid5 = "dx800_Solenoid_5";
		private static readonly String Solenoid6 = "dx800_Solenoid_6";
		private static readonly String Solenoid7 = "dx800_Solenoid_7";
		private static readonly String Solenoid8 = "dx800_Solenoid_8";
		private static readonly String Solenoid9 = "dx800_Solenoid_9";
		private static readonly String Solenoid10 = "dx800_Solenoid_10";

		/// <summary>
		/// The largest finite float, so these maxima put no bound below the float range itself.
		/// </summary>
		private static readonly float m_MaxPumpVolume = Single.MaxValue;
		private static readonly float m_MaxPumpStroke = Single.MaxValue;
		/// <summary>
		/// Loading and dilution pumps have separate delivery-volume and flow-rate ceilings.
		/// </summary>
		private static readonly float m_MaxLoadingPumpDeliverVolume = 1000;
		private static readonly float m_MaxDilutionPumpDeliverVolume = 250;
		private static readonly float m_MaxLoadingPumpFlowRate = 3;
		private static readonly float m_MaxDilutionPumpFlowRate = 15;
		/// <summary>
		/// The double literal is narrowed to float explicitly because the field is a float.
		/// </summary>
		private static readonly float m_MaxDCVolt = (float)22.65;
		/// <summary>
		/// Error values are stored as short integers.
		/// </summary>
		private static readonly short m_Error23PressureOffset = 35;
		private static readonly short m_Error34AnalogInput4Slope = 52;
		private static readonly short m_Error3CAmbientTemperature = 60;
		private static readonly short m_Error3FEnclosureTemperature = 63;

		#endregion Class-scope Data

		#region Public Data

		/// <summary>
		/// Registry location strings: a base path, a subkey name and a value name.
		/// </summary>
		public static readonly string RegistryKeyPath = @"Software\Mivotor\Chromeleon\Drivers\";
		public static readonly string s_SubKey = @"PADrivers";
		public static readonly string s_EnableSymbols = @"EnableSymbols";

		#endregion Public Data

		//---------------------------------------------------------
		// PumpCalibration class
		//---------------------------------------------------------
		#region PumpCalibration
		internal class PumpCalibration {
			#region Constructor/Finalizer
			/// <summary>
			/// Creates a DDK device for one pump, attaches it to the owner, and creates its command
			/// and properties. The pump type decides the help-text resource and every symbol name.
			/// </summary>
			public PumpCalibration(Driver driver, Mivotor.Chromeleon.DDK.IDDK ddk, string deviceName, Mivotor.Chromeleon.Symbols.IDevice owner, PumpType pumpType) {
				m_Driver = driver;
				m_PumpType = pumpType;

				string hid;

                // Only Loading and Dilution are accepted. Any other type throws before
                // ddk.CreateDevice is called, so no half-built device is left registered.
                switch (m_PumpType)
                {
                    case PumpType.Loading:
                        hid = Resources.HID_LoadingPumpCal;
                        break;
                    case PumpType.Dilution:
                        hid = Resources.HID_DilutionPumpCal;
                        break;
                    default:
                        throw new ArgumentException("Not supported PumpCalibration constructor parameter pumpType = " + m_PumpType.ToString());
                }
				m_Device = ddk.CreateDevice(deviceName, hid);

				m_DeviceOwner = owner;
				m_Device.SetOwner(owner);
				// The same negated-bit-mask audit level, -(32 | 16) = -48 cast to AuditLevel, is
				// applied to the device, the command and every property below. unchecked allows
				// the negative constant to convert.
				m_Device.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));

				// One double type is shared by the command parameter and all value properties, so
				// they all take the 0.176–0.264 range, 4 as the precision argument and the
				// mL/stroke unit.
				ITypeDouble typeDoublePumpCal = ddk.CreateDouble(m_MinPumpCalValue, m_MaxPumpCalValue, 4);
				typeDoublePumpCal.Unit = "mL/stroke";
				if (m_PumpType == PumpType.Loading)
				{
					m_CmdPumpCal = m_Device.CreateCommand("StartLoadingPumpCal", Resources.HID_Calib_Pump_Volume);
				}
				else
				{
					m_CmdPumpCal = m_Device.CreateCommand("StartDilutionPumpCal", Resources.HID_Calib_Pump_Volume);
				}
				m_CmdPumpCal.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
				// The parameter name equals the property name. TryGetCmdPumpCal_ParamValue looks
				// the parameter up by this shared constant.
				m_CmdPumpCal.AddParameter(PropertyName.VolumePerPumpStroke, Resources.HID_Calib_Pump_Flow_Weight, typeDoublePumpCal);
				m_CmdPumpCal.OnPreflightCommand += this.OnCommand_CmdPumpCal_Preflight;
				m_CmdPumpCal.OnCommand += this.OnCommand_CmdPumpCal;


				// Holds the value last applied by either the command handler or the set-property
				// handler. It starts at 0.22.
				m_VolumePerPumpStroke = m_Device.CreateProperty(PropertyName.VolumePerPumpStroke, Resources.HID_Calib_Pump_Flow_Weight, typeDoublePumpCal);
				m_VolumePerPumpStroke.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
				m_VolumePerPumpStroke.Update(0.22);
				m_VolumePerPumpStroke.OnPreflightSetProperty += this.OnProperty_VolumePerPumpStroke_Set_Preflight;
				m_VolumePerPumpStroke.OnSetProperty += this.OnProperty_VolumePerPumpStroke_Set;

				// Date properties are 32-character strings and start as "---" until a real date is
				// written.
				ITypeString typeStringDate = ddk.CreateString(32);
				// Symbol names differ per pump type so that both sub-devices can coexist. Values
				// start at 0.22 and dates at "---".
				if (m_PumpType == PumpType.Loading)
				{
					m_CurCalValue = m_Device.CreateProperty("LoadPumpVolPerStrokeCurVal", Resources.HID_Calib_Data_Parameter, typeDoublePumpCal);
					m_CurCalValue.Update(0.22);
					m_CurCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_CurCalDate = m_Device.CreateProperty("LoadPumpVolPerStrokeCurDate", Resources.HID_Calib_Date_Parameter, typeStringDate);
					m_CurCalDate.Update("---");
					m_CurCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_PrevCalValue = m_Device.CreateProperty("LoadPumpVolPerStrokePrevVal", Resources.HID_Calib_Prev_Data_Parameter, typeDoublePumpCal);
					m_PrevCalValue.Update(0.22);
					m_PrevCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_PrevCalDate = m_Device.CreateProperty("LoadPumpVolPerStrokePrevDate", Resources.HID_Calib_Prev_Date_Parameter, typeStringDate);
					m_PrevCalDate.Update("---");
					m_PrevCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_FacCalValue = m_Device.CreateProperty("LoadPumpVolPerStrokeFacVal", Resources.HID_Calib_Factory_Data_Parameter, typeDoublePumpCal);
					m_FacCalValue.Update(0.22);
					m_FacCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_FacCalDate = m_Device.CreateProperty("LoadPumpVolPerStrokeFacDate", Resources.HID_Calib_Factory_Date_Parameter, typeStringDate);
					m_FacCalDate.Update("---");
					m_FacCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
				}
				else
				{
					m_CurCalValue = m_Device.CreateProperty("DilutePumpVolPerStrokeCurVal", Resources.HID_Calib_Data_Parameter, typeDoublePumpCal);
					m_CurCalValue.Update(0.22);
					m_CurCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_CurCalDate = m_Device.CreateProperty("DiluePumpVolPerStrokeCurDate", Resources.HID_Calib_Date_Parameter, typeStringDate);
					m_CurCalDate.Update("---");
					m_CurCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_PrevCalValue = m_Device.CreateProperty("DilutePumpVolPerStrokePrevVal", Resources.HID_Calib_Prev_Data_Parameter, typeDoublePumpCal);
					m_PrevCalValue.Update(0.22);
					m_PrevCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_PrevCalDate = m_Device.CreateProperty("DilutePumpVolPerStrokePrevDate", Resources.HID_Calib_Prev_Date_Parameter, typeStringDate);
					m_PrevCalDate.Update("---");
					m_PrevCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_FacCalValue = m_Device.CreateProperty("DilutePumpVolPerStrokeFacVal", Resources.HID_Calib_Factory_Data_Parameter, typeDoublePumpCal);
					m_FacCalValue.Update(0.22);
					m_FacCalValue.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
					m_FacCalDate = m_Device.CreateProperty("DilutePumpVolPerStrokeFacDate", Resources.HID_Calib_Factory_Date_Parameter, typeStringDate);
					m_FacCalDate.Update("---");
					m_FacCalDate.AuditLevel = unchecked((AuditLevel)(-((1 << 5) | (1 << 4))));
				}
			}

			#endregion Constructor/Finalizer

			#region Internal Properties

			internal Mivotor.Chromeleon.Symbols.IDevice Device {
				[DebuggerStepThrough]
				get { return m_Device; }
			}

			internal Mivotor.Chromeleon.Symbols.IDevice DeviceOwner {
				[DebuggerStepThrough]
				get { return m_DeviceOwner; }
			}

			internal Driver Driver {
				[DebuggerStepThrough]
				get { return m_Driver; }
			}

			/// <summary>
			/// GetValueOrDefault returns 0 if the DDK property holds no value. The setters write
			/// through Update with no range check in this class.
			/// </summary>
			internal double CurrentValue {
				get {
					return m_CurCalValue.Value.GetValueOrDefault();
				}
				set {
					m_CurCalValue.Update(value);
				}
			}

			internal string CurrentDate {
				get {
					return m_CurCalDate.Value;
				}
				set {
					m_CurCalDate.Update(value);
				}
			}

			internal double PreviousValue {
				get {
					return m_PrevCalValue.Value.GetValueOrDefault();
				}
				set {
					m_PrevCalValue.Update(value);
				}
			}

			internal string PreviousDate {
				get {
					return m_PrevCalDate.Value;
				}
				set {
					m_PrevCalDate.Update(value);
				}
			}

			internal double FactoryValue {
				get {
					return m_FacCalValue.Value.GetValueOrDefault();
				}
				set {
					m_FacCalValue.Update(value);
				}
			}

			internal string FactoryDate {
				get {
					return m_FacCalDate.Value;
				}
				set {
					m_FacCalDate.Update(value);
				}
			}

			#endregion Internal Properties

			#region Private Methods

			/// <summary>
			/// Resolves the calibration value for the command. It uses the command's double
			/// parameter if present; otherwise it falls back to Driver.Main.RatioGramstoStrokes. It
			/// throws if the result is outside 0.176–0.264, and the message names the fallback
			/// source when no parameter was given.
			/// </summary>
			private bool TryGetCmdPumpCal_ParamValue(CommandEventArgs args, bool isPreflight,out double value) {
				IParameterValue paramValue = args.ParameterValue(args.Command.FindParameter(PropertyName.VolumePerPumpStroke));
				// A missing parameter ends early only in preflight, returning false with value 0.
				// At run time it falls through to the fallback value.
				if (paramValue == null) {
					if (isPreflight) {
						value = 0;
						return false;
					}
				}

				// A parameter that is present but not a double also takes the fallback path.
				var paramValueDouble = paramValue as IDoubleParameterValue;
				if (paramValueDouble != null) {
					value = paramValueDouble.Value.GetValueOrDefault();
				} else {
					value = m_Driver.Main.RatioGramstoStrokes;
                }
				// Example: a fallback ratio of 0.3 exceeds 0.264 and throws with the NoCmdParam
				// message, which includes the ratio's name.
				if (value < m_MinPumpCalValue || value > m_MaxPumpCalValue) {
					if (paramValueDouble != null) {
						throw new InvalidOperationException(String.Format(Resources.MSG_InvalidPumpCal_Value, value, m_MinPumpCalValue, m_MaxPumpCalValue));
					} else {
						throw new InvalidOperationException(String.Format(Resources.MSG_InvalidPumpCal_Value_NoCmdParam, value, m_MinPumpCalValue, m_MaxPumpCalValue, m_Driver.Main.RatioGramstoStrokes_Name));
					}
				}
				return true;
			}

			/// <summary>
			/// Marks that a wellness command is present before validating, so the flag is set even
			/// when validation fails. Validation errors are reported as warnings rather than
			/// rethrown.
			/// </summary>
			private void OnCommand_CmdPumpCal_Preflight(CommandEventArgs args) {
				try {
					// mark wellness command is in PGM file
					Driver.Main.IsWellnessCmdInPGM = true;

					double value;
					// The return value is ignored. Only a thrown range error produces the warning.
					TryGetCmdPumpCal_ParamValue(args, true, out value);

				} catch (Exception e) {
					Device.AuditMessage(AuditLevel.WarningTrail, e.Message);
				}
			}

			/// <summary>
			/// Runs one pump volume calibration unless a calibration is already running. Any
			/// exception, including a range error, skips queuing and the status update.
			/// </summary>
			private void OnCommand_CmdPumpCal(CommandEventArgs args) {

				try {
					// A second start request while a calibration is in progress is dropped with a
					// verbose audit message, and the property is not touched.
					if (Driver.Main.IsCalibrationRunning) {
						Driver.Main.AuditMessage(AuditLevel.FullVerbose, Resources.MSG_Calib_Ignore_command);
						return;
					}

					double value;
					TryGetCmdPumpCal_ParamValue(args, false, out value);

					// The property is updated before the buffer is built, so it keeps the new
					// value even if queuing later fails.
					m_VolumePerPumpStroke.Update(value);

					byte[] buffer = new byte[m_CalibrationDataSize];
					// ptr starts at -1 and is pre-incremented, so the first byte lands at index 0.
					// The float fills indices 0–3 and the timestamp half fills 4–7.
					int ptr = -1;

					byte[] valueBytes = BitConverter.GetBytes((float)value);
					for (int i = 0; i < valueBytes.Length; i++) {
						++ptr;
						buffer[ptr] = valueBytes[i];
					}

					DateTime now = DateTime.Now;
					// ToBinary yields 8 bytes. Only bytes 4–7 are copied, which on a little-endian
					// host are the high-order half of the 64-bit value.
					byte[] nowBytes = BitConverter.GetBytes(now.ToBinary());
					for (int i = (nowBytes.Length / 2); i < nowBytes.Length; i++) {
						++ptr;
						buffer[ptr] = nowBytes[i];
					}

					// The loading pump queues command code 306 and the dilution pump 315. Both
					// send the same 8-byte layout at the command's retention time, then publish a
					// start status with the matching calibration ID.
					if (m_PumpType == PumpType.Loading) {
						Driver.Main.QueueCmd(args.RetentionTime, 0, 306, buffer, m_CalibrationDataSize);
						String msg = String.Format(Resources.MSG_CAL_CALIBRATION_START, "Loading Pump");
						Driver.Main.SetCalibrationStatus(msg, CID_START_LOAD_PUMP_VOLUME_CAL);
					} else {
						Driver.Main.QueueCmd(args.RetentionTime, 0, 315, buffer, m_CalibrationDataSize);
						String msg = String.Format(Resources.MSG_CAL_CALIBRATION_START, "Dilution Pump");
						Driver.Main.SetCalibrationStatus(msg, CID_START_DILUTE_PUMP_VOLUME_CAL);
					}
				} catch (Exception e) {
					Device.AuditMessage(AuditLevel.WarningTrail, e.Message);
				}
			}

			/// <summary>
			/// Flags the wellness command, then range-checks the requested value. An out-of-range
			/// value is only written as a warning audit message here.
			/// </summary>
			private void OnProperty_VolumePerPumpStroke_Set_Preflight(SetPropertyEventArgs args) {
				try {
					// mark wellness command is in PGM file
					Driver.Main.IsWellnessCmdInPGM = true;

					// GetValueDouble extracts the double from the set-property arguments. Its
					// exceptions are caught by the same handler.
					double value = GetValueDouble(args);
					if (value < m_MinPumpCalValue || value > m_MaxPumpCalValue) {
						throw new InvalidOperationException(String.Format(Resources.MSG_InvalidPumpCal_Value, value, m_MinPumpCalValue, m_MaxPumpCalValue));
					}
				} catch (Exception e) {
					Device.AuditMessage(AuditLevel.WarningTrail, e.Message);
				}
			}

			/// <summary>
			/// Applies the set value with no range check of its own. Validation happens only in the
			/// preflight handler above.
			/// </summary>
			private void OnProperty_VolumePerPumpStroke_Set(SetPropertyEventArgs args) {
				try {
					double value = GetValueDouble(args);
					m_VolumePerPumpStroke.Update(value);
				} catch (Exception e) {
					Device.AuditMessage(AuditLevel.WarningTrail, e.Message);
				}
			}

			#endregion Private Methods

			#region Private Data

			private readonly Driver m_Driver;
			private readonly Mivotor.Chromeleon.Symbols.IDevice m_Device;
			private readonly Mivotor.Chromeleon.Symbols.IDevice m_DeviceOwner;
			private readonly PumpType m_PumpType;
			private readonly ICommand m_CmdPumpCal;
			private readonly IDoubleProperty m_VolumePerPumpStroke;
			/// <summary>
			/// The current, previous and factory slots each pair a value with a date string,
			/// exposed through the internal properties above.
			/// </summary>
			private readonly IDoubleProperty m_CurCalValue;        // current data
			private readonly IStringProperty m_CurCalDate;
			private readonly IDoubleProperty m_PrevCalValue;       // previous data
			private readonly IStringProperty m_PrevCalDate;
			private readonly IDoubleProperty m_FacCalValue;        // factory data
			private readonly IStringProperty m_FacCalDate;

			#region PropertyName
			private static class PropertyName {
				// NOTE: String constants named *PropertyName* must map to Symbols Names in Device.pthx
				public const String VolumePerPumpStroke = "VolumePerPumpStroke";
			}
			#endregion PropertyName

			#endregion Private Data

		}
		#endregion PumpCalibration

		internal partial class VesselHeaterCalibration {
            // Private data
            private Mivotor.Chromeleon.DDK.IDDK m_DDK;
            /// <summary>
            /// Device handle and DDK for the vessel heater calibration. This constructor assigns
            /// neither.
            /// </summary>
            private Mivotor.Chromeleon.Symbols.IDevice m_Device;
			private readonly Driver m_Driver;

			/// <summary>
			/// Slope calibration takes two set points, each paired with a set temperature.
			/// </summary>
			private ICommand m_CmdVesselHeaterSlopeCurCalib;
			private IDoubleProperty m_SetPoint1Property;
			private IDoubleProperty m_SetTemperature1Property;
			private IDoubleProperty m_SetPoint2Property;
			private IDoubleProperty m_SetTemperature2Property;

			/// <summary>
			/// Slope and offset each keep current, previous and factory value/date pairs, following
			/// the same pattern as PumpCalibration.
			/// </summary>
			private IDoubleProperty m_VesselHeaterSlopeCurValue;        // current data
			private IStringProperty m_VesselHeaterSlopeCurDate;
			private IDoubleProperty m_VesselHeaterSlopePrevValue;       // previous data
			private IStringProperty m_VesselHeaterSlopePrevDate;
			private IDoubleProperty m_VesselHeaterSlopeFacValue;        // factory data
			private IStringProperty m_VesselHeaterSlopeFacDate;

			private IDoubleProperty m_VesselHeaterOffsetCurValue;       // current data
			private IStringProperty m_VesselHeaterOffsetCurDate;
			private IDoubleProperty m_VesselHeaterOffsetPrevValue;      // previous data
			private IStringProperty m_VesselHeaterOffsetPrevDate;
			private IDoubleProperty m_VesselHeaterOffsetFacValue;       // factory data
			private IStringProperty m_VesselHeaterOffsetFacDate;

			/// <summary>
			/// Stores only the driver. All the other fields keep their default null values until
			/// assigned.
			/// </summary>
			public VesselHeaterCalibration(Driver driver) {
				m_Driver = driver;
			}
		}
    }
}
