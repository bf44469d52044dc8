using System;
using System.Collections.Generic;

using Mivotor.Chromeleon.IntegralSP.Properties;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon;

namespace Mivotor.Chromeleon.IntegralSP
{
	internal partial class IntegralSPDevice
	{
		/// <summary>
		/// Analog input calibration object
		/// </summary>
		internal partial class UserAnalogInputCalibration
		{
			/// <summary>
			/// Analog input calibration device
			/// </summary>
			/// <param name="ddk">Chromeleon DDK reference</param>
			public void Create(IDDK ddk, string deviceName, IDevice owner, int index)
			{
				// Every command and property field stays null until Create runs.
				m_DDK = ddk;

				// The index is zero-based, but the display name counts from one, so index 0 is
				// shown as input 1.
				string displayName = string.Format(Resources.HID_AnalogInputCal, index + 1);
				// Create device
				m_Device = ddk.CreateDevice(deviceName, displayName);

				// Attach device to the main driver device
				m_Device.SetOwner(owner);
				
				// Calibration ID
				m_AnaID = index;

				// No auditing for this device
				m_Device.AuditLevel = AuditLevel.Ignore;
				// This slope type, with 9 decimal places and unit V, is shared by the current,
				// previous and factory slope properties. Changing it changes all three.
				ITypeDouble doubleAnalogInputCalSlopeCurVal = ddk.CreateDouble(m_MinAnalogInputCalSlopeRange, m_MaxAnalogInputCalSlopeRange, 9);
				doubleAnalogInputCalSlopeCurVal.Unit = "V";
				// This offset type is shared by the three offset value properties; it has one
				// decimal place and no unit.
				ITypeDouble doubleAnalogInputCalOffsetCurVal = ddk.CreateDouble(m_MinAnalogInputCalOffsetRange, m_MaxAnalogInputCalOffsetRange, 1);
				// One 32-character string type backs every date property of this device.
				ITypeString stringAnalogInputCalCurDate = ddk.CreateString(32);

				// One type instance serves both the command parameter and the SetVoltmeterReading
				// property, so both accept the same range and unit.
				ITypeDouble doubleAnalogInputCalSetVal = ddk.CreateDouble(m_MinAnalogInputCalSlopeValue, m_MaxAnalogInputCalSlopeValue, 1);
				doubleAnalogInputCalSetVal.Unit = "V";

				// **** Current Analog input slope calibration command ****
				m_CmdAnalogInputSlopeCal = m_Device.CreateCommand("StartAnalogInputSlopeCal", Resources.HID_Calib_AnalogInput_Slope);
				// Command auditing is off, matching the device's Ignore level.
				m_CmdAnalogInputSlopeCal.AuditLevel = AuditLevel.Ignore;
				// The parameter name must stay identical to the string passed to FindParameter in
				// OnExecCommand and OnPreflightExecCommand. If they differ, the lookup finds no
				// value and the reading quietly becomes 0. Required marks the reading as mandatory
				// for this command.
				m_CmdAnalogInputSlopeCal.AddParameter("SetVoltmeterReading", Resources.HID_VoltMeterReading, doubleAnalogInputCalSetVal).Required = true;
				// The slope and offset commands share the same handlers, which tell them apart by
				// comparing args.Command.
				m_CmdAnalogInputSlopeCal.OnCommand += OnExecCommand;
				m_CmdAnalogInputSlopeCal.OnPreflightCommand += OnPreflightExecCommand; 
			
				// **** Set Read Value Property ****
				m_SetVoltageProperty = m_Device.CreateProperty("SetVoltmeterReading", Resources.HID_VoltMeterReading, doubleAnalogInputCalSetVal);
				m_SetVoltageProperty.AuditLevel = AuditLevel.Ignore;
				// Starts at 0 until a reading is entered or a slope calibration is sent.
				m_SetVoltageProperty.Update(0);
				m_SetVoltageProperty.OnSetProperty += OnSetProperty;
				m_SetVoltageProperty.OnPreflightSetProperty += OnPreflightSetProperty;

				// **** Current Analog input slope calibration Results start ****
				// **** Analog input slope calibration coefficient current value ****
				m_SlopeCurValue = m_Device.CreateProperty("AnalogInputSlopeCurVal", Resources.HID_Calib_Data_Parameter, doubleAnalogInputCalSlopeCurVal);
				m_SlopeCurValue.AuditLevel = AuditLevel.Ignore;
				m_SlopeCurValue.Update(0);
				// **** Analog input slope calibration coefficient current data ****
				m_SlopeCurDate = m_Device.CreateProperty("AnalogInputSlopeCurDate", Resources.HID_Calib_Date_Parameter, stringAnalogInputCalCurDate);
				m_SlopeCurDate.AuditLevel = AuditLevel.Ignore;
				// "---" marks a date not yet reported, while the value properties start at 0.
				m_SlopeCurDate.Update("---");
				// **** Current Analog input slope calibration Results end ****


				// **** Previous Analog input slope calibration Results start ****
				// **** Analog input slope calibration coefficient previous value ****
				m_SlopePrevValue = m_Device.CreateProperty("AnalogInputSlopePrevVal", Resources.HID_Calib_Prev_Data_Parameter, doubleAnalogInputCalSlopeCurVal);
				m_SlopePrevValue.AuditLevel = AuditLevel.Ignore;
				m_SlopePrevValue.Update(0);
				// **** Analog input slope calibration coefficient previous data ****
				m_SlopePrevDate = m_Device.CreateProperty("AnalogInputSlopePrevDate", Resources.HID_Calib_Prev_Date_Parameter, stringAnalogInputCalCurDate);
				m_SlopePrevDate.AuditLevel = AuditLevel.Ignore;
				m_SlopePrevDate.Update("---");

				// **** Factory Analog input slope calibration Results start ****
				// **** Analog input slope calibration coefficient factory value ****
				m_SlopeFacValue = m_Device.CreateProperty("AnalogInputSlopeFacVal", Resources.HID_Calib_Factory_Data_Parameter, doubleAnalogInputCalSlopeCurVal);
				m_SlopeFacValue.AuditLevel = AuditLevel.Ignore;
				m_SlopeFacValue.Update(0);
				// **** Analog input slope calibration coefficient factory data ****
				m_SlopeFacDate = m_Device.CreateProperty("AnalogInputSlopeFacDate", Resources.HID_Calib_Factory_Date_Parameter, stringAnalogInputCalCurDate);
				m_SlopeFacDate.AuditLevel = AuditLevel.Ignore;
				m_SlopeFacDate.Update("---");
				// **** Factory Analog input slope calibration Results end ****

				// **** Current Analog input offset calibration command ****
				m_CmdAnalogInputOffsetCal = m_Device.CreateCommand("StartAnalogInputOffsetCal", Resources.HID_Calib_AnalogInput_Offset);
				m_CmdAnalogInputOffsetCal.AuditLevel = AuditLevel.Ignore;
				// The offset command has no parameter, so its preflight only sets the wellness
				// flag.
				m_CmdAnalogInputOffsetCal.OnCommand += OnExecCommand;
				m_CmdAnalogInputOffsetCal.OnPreflightCommand += OnPreflightExecCommand; 

				// **** Current Analog input offset calibration Results start ****
				// **** Analog input offset calibration current value ****
				m_OffsetCurValue = m_Device.CreateProperty("AnalogInputOffsetCurVal", Resources.HID_Calib_Offset_Data_Parameter, doubleAnalogInputCalOffsetCurVal);
				m_OffsetCurValue.AuditLevel = AuditLevel.Ignore;
				m_OffsetCurValue.Update(0);
				// **** Analog input offset calibration current data ****
				m_OffsetCurDate = m_Device.CreateProperty("AnalogInputOffsetCurDate", Resources.HID_Calib_Offset_Date_Parameter, stringAnalogInputCalCurDate);
				m_OffsetCurDate.AuditLevel = AuditLevel.Ignore;
				m_OffsetCurDate.Update("---"); 
				// **** Current Analog input offset calibration Results end ****

				// **** Previous Analog input offset calibration Results start ****
				// **** Analog input offset calibration value ****
				m_OffsetPrevValue = m_Device.CreateProperty("AnalogInputOffsetPrevVal", Resources.HID_Calib_Offset_Prev_Data_Parameter, doubleAnalogInputCalOffsetCurVal);
				m_OffsetPrevValue.AuditLevel = AuditLevel.Ignore;
				m_OffsetPrevValue.Update(0);
				// **** Analog input offset calibration date ****
				m_OffsetPrevDate = m_Device.CreateProperty("AnalogInputOffsetPrevDate", Resources.HID_Calib_Offset_Prev_Date_Parameter, stringAnalogInputCalCurDate);
				m_OffsetPrevDate.AuditLevel = AuditLevel.Ignore;
				m_OffsetPrevDate.Update("---"); 

				// **** Factory Analog input offset calibration Results start ****
				// **** Analog input offset calibration value ****
				m_OffsetFacValue = m_Device.CreateProperty("AnalogInputOffsetFacVal", Resources.HID_Calib_Offset_Factory_Data_Parameter, doubleAnalogInputCalOffsetCurVal);
				m_OffsetFacValue.AuditLevel = AuditLevel.Ignore;
				m_OffsetFacValue.Update(0);
				// **** Analog input offset calibration date ****
				m_OffsetFacDate = m_Device.CreateProperty("AnalogInputOffsetFacDate", Resources.HID_Calib_Offset_Factory_Date_Parameter, stringAnalogInputCalCurDate);
				m_OffsetFacDate.AuditLevel = AuditLevel.Ignore;
				m_OffsetFacDate.Update("---"); 
			}

