/*
 * Sets up and runs the vial cooler temperature calibration for the IntegralSP Chromeleon driver.
 * Create registers a device node with a StartVialCoolerCal command that takes two set points and
 * two measured temperatures. It also adds four properties that mirror those inputs, plus slope and
 * offset values with dates for current, previous and factory sets. Preflight handlers for the
 * command and the four properties only range-check and audit warnings, and they set the driver's
 * IsWellnessCmdInPGM flag. On execution the four values are packed as floats into a 32-byte
 * payload and queued through Driver.Main, which also reports whether a calibration is already
 * running. A second nested class holds the fields and driver reference for user analog input
 * calibration.
 */
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using System;

namespace Mivotor.Chromeleon.IntegralSP
{
  /// <summary>
  /// IntegralSP via USB infrastructure device. 
  /// </summary>
  internal partial class IntegralSPDevice
  {
    internal partial class VialCoolerCalibration
    {
      /// <summary>
      /// Registers the device, the calibration command and every property on it, and stores them in
      /// fields. Call it before any handler or accessor runs, because those use the fields assigned
      /// only here.
      /// </summary>
      public void Create(IDDK ddk, string deviceName, IDevice owner)
      {
        m_DDK = ddk;
        // The node's name comes from the caller and its help text comes from a resource. SetOwner
        // then places it under the given parent device.
        m_Device = ddk.CreateDevice(deviceName, Properties.Resources.HID_VialCoolerCal);
        m_Device.SetOwner(owner);
        m_Device.AuditLevel = AuditLevel.Device;

        // A string type of at most 32 characters, reused below as the type of all six date
        // properties.
        var sensorFaultState = ddk.CreateString(32);
        // Shared by the SetPoint1 and SetPoint2 command parameters and properties, so all four
        // take their limits from the outer class's set point constants.
        ITypeDouble tempType = ddk.CreateDouble(m_MinSetVialCoolerCalValue,
                                                m_MaxSetdVialCoolerCalValue, 1);
        tempType.Unit = "°C";
        // Shared by both measured-temperature parameters and properties, with limits from the
        // outer class's measured-value constants.
        ITypeDouble measuredTempType = ddk.CreateDouble(m_MinMeasuredVialCoolerCalValue,
                                                        m_MaxMeasuredVialCoolerCalValue, 1);
        measuredTempType.Unit = "°C";
        // The command's four parameters are read back by name in OnExecCommand and
        // OnPreflightExecCommand, so renaming one here needs the same change there.
        m_CmdVialCoolerSlopeCal
          = m_Device.CreateCommand("StartVialCoolerCal",
                                    Properties.Resources.HID_Calib_VialCooler_Slope);

        m_CmdVialCoolerSlopeCal.AuditLevel = AuditLevel.Device;
        var temp1PointParam = m_CmdVialCoolerSlopeCal.AddParameter("SetPoint1",
                                                                  Properties.Resources.HID_Calib_Temperature_SetPoint1,
                                                                  tempType);
        // Each of the four parameters is marked Required, so the command is meant to carry all of
        // them together.
        temp1PointParam.Required = true;
        temp1PointParam.AuditLevel = AuditLevel.Device;

        var measuredTemp1Param = m_CmdVialCoolerSlopeCal.AddParameter("SetMeasuredTemperature1",
                                                                      Properties.Resources.HID_Calib_Temperature_Measured1,
                                                                      measuredTempType);
        measuredTemp1Param.Required = true;
        measuredTemp1Param.AuditLevel = AuditLevel.Device;

        var temp2PointParam = m_CmdVialCoolerSlopeCal.AddParameter("SetPoint2",
                                                                    Properties.Resources.HID_Calib_Temperature_SetPoint2,
                                                                    tempType);
        temp2PointParam.Required = true;
        temp2PointParam.AuditLevel = AuditLevel.Device;

        var measuredTemp2Param = m_CmdVialCoolerSlopeCal.AddParameter("SetMeasuredTemperature2",
                                                                      Properties.Resources.HID_Calib_Temperature_Measured2,
                                                                      measuredTempType);
        measuredTemp2Param.Required = true;
        measuredTemp2Param.AuditLevel = AuditLevel.Device;

        // OnCommand does the actual work. OnPreflightCommand only checks ranges and warns.
        m_CmdVialCoolerSlopeCal.OnCommand +=
          new CommandEventHandler(OnExecCommand);
        m_CmdVialCoolerSlopeCal.OnPreflightCommand +=
          new CommandEventHandler(OnPreflightExecCommand);

        #region Create Vial Cooler Temperature Calibration Properities

        // These four properties have the same names as the command parameters. OnExecCommand
        // overwrites them with the values it sends, so they show the last inputs used.
        m_SetPoint1Property
          = m_Device.CreateProperty("SetPoint1",
                                     Properties.Resources.HID_Calib_Temperature_SetPoint1,
                                     tempType);
        m_SetPoint1Property.AuditLevel = AuditLevel.Device;
        // Each of the four input properties starts at 4 until it is set or a command runs.
        m_SetPoint1Property.Update(4);
        // OnSetProperty and OnPreflightSetProperty tell the four properties apart by reference
        // comparison. This handler pair is attached only to these four properties.
        m_SetPoint1Property.OnSetProperty +=
          new SetPropertyEventHandler(OnSetProperty);
        m_SetPoint1Property.OnPreflightSetProperty +=
          new SetPropertyEventHandler(OnPreflightSetProperty);

        m_SetTemperature1Property
          = m_Device.CreateProperty("SetMeasuredTemperature1",
                                     Properties.Resources.HID_Calib_Temperature_Measured1,
                                     measuredTempType);
        m_SetTemperature1Property.AuditLevel = AuditLevel.Device;
        m_SetTemperature1Property.Update(4);
        m_SetTemperature1Property.OnSetProperty +=
          new SetPropertyEventHandler(OnSetProperty);
        m_SetTemperature1Property.OnPreflightSetProperty +=
          new SetPropertyEventHandler(OnPreflightSetProperty);

        m_SetPoint2Property
          = m_Device.CreateProperty("SetPoint2",
                                     Properties.Resources.HID_Calib_Temperature_SetPoint2,
                                     tempType);
        m_SetPoint2Property.AuditLevel = AuditLevel.Device;
        m_SetPoint2Property.Update(4);
        m_SetPoint2Property.OnSetProperty +=
          new SetPropertyEventHandler(OnSetProperty);
        m_SetPoint2Property.OnPreflightSetProperty +=
          new SetPropertyEventHandler(OnPreflightSetProperty);

        m_SetTemperature2Property
          = m_Device.CreateProperty("SetMeasuredTemperature2",
                                     Properties.Resources.HID_Calib_Temperature_Measured2,
                                     measuredTempType);
        m_SetTemperature2Property.AuditLevel = AuditLevel.Device;
        m_SetTemperature2Property.Update(4);
        m_SetTemperature2Property.OnSetProperty +=
          new SetPropertyEventHandler(OnSetProperty);
        m_SetTemperature2Property.OnPreflightSetProperty +=
          new SetPropertyEventHandler(OnPreflightSetProperty);

        // Create local parameter
        ITypeDouble fcTypeDouble = ddk.CreateDouble(0.5, 2, 1);
        // Slope values are unitless and limited to 0.5 through 2. Offsets are in °C and limited to
        // −15 through 15.
        ITypeDouble fcOffsetTypeDouble = ddk.CreateDouble(-15, 15, 1);
        fcOffsetTypeDouble.Unit = "°C";

        // Slope values start at 1 and offsets at 0. Other code changes them through the internal
        // accessors at the end of the class.
        m_VialCoolerSlopeCurValue
          = m_Device.CreateProperty("VialCoolerSlopeCurVal",
                                     Properties.Resources.HID_Calib_Data_Parameter,
                                     fcTypeDouble);
        m_VialCoolerSlopeCurValue.Update(1);
        m_VialCoolerSlopeCurValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerSlopeCurDate
          = m_Device.CreateProperty("VialCoolerSlopeCurDate",
                                     Properties.Resources.HID_Calib_Date_Parameter,
                                     sensorFaultState);
        // "---" stands in for a date until an accessor writes a real string. The value must fit
        // the 32-character string type.
        m_VialCoolerSlopeCurDate.Update("---");
        m_VialCoolerSlopeCurDate.AuditLevel = AuditLevel.Device;

        m_VialCoolerSlopePrevValue
          = m_Device.CreateProperty("VialCoolerSlopePrevVal",
                                     Properties.Resources.HID_Calib_Prev_Data_Parameter,
                                     fcTypeDouble);
        m_VialCoolerSlopePrevValue.Update(1);
        m_VialCoolerSlopePrevValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerSlopePrevDate
          = m_Device.CreateProperty("VialCoolerSlopePrevDate",
                                     Properties.Resources.HID_Calib_Prev_Date_Parameter,
                                     sensorFaultState);
        m_VialCoolerSlopePrevDate.Update("---");
        m_VialCoolerSlopePrevDate.AuditLevel = AuditLevel.Device;

        m_VialCoolerSlopeFacValue
          = m_Device.CreateProperty("VialCoolerSlopeFacVal",
                                     Properties.Resources.HID_Calib_Factory_Data_Parameter,
                                     fcTypeDouble);
        m_VialCoolerSlopeFacValue.Update(1);
        m_VialCoolerSlopeFacValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerSlopeFacDate
          = m_Device.CreateProperty("VialCoolerSlopeFacDate",
                                     Properties.Resources.HID_Calib_Factory_Date_Parameter,
                                     sensorFaultState);
        m_VialCoolerSlopeFacDate.Update("---");
        m_VialCoolerSlopeFacDate.AuditLevel = AuditLevel.Device;

        // Offset values use the −15 to 15 °C type and start at 0.
        m_VialCoolerOffsetCurValue
          = m_Device.CreateProperty("VialCoolerOffsetCurVal",
                                     Properties.Resources.HID_Calib_Offset_Data_Parameter,
                                     fcOffsetTypeDouble);
        m_VialCoolerOffsetCurValue.Update(0);
        m_VialCoolerOffsetCurValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerOffsetCurDate
          = m_Device.CreateProperty("VialCoolerOffsetCurDate",
                                     Properties.Resources.HID_Calib_Offset_Date_Parameter,
                                     sensorFaultState);
        m_VialCoolerOffsetCurDate.Update("---");
        m_VialCoolerOffsetCurDate.AuditLevel = AuditLevel.Device;

        m_VialCoolerOffsetPrevValue
          = m_Device.CreateProperty("VialCoolerOffsetPrevVal",
                                     Properties.Resources.HID_Calib_Offset_Prev_Data_Parameter,
                                     fcOffsetTypeDouble);
        m_VialCoolerOffsetPrevValue.Update(0);
        m_VialCoolerOffsetPrevValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerOffsetPrevDate
          = m_Device.CreateProperty("VialCoolerOffsetPrevDate",
                                     Properties.Resources.HID_Calib_Offset_Prev_Date_Parameter,
                                     sensorFaultState);
        m_VialCoolerOffsetPrevDate.Update("---");
        m_VialCoolerOffsetPrevDate.AuditLevel = AuditLevel.Device;

        m_VialCoolerOffsetFacValue
          = m_Device.CreateProperty("VialCoolerOffsetFacVal",
                                     Properties.Resources.HID_Calib_Offset_Factory_Data_Parameter,
                                     fcOffsetTypeDouble);
        m_VialCoolerOffsetFacValue.Update(0);
        m_VialCoolerOffsetFacValue.AuditLevel = AuditLevel.Device;

        m_VialCoolerOffsetFacDate
          = m_Device.CreateProperty("VialCoolerOffsetFacDate",
                                     Properties.Resources.HID_Calib_Offset_Factory_Date_Parameter,
                                     sensorFaultState);
        m_VialCoolerOffsetFacDate.Update("---");
        m_VialCoolerOffsetFacDate.AuditLevel = AuditLevel.Device;

        #endregion Create Vial Cooler Temperature Calibration Properities
      }

