/*
 * Builds the vessel heater calibration interface of the IntegralSP device. Create registers a
 * calibration device symbol with a four-parameter start command, four set-point and
 * measured-temperature input properties, and slope and offset records (current, previous and
 * factory, each with a date string). When the command runs, OnExecCommand packs the four
 * temperatures as 32-bit floats into a byte buffer, queues it on the shared Driver.Main and posts
 * a calibration status. The preflight handlers only check ranges and post audit messages; they
 * never block. Create must run before any handler or accessor, because they all go through the
 * symbols it creates. The file also declares the driver, DDK, device and calibration property
 * fields of a parallel vial cooler calibration class.
 */
using System;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        internal partial class VesselHeaterCalibration
        {
            #region Public and Internal Methods

            /// <summary>
            /// Must be called once before any handler or accessor in this class, because it assigns
            /// m_Device and every property field they dereference. It creates the command and its
            /// parameters first, then the four input properties, then the twelve slope and offset
            /// value and date properties.
            /// </summary>
            public void Create(DDK.IDDK ddk, string deviceName, Symbols.IDevice owner)
            {
                m_DDK = ddk;

                // Create the symbols
                m_Device = ddk.CreateDevice   (deviceName,                    IntegralSP.Properties.Resources.HID_VesselHeaterCal);
                // Nests the newly created calibration device symbol under the caller's owner
                // device.
                m_Device.SetOwner(owner);

                // The same five audit flags are assigned separately to the device, the command,
                // each of its four parameters and each of the sixteen properties created below.
                // Each assignment is independent, so changing the auditing of one symbol means
                // editing that one block.
                m_Device.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                      Symbols.AuditLevel.CommandOperation |
                                      Symbols.AuditLevel.CommandResult |
                                      Symbols.AuditLevel.UserOperation |
                                      Symbols.AuditLevel.CalibrationResult;

                // The set-point type takes its bounds from the shared IntegralSPDevice constants,
                // the same ones OnPreflightExecCommand compares against, so a changed constant
                // moves both the symbol limit and that check. The instance is reused for the
                // SetPoint1 and SetPoint2 parameters and properties.
                Symbols.ITypeDouble setTemperature = ddk.CreateDouble(IntegralSPDevice.m_MinSetVesselHeaterCalValue, IntegralSPDevice.m_MaxSetdVesselHeaterCalValue, 1);
                setTemperature.Unit = "°C";
                
                // The measured-temperature type uses its own min/max constants, independent of the
                // set-point range. Both measured parameters and both measured properties share it.
                Symbols.ITypeDouble measuredTemperature = ddk.CreateDouble(IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue, IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue, 1);
                measuredTemperature.Unit = "°C";

                // String type with a maximum length of 32, shared by all six date properties.
                Symbols.ITypeString stringType      = ddk.CreateString(32);

                // Create vessel heater slope calibration command
                m_CmdVesselHeaterSlopeCurCalib = m_Device.CreateCommand("StartVesselHeaterCal", Properties.Resources.HID_Calib_VesselHeater_Slope);

                // Parameters are declared as SetPoint1, SetMeasuredTemperature1, SetPoint2,
                // SetMeasuredTemperature2. OnExecCommand looks each one up by name and packs them
                // in a different order, so reordering these declarations does not change the bytes
                // sent.
                Symbols.IDoubleParameter setPoint1Param    = m_CmdVesselHeaterSlopeCurCalib.AddParameter("SetPoint1", Properties.Resources.HID_Calib_Temperature_SetPoint1, setTemperature);
                // All four parameters are marked required. OnExecCommand still treats a missing or
                // null value as 0.
                setPoint1Param.Required = true;
                setPoint1Param.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                            Symbols.AuditLevel.CommandOperation |
                                            Symbols.AuditLevel.CommandResult |
                                            Symbols.AuditLevel.UserOperation |
                                            Symbols.AuditLevel.CalibrationResult;

                // Both handlers look these parameter names up as literal strings through
                // FindParameter. A rename here must be repeated there.
                Symbols.IDoubleParameter measureTemp1Param = m_CmdVesselHeaterSlopeCurCalib.AddParameter("SetMeasuredTemperature1", Properties.Resources.HID_Calib_Temperature_Measured1, measuredTemperature);
                measureTemp1Param.Required = true;
                measureTemp1Param.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                               Symbols.AuditLevel.CommandOperation |
                                               Symbols.AuditLevel.CommandResult |
                                               Symbols.AuditLevel.UserOperation |
                                               Symbols.AuditLevel.CalibrationResult;

                // Shares setTemperature with SetPoint1, so both set points have identical bounds.
                // OnPreflightExecCommand also reports a SetPoint2 that is less than 5 above
                // SetPoint1.
                Symbols.IDoubleParameter setPoint2Param    = m_CmdVesselHeaterSlopeCurCalib.AddParameter("SetPoint2", Properties.Resources.HID_Calib_Temperature_SetPoint2, setTemperature);
                setPoint2Param.Required = true;
                setPoint2Param.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                            Symbols.AuditLevel.CommandOperation |
                                            Symbols.AuditLevel.CommandResult |
                                            Symbols.AuditLevel.UserOperation |
                                            Symbols.AuditLevel.CalibrationResult;

                Symbols.IDoubleParameter measureTemp2Param = m_CmdVesselHeaterSlopeCurCalib.AddParameter("SetMeasuredTemperature2", Properties.Resources.HID_Calib_Temperature_Measured2, measuredTemperature);
                measureTemp2Param.Required = true;
                measureTemp2Param.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                               Symbols.AuditLevel.CommandOperation |
                                               Symbols.AuditLevel.CommandResult |
                                               Symbols.AuditLevel.UserOperation |
                                               Symbols.AuditLevel.CalibrationResult;

                m_CmdVesselHeaterSlopeCurCalib.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                            Symbols.AuditLevel.CommandOperation |
                                                            Symbols.AuditLevel.CommandResult |
                                                            Symbols.AuditLevel.UserOperation |
                                                            Symbols.AuditLevel.CalibrationResult;

                // OnCommand runs when the command executes and OnPreflightCommand when a program
                // is checked beforehand. The preflight handler only audits problems; it does not
                // cancel the command.
                m_CmdVesselHeaterSlopeCurCalib.OnCommand          += OnExecCommand;
                m_CmdVesselHeaterSlopeCurCalib.OnPreflightCommand += OnPreflightExecCommand;

                //properties:
                m_SetPoint1Property = m_Device.CreateProperty("SetPoint1", Properties.Resources.HID_Calib_Temperature_SetPoint1, setTemperature);
                m_SetPoint1Property.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                 Symbols.AuditLevel.CommandOperation |
                                                 Symbols.AuditLevel.CommandResult |
                                                 Symbols.AuditLevel.UserOperation |
                                                 Symbols.AuditLevel.CalibrationResult;
                // All four input properties start at 15, the measured ones included, until a write
                // or a started calibration replaces the value.
                m_SetPoint1Property.Update(15);
                // All four input properties share one set handler and one preflight handler, which
                // tell them apart by comparing args.Property with the stored fields. A new input
                // property must be added to both if/else chains, or its writes go unhandled.
                m_SetPoint1Property.OnSetProperty += OnSetProperty;
                m_SetPoint1Property.OnPreflightSetProperty += OnPreflightSetProperty;

                m_SetTemperature1Property = m_Device.CreateProperty("SetMeasuredTemperature1", Properties.Resources.HID_Calib_Temperature_Measured1, measuredTemperature);
                m_SetTemperature1Property.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                       Symbols.AuditLevel.CommandOperation |
                                                       Symbols.AuditLevel.CommandResult |
                                                       Symbols.AuditLevel.UserOperation |
                                                       Symbols.AuditLevel.CalibrationResult;
                m_SetTemperature1Property.Update(15);
                m_SetTemperature1Property.OnSetProperty += OnSetProperty;
                m_SetTemperature1Property.OnPreflightSetProperty += OnPreflightSetProperty;

                m_SetPoint2Property = m_Device.CreateProperty("SetPoint2", Properties.Resources.HID_Calib_Temperature_SetPoint2, setTemperature);
                m_SetPoint2Property.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                 Symbols.AuditLevel.CommandOperation |
                                                 Symbols.AuditLevel.CommandResult |
                                                 Symbols.AuditLevel.UserOperation |
                                                 Symbols.AuditLevel.CalibrationResult;
                m_SetPoint2Property.Update(15);
                m_SetPoint2Property.OnSetProperty += OnSetProperty;
                m_SetPoint2Property.OnPreflightSetProperty += OnPreflightSetProperty;

                m_SetTemperature2Property = m_Device.CreateProperty("SetMeasuredTemperature2", Properties.Resources.HID_Calib_Temperature_Measured2, measuredTemperature);
                m_SetTemperature2Property.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                       Symbols.AuditLevel.CommandOperation |
                                                       Symbols.AuditLevel.CommandResult |
                                                       Symbols.AuditLevel.UserOperation |
                                                       Symbols.AuditLevel.CalibrationResult;
                m_SetTemperature2Property.Update(15);
                m_SetTemperature2Property.OnSetProperty += OnSetProperty;
                m_SetTemperature2Property.OnPreflightSetProperty += OnPreflightSetProperty;



                // Create symbols.
                Symbols.ITypeDouble vesselHeaterSlopeType  = ddk.CreateDouble(0.5, 2.0, 1);
                // Slopes use the unitless 0.5..2.0 type created on the line above, while offsets
                // carry °C and are bounded to -20..20. Each type is shared by its current,
                // previous and factory entries.
                Symbols.ITypeDouble vesselHeaterOffsetType = ddk.CreateDouble(-20.0, 20.0, 1);
                vesselHeaterOffsetType.Unit = "°C";

                // The current slope starts at 1.0 and the current offset at 0.0, as do the
                // previous and factory entries. After creation, only the internal accessors below
                // write these properties in this file, so any calibration result must be stored
                // through them.
                m_VesselHeaterSlopeCurValue = m_Device.CreateProperty("VesselHeaterSlopeCurVal", Properties.Resources.HID_Calib_Data_Parameter, vesselHeaterSlopeType);
                m_VesselHeaterSlopeCurValue.Update(1.0);
                m_VesselHeaterSlopeCurValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                         Symbols.AuditLevel.CommandOperation |
                                                         Symbols.AuditLevel.CommandResult |
                                                         Symbols.AuditLevel.UserOperation |
                                                         Symbols.AuditLevel.CalibrationResult;

                // Dates are plain strings, set to "---" until a value arrives through the matching
                // accessor. The 32-character string type caps their length.
                m_VesselHeaterSlopeCurDate = m_Device.CreateProperty("VesselHeaterSlopeCurDate", Properties.Resources.HID_Calib_Date_Parameter, stringType);
                m_VesselHeaterSlopeCurDate.Update("---");
                m_VesselHeaterSlopeCurDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                        Symbols.AuditLevel.CommandOperation |
                                                        Symbols.AuditLevel.CommandResult |
                                                        Symbols.AuditLevel.UserOperation |
                                                        Symbols.AuditLevel.CalibrationResult;

                // Previous entries use the same type and defaults as the current ones. Nothing
                // here copies current into previous; that is left to whoever calls the accessors.
                m_VesselHeaterSlopePrevValue = m_Device.CreateProperty("VesselHeaterSlopePrevVal", Properties.Resources.HID_Calib_Prev_Data_Parameter, vesselHeaterSlopeType);
                m_VesselHeaterSlopePrevValue.Update(1.0);
                m_VesselHeaterSlopePrevValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                          Symbols.AuditLevel.CommandOperation |
                                                          Symbols.AuditLevel.CommandResult |
                                                          Symbols.AuditLevel.UserOperation |
                                                          Symbols.AuditLevel.CalibrationResult;

                m_VesselHeaterSlopePrevDate = m_Device.CreateProperty("VesselHeaterSlopePrevDate", Properties.Resources.HID_Calib_Prev_Date_Parameter, stringType);
                m_VesselHeaterSlopePrevDate.Update("---");
                m_VesselHeaterSlopePrevDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                         Symbols.AuditLevel.CommandOperation |
                                                         Symbols.AuditLevel.CommandResult |
                                                         Symbols.AuditLevel.UserOperation |
                                                         Symbols.AuditLevel.CalibrationResult;

                // Factory entries follow the same pattern with their own resource labels. Their
                // default of 1.0 matches the current and previous slope defaults.
                m_VesselHeaterSlopeFacValue = m_Device.CreateProperty("VesselHeaterSlopeFacVal", Properties.Resources.HID_Calib_Factory_Data_Parameter, vesselHeaterSlopeType);
                m_VesselHeaterSlopeFacValue.Update(1.0);
                m_VesselHeaterSlopeFacValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                         Symbols.AuditLevel.CommandOperation |
                                                         Symbols.AuditLevel.CommandResult |
                                                         Symbols.AuditLevel.UserOperation |
                                                         Symbols.AuditLevel.CalibrationResult;

                m_VesselHeaterSlopeFacDate = m_Device.CreateProperty("VesselHeaterSlopeFacDate", Properties.Resources.HID_Calib_Factory_Date_Parameter, stringType);
                m_VesselHeaterSlopeFacDate.Update("---");
                m_VesselHeaterSlopeFacDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                        Symbols.AuditLevel.CommandOperation |
                                                        Symbols.AuditLevel.CommandResult |
                                                        Symbols.AuditLevel.UserOperation |
                                                        Symbols.AuditLevel.CalibrationResult;


                // The offset group mirrors the slope group: current, previous and factory, each a
                // value in °C with a date string.
                m_VesselHeaterOffsetCurValue = m_Device.CreateProperty("VesselHeaterOffsetCurVal", Properties.Resources.HID_Calib_Offset_Data_Parameter, vesselHeaterOffsetType);
                m_VesselHeaterOffsetCurValue.Update(0.0);
                m_VesselHeaterOffsetCurValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                          Symbols.AuditLevel.CommandOperation |
                                                          Symbols.AuditLevel.CommandResult |
                                                          Symbols.AuditLevel.UserOperation |
                                                          Symbols.AuditLevel.CalibrationResult;

                m_VesselHeaterOffsetCurDate = m_Device.CreateProperty("VesselHeaterOffsetCurDate", Properties.Resources.HID_Calib_Offset_Date_Parameter, stringType);
                m_VesselHeaterOffsetCurDate.Update("---");
                m_VesselHeaterOffsetCurDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                         Symbols.AuditLevel.CommandOperation |
                                                         Symbols.AuditLevel.CommandResult |
                                                         Symbols.AuditLevel.UserOperation |
                                                         Symbols.AuditLevel.CalibrationResult;


                m_VesselHeaterOffsetPrevValue = m_Device.CreateProperty("VesselHeaterOffsetPrevVal", Properties.Resources.HID_Calib_Offset_Prev_Data_Parameter, vesselHeaterOffsetType);
                m_VesselHeaterOffsetPrevValue.Update(0.0);
                m_VesselHeaterOffsetPrevValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                           Symbols.AuditLevel.CommandOperation |
                                                           Symbols.AuditLevel.CommandResult |
                                                           Symbols.AuditLevel.UserOperation |
                                                           Symbols.AuditLevel.CalibrationResult;

                m_VesselHeaterOffsetPrevDate = m_Device.CreateProperty("VesselHeaterOffsetPrevDate", Properties.Resources.HID_Calib_Offset_Prev_Date_Parameter, stringType);
                m_VesselHeaterOffsetPrevDate.Update("---");
                m_VesselHeaterOffsetPrevDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                          Symbols.AuditLevel.CommandOperation |
                                                          Symbols.AuditLevel.CommandResult |
                                                          Symbols.AuditLevel.UserOperation |
                                                          Symbols.AuditLevel.CalibrationResult;


                m_VesselHeaterOffsetFacValue = m_Device.CreateProperty("VesselHeaterOffsetFacVal", Properties.Resources.HID_Calib_Offset_Factory_Data_Parameter, vesselHeaterOffsetType);
                m_VesselHeaterOffsetFacValue.Update(0.0);
                m_VesselHeaterOffsetFacValue.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                          Symbols.AuditLevel.CommandOperation |
                                                          Symbols.AuditLevel.CommandResult |
                                                          Symbols.AuditLevel.UserOperation |
                                                          Symbols.AuditLevel.CalibrationResult;

                m_VesselHeaterOffsetFacDate = m_Device.CreateProperty("VesselHeaterOffsetFacDate", Properties.Resources.HID_Calib_Offset_Factory_Date_Parameter, stringType);
                m_VesselHeaterOffsetFacDate.Update("---");
                m_VesselHeaterOffsetFacDate.AuditLevel = Symbols.AuditLevel.CalibrationOperation |
                                                         Symbols.AuditLevel.CommandOperation |
                                                         Symbols.AuditLevel.CommandResult |
                                                         Symbols.AuditLevel.UserOperation |
                                                         Symbols.AuditLevel.CalibrationResult;

            }

            #endregion

            #region Api Command Handlers
            /// <summary>
            /// Starts the calibration. It drops the command while another calibration is running.
            /// Otherwise it reads the four parameters, mirrors them into the input properties,
            /// packs them into a byte buffer, queues one device command through Driver.Main and
            /// then posts a start status. It does not recheck ranges itself; only the preflight
            /// handlers report those.
            /// </summary>
            private void OnExecCommand(Symbols.CommandEventArgs args)
            {
                // When this shared driver flag is set, the command is dropped with a NoAudit-level
                // message. Nothing is queued and no property is updated, so the input properties
                // keep their earlier values.
                if (Driver.Main.IsCalibrationRunning)
                {
                    Driver.Main.AuditMessage(Symbols.AuditLevel.NoAudit, IntegralSP.Properties.Resources.MSG_Calib_Ignore_command);
                    return;
                }

                // The buffer holds 32 bytes, but only the first 16 are filled, and the length
                // passed to QueueCmd is 4 * 4. Bytes 16..31 stay zero.
                byte[] data_vesselHeater_temp = new byte[32];
                // Each BitConverter.GetBytes call replaces this 10-byte array with a 4-byte
                // result, and exactly four bytes are copied out each time.
                byte[] data_temp              = new byte[10];

                // Write cursor into the buffer, advanced by 4 per value: SetPoint1 at 0..3,
                // SetPoint2 at 4..7, SetMeasuredTemperature1 at 8..11 and SetMeasuredTemperature2
                // at 12..15. This layout, not the parameter declaration order, is what gets
                // queued.
                int pos = 0;

                // Start of SetPoint Temp2Data
                Symbols.IDoubleParameterValue paramValue = args.ParameterValue(args.Command.FindParameter("SetPoint1")) as Symbols.IDoubleParameterValue;
                float setPointT1  = 0;
                // A value that is absent, not a double parameter value, or null becomes 0. The
                // double is narrowed to float, so 40.05 becomes about 40.0499992 before it is
                // stored and sent.
                if (paramValue != null) setPointT1 = (float)(paramValue.Value ?? 0);
                // Micro value range check at PGM compile

                m_SetPoint1Property.Update(setPointT1);

                // BitConverter.GetBytes(float) gives the four IEEE 754 single-precision bytes in
                // the machine's byte order. On a little-endian machine, 40.0f gives 00 00 20 42 at
                // offsets 0..3.
                data_temp = BitConverter.GetBytes(setPointT1);
                for (int i = 0; i < 4; i++)
                {
                    data_vesselHeater_temp[pos++] = data_temp[i];
                }


                // The second set point goes immediately after the first, before either measured
                // value.
                paramValue = args.ParameterValue(args.Command.FindParameter("SetPoint2")) as Symbols.IDoubleParameterValue;
                float setPointT2 = 0;
                if (paramValue != null) setPointT2 = (float)(paramValue.Value ?? 0);

                // Each input property is updated from the command before anything is queued, so
                // the properties show the values of the most recently started calibration.
                m_SetPoint2Property.Update(setPointT2);

                data_temp          = BitConverter.GetBytes(setPointT2);
                for (int i = 0; i < 4; i++)
                {
                    data_vesselHeater_temp[pos++] = data_temp[i];
                }
                // End of SetPoint Temp2Data

                // Start of MeasuredTemperature1 Temp3Data
                paramValue          = args.ParameterValue(args.Command.FindParameter("SetMeasuredTemperature1")) as Symbols.IDoubleParameterValue;
                float setMTemprature1 = 0;
                if (paramValue != null) setMTemprature1 = (float)(paramValue.Value ?? 0);
                // Micro value range check at PGM compile

                m_SetTemperature1Property.Update(setMTemprature1);

                // Measured values follow the set points in the buffer. The cursor is already at 8
                // here, so this value lands at 8..11.
                data_temp                     = BitConverter.GetBytes(setMTemprature1);
                for (int i = 0; i < 4; i++)
                {
                    data_vesselHeater_temp[pos++] = data_temp[i];
                }
                // End of MeasuredTemperature1 Temp3Data

                // Start of MeasuredTemperature2 Temp3Data
                paramValue          = args.ParameterValue(args.Command.FindParameter("SetMeasuredTemperature2")) as Symbols.IDoubleParameterValue;
                float setMTemprature2 = 0;
                if (paramValue != null) setMTemprature2 = (float)(paramValue.Value ?? 0);
                // Micro value range check at PGM compile

                m_SetTemperature2Property.Update(setMTemprature2);

                // After this last value the cursor reaches 16, matching the 4 * 4 length passed to
                // QueueCmd below. QueueCmd also receives the command's retention time and the
                // fixed code 519.
                data_temp = BitConverter.GetBytes(setMTemprature2);
                for (int i = 0; i < 4; i++)
                {
                    data_vesselHeater_temp[pos++] = data_temp[i];
                }
                // End of MeasuredTemperature2 Temp3Data

                Driver.Main.QueueCmd(args.RetentionTime,
                                      (ushort)0,
                                      (ushort)519,
                                      data_vesselHeater_temp,
                                      (ushort)(4 * 4));

                // Set status
                string statString = string.Format(IntegralSP.Properties.Resources.MSG_CAL_CALIBRATION_START, "Vessel Heater" );
                // The status is posted only after the command is queued. Its text is
                // MSG_CAL_CALIBRATION_START filled with "Vessel Heater", together with the
                // CID_START_VESSELHEATER_CAL identifier.
                Driver.Main.SetCalibrationStatus(statString, CID_START_VESSELHEATER_CAL);
            }

            /// <summary>
            /// Preflight for the start command. It marks the program as containing a wellness
            /// command, checks each parameter against the shared range constants, and checks the
            /// two set points against each other. Every problem goes to Device.AuditMessage at
            /// CheckSumErrorResult level, and the method never returns early, so all failing checks
            /// are reported in one pass.
            /// </summary>
            private void OnPreflightExecCommand(Symbols.CommandEventArgs args)
            {
                // These defaults of 0 stay when a parameter value is missing and are then
                // range-checked like any other value.
                float setPointCurrent1 = 0;
                float setPointCurrent2 = 0;
                float setMeasuredTemp1 = 0;
                float setMeasuredTemp2 = 0;

                // Set on every preflight of this command, before any check and whether or not the
                // values pass. Nothing here resets it.
                Driver.Main.IsWellnessCmdInPGM = true;
                // Set point 1
                Symbols.IDoubleParameterValue paramValue = args.ParameterValue(args.Command.FindParameter("SetPoint1")) as Symbols.IDoubleParameterValue;
                if (paramValue != null) setPointCurrent1 = (float)(paramValue.Value ?? 0);
                // The bounds are inclusive: a value equal to the min or max constant passes.
                if (setPointCurrent1 < IntegralSPDevice.m_MinSetVesselHeaterCalValue || setPointCurrent1 > IntegralSPDevice.m_MaxSetdVesselHeaterCalValue)
                {
                    string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:SetPoint1", IntegralSPDevice.m_MinSetVesselHeaterCalValue, IntegralSPDevice.m_MaxSetdVesselHeaterCalValue);
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                }

                // Set point 2
                paramValue = args.ParameterValue(args.Command.FindParameter("SetPoint2")) as Symbols.IDoubleParameterValue;
                if (paramValue != null) setPointCurrent2 = (float)(paramValue.Value ?? 0);
                if (setPointCurrent2 < IntegralSPDevice.m_MinSetVesselHeaterCalValue || setPointCurrent2 > IntegralSPDevice.m_MaxSetdVesselHeaterCalValue)
                {
                    string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:SetPoint2", IntegralSPDevice.m_MinSetVesselHeaterCalValue, IntegralSPDevice.m_MaxSetdVesselHeaterCalValue);
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                }

                // SetPoint2 must exceed SetPoint1 by at least 5. For example, 30 and 35 give 5 and
                // pass, 30 and 34 give 4 and are reported, and any SetPoint2 below SetPoint1 gives
                // a negative difference and is reported. This check runs even if a set point
                // already failed its range check.
                if ((setPointCurrent2 - setPointCurrent1) < 5)
                {
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, IntegralSP.Properties.Resources.MSG_Calib_InvalidTempSetPoint);
                }

                // Meadured Temp 1
                paramValue = args.ParameterValue(args.Command.FindParameter("SetMeasuredTemperature1")) as Symbols.IDoubleParameterValue;
                if (paramValue != null) setMeasuredTemp1 = (float)(paramValue.Value ?? 0);
                // Measured temperatures use their own range constants and are not compared with
                // each other or with the set points.
                if (setMeasuredTemp1 < IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue || setMeasuredTemp1 > IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue)
                {
                    string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:MeasuredTemperature1", IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue, IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue);
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                }

                // Meadured Temp 2
                paramValue = args.ParameterValue(args.Command.FindParameter("SetMeasuredTemperature2")) as Symbols.IDoubleParameterValue;
                if (paramValue != null) setMeasuredTemp2 = (float)(paramValue.Value ?? 0);
                if (setMeasuredTemp2 < IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue || setMeasuredTemp2 > IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue)
                {
                    string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:MeasuredTemperature2", IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue, IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue);
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                }
            }

            /// <summary>
            /// Preflight for direct writes to the four input properties. It flags the program as
            /// containing a wellness command, then checks the new value against the range of the
            /// property being written. SetPoint1 is checked against fixed bounds of 15 and 100,
            /// while the other three use the shared constants. A write to any other property gets
            /// no check.
            /// </summary>
            private void OnPreflightSetProperty(Symbols.SetPropertyEventArgs args)
            {
                try
                {
                    // Set before the conversion, so the flag is raised even if the conversion
                    // below throws.
                    Driver.Main.IsWellnessCmdInPGM = true;
                    // Converted once, then compared against whichever property matches. An
                    // exception here or in any check is caught below and reported rather than
                    // passed to the caller.
                    float tempArgValue = FloatFromDoubleEventArgs(args);
                    if (args.Property == m_SetPoint1Property)
                    {
                        // The fixed bounds are inclusive: 15 and 100 pass, while 14.9 and 100.1
                        // are reported.
                        if (tempArgValue < 15
                        ||  tempArgValue > 100)
                        {
                            string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:SetPoint1", 15.0, 100.0);
                            Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                        }
                    }
                    else if(args.Property == m_SetPoint2Property)
                    {
                        if (tempArgValue < IntegralSPDevice.m_MinSetVesselHeaterCalValue
                        ||  tempArgValue > IntegralSPDevice.m_MaxSetdVesselHeaterCalValue)
                        {
                            string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeaterer:SetPoint2", IntegralSPDevice.m_MinSetVesselHeaterCalValue, IntegralSPDevice.m_MaxSetdVesselHeaterCalValue);
                            Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                        }
                    }
                    else if(args.Property == m_SetTemperature1Property)
                    {
                        if (tempArgValue < IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue
                        ||  tempArgValue > IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue)
                        {
                            string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeaterer:MeasuredTemperature1", IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue, IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue);
                            Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                        }
                    }
                    else if(args.Property == m_SetTemperature2Property)
                    {
                        if (tempArgValue < IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue
                        ||  tempArgValue > IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue)
                        {
                            string preErrorStr = string.Format(IntegralSP.Properties.Resources.MSG_InvalidTempCal_Value, "VesselHeater:MeasuredTemperature2", IntegralSPDevice.m_MinMeasuredVesselHeaterCalValue, IntegralSPDevice.m_MaxMeasuredVesselHeaterCalValue);
                            Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, preErrorStr);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception text gets a fixed prefix and is reported at the same audit
                    // level as range failures.
                    string errMsg = string.Format("IntegralSP: OnPreflightSetTempCalibrationProperty: {0}", e.Message);
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, errMsg);
                }
            }

            /// <summary>
            /// Accepts a write to one of the four input properties by storing the converted value
            /// with Update. Writes for any other property are ignored. No range check is made here;
            /// only OnPreflightSetProperty reports range problems.
            /// </summary>
            private void OnSetProperty(Symbols.SetPropertyEventArgs args)
            {
                try
                {
                    // Unlike the float conversion in the preflight, this value is kept as a double
                    // all the way to Update.
                    double value = GetValueDouble(args);
                    if (args.Property == m_SetPoint1Property)
                    {
                        m_SetPoint1Property.Update(value);
                    }
                    else if (args.Property == m_SetPoint2Property)
                    {
                        m_SetPoint2Property.Update(value);
                    }
                    else if (args.Property == m_SetTemperature1Property)
                    {
                        m_SetTemperature1Property.Update(value);
                    }
                    else if (args.Property == m_SetTemperature2Property)
                    {
                        m_SetTemperature2Property.Update(value);
                    }
                }
                catch (Exception e)
                {
                    // Only the bare exception message is reported. If the conversion throws,
                    // Update is never reached and the property keeps its old value.
                    Device.AuditMessage(Symbols.AuditLevel.CheckSumErrorResult, e.Message);
                }
            }
            #endregion


            #region Properties

            /// <summary>
            /// Exposes the symbol created in Create. The handlers use it for their audit messages.
            /// </summary>
            internal Symbols.IDevice Device
            {
                get { return m_Device; }
            }

            internal Driver Driver
            {
                get { return m_Driver; }
            }

            /// <summary>
            /// Double accessors turn a null property value into 0, which for slopes lies outside
            /// the 0.5..2.0 type range. Setters pass the value straight to Update with no check
            /// here.
            /// </summary>
            internal double VesselHeaterSlopeCurValue
            {
                get { return m_VesselHeaterSlopeCurValue.Value ?? 0; }
                set { m_VesselHeaterSlopeCurValue.Update(value); }
            }

            /// <summary>
            /// Date accessors pass strings through unchanged, null included. Nothing here checks
            /// the format or the 32-character limit.
            /// </summary>
            internal string VesselHeaterSlopeCurDate
            {
                get { return m_VesselHeaterSlopeCurDate.Value; }
                set { m_VesselHeaterSlopeCurDate.Update(value); }
            }

            internal double VesselHeaterSlopePrevValue
            {
                get { return m_VesselHeaterSlopePrevValue.Value ?? 0; }
                set { m_VesselHeaterSlopePrevValue.Update(value); }
            }

            internal string VesselHeaterSlopePrevDate
            {
                get { return m_VesselHeaterSlopePrevDate.Value; }
                set { m_VesselHeaterSlopePrevDate.Update(value); }
            }

            internal double VesselHeaterSlopeFacValue
            {
                get { return m_VesselHeaterSlopeFacValue.Value ?? 0; }
                set { m_VesselHeaterSlopeFacValue.Update(value); }
            }

            internal string VesselHeaterSlopeFacDate
            {
                get { return m_VesselHeaterSlopeFacDate.Value; }
                set { m_VesselHeaterSlopeFacDate.Update(value); }
            }

            /// <summary>
            /// Offset accessors follow the same pattern. A null offset also reads as 0, which
            /// matches the offset default set in Create.
            /// </summary>
            internal double VesselHeaterOffsetCurValue
            {
                get { return m_VesselHeaterOffsetCurValue.Value ?? 0; }
                set { m_VesselHeaterOffsetCurValue.Update(value); }
            }

            internal string VesselHeaterOffsetCurDate
            {
                get { return m_VesselHeaterOffsetCurDate.Value; }
                set { m_VesselHeaterOffsetCurDate.Update(value); }
            }

            internal double VesselHeaterOffsetPrevValue
            {
                get { return m_VesselHeaterOffsetPrevValue.Value ?? 0; }
                set { m_VesselHeaterOffsetPrevValue.Update(value); }
            }

            internal string VesselHeaterOffsetPrevDate
            {
                get { return m_VesselHeaterOffsetPrevDate.Value; }
                set { m_VesselHeaterOffsetPrevDate.Update(value); }
            }

            internal double VesselHeaterOffsetFacValue
            {
                get { return m_VesselHeaterOffsetFacValue.Value ?? 0; }
                set { m_VesselHeaterOffsetFacValue.Update(value); }
            }

            internal string VesselHeaterOffsetFacDate
            {
                get { return m_VesselHeaterOffsetFacDate.Value; }
                set { m_VesselHeaterOffsetFacDate.Update(value); }
            }
           #endregion
       }

        internal partial class VialCoolerCalibration
        {
            /// <summary>
            /// Assigns only the driver, so the DDK, device, command and property fields keep their
            /// default null until they are assigned.
            /// </summary>
            public VialCoolerCalibration(Driver driver)
            {
                m_Driver = driver;
            }

            /// <summary>
            /// Readonly, so the driver passed to the constructor stays fixed for the object's
            /// lifetime.
            /// </summary>
            private readonly Driver m_Driver;

            private DDK.IDDK m_DDK;
            private Symbols.IDevice m_Device;

            // Command for vial cooler calibration
            private Symbols.ICommand  m_CmdVialCoolerSlopeCal;

            //Properties
            private Symbols.IDoubleProperty m_SetPoint1Property;
            /// <summary>
            /// Input properties parallel to the vessel heater set: two set points and two measured
            /// temperatures.
            /// </summary>
            private Symbols.IDoubleProperty m_SetTemperature1Property;
            private Symbols.IDoubleProperty m_SetPoint2Property;
            private Symbols.IDoubleProperty m_SetTemperature2Property;

            /// <summary>
            /// Offset and slope records, each with a current, previous and factory value plus a
            /// matching date string, twelve fields in all.
            /// </summary>
            private Symbols.IDoubleProperty m_VialCoolerOffsetCurValue;
            private Symbols.IStringProperty m_VialCoolerOffsetCurDate;

            private Symbols.IDoubleProperty m_VialCoolerSlopeCurValue;
            private Symbols.IStringProperty m_VialCoolerSlopeCurDate;

            private Symbols.IDoubleProperty m_VialCoolerOffsetPrevValue;
            private Symbols.IStringProperty m_VialCoolerOffsetPrevDate;

            private Symbols.IDoubleProperty m_VialCoolerSlopePrevValue;
            private Symbols.IStringProperty m_VialCoolerSlopePrevDate;

            private Symbols.IDoubleProperty m_VialCoolerOffsetFacValue;
            private Symbols.IStringProperty m_VialCoolerOffsetFacDate;

            private Symbols.IDoubleProperty m_VialCoolerSlopeFacValue;
            private Symbols.IStringProperty m_VialCoolerSlopeFacDate;
        }
    }
}