			private void OnExecCommand(CommandEventArgs args)
			{
                // While a calibration is running, the command is dropped with an audit message and
                // nothing is queued. The reading property also keeps its old value in that case,
                // because the update below is never reached.
                if (Driver.Main.IsCalibrationRunning)
                {
                    Driver.Main.AuditMessage(AuditLevel.Message, Resources.MSG_Calib_Ignore_command);
                    return;
                }

                if (args.Command == m_CmdAnalogInputSlopeCal)
                {
                    // The reading falls back to 0 when the parameter is missing, is not a double
                    // value, or has no value. The double is narrowed to float before it is stored
                    // and queued.
                    float fSetVoltmeterReading = 0;

                    IDoubleParameterValue psSetVoltmeterReading = args.ParameterValue(args.Command.FindParameter("SetVoltmeterReading")) as IDoubleParameterValue;

                    if (psSetVoltmeterReading != null)
                    {
                        fSetVoltmeterReading = (float)psSetVoltmeterReading.Value.GetValueOrDefault();
                    }

                    // Mirrors the reading into the property, so the device shows the value that
                    // was actually sent, including the 0 fallback.
                    m_SetVoltageProperty.Update(fSetVoltmeterReading);

                    // m_AnaID is the index given to Create. Each input uses a pair of device
                    // codes: the slope code is 530 + 2 * m_AnaID and the offset code is one less.
                    // For example, input 3 (m_AnaID 2) queues 534 for slope and 533 for offset.
                    // Only IDs 0 to 3 queue anything or set a status; any other ID still updates
                    // the reading property above.
                    if (m_AnaID == 0)
                    {
                        // Execute Analog input_1 Def. slope calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 530, fSetVoltmeterReading);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 1 Slope");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT1_SLOPE_CAL);
                    }
                    else if (m_AnaID == 1)
                    {
                        // Execute Analog input_2 Def. slope calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 532, fSetVoltmeterReading);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 2 Slope");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT2_SLOPE_CAL);
                    }
                    else if (m_AnaID == 2)
                    {
                        // Execute Analog input_3 Def. slope calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 534, fSetVoltmeterReading);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 3 Slope");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT3_SLOPE_CAL);
                    }
                    else if (m_AnaID == 3)
                    {
                        // Execute Analog input_4 Def. slope calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 536, fSetVoltmeterReading);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 4 Slope");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT4_SLOPE_CAL);
                    }
                }
                else if (args.Command == m_CmdAnalogInputOffsetCal)
                {
                    if (m_AnaID == 0)
                    {
                        // Execute Analog input_1_1_Def. offset calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 529);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 1 Offset");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT1_OFFSET_CAL);
                    }
                    else if (m_AnaID == 1)
                    {
                        // Execute Analog input_2_2_Def. offset calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 531);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 2 Offset");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT2_OFFSET_CAL);
                    }
                    else if (m_AnaID == 2)
                    {
                        // Execute Analog input_3_3_Def. offset calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 533);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 3 Offset");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT3_OFFSET_CAL);
                    }
                    else if (m_AnaID == 3)
                    {
                        // Execute Analog input_4_4_Def. offset calibration
                        Driver.Main.QueueCmd(args.RetentionTime, 0, 535);

                        string CalibStatusMsg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Analog Input 4 Offset");
                        Driver.Main.SetCalibrationStatus(CalibStatusMsg, CID_START_ANALOGINPUT4_OFFSET_CAL);
                    }
                }
            }