      /// <summary>
      /// Packs the four parameters into a binary payload and queues it to the instrument. It then
      /// records that a vial cooler calibration has started.
      /// </summary>
      void OnExecCommand(CommandEventArgs args)
      {
        // While any calibration is running, the command is rejected with an audit error. Nothing
        // is queued and no property is touched.
        if (Driver.Main.IsCalibrationRunning)
        {
          Driver.Main.AuditMessage(AuditLevel.Error,
                                    Properties.Resources.MSG_Calib_Ignore_command);
          return;
        }

        // Parameter: SetPoint1, SetMeasuredTemperature1, SetPoint2, SetMeasuredTemperature2
        byte[] cmd = new byte[32];
        byte[] floatBytes = new byte[10];
        // Write cursor into cmd. Each value advances it by 4, so after four values it is 16.
        int i = 0;
        float sp1Value = 0.0f;
        float sp2Value = 0.0f;
        float q1Value = 0.0f;
        float q2Value = 0.0f;

        IDoubleParameterValue dpV;

        dpV = args.ParameterValue(
                args.Command.FindParameter("SetPoint1")) as IDoubleParameterValue;
        if (dpV != null)
        {
          // A missing or null parameter value becomes 0.0. The double is then narrowed to float,
          // because the payload holds 4-byte floats.
          sp1Value = (float)(dpV.Value ?? default);
        }
        // Mirrors the sent value into its property so the user interface shows what was used.
        m_SetPoint1Property.Update(sp1Value);

        // BitConverter writes the float in the machine's byte order. SetPoint1 fills cmd[0..3].
        floatBytes = BitConverter.GetBytes(sp1Value);
        for (int j = 0; j < 4; j++)
        {
          cmd[i++] = floatBytes[j];
        }

        // The payload order is SetPoint1, SetPoint2, Measured1, Measured2. This is not the order
        // in which the parameters are declared in Create, so keep it as is when editing. SetPoint2
        // fills cmd[4..7].
        dpV = args.ParameterValue(
                args.Command.FindParameter("SetPoint2")) as IDoubleParameterValue;
        if (dpV != null)
        {
          sp2Value = (float)(dpV.Value ?? default);
        }
        m_SetPoint2Property.Update(sp2Value);

        floatBytes = BitConverter.GetBytes(sp2Value);
        for (int j = 0; j < 4; j++)
        {
          cmd[i++] = floatBytes[j];
        }

        // The first measured temperature fills cmd[8..11].
        dpV = args.ParameterValue(
                args.Command.FindParameter("SetMeasuredTemperature1")) as IDoubleParameterValue;
        if (dpV != null)
        {
          q1Value = (float)(dpV.Value ?? default);
        }
        m_SetTemperature1Property.Update(q1Value);

        floatBytes = BitConverter.GetBytes(q1Value);
        for (int j = 0; j < 4; j++)
        {
          cmd[i++] = floatBytes[j];
        }

        // The second measured temperature fills cmd[12..15]. Bytes 16 to 31 stay zero.
        dpV = args.ParameterValue(
                args.Command.FindParameter("SetMeasuredTemperature2")) as IDoubleParameterValue;
        if (dpV != null)
        {
          q2Value = (float)(dpV.Value ?? default);
        }
        m_SetTemperature2Property.Update(q2Value);

        floatBytes = BitConverter.GetBytes(q2Value);
        for (int j = 0; j < 4; j++)
        {
          cmd[i++] = floatBytes[j];
        }

        // Queues the payload with the command's retention time and the fixed codes shown.
        // Driver.Main handles sending it.
        Driver.Main.QueueCmd(args.RetentionTime, 0x0000, 0x0208, cmd, 0x0010);

        string msg
          = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START,
                           "Vial Cooler");

