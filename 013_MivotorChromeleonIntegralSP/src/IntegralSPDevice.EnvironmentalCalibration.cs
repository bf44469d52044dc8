/*
 * Two nested helpers of IntegralSPDevice set up ambient and enclosure temperature calibration.
 * Each Create call builds a child device with a parameterised slope command, a parameterless
 * offset command, a SetTemperature property, and current, previous and factory value/date
 * properties for both slope and offset. Create must run before anything else, because it makes
 * every command and property and attaches the handlers that later compare against them. When a
 * command runs, OnExecCommand drops it if Driver.Main reports a calibration already running;
 * otherwise it queues a numeric command on Driver.Main and sets the calibration status. The
 * preflight handlers set Driver.Main.IsWellnessCmdInPGM and warn about set temperatures outside
 * 0–100.
 */
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;

using Mivotor.Chromeleon.IntegralSP.Properties;

namespace Mivotor.Chromeleon.IntegralSP
{
	//***************************************************************************
	// Definition of IntegralSPDevice class
	//***************************************************************************
	internal partial class IntegralSPDevice: DDKBase
	{
		//=========================================================================
		// Definition of internal classes
		//=========================================================================
		internal partial class AmbientTemperatureCalibration
		{
			//-------------------------------------------------------------------
			public void Create(IDDK ddk, string deviceName, IDevice owner)
			{
				// Stored only; every property and command below is created through the device made
				// on the next line, not through this field.
				m_DDK = ddk;

				// Every command and property in this method hangs off this child device, so it has
				// to exist before any of the steps below.
				m_Device = ddk.CreateDevice(deviceName,Resources.HID_AmbientTemperatureCal);
				// Attaches the child device under the owner device passed in by the caller.
				m_Device.SetOwner( owner );
				m_Device.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// One offset type, limited to -6..6 °C, is shared by the current, previous and
				// factory offset properties, so all three accept the same range.
				ITypeDouble temperatureComp1 = ddk.CreateDouble(-6, 6, 1); // type for offset parameter
				temperatureComp1.Unit = "°C";
				// The ambient slope has no unit and is limited to 0.5..2, which is narrower than
				// the enclosure slope range of 0.5..12.
				ITypeDouble temperatureComp2 = ddk.CreateDouble(0.5, 2, 1); // type for slope parameter
				// All six date properties share this string type created with 32, and they hold
				// "---" until a caller writes a date through the accessors.
				ITypeString dataFormat = ddk.CreateString(32); // type for date parameter
				// The command parameter and the SetTemperature property share this 0..100 °C type,
				// so both are bounded alike, and the preflight checks repeat the same bounds.
				ITypeDouble typeDouble = ddk.CreateDouble(0f, 100f, 1);
				typeDouble.Unit = "°C";

                // Create calibration command for ambient temperature slope
                m_CmdSlopeCurCalib = m_Device.CreateCommand("StartAmbientSlopeCal", Resources.HID_Calib_Ambient_Slope);
                m_CmdSlopeCurCalib.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// The handlers look this parameter up again by the literal name "SetTemperature",
				// so a rename here must also be made in OnExecCommand and OnPreflightExecCommand.
				IDoubleParameter doubleParam = m_CmdSlopeCurCalib.AddParameter("SetTemperature",Resources.HID_Calib_Ambient_ReadValue, typeDouble);
				doubleParam.Required = true;
				doubleParam.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
                // Both commands use the same two handlers, which tell them apart by comparing
                // args.Command with the stored command references.
                m_CmdSlopeCurCalib.OnCommand += OnExecCommand;
                m_CmdSlopeCurCalib.OnPreflightCommand += OnPreflightExecCommand;

                // Create value property for Ambient temperature slope calibration
                m_SetReadValueProperty = m_Device.CreateProperty("SetTemperature",Resources.HID_Calib_Ambient_ReadValue, typeDouble);
				m_SetReadValueProperty.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// Starting at 0 gives readers a defined value before any calibration or edit has
				// happened.
				m_SetReadValueProperty.Update(0);
				m_SetReadValueProperty.OnSetProperty += OnSetProperty;
                m_SetReadValueProperty.OnPreflightSetProperty += OnPreflightSetProperty;

                // Create data and date parameters for Ambient temperature slope current calibration
                m_SlopeCurValue = m_Device.CreateProperty("AmbientSlopeCurValue",Resources.HID_Calib_Data_Parameter, temperatureComp2);
				m_SlopeCurValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeCurValue.Update(0);
				m_SlopeCurDate = m_Device.CreateProperty("AmbientSlopeCurDate",Resources.HID_Calib_Date_Parameter, dataFormat);
				m_SlopeCurDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// "---" is the placeholder date; the string getters return it as-is until a real
				// date is set.
				m_SlopeCurDate.Update("---");

                // Create data and date parameters for Ambient temperature slope
                m_SlopePrevValue = m_Device.CreateProperty("AmbientSlopePrevValue", Resources.HID_Calib_Prev_Data_Parameter, temperatureComp2);
				m_SlopePrevValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopePrevValue.Update(0);
				m_SlopePrevDate = m_Device.CreateProperty("AmbientSlopePrevDate", Resources.HID_Calib_Prev_Date_Parameter, dataFormat);
				m_SlopePrevDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopePrevDate.Update("---");
                
                // Create data and date parameters for Ambient temperature slope factory calibration
                m_SlopeFacValue = m_Device.CreateProperty("AmbientSlopeFacValue", Resources.HID_Calib_Factory_Data_Parameter, temperatureComp2);
				m_SlopeFacValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeFacValue.Update(0);
				m_SlopeFacDate = m_Device.CreateProperty("AmbientSlopeFacDate", Resources.HID_Calib_Factory_Date_Parameter, dataFormat);
				m_SlopeFacDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeFacDate.Update("---");

                // Create calibration command for ambient temperature offset
                m_CmdOffsetCurCalib = m_Device.CreateCommand("StartAmbientOffsetCal",Resources.HID_Calib_Ambient_Offset);
                m_CmdOffsetCurCalib.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
                m_CmdOffsetCurCalib.OnCommand += OnExecCommand;
                m_CmdOffsetCurCalib.OnPreflightCommand += OnPreflightExecCommand;

                // Create data and date parameters for ambient temperature offset current calibration
                m_OffsetCurValue = m_Device.CreateProperty("AmbientOffsetCurValue",Resources.HID_Calib_Offset_Data_Parameter, temperatureComp1);
				m_OffsetCurValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetCurValue.Update(0);
				m_OffsetCurDate = m_Device.CreateProperty("AmbientOffsetCurDate",Resources.HID_Calib_Offset_Date_Parameter, dataFormat);
				m_OffsetCurDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetCurDate.Update("---");

                // Create data and date parameters for ambient temperature offset
                m_OffsetPrevValue = m_Device.CreateProperty("AmbientOffsetPrevValue", Resources.HID_Calib_Offset_Prev_Data_Parameter, temperatureComp1);
				m_OffsetPrevValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetPrevValue.Update(0);
				m_OffsetPrevDate = m_Device.CreateProperty("AmbientOffsetPrevDate", Resources.HID_Calib_Offset_Prev_Date_Parameter, dataFormat);
				m_OffsetPrevDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetPrevDate.Update("---");

                // Create data and date parameters for ambient temperature offset factory calibration
                m_OffsetFacValue = m_Device.CreateProperty("AmbientOffsetFacValue", Resources.HID_Calib_Offset_Factory_Data_Parameter, temperatureComp1);
				m_OffsetFacValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetFacValue.Update(0);
				m_OffsetFacDate = m_Device.CreateProperty("AmbientOffsetFacDate", Resources.HID_Calib_Offset_Factory_Date_Parameter, dataFormat);
				m_OffsetFacDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetFacDate.Update("---");
            }
            //-------------------------------------------------------------------
            // Event handler functions
            //
            private void OnExecCommand(CommandEventArgs args)
            {
                // avoid calibration when another calibration is running
                if (Driver.Main.IsCalibrationRunning)
                {
                    // The command is logged at Information level and discarded; it is not
                    // deferred, so the caller must issue it again later.
                    Driver.Main.AuditMessage(AuditLevel.Information, Resources.MSG_Calib_Ignore_command);
                    return;
                }
                // This is a reference comparison against the object created in Create, not a
                // comparison by name.
                if (args.Command == m_CmdSlopeCurCalib)
                {
                    // setTemp stays 0 when the argument is not an IDoubleParameterValue, and
                    // GetValueOrDefault also gives 0 when the value is null, so a missing value
                    // queues 0.
                    float setTemp = 0;
                    if (args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature")) is IDoubleParameterValue)
                        setTemp = (float)((IDoubleParameterValue)args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature"))).Value.GetValueOrDefault();
                    // The requested temperature reaches the property before the command is queued,
                    // so clients see it at once. For example, 37.5 becomes the SetTemperature
                    // value and is also the argument queued next.
                    m_SetReadValueProperty.Update(setTemp);
                    // The retention time, the numeric code and the temperature go unchanged to
                    // Driver.Main.QueueCmd; the offset branch passes a different code and no
                    // value.
                    Driver.Main.QueueCmd(args.RetentionTime, 0, 538, setTemp);
                    string msg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Ambient temperature slope");
                    // The status message names the calibration type, and the CID constant
                    // identifies which calibration started.
                    Driver.Main.SetCalibrationStatus(msg, CID_START_AMBIENTSLOPE_CAL);                    
                }
                else if (args.Command == m_CmdOffsetCurCalib)
                {
                    // The offset calibration carries no argument, so only the retention time and
                    // the code are queued.
                    Driver.Main.QueueCmd(args.RetentionTime, 0, 537);
                    string msg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Ambient temperature offset");
                    Driver.Main.SetCalibrationStatus(msg, CID_START_AMBIENTOFFSET_CAL);
                }
			}

            /// <summary>
            /// Runs during program checks for both commands. It sets the wellness flag before
            /// branching, and for the slope command it only logs a warning when the temperature is
            /// out of range.
            /// </summary>
            private void OnPreflightExecCommand(CommandEventArgs args)
            {
                // The flag is set for every command that reaches this handler, including the
                // offset command, which skips the range check below.
                Driver.Main.IsWellnessCmdInPGM = true;
                if (args.Command == m_CmdSlopeCurCalib)
                {
                    float setTemp = 0;
                    // This reads the value the same way as OnExecCommand, so a missing or
                    // non-double value gives 0, which passes the check.
                    if (args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature")) is IDoubleParameterValue)
                        setTemp = (float)((IDoubleParameterValue)args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature"))).Value.GetValueOrDefault();
                    // The bounds are inclusive: 0 and 100 pass, 100.5 logs a warning, and args is
                    // left unchanged either way.
                    if (setTemp < 0 || setTemp > 100)
                        Device.AuditMessage(AuditLevel.Warning, Resources.MSG_Ambient_Slope_Calib_Value_Error);
                }
            }
            /// <summary>
            /// Preflight for property writes. It sets the wellness flag for any property routed
            /// here, and it range-checks only SetTemperature.
            /// </summary>
            private void OnPreflightSetProperty(SetPropertyEventArgs args)
            {
                // An exception from the conversion or the audit call is logged as a warning with
                // its message and is not rethrown.
                try
                {
                    Driver.Main.IsWellnessCmdInPGM = true;
                    if (args.Property == m_SetReadValueProperty)
                    {
                        // FloatFromDoubleEventArgs is shared with OnSetProperty, so both handlers
                        // read the new value the same way.
                        float value = FloatFromDoubleEventArgs(args);
                        if(value < 0 || value > 100)
                            Device.AuditMessage(AuditLevel.Warning, Resources.MSG_Ambient_Slope_Calib_Value_Error);
                    }
                }                            
                catch (Exception ex)
                {
                    string msg = string.Format("IntegralSP: OnPreflightAmbientSlopeCalibrationProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, msg);
                }
            }

            /// <summary>
            /// Applies a user edit to SetTemperature by writing the converted value back into the
            /// property.
            /// </summary>
            private void OnSetProperty(SetPropertyEventArgs args)
            {
                try
                {
                    if (args.Property == m_SetReadValueProperty)
                    {
                        // The value passes through float before Update, so a double that float
                        // cannot hold exactly is stored rounded to float precision.
                        float value = FloatFromDoubleEventArgs(args);
                        m_SetReadValueProperty.Update(value);
                    }
                }
                catch (Exception ex)
                {
                    // The text names the handler, so these warnings can be told apart from the
                    // preflight ones.
                    string msg = string.Format("IntegralSP: OnSetAmbientSlopeCalibrationProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, msg);
                }
            }
            //-------------------------------------------------------------------
            internal IDevice Device { get { return m_Device; } }
			//-------------------------------------------------------------------
			internal Driver Driver { get { return m_Driver; } }
			//-------------------------------------------------------------------
			internal Double AmbientSlopeCurValue { get { return m_SlopeCurValue.Value == null ? 0 : (Double)m_SlopeCurValue.Value; }
				// Update writes straight to the exposed property, so clients see the new value.
				// The getter turns a null value into 0, which makes "never set" and 0 look the
				// same.
				set { m_SlopeCurValue.Update(value); } }
			//-------------------------------------------------------------------
			internal string AmbientSlopeCurDate { get { return m_SlopeCurDate.Value; }
				// The getter returns the raw string, which may still be the "---" placeholder.
				set { m_SlopeCurDate.Update(value); } }
			//-------------------------------------------------------------------
			internal Double AmbientSlopePrevValue { get { return m_SlopePrevValue.Value == null ? 0 : (Double)m_SlopePrevValue.Value; }
				// Same null-to-0 rule as the current slope value.
				set { m_SlopePrevValue.Update(value); } }
			//-------------------------------------------------------------------
			internal string AmbientSlopePrevDate { get { return m_SlopePrevDate.Value; }
				set { m_SlopePrevDate.Update(value); } }
			//-------------------------------------------------------------------
			internal Double AmbientSlopeFacValue { get { return m_SlopeFacValue.Value == null ? 0 : (Double)m_SlopeFacValue.Value; }
				// Writes the factory slope value straight to its property.
				set	{ m_SlopeFacValue.Update(value);	} }

			//-------------------------------------------------------------------
			internal string AmbientSlopeFacDate { get { return m_SlopeFacDate.Value; }
				set
				{
					// Writes the factory slope date; the value is not checked here beyond what the
					// 32 string type enforces.
					m_SlopeFacDate.Update(value);
				}
			}		
			//-------------------------------------------------------------------
			internal Double AmbientOffsetCurValue { get { return m_OffsetCurValue.Value == null ? 0 : (Double)m_OffsetCurValue.Value; }
				set
				{
					// The getter maps null to 0, and the setter writes through with Update.
					m_OffsetCurValue.Update(value);
				}
			}		
			//-------------------------------------------------------------------
			internal string AmbientOffsetCurDate { get { return m_OffsetCurDate.Value; }
				set
				{
					// Like the other dates, the getter may return "---" before the first write.
					m_OffsetCurDate.Update(value);
				}
			}		
			//-------------------------------------------------------------------
			internal Double AmbientOffsetPrevValue { get { return m_OffsetPrevValue.Value == null ? 0 : (Double)m_OffsetPrevValue.Value; }
				set
				{
					// Null-to-0 getter and write-through setter, as for the other offset values.
					m_OffsetPrevValue.Update(value);
				}
			}		
			//-------------------------------------------------------------------
			internal string AmbientOffsetPrevDate { get { return m_OffsetPrevDate.Value; }
				set
				{
					// Writes the previous offset date straight to its property.
					m_OffsetPrevDate.Update(value);
				}
			}	
			//-------------------------------------------------------------------
			internal Double AmbientOffsetFacValue { get { return m_OffsetFacValue.Value == null ? 0 : (Double)m_OffsetFacValue.Value; }
				set
				{
					// Writes the factory offset value straight to its property.
					m_OffsetFacValue.Update(value);
				}
			}		
			//-------------------------------------------------------------------
			internal string AmbientOffsetFacDate { get { return m_OffsetFacDate.Value; }
				set
				{
					// Writes the factory offset date straight to its property.
					m_OffsetFacDate.Update(value);
				}
			}	
		}//==== End class AmbientTemperatureCalibration =====
		//=========================================================================
		// Definition of internal class EnclosureTemperatureCalibration
		//=========================================================================
		internal partial class EnclosureTemperatureCalibration
		{
			/// <summary>
			/// Stored by Create but not read elsewhere in this class.
			/// </summary>
			private IDDK m_DDK;
			private IDevice m_Device;
			/// <summary>
			/// Set once by the constructor; every handler reaches Driver.Main through it via the
			/// Driver property.
			/// </summary>
			private readonly Driver m_Driver;
			/// <summary>
			/// The two command references are what OnExecCommand and OnPreflightExecCommand compare
			/// args.Command against.
			/// </summary>
			private ICommand m_CmdSlopeCurCalib;
			private ICommand m_CmdOffsetCurCalib;
			/// <summary>
			/// Holds the last requested enclosure set temperature, written by OnExecCommand and
			/// OnSetProperty.
			/// </summary>
			private IDoubleProperty m_SetReadValueProperty;
			/// <summary>
			/// The offset and slope fields come in current, previous and factory value/date pairs,
			/// all created in Create.
			/// </summary>
			private IDoubleProperty m_OffsetCurValue;
			private IStringProperty m_OffsetCurDate;
			private IDoubleProperty m_OffsetPrevValue;
			private IStringProperty m_OffsetPrevDate;
			private IDoubleProperty m_OffsetFacValue;
			private IStringProperty m_OffsetFacDate;
			private IDoubleProperty m_SlopeCurValue;
			private IStringProperty m_SlopeCurDate;
			private IDoubleProperty m_SlopePrevValue;
			private IStringProperty m_SlopePrevDate;
			private IDoubleProperty m_SlopeFacValue;
			private IStringProperty m_SlopeFacDate;
			//-------------------------------------------------------------------
			public EnclosureTemperatureCalibration(Driver driver)
			{
				// The driver must be supplied here, because every handler runs through
				// Driver.Main.
				m_Driver = driver;
			}
			//-------------------------------------------------------------------
			public void Create(IDDK ddk, string deviceName, IDevice owner)
			{
				m_DDK = ddk;

				// Same setup order as the ambient class: the child device comes first, then its
				// types, commands and properties.
				m_Device = ddk.CreateDevice(deviceName,Resources.HID_EnclosureTemperatureCal);
				m_Device.SetOwner( owner );
				m_Device.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				ITypeDouble typeDoubleTemperatureComp1 = ddk.CreateDouble(-6, 6, 1); // type for offset parameter
				typeDoubleTemperatureComp1.Unit = "°C";
				// The enclosure slope accepts 0.5..12, which is wider than the ambient slope's
				// 0.5..2.
				ITypeDouble typeDoubleTemperatureComp2 = ddk.CreateDouble(0.5, 12, 1); // type for slope parameter
				// This 0..100 °C type is shared by the slope command's parameter and the
				// SetTemperature property.
				ITypeDouble typeDouble = ddk.CreateDouble(0f, 100f, 1);
				typeDouble.Unit = "°C";
				ITypeString typeDataFormat = ddk.CreateString(32); // type for date parameter

                // Create calibration command for Enclosure temperature slope
                m_CmdSlopeCurCalib = m_Device.CreateCommand("StartEnclosureSlopeCal", Resources.HID_Calib_Enclosure_Slope);
                m_CmdSlopeCurCalib.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
                // The handlers find this parameter by the name "SetTemperature", the same name the
                // ambient class uses on its own device.
                IDoubleParameter doubleParam = m_CmdSlopeCurCalib.AddParameter("SetTemperature",Resources.HID_Calib_Ambient_ReadValue, typeDouble);
				doubleParam.Required = true;
				doubleParam.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
                // Both enclosure commands are handled by this class's own OnExecCommand and
                // OnPreflightExecCommand.
                m_CmdSlopeCurCalib.OnCommand += OnExecCommand;
                m_CmdSlopeCurCalib.OnPreflightCommand += OnPreflightExecCommand;

                // Create value property for Enclosure temperature slope calibration
                m_SetReadValueProperty = m_Device.CreateProperty("SetTemperature",Resources.HID_Calib_Ambient_ReadValue, typeDouble);
				m_SetReadValueProperty.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// The property starts at 0, so reads before any calibration return a defined
				// value.
				m_SetReadValueProperty.Update(0);
				m_SetReadValueProperty.OnSetProperty += OnSetProperty;
                m_SetReadValueProperty.OnPreflightSetProperty += OnPreflightSetProperty;

                // Create data and date parameters for Enclosure temperature slope
                m_SlopeCurValue = m_Device.CreateProperty("EnclosureSlopeCurValue",Resources.HID_Calib_Data_Parameter, typeDoubleTemperatureComp2);
				m_SlopeCurValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeCurValue.Update(0);
				m_SlopeCurDate = m_Device.CreateProperty("EnclosureSlopeCurDate",Resources.HID_Calib_Date_Parameter, typeDataFormat);
				m_SlopeCurDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				// Every enclosure date property starts with the same "---" placeholder.
				m_SlopeCurDate.Update("---");

                // Create data and date parameters for Enclosure temperature slope
                m_SlopePrevValue = m_Device.CreateProperty("EnclosureSlopePrevValue", Resources.HID_Calib_Prev_Data_Parameter, typeDoubleTemperatureComp2);
				m_SlopePrevValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopePrevValue.Update(0);
				m_SlopePrevDate = m_Device.CreateProperty("EnclosureSlopePrevDate", Resources.HID_Calib_Prev_Date_Parameter, typeDataFormat);
				m_SlopePrevDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopePrevDate.Update("---");
                
                // Create data and date parameters for Enclosure temperature slope factory calibration
                m_SlopeFacValue = m_Device.CreateProperty("EnclosureSlopeFacValue", Resources.HID_Calib_Factory_Data_Parameter, typeDoubleTemperatureComp2);
				m_SlopeFacValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeFacValue.Update(0);
				m_SlopeFacDate = m_Device.CreateProperty("EnclosureSlopeFacDate", Resources.HID_Calib_Factory_Date_Parameter, typeDataFormat);
				m_SlopeFacDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_SlopeFacDate.Update("---");

                // Create calibration command for Enclosure temperature offset
                m_CmdOffsetCurCalib = m_Device.CreateCommand("StartEnclosureOffsetCal",Resources.HID_Calib_Enclosure_Offset);
                m_CmdOffsetCurCalib.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
                m_CmdOffsetCurCalib.OnCommand += OnExecCommand;
                m_CmdOffsetCurCalib.OnPreflightCommand += OnPreflightExecCommand;

                // Create data and date parameters for Enclosure temperature offset current calibration
                m_OffsetCurValue = m_Device.CreateProperty("EnclosureOffsetCurValue",Resources.HID_Calib_Offset_Data_Parameter, typeDoubleTemperatureComp1);
				m_OffsetCurValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetCurValue.Update(0);
				m_OffsetCurDate = m_Device.CreateProperty("EnclosureOffsetCurDate",Resources.HID_Calib_Offset_Date_Parameter, typeDataFormat);
				m_OffsetCurDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetCurDate.Update("---");

                // Create data and date parameters for Enclosure temperature offset
                m_OffsetPrevValue = m_Device.CreateProperty("EnclosureOffsetPrevValue", Resources.HID_Calib_Offset_Prev_Data_Parameter, typeDoubleTemperatureComp1);
				m_OffsetPrevValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetPrevValue.Update(0);
				m_OffsetPrevDate = m_Device.CreateProperty("EnclosureOffsetPrevDate", Resources.HID_Calib_Offset_Prev_Date_Parameter, typeDataFormat);
				m_OffsetPrevDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetPrevDate.Update("---");

                // Create data and date parameters for Enclosure temperature offset factory calibration
                m_OffsetFacValue = m_Device.CreateProperty("EnclosureOffsetFacValue", Resources.HID_Calib_Offset_Factory_Data_Parameter, typeDoubleTemperatureComp1);
				m_OffsetFacValue.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetFacValue.Update(0);
				m_OffsetFacDate = m_Device.CreateProperty("EnclosureOffsetFacDate", Resources.HID_Calib_Offset_Factory_Date_Parameter, typeDataFormat);
				m_OffsetFacDate.AuditLevel = unchecked((AuditLevel)(-48)); // Audit most and all diagnostics
				m_OffsetFacDate.Update("---");
			}
			//-------------------------------------------------------------------
			//
			// Event handler functions
			//
			private void OnExecCommand( CommandEventArgs args )
			{
                // avoid calibration when another calibration is running
                if (Driver.Main.IsCalibrationRunning)
                {
                    Driver.Main.AuditMessage(AuditLevel.Information, Resources.MSG_Calib_Ignore_command);
                    return;
                }
                // Same flow as the ambient handler, with the enclosure command codes and CID
                // constants.
                if (args.Command == m_CmdSlopeCurCalib)
                {
                    // A missing or non-double value queues a temperature of 0.
                    float setTemp = 0;
                    if (args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature")) is IDoubleParameterValue)
                        setTemp = (float)((IDoubleParameterValue)args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature"))).Value.GetValueOrDefault();
                    // The requested temperature is mirrored into SetTemperature before the command
                    // is queued.
                    m_SetReadValueProperty.Update(setTemp);
                    // The retention time, the code and the temperature go unchanged to
                    // Driver.Main.QueueCmd.
                    Driver.Main.QueueCmd(args.RetentionTime, 0, 540, setTemp);
                    string msg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "Enclosure temperature slope");
                    // The CID constant identifies the enclosure slope calibration in the status.
                    Driver.Main.SetCalibrationStatus(msg, CID_START_ENCLOSURESLOPE_CAL);
                }
                else if(args.Command == m_CmdOffsetCurCalib)
				{
					// No temperature argument is passed for the offset calibration.
					Driver.Main.QueueCmd( args.RetentionTime , 0 , 539);
                    string msg = string.Format(Resources.MSG_CAL_CALIBRATION_START, "enclosure temperature offset");
                    Driver.Main.SetCalibrationStatus(msg, CID_START_ENCLOSUREOFFSET_CAL);
                }
			}		
			//-------------------------------------------------------------------
			private void OnPreflightExecCommand( CommandEventArgs args )
			{				
                // Set before the branch, so both enclosure commands mark the program as containing
                // such a command.
                Driver.Main.IsWellnessCmdInPGM = true;

                if (args.Command == m_CmdSlopeCurCalib)
                {
                    float setTemp = 0;
                    if (args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature")) is IDoubleParameterValue)
                        setTemp = (float)((IDoubleParameterValue)args.ParameterValue(m_CmdSlopeCurCalib.FindParameter("SetTemperature"))).Value.GetValueOrDefault();
                    // The bounds are inclusive, 0..100, and a value outside them only produces a
                    // warning.
                    if (setTemp < 0 || setTemp > 100)
                        Device.AuditMessage(AuditLevel.Warning, Resources.MSG_Enclosure_Slope_Calib_Value_Error);
                }
			}

            /// <summary>
            /// Sets the wellness flag for property writes, then warns about SetTemperature values
            /// outside 0..100.
            /// </summary>
            private void OnPreflightSetProperty(SetPropertyEventArgs args)
            {
                try
                {
                    Driver.Main.IsWellnessCmdInPGM = true;
                    if (args.Property == m_SetReadValueProperty)
                    {
                        // The read uses the same helper as OnSetProperty, so both handlers see the
                        // same value.
                        float value = FloatFromDoubleEventArgs(args);
                        if (value < 0 || value > 100)
                            Device.AuditMessage(AuditLevel.Warning, Resources.MSG_Enclosure_Slope_Calib_Value_Error);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is turned into a warning and not rethrown.
                    string msg = string.Format("IntegralSP: OnPreflightEnclosureSlopeCalibrationProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, msg);
                }
            }

            /// <summary>
            /// Writes a user-edited SetTemperature back after the float conversion.
            /// </summary>
            private void OnSetProperty(SetPropertyEventArgs args)
            {
                try
                {
                    if (args.Property == m_SetReadValueProperty)
                    {
                        float value = FloatFromDoubleEventArgs(args);
                        // The value is stored at float precision, matching what OnExecCommand
                        // stores.
                        m_SetReadValueProperty.Update(value);
                    }
                }
                catch (Exception ex)
                {
                    // The text names the handler, so these warnings can be told apart from the
                    // preflight ones.
                    string msg = string.Format("IntegralSP: OnSetEnclosureSlopeCalibrationProperty: {0}", ex.Message);
                    Device.AuditMessage(AuditLevel.Warning, msg);
                }
            }
        }//==== End class EnclosureTemperatureCalibration =====
	}//==== End IntegralSPDevice class =====
}//==== End namespace =====