            private void OnPreflightExecCommand(CommandEventArgs args)
            {
                // The flag is set for every command of this device, offset included, and before
                // any range check. It therefore stays set even when the reading draws a warning.
                Driver.Main.IsWellnessCmdInPGM = true;
                if (args.Command == m_CmdAnalogInputSlopeCal)
                {
                    float fSetVoltmeterReading = 0;

                    IDoubleParameterValue psSetVoltmeterReading = args.ParameterValue(args.Command.FindParameter("SetVoltmeterReading")) as IDoubleParameterValue;

                    if (psSetVoltmeterReading != null)
                    {
                        fSetVoltmeterReading = (float)psSetVoltmeterReading.Value.GetValueOrDefault();
                    }

                    // An out-of-range reading only raises a warning here; this check does not stop
                    // the command. The bounds are the same fields used to build
                    // doubleAnalogInputCalSetVal, so the check agrees with the type's range.
                    if (fSetVoltmeterReading < m_MinAnalogInputCalSlopeValue || fSetVoltmeterReading > m_MaxAnalogInputCalSlopeValue)
                    {
                        string message = String.Format(Resources.MSG_Trans_Slope_Calib_Value_Error, m_MinAnalogInputCalSlopeValue, m_MaxAnalogInputCalSlopeValue);
                        Device.AuditMessage(AuditLevel.Warning, message);
                    }
                }
            }