        // Sets the driver's calibration status with the vial cooler start identifier and the
        // formatted start message.
        Driver.Main.SetCalibrationStatus(msg, CID_START_VIALCOOLER_CAL);
      }

      /// <summary>
      /// Validates the command's parameters when a program is checked. Every finding is audited as
      /// a Warning. The handler never returns early and never changes args.
      /// </summary>
      void OnPreflightExecCommand(CommandEventArgs args)
      {
        float sp1Value = 0.0f;
        float sp2Value = 0.0f;
        float q1Value = 0.0f;
        float q2Value = 0.0f;

        // Marks that the program being checked contains a calibration-type command.
        Driver.Main.IsWellnessCmdInPGM = true;

        IDoubleParameterValue dpV;

        #region Parameter Temp Calibration (SetPoint1)

        dpV = args.ParameterValue(
        args.Command.FindParameter("SetPoint1")) as IDoubleParameterValue;
        if (dpV != null)
        {
          sp1Value = (float)(dpV.Value ?? default);
        }
        // SetPoint1 is checked against fixed limits of 4 and 15, not against the type constants
        // used for SetPoint2. A value of 3.5 gives a warning.
        if (sp1Value < 4.0f ||
            sp1Value > 15.0f)
        {
          string msg
            = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                            "VialCooler:SetPoint1",
                            4.0,
                            15.0);
          Device.AuditMessage(AuditLevel.Warning, msg);
        }

        #endregion Parameter Temp Calibration  (SetPoint1)

        #region Parameter Temp Calibration  (SetPoint2)

        dpV = args.ParameterValue(
          args.Command.FindParameter("SetPoint2")) as IDoubleParameterValue;
        if (dpV != null)
        {
          sp2Value = (float)(dpV.Value ?? default);
        }
        // SetPoint2 is checked against the same outer constants that set tempType's range in
        // Create.
        if (sp2Value < IntegralSPDevice.m_MinSetVialCoolerCalValue ||
            sp2Value > IntegralSPDevice.m_MaxSetdVialCoolerCalValue)
        {
          string msg
            = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                            "VialCooler:SetPoint2",
                            IntegralSPDevice.m_MinSetVialCoolerCalValue,
                            IntegralSPDevice.m_MaxSetdVialCoolerCalValue);
          Device.AuditMessage(AuditLevel.Warning, msg);
        }

        // The second set point must be at least 5 °C above the first. For example, 6 and 10 differ
        // by 4 and warn, while 6 and 11 differ by 5 and pass. If SetPoint2 is below SetPoint1, the
        // difference is negative and also warns.
        if (sp2Value - sp1Value < 5.0f)
        {
          Device.AuditMessage(AuditLevel.Warning,
                              Properties.Resources.MSG_Calib_InvalidTempSetPoint);
        }