            /// <summary>
            /// Preflight set property event handler
            /// </summary>
            /// <param name="args">SetPropertyEventArgs reference</param>
            private void OnPreflightSetProperty(SetPropertyEventArgs args)
            {
                // Any exception is turned into a warning audit, so this handler never throws back
                // to its caller.
                try
                {
                    Driver.Main.IsWellnessCmdInPGM = true;
                    if (args.Property == m_SetVoltageProperty)
                    {
                        // Applies the same bounds and message as the command preflight, so setting
                        // the property directly gives the same warning.
                        float fSetVoltmeterReading = FloatFromDoubleEventArgs(args);
                        if (fSetVoltmeterReading < m_MinAnalogInputCalSlopeValue || fSetVoltmeterReading > m_MaxAnalogInputCalSlopeValue)
                        {
                            string message = String.Format(Resources.MSG_Trans_Slope_Calib_Value_Error, m_MinAnalogInputCalSlopeValue, m_MaxAnalogInputCalSlopeValue);
                            Device.AuditMessage(AuditLevel.Warning, message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = String.Format("IntegralSP: OnPreflightSetVoltageProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, message);
                }
            }

            /// <summary>
            /// Set property event handler
            /// </summary>
            /// <param name="args">SetPropertyEventArgs reference</param>
            private void OnSetProperty(SetPropertyEventArgs args)
            {
                try
                {
                    // This only stores the reading; no calibration is queued by a property change.
                    if (args.Property == m_SetVoltageProperty)
                    {
                        float fSetVoltmeterReading = FloatFromDoubleEventArgs(args);

                        // The value is stored as float, matching what the slope command queues.
                        m_SetVoltageProperty.Update(fSetVoltmeterReading);
                    }
                }
                catch (Exception ex)
                {
                    string message = String.Format("IntegralSP: OnSetVoltageProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, message);
                }
            }

            /// <summary>
            /// Get analog input calibration device
            /// </summary>
            internal IDevice Device
            {
                get { return m_Device; }
            }

            /// <summary>
            /// Get owner driver
            /// </summary>
            internal Driver Driver
            {
                get { return m_Driver; }
            }

            /// <summary>
            /// Analog input slope current value
            /// </summary>
            internal double AnalogInputSlopeCurValue
            {
                // Returns 0 when the property holds no value, so a caller cannot tell an unset
                // value from a real zero.
                get { return m_SlopeCurValue.Value ?? 0; }
                set { m_SlopeCurValue.Update(value); }
            }

            /// <summary>
            /// Analog input slope current date
            /// </summary>
            internal string AnalogInputSlopeCurDate
            {
                // The date getters pass the stored string through unchanged; it is "---" until a
                // date is written.
                get { return m_SlopeCurDate.Value; }
                set { m_SlopeCurDate.Update(value); }
            }

            /// <summary>
            /// Analog input slope previous value
            /// </summary>
            internal double AnalogInputSlopePrevValue
            {
                get { return m_SlopePrevValue.Value ?? 0; }
                set { m_SlopePrevValue.Update(value); }
            }

            /// <summary>
            /// Analog input slope previous date
            /// </summary>
            internal string AnalogInputSlopePrevDate
            {
                get { return m_SlopePrevDate.Value; }
                set { m_SlopePrevDate.Update(value); }
            }

            /// <summary>
            /// Analog input slope factory value
            /// </summary>
            internal double AnalogInputSlopeFacValue
            {
                get { return m_SlopeFacValue.Value ?? 0; }
                set { m_SlopeFacValue.Update(value); }
            }

            /// <summary>
            /// Analog input slope factory date
            /// </summary>
            internal string AnalogInputSlopeFacDate
            {
                get { return m_SlopeFacDate.Value; }
                set { m_SlopeFacDate.Update(value); }
            }

            /// <summary>
            /// Analog input offset current value
            /// </summary>
            internal double AnalogInputOffsetCurValue
            {
                get { return m_OffsetCurValue.Value ?? 0; }
                set { m_OffsetCurValue.Update(value); }
            }

            /// <summary>
            /// Analog input offset current date
            /// </summary>
            internal string AnalogInputOffsetCurDate
            {
                get { return m_OffsetCurDate.Value; }
                set { m_OffsetCurDate.Update(value); }
            }

            /// <summary>
            /// Analog input offset previous value
            /// </summary>
            internal double AnalogInputOffsetPrevValue
            {
                get { return m_OffsetPrevValue.Value ?? 0; }
                set { m_OffsetPrevValue.Update(value); }
            }

            /// <summary>
            /// Analog input offset previous date
            /// </summary>
            internal string AnalogInputOffsetPrevDate
            {
                get { return m_OffsetPrevDate.Value; }
                set { m_OffsetPrevDate.Update(value); }
            }

            /// <summary>
            /// Analog input offset factory value
            /// </summary>
            internal double AnalogInputOffsetFacValue
            {
                get { return m_OffsetFacValue.Value ?? 0; }
                set { m_OffsetFacValue.Update(value); }
            }

            /// <summary>
            /// Analog input offset factory date
            /// </summary>
            internal string AnalogInputOffsetFacDate
            {
                get { return m_OffsetFacDate.Value; }
                set { m_OffsetFacDate.Update(value); }
            }
        }

		/// <summary>
		/// Pressure transducer calibration object
		/// </summary>
		internal partial class PressureTransducerCalibration
		{
			// Chromelon Driver Kit
			private IDDK m_DDK;

			/// <summary>
			/// Pressure transducer device
			/// </summary>
			private IDevice m_Device;

			/// <summary>
			/// Owner driver object
			/// </summary>
			private readonly Driver m_Driver;

			/// <summary>
			/// Constructor of PressureTransducerCalibration.
			/// </summary>
			/// <param name="driver">pump driver</param>
			public PressureTransducerCalibration(Driver driver)
			{
				// The driver reference is fixed at construction; Create later builds the device
				// under the given owner.
				m_Driver = driver;
			}

			/// <summary>
			/// Current slope calibration command
			/// </summary>
			private ICommand m_CmdPTSlopeCurCalib;

			/// <summary>
			/// Current offset calibration command
			/// </summary>
			private ICommand m_CmdPTOffsetCurCalib;

			// Control properties
			/// <summary>
			/// Pressure transducer current slope readback Property
			/// </summary>
			private IDoubleProperty m_SetReadValueProperty;

			// Result properties

			// **** Pressure transducer offset calibration Results start ****
			/// <summary>
			/// Pressure transducer current value Property
			/// </summary>
			private IDoubleProperty m_PTOffsetCurValue;

			/// <summary>
			/// Pressure transducer current date Property
			/// </summary>
			private IStringProperty m_PTOffsetCurDate;

			/// <summary>
			/// Pressure transducer previous value Property
			/// </summary>
			private IDoubleProperty m_PTOffsetPrevValue;

			/// <summary>
			/// Pressure transducer previous date Property
			/// </summary>
			private IStringProperty m_PTOffsetPrevDate;

			/// <summary>
			/// Pressure transducer factory value Property
			/// </summary>
			private IDoubleProperty m_PTOffsetFacValue;

			/// <summary>
			/// Pressure transducer factory date Property
			/// </summary>
			private IStringProperty m_PTOffsetFacDate;
			// **** Pressure transducer offset calibration Results end ****

			// **** Pressure transducer slope calibration Results start ****
			/// <summary>
			/// Pressure transducer current value Property
			/// </summary>
			private IDoubleProperty m_PTSlopeCurValue;

			/// <summary>
			/// Pressure transducer current date Property
			/// </summary>
			private IStringProperty m_PTSlopeCurDate;

			/// <summary>
			/// Pressure transducer previous value Property
			/// </summary>
			private IDoubleProperty m_PTSlopePrevValue;

			/// <summary>
			/// Pressure transducer previous date Property
			/// </summary>
			private IStringProperty m_PTSlopePrevDate;

			/// <summary>
			/// Pressure transducer factory value Property
			/// </summary>
			private IDoubleProperty m_PTSlopeFacValue;

			/// <summary>
			/// Pressure transducer factory date Property
			/// </summary>
			private IStringProperty m_PTSlopeFacDate;
			// **** Pressure transducer slope calibration Results end ****

			/// <summary>
			/// Pressure transducer calibration device
			/// </summary>
			/// <param name="ddk">Chromeleon DDK reference</param>
			public void Create(IDDK ddk, string deviceName, IDevice owner)
			{
				// Every command and property field stays null until Create runs.
				m_DDK = ddk;
				// Create device
				m_Device = ddk.CreateDevice(deviceName, Resources.HID_TransducerCal);

				// Attach device to the main driver device
				m_Device.SetOwner(owner);

				// No auditing for this device
				m_Device.AuditLevel = AuditLevel.Ignore;
				// This range covers the three transducer offset value properties and the three
				// slope value properties.
				ITypeDouble doublePTCalCurVal = ddk.CreateDouble(-838860, 838860, 1);
				// This 10 to 5000 psi type is shared by the slope command parameter and the
				// SetReadValue property, so both get the same range and unit.
				ITypeDouble doublePTCalSetPSI = ddk.CreateDouble(10, 5000, 1);
				doublePTCalSetPSI.Unit = "psi";
				ITypeString stringPTCalCurDate = ddk.CreateString(32);

				// **** Current pressure transducer slope calibration command ****
				m_CmdPTSlopeCurCalib = m_Device.CreateCommand("StartPresTransSlopeCal", Resources.HID_Calib_PresTran_Slope);
				m_CmdPTSlopeCurCalib.AuditLevel = AuditLevel.Ignore;

				// Named like the SetReadValue property. The parameter is excluded from auditing,
				// like its command.
				IDoubleParameter psPTSlopeCurReadVal = m_CmdPTSlopeCurCalib.AddParameter("SetReadValue", Resources.HID_Calib_PresTran_ReadValue, doublePTCalSetPSI);
				psPTSlopeCurReadVal.Required = true;
				psPTSlopeCurReadVal.AuditLevel = AuditLevel.Ignore;
				// The slope and offset commands share OnExecCommand and OnPreflightExecCommand.
				m_CmdPTSlopeCurCalib.OnCommand += OnExecCommand;
				m_CmdPTSlopeCurCalib.OnPreflightCommand += OnPreflightExecCommand; 
			
				// **** Set Read Value Property ****
				m_SetReadValueProperty = m_Device.CreateProperty("SetReadValue", Resources.HID_Calib_PresTran_ReadValue, doublePTCalSetPSI);
				m_SetReadValueProperty.AuditLevel = AuditLevel.Ignore;
				// Seeded with 10, the lowest reading the psi type accepts.
				m_SetReadValueProperty.Update(10);
				m_SetReadValueProperty.OnSetProperty += OnSetProperty;
				m_SetReadValueProperty.OnPreflightSetProperty += OnPreflightSetProperty;
				// **** Set Read Value Property ****

				// **** Current pressure transducer slope calibration Results start ****
				// **** Pressure transducer slope calibration coefficient current value ****
				m_PTSlopeCurValue = m_Device.CreateProperty("PresTransSlopeCurValue", Resources.HID_Calib_Data_Parameter, doublePTCalCurVal);
				m_PTSlopeCurValue.AuditLevel = AuditLevel.Ignore;
				m_PTSlopeCurValue.Update(0);
				// **** Pressure transducer slope calibration coefficient current data ****
				m_PTSlopeCurDate = m_Device.CreateProperty("PresTransSlopeCurDate", Resources.HID_Calib_Date_Parameter, stringPTCalCurDate);
				m_PTSlopeCurDate.AuditLevel = AuditLevel.Ignore;
				m_PTSlopeCurDate.Update("---");
				// **** Current pressure transducer slope calibration Results end ****


				// **** Previous pressure transducer slope calibration Results start ****
				// **** Pressure transducer slope calibration coefficient previous value ****
				m_PTSlopePrevValue = m_Device.CreateProperty("PresTransSlopePrevValue", Resources.HID_Calib_Prev_Data_Parameter, doublePTCalCurVal);
				m_PTSlopePrevValue.AuditLevel = AuditLevel.Ignore;
				m_PTSlopePrevValue.Update(0);
				// **** Pressure transducer slope calibration coefficient previous data ****
				m_PTSlopePrevDate = m_Device.CreateProperty("PresTransSlopePrevDate", Resources.HID_Calib_Prev_Date_Parameter, stringPTCalCurDate);
				m_PTSlopePrevDate.AuditLevel = AuditLevel.Ignore;
				m_PTSlopePrevDate.Update("---");

				// **** Factory pressure transducer slope calibration Results start ****
				// **** Pressure transducer slope calibration coefficient factory value ****
				m_PTSlopeFacValue = m_Device.CreateProperty("PresTransSlopeFacValue", Resources.HID_Calib_Factory_Data_Parameter, doublePTCalCurVal);
				m_PTSlopeFacValue.AuditLevel = AuditLevel.Ignore;
				m_PTSlopeFacValue.Update(0);
				// **** Pressure transducer slope calibration coefficient factory data ****
				m_PTSlopeFacDate = m_Device.CreateProperty("PresTransSlopeFacDate", Resources.HID_Calib_Factory_Date_Parameter, stringPTCalCurDate);
				m_PTSlopeFacDate.AuditLevel = AuditLevel.Ignore;
				m_PTSlopeFacDate.Update("---");
				// **** Factory pressure transducer slope calibration Results end ****


				// **** Current pressure transducer offset calibration command ****
				m_CmdPTOffsetCurCalib = m_Device.CreateCommand("StartPresTransOffsetCal", Resources.HID_Calib_PresTran_Offset);
				m_CmdPTOffsetCurCalib.AuditLevel = AuditLevel.Ignore;

				// The offset command takes no reading, so it has no parameter.
				m_CmdPTOffsetCurCalib.OnCommand += OnExecCommand;
				m_CmdPTOffsetCurCalib.OnPreflightCommand += OnPreflightExecCommand;

				// **** Current pressure transducer offset calibration Results start ****
				// **** Pressure transducer offset calibration current value ****
				m_PTOffsetCurValue = m_Device.CreateProperty("PresTransOffsetCurValue", Resources.HID_Calib_Offset_Data_Parameter, doublePTCalCurVal);
				m_PTOffsetCurValue.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetCurValue.Update(0);
				// **** Pressure transducer offset calibration current data ****
				m_PTOffsetCurDate = m_Device.CreateProperty("PresTransOffsetCurDate", Resources.HID_Calib_Offset_Date_Parameter, stringPTCalCurDate);
				m_PTOffsetCurDate.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetCurDate.Update("---");
				// **** Current pressure transducer offset calibration Results end ****

				// **** Previous pressure transducer offset calibration Results start ****
				// **** Pressure transducer offset calibration coefficient previous value ****
				m_PTOffsetPrevValue = m_Device.CreateProperty("PresTransOffsetPrevValue", Resources.HID_Calib_Offset_Prev_Data_Parameter, doublePTCalCurVal);
				m_PTOffsetPrevValue.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetPrevValue.Update(0);
				// **** Pressure transducer offset calibration coefficient previous data ****
				m_PTOffsetPrevDate = m_Device.CreateProperty("PresTransOffsetPrevDate", Resources.HID_Calib_Offset_Prev_Date_Parameter, stringPTCalCurDate);
				m_PTOffsetPrevDate.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetPrevDate.Update("---");

				// **** Factory pressure transducer offset calibration Results start ****
				// **** Factory pressure transducer offset factory value ****
				m_PTOffsetFacValue = m_Device.CreateProperty("PresTransOffsetFacValue", Resources.HID_Calib_Offset_Factory_Data_Parameter, doublePTCalCurVal);
				m_PTOffsetFacValue.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetFacValue.Update(0);
				// **** Factory pressure transducer offset coefficient factory data ****
				m_PTOffsetFacDate = m_Device.CreateProperty("PresTransOffsetFacDate", Resources.HID_Calib_Offset_Factory_Date_Parameter, stringPTCalCurDate);
				m_PTOffsetFacDate.AuditLevel = AuditLevel.Ignore;
				m_PTOffsetFacDate.Update("---");
				// **** Factory pressure transducer offset calibration Results end ****
			}
		}
	}
}