        #endregion Parameter Temp Calibration  (SetPoint2)

        #region Parameter Temp Calibration  (Measured Temperature 1)

        dpV = args.ParameterValue(
                args.Command.FindParameter("SetMeasuredTemperature1")) as IDoubleParameterValue;
        if (dpV != null)
        {
          q1Value = (float)(dpV.Value ?? default);
        }
        // Measured temperatures are checked against the measured-value constants. A missing value
        // counts as 0.0 and is checked like any other value.
        if (q1Value < IntegralSPDevice.m_MinMeasuredVialCoolerCalValue ||
            q1Value > IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue)
        {
          string msg
            = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                            "VialCooler:MeasuredTemperature1",
                            IntegralSPDevice.m_MinMeasuredVialCoolerCalValue,
                            IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue);
          Device.AuditMessage(AuditLevel.Warning, msg);
        }

        #endregion Parameter Temp Calibration  (Measured Temperature 1)

        #region Parameter Temp Calibration  (Measured Temperature 2)

        dpV = args.ParameterValue(
                args.Command.FindParameter("SetMeasuredTemperature2")) as IDoubleParameterValue;
        if (dpV != null)
        {
          q2Value = (float)(dpV.Value ?? default);
        }
        if (q2Value < IntegralSPDevice.m_MinMeasuredVialCoolerCalValue ||
            q2Value > IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue)
        {
          string msg
            = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                            "VialCooler:MeasuredTemperature2",
                            IntegralSPDevice.m_MinMeasuredVialCoolerCalValue,
                            IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue);
          Device.AuditMessage(AuditLevel.Warning, msg);
        }

        #endregion Parameter Temp Calibration  (Measured Temperature 2)
      }

      /// <summary>
      /// Runs when one of the four input properties is set in a program. It applies the same range
      /// rules as the command preflight, except the 5 °C gap check, which needs both set points
      /// together.
      /// </summary>
      void OnPreflightSetProperty(SetPropertyEventArgs args)
      {
        try
        {
          // Marks that the program touches calibration, just as the command preflight does.
          Driver.Main.IsWellnessCmdInPGM = true;

          // Converts the incoming value with the outer class's helper. If the helper throws, the
          // catch below reports the exception as a warning instead of passing it on.
          float value = IntegralSPDevice.FloatFromDoubleEventArgs(args);

          // SetPoint1
          if (args.Property == m_SetPoint1Property)
          {
            // Uses the same fixed 4 to 15 limits as the command preflight's SetPoint1 check.
            if (value < 4.0f ||
                value > 15.0f)
            {
              string msg
                = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                                "VialCooler:SetPoint1",
                                4.0,
                                15.0);
              Device.AuditMessage(AuditLevel.Warning, msg);
            }
          }
          // SetPoint2
          else if (args.Property == m_SetPoint2Property)
          {
            if (value < IntegralSPDevice.m_MinSetVialCoolerCalValue ||
                value > IntegralSPDevice.m_MaxSetdVialCoolerCalValue)
            {
              string msg
                = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                                "VialCooler:SetPoint2",
                                IntegralSPDevice.m_MinSetVialCoolerCalValue,
                                IntegralSPDevice.m_MaxSetdVialCoolerCalValue);
              Device.AuditMessage(AuditLevel.Warning, msg);
            }
          }
          // Measured 1
          else if (args.Property == m_SetTemperature1Property)
          {
            if (value < IntegralSPDevice.m_MinMeasuredVialCoolerCalValue ||
                value > IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue)
            {
              string msg
                = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                                "VialCooler:MeasuredTemperature1",
                                IntegralSPDevice.m_MinMeasuredVialCoolerCalValue,
                                IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue);
              Device.AuditMessage(AuditLevel.Warning, msg);
            }
          }
          // Measured 2
          else if (args.Property == m_SetTemperature2Property)
          {
            if (value < IntegralSPDevice.m_MinMeasuredVialCoolerCalValue ||
                value > IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue)
            {
              string msg
                = string.Format(Properties.Resources.MSG_InvalidTempCal_Value,
                                "VialCooler:MeasuredTemperature2",
                                IntegralSPDevice.m_MinMeasuredVialCoolerCalValue,
                                IntegralSPDevice.m_MaxMeasuredVialCoolerCalValue);
              Device.AuditMessage(AuditLevel.Warning, msg);
            }
          }
        }
        catch (Exception e)
        {
          // Any exception here is reported as a Warning that carries its message, and is not
          // rethrown.
          string msg
            = "IntegralSP: OnPreflightSetVialCoolerTempCalibrationProperty: " + e.Message;
          Device.AuditMessage(AuditLevel.Warning, msg);
        }
      }

      /// <summary>
      /// Stores a directly set value into whichever of the four input properties raised the event.
      /// Any other property falls through with no effect.
      /// </summary>
      void OnSetProperty(SetPropertyEventArgs args)
      {
        try
        {
          // The value is narrowed to float, as in the command path, before it is stored.
          float value = IntegralSPDevice.FloatFromDoubleEventArgs(args);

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
          // Conversion or update failures become a Warning audit message and are not rethrown.
          string msg
            = string.Format("IntegralSP: OnSetVialCoolerTempCalibrationProperty: {0}",
                            e.Message);
          Device.AuditMessage(AuditLevel.Warning, msg);
        }
      }

      /// <summary>
      /// The device node created in Create. The handlers use it for their warning audit messages.
      /// </summary>
      internal IDevice Device
      {
        get
        {
          return m_Device;
        }
      }

      /// <summary>
      /// Returns the m_Driver field. Handlers reach the shared instrument state through
      /// Driver.Main.
      /// </summary>
      internal Driver Driver
      {
        get
        {
          return m_Driver;
        }
      }

      /// <summary>
      /// Returns 0.0 when the property holds no value. The setter writes straight into the
      /// property.
      /// </summary>
      internal double VialCoolerSlopeCurValue
      {
        get
        {
          return m_VialCoolerSlopeCurValue.Value ?? default;
        }
        set
        {
          m_VialCoolerSlopeCurValue.Update(value);
        }
      }

      /// <summary>
      /// Date accessors pass strings through unchanged. They read "---" until something else is
      /// written.
      /// </summary>
      internal string VialCoolerSlopeCurDate
      {
        get
        {
          return m_VialCoolerSlopeCurDate.Value;
        }
        set
        {
          m_VialCoolerSlopeCurDate.Update(value);
        }
      }

      /// <summary>
      /// Previous slope value, 0.0 when unset.
      /// </summary>
      internal double VialCoolerSlopePrevValue
      {
        get
        {
          return m_VialCoolerSlopePrevValue.Value ?? default;
        }
        set
        {
          m_VialCoolerSlopePrevValue.Update(value);
        }
      }

      internal string VialCoolerSlopePrevDate
      {
        get
        {
          return m_VialCoolerSlopePrevDate.Value;
        }
        set
        {
          m_VialCoolerSlopePrevDate.Update(value);
        }
      }

      /// <summary>
      /// Factory slope value, 0.0 when unset.
      /// </summary>
      internal double VialCoolerSlopeFacValue
      {
        get
        {
          return m_VialCoolerSlopeFacValue.Value ?? default;
        }
        set
        {
          m_VialCoolerSlopeFacValue.Update(value);
        }
      }

      internal string VialCoolerSlopeFacDate
      {
        get
        {
          return m_VialCoolerSlopeFacDate.Value;
        }
        set
        {
          m_VialCoolerSlopeFacDate.Update(value);
        }
      }

      /// <summary>
      /// Current offset in °C, 0.0 when unset.
      /// </summary>
      internal double VialCoolerOffsetCurValue
      {
        get
        {
          return m_VialCoolerOffsetCurValue.Value ?? default;
        }
        set
        {
          m_VialCoolerOffsetCurValue.Update(value);
        }
      }

      internal string VialCoolerOffsetCurDate
      {
        get
        {
          return m_VialCoolerOffsetCurDate.Value;
        }
        set
        {
          m_VialCoolerOffsetCurDate.Update(value);
        }
      }

      /// <summary>
      /// Previous offset, 0.0 when unset.
      /// </summary>
      internal double VialCoolerOffsetPrevValue
      {
        get
        {
          return m_VialCoolerOffsetPrevValue.Value ?? default;
        }
        set
        {
          m_VialCoolerOffsetPrevValue.Update(value);
        }
      }

      internal string VialCoolerOffsetPrevDate
      {
        get
        {
          return m_VialCoolerOffsetPrevDate.Value;
        }
        set
        {
          m_VialCoolerOffsetPrevDate.Update(value);
        }
      }

      /// <summary>
      /// Factory offset, 0.0 when unset.
      /// </summary>
      internal double VialCoolerOffsetFacValue
      {
        get
        {
          return m_VialCoolerOffsetFacValue.Value ?? default;
        }
        set
        {
          m_VialCoolerOffsetFacValue.Update(value);
        }
      }

      /// <summary>
      /// Factory offset date, "---" until written.
      /// </summary>
      internal string VialCoolerOffsetFacDate
      {
        get
        {
          return m_VialCoolerOffsetFacDate.Value;
        }
        set
        {
          m_VialCoolerOffsetFacDate.Update(value);
        }
      }
    }

    internal partial class UserAnalogInputCalibration
    {
      /// <summary>
      /// Holds the same kind of slope and offset data sets as the vial cooler class, but for an
      /// analog input, with separate slope and offset commands.
      /// </summary>
      IDDK m_DDK;
      IDevice m_Device;
      /// <summary>
      /// Set once by the constructor and never reassigned.
      /// </summary>
      readonly Driver m_Driver;

      int m_AnaID;
      /// <summary>
      /// One command for the slope calibration and one for the offset calibration.
      /// </summary>
      ICommand m_CmdAnalogInputSlopeCal;
      ICommand m_CmdAnalogInputOffsetCal;

      // Calibraion Analog Input Input calibration
      IDoubleProperty m_SetVoltageProperty;

      // CurrentValue
      IDoubleProperty m_SlopeCurValue;
      /// <summary>
      /// Each slope and offset value below has a matching date string, kept as current, previous
      /// and factory pairs.
      /// </summary>
      IStringProperty m_SlopeCurDate;

      // Previous Parameter
      IDoubleProperty m_SlopePrevValue;
      IStringProperty m_SlopePrevDate;

      //Factory Parameter
      IDoubleProperty m_SlopeFacValue;
      IStringProperty m_SlopeFacDate;

      // Current parameter
      IDoubleProperty m_OffsetCurValue;
      IStringProperty m_OffsetCurDate;

      // Previous parameter
      IDoubleProperty m_OffsetPrevValue;
      IStringProperty m_OffsetPrevDate;

      // Factory parameter
      IDoubleProperty m_OffsetFacValue;
      IStringProperty m_OffsetFacDate;

      /// <summary>
      /// Only stores the driver reference. The other fields stay null here.
      /// </summary>
      public UserAnalogInputCalibration(Driver driver)
      {
        m_Driver = driver;
      }
    }
  }
}
