/*
 * Publishes pressure transducer, flow sensor and ambient temperature calibration as Chromeleon DDK
 * sub-devices of the IntegralSP device. Each calibration object holds DDK properties for the
 * current, previous and factory value and date of a slope and an offset. Typed wrappers read a
 * null double as 0 and write through Update. Preflight handlers mark Driver.Main as having a
 * wellness command in the program and audit out-of-range inputs as errors. At run time the command
 * handlers refuse to start while a calibration is running; otherwise they queue a numeric command
 * on Driver.Main and set its calibration status.
 */
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.IntegralSP
{
 internal partial class IntegralSPDevice
 {
    /// <summary>
    /// /Calibration of the pressure transducer
    /// </summary>
    internal partial class PressureTransducerCalibration
    {
       /// <summary>
       /// The device that is associated with this object.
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
       /// Current transducer slope. An unset DDK value reads as 0, so a caller cannot tell an unset
       /// slope from a real zero. The setter writes through the property's Update.
       /// </summary>
       internal double PresTranSlopeCurValue
       {
          get
          {
             return m_PTSlopeCurValue.Value ?? 0;
          }
          set
          {
             m_PTSlopeCurValue.Update(value);
          }
       }
       /// <summary>
       /// Date text for the current slope, returned as the DDK property holds it, with no
       /// substitution for an unset value.
       /// </summary>
       internal string PresTranSlopeCurDate
       {
          get
          {
             return m_PTSlopeCurDate.Value;
          }
          set
          {
             m_PTSlopeCurDate.Update(value);
          }
       }
       /// <summary>
       /// Previous slope, with the same null-to-0 read as the current value.
       /// </summary>
       internal double PresTranSlopePrevValue
       {
          get
          {
             return m_PTSlopePrevValue.Value ?? 0;
          }
          set
          {
             m_PTSlopePrevValue.Update(value);
          }
       }
       internal string PresTranSlopePrevDate
       {
          get
          {
             return m_PTSlopePrevDate.Value;
          }
          set
          {
             m_PTSlopePrevDate.Update(value);
          }
       }
       /// <summary>
       /// Factory slope, with the same null-to-0 read. The three slope values and dates form
       /// current, previous and factory pairs.
       /// </summary>
       internal double PresTranSlopeFacValue
       {
          get
          {
             return m_PTSlopeFacValue.Value ?? 0;
          }
          set
          {
             m_PTSlopeFacValue.Update(value);
          }
       }
       internal string PresTranSlopeFacDate
       {
          get
          {
             return m_PTSlopeFacDate.Value;
          }
          set
          {
             m_PTSlopeFacDate.Update(value);
          }
       }

       /// <summary>
       /// Current transducer offset. It follows the same pattern as the slope group, with null read
       /// as 0.
       /// </summary>
       internal double PresTranOffsetCurValue
       {
          get
          {
             return m_PTOffsetCurValue.Value ?? 0;
          }
          set
          {
             m_PTOffsetCurValue.Update(value);
          }
       }
       internal string PresTranOffsetCurDate
       {
          get
          {
             return m_PTOffsetCurDate.Value;
          }
          set
          {
             m_PTOffsetCurDate.Update(value);
          }
       }
       /// <summary>
       /// Previous offset, with null read as 0.
       /// </summary>
       internal double PresTranOffsetPrevValue
       {
          get
          {
             return m_PTOffsetPrevValue.Value ?? 0;
          }
          set
          {
             m_PTOffsetPrevValue.Update(value);
          }
       }
       internal string PresTranOffsetPrevDate
       {
          get
          {
             return m_PTOffsetPrevDate.Value;
          }
          set
          {
             m_PTOffsetPrevDate.Update(value);
          }
       }
       /// <summary>
       /// Factory offset, with null read as 0.
       /// </summary>
       internal double PresTranOffsetFacValue
       {
          get
          {
             return m_PTOffsetFacValue.Value ?? 0;
          }
          set
          {
             m_PTOffsetFacValue.Update(value);
          }
       }
       internal string PresTranOffsetFacDate
       {
          get
          {
             return m_PTOffsetFacDate.Value;
          }
          set
          {
             m_PTOffsetFacDate.Update(value);
          }
       }
       /// <summary>
       /// Runs a pressure slope or offset calibration command after preflight, translating it into
       /// a queued instrument command and a calibration status on Driver.Main.
       /// </summary>
       private void OnExecCommand(Symbols.CommandEventArgs args)
       {
          // Only one calibration may run at a time. While Main reports one running, the command is
          // audited as ignored and nothing is queued or changed.
          if (this.Driver.Main.IsCalibrationRunning)
          {
             this.Driver.Main.AuditMessage(Symbols.AuditLevel.Message, Mivotor.Chromeleon.IntegralSP.Properties.Resources.MSG_Calib_Ignore_command);
             return;
          }
          // Dispatch compares the command reference against the two command objects this class
          // owns. Any other command falls through with no effect.
          if (args.Command == m_CmdPTSlopeCurCalib)
          {
             float setReadValue = 0;
             // If the SetReadValue parameter is missing or is not a double value, setReadValue
             // stays 0. A present but empty value also gives 0 through GetValueOrDefault. The
             // double is narrowed to float for the queued command.
             if (args.ParameterValue(args.Command.FindParameter("SetReadValue")) is Symbols.IDoubleParameterValue setReadValueParam)
                setReadValue = (float)setReadValueParam.Value.GetValueOrDefault();
             // Mirrors the used value into the SetReadValue property so it shows the last value
             // sent. Range checks live only in the preflight handlers, so this path forwards the
             // value as read.
             m_SetReadValueProperty.Update((double)setReadValue);
             // Queues command code 514 carrying the value at the command's retention time. The
             // offset branch below queues 513 with no value.
             Driver.Main.QueueCmd(args.RetentionTime, 0, 514, setReadValue);
             // show message and change cursor
             string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Pressure Slope");
             // The status is set after queuing, with a message naming the calibration and a start
             // ID passed on to Main.
             this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_PRESSURESLOPE_CAL);
          }
          else if (args.Command == m_CmdPTOffsetCurCalib)
          {
             Driver.Main.QueueCmd(args.RetentionTime, 0, 513);
             // show message and change cursor
             string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Pressure Offset");
             this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_PRESSUREOFFSET_CAL);
          }
       }
       /// <summary>
       /// Validates a pressure calibration command before a program runs. It reports problems as
       /// error audits and does not change the command.
       /// </summary>
       private void OnPreflightExecCommand(Symbols.CommandEventArgs args)
       {
          // Every preflight of these commands sets the wellness flag on Main, whether or not the
          // value is valid and for either command.
          this.Driver.Main.IsWellnessCmdInPGM = true;
          if (args.Command == m_CmdPTSlopeCurCalib)
          {
             float setReadValue = 0;
             if (args.ParameterValue(args.Command.FindParameter("SetReadValue")) is Symbols.IDoubleParameterValue setReadValueParam)
                setReadValue = (float)setReadValueParam.Value.GetValueOrDefault();
             // Bounds are inclusive: 10 and 5000 pass, while 9.9 or 5000.1 fail. A missing
             // parameter gives 0 and so fails. The failure is only audited; the method neither
             // returns early nor alters args.
             if (setReadValue < 10 || setReadValue > 5000)
             {
                string msg = string.Format(Properties.Resources.MSG_Trans_Slope_Calib_Value_Error, 10.0, 5000.0);
                Device.AuditMessage(Symbols.AuditLevel.Error, msg);
             }
          }
       }
       /// <summary>
       /// Preflight for setting the SetReadValue property directly. It uses the same 10 to 5000
       /// inclusive check as the slope command parameter.
       /// </summary>
       private void OnPreflightSetProperty(Symbols.SetPropertyEventArgs args)
       {
          try
          {
             // The wellness flag is set for any property preflight routed here, before the
             // property check.
             this.Driver.Main.IsWellnessCmdInPGM = true;
             if (args.Property == m_SetReadValueProperty) 
             {
                // FloatFromDoubleEventArgs narrows the new value to float. Any exception it throws
                // is caught below and turned into an audit.
                float setReadValue = FloatFromDoubleEventArgs(args);
                if (setReadValue < 10 || setReadValue > 5000)
                {
                   string msg = string.Format(Properties.Resources.MSG_Trans_Slope_Calib_Value_Error, 10.0, 5000.0);
                   Device.AuditMessage(Symbols.AuditLevel.Error, msg);
                }
             }
          }
          catch (Exception ex)
          {
             // Exceptions become an error audit naming the handler, so a bad value does not escape
             // the DDK event.
             string msg = string.Format("IntegralSP: OnPreflightTransSlopeCalibrationProperty: {0}", ex.Message);
             Device.AuditMessage(Symbols.AuditLevel.Error, msg);
          }
       }
       /// <summary>
       /// Stores a new SetReadValue without a range check. The range is checked only during
       /// preflight.
       /// </summary>
       private void OnSetProperty(Symbols.SetPropertyEventArgs args)
       {
          try
          {
             if (args.Property == m_SetReadValueProperty) 
             {
                float setReadValue = FloatFromDoubleEventArgs(args);
                // The float is widened back to double, so the stored value carries float
                // precision. For example, 100.1 is stored as about 100.09999847.
                m_SetReadValueProperty.Update((double)setReadValue);
             }
          }
          catch (Exception ex)
          {
             string msg = string.Format("IntegralSP: OnSetTransSlopeCalibrationProperty: {0}", ex.Message);
             Device.AuditMessage(Symbols.AuditLevel.Error, msg);
          }
       }
    }

    /// <summary>
    /// /Calibration of the flow sensor
    /// </summary>
    internal class FlowSensorCalibration
    {
       /// <summary>
       /// Set by Create. Until Create runs, this field, the device and every command and property
       /// field are null, and the wrappers and handlers would fail.
       /// </summary>
       private Chromeleon.DDK.IDDK m_DDK = null;
       private Symbols.IDevice m_Device = null;
       /// <summary>
       /// Gives access to Driver.Main, which queues instrument commands and tracks the calibration
       /// state shared across calibration objects.
       /// </summary>
       private readonly Driver m_Driver;
       /// <summary>
       /// Zero-based sensor index from Create. It selects which command codes OnExecCommand queues,
       /// and only 0 and 1 are handled.
       /// </summary>
       private int m_ID;
       private Symbols.ICommand m_CmdFlowSensorSlopeCalib;
       private Symbols.ICommand m_CmdFlowSensorOffsetCalib;
       /// <summary>
       /// Holds the measured flow rate last entered, either set directly or copied from the slope
       /// command parameter.
       /// </summary>
       private Symbols.IDoubleProperty m_SetFlowRateProperty;
       /// <summary>
       /// Slope and offset each keep current, previous and factory value and date properties.
       /// </summary>
       private Symbols.IDoubleProperty m_FlowSensorSlopeCurValue;
       private Symbols.IStringProperty m_FlowSensorSlopeCurDate;
       private Symbols.IDoubleProperty m_FlowSensorSlopePrevValue;
       private Symbols.IStringProperty m_FlowSensorSlopePrevDate;
       private Symbols.IDoubleProperty m_FlowSensorSlopeFacValue;
       private Symbols.IStringProperty m_FlowSensorSlopeFacDate;
       private Symbols.IDoubleProperty m_FlowSensorOffsetCurValue;
       private Symbols.IStringProperty m_FlowSensorOffsetCurDate;
       private Symbols.IDoubleProperty m_FlowSensorOffsetPrevValue;
       private Symbols.IStringProperty m_FlowSensorOffsetPrevDate;
       private Symbols.IDoubleProperty m_FlowSensorOffsetFacValue;
       private Symbols.IStringProperty m_FlowSensorOffsetFacDate;

       /// <summary>
       /// Only stores the driver. Create must run before the object is used.
       /// </summary>
       public FlowSensorCalibration(Driver driver)
       {
          m_Driver = driver;
       }

       /// <summary>
       /// Create a device to symbolize the FlowSensorCalibration instance
       /// </summary>
       public void Create(Chromeleon.DDK.IDDK ddk, string deviceName, Symbols.IDevice owner, int index)
       {
          // Builds the DDK sub-device with its commands and properties and wires the handlers, so
          // it must run once before any command or property event.
          m_DDK = ddk;
          // The hint shows index + 1, so index 0 appears as sensor 1.
          string hint = string.Format(Properties.Resources.HID_FlowSensorCal, index + 1);
          m_Device = ddk.CreateDevice(deviceName, hint);
          // Attaches the sub-device to the owning IntegralSP device.
          m_Device.SetOwner(owner);
          // The index is kept for command-code selection in OnExecCommand.
          m_ID = index;

          // Device, commands, parameter and properties are all at Service audit level.
          m_Device.AuditLevel = Symbols.AuditLevel.Service;

          // Slope values use bounds 0.5 and 2, and offset values use -1 and 1 in mL/min, both with
          // 4 digits. Dates are strings of up to 32 characters.
          Symbols.ITypeDouble typeDouble = ddk.CreateDouble(0.5, 2, 4);
          Symbols.ITypeDouble typeDoubleOffset = ddk.CreateDouble(-1, 1, 4);
          typeDoubleOffset.Unit = "mL/min";
          Symbols.ITypeString typeString = ddk.CreateString(32);
          // The measured-flow type takes its bounds from m_MinFlowSensorCalSlopeValue and
          // m_MaxFlowSensorCalSlopeValue, the same pair the preflight handlers check against.
          Symbols.ITypeDouble typeDoubleSlope = ddk.CreateDouble(m_MinFlowSensorCalSlopeValue, m_MaxFlowSensorCalSlopeValue, 1);
          typeDoubleSlope.Unit = "mL/min";

          m_CmdFlowSensorSlopeCalib = m_Device.CreateCommand("StartFlowSensorSlopeCal", Properties.Resources.HID_Calib_FlowSensor_Slope);
          m_CmdFlowSensorSlopeCalib.AuditLevel = Symbols.AuditLevel.Service;
          // The parameter is required. Its name must match the FindParameter lookup in both
          // command handlers, or the value silently becomes 0.
          Symbols.IDoubleParameter param = m_CmdFlowSensorSlopeCalib.AddParameter("SetMeasuredFlowRate", Properties.Resources.HID_Calib_FlowSensor_Slope_Value, typeDoubleSlope);
          param.Required = true;
          param.AuditLevel = Symbols.AuditLevel.Service;
          // Both commands share OnExecCommand and OnPreflightExecCommand, which tell them apart by
          // reference.
          m_CmdFlowSensorSlopeCalib.OnCommand += new Symbols.CommandEventHandler(OnExecCommand);
          m_CmdFlowSensorSlopeCalib.OnPreflightCommand += new Symbols.CommandEventHandler(OnPreflightExecCommand);

          // This property has the same name and type as the command parameter, so the measured
          // rate can also be set on its own. Sets pass through OnPreflightSetProperty and
          // OnSetProperty.
          m_SetFlowRateProperty = m_Device.CreateProperty("SetMeasuredFlowRate", Properties.Resources.HID_Calib_FlowSensor_Slope_Value, typeDoubleSlope);
          m_SetFlowRateProperty.AuditLevel = Symbols.AuditLevel.Service;
          m_SetFlowRateProperty.Update(0.0);
          m_SetFlowRateProperty.OnSetProperty += new Symbols.SetPropertyEventHandler(OnSetProperty);
          m_SetFlowRateProperty.OnPreflightSetProperty += OnPreflightSetProperty;

          // Stored values start at 0.0 and dates at "---" until the wrappers write real data.
          m_FlowSensorSlopeCurValue = m_Device.CreateProperty("FlowSensorSlopeCurVal", Properties.Resources.HID_Calib_Data_Parameter, typeDouble);
          m_FlowSensorSlopeCurValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopeCurValue.Update(0.0);
          m_FlowSensorSlopeCurDate = m_Device.CreateProperty("FlowSensorSlopeCurDate", Properties.Resources.HID_Calib_Date_Parameter, typeString);
          m_FlowSensorSlopeCurDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopeCurDate.Update("---");

          m_FlowSensorSlopePrevValue = m_Device.CreateProperty("FlowSensorSlopePrevVal", Properties.Resources.HID_Calib_Prev_Data_Parameter, typeDouble);
          m_FlowSensorSlopePrevValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopePrevValue.Update(0.0);
          m_FlowSensorSlopePrevDate = m_Device.CreateProperty("FlowSensorSlopePrevDate", Properties.Resources.HID_Calib_Prev_Date_Parameter, typeString);
          m_FlowSensorSlopePrevDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopePrevDate.Update("---");

          m_FlowSensorSlopeFacValue = m_Device.CreateProperty("FlowSensorSlopeFacVal", Properties.Resources.HID_Calib_Factory_Data_Parameter, typeDouble);
          m_FlowSensorSlopeFacValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopeFacValue.Update(0.0);
          m_FlowSensorSlopeFacDate = m_Device.CreateProperty("FlowSensorSlopeFacDate", Properties.Resources.HID_Calib_Factory_Date_Parameter, typeString);
          m_FlowSensorSlopeFacDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorSlopeFacDate.Update("---");

          // The offset command takes no parameter, since its queued command carries no value.
          m_CmdFlowSensorOffsetCalib = m_Device.CreateCommand("StartFlowSensorOffsetCal", Properties.Resources.HID_Calib_FlowSensor_Offset);
          m_CmdFlowSensorOffsetCalib.AuditLevel = Symbols.AuditLevel.Service;
          m_CmdFlowSensorOffsetCalib.OnCommand += new Symbols.CommandEventHandler(OnExecCommand);
          m_CmdFlowSensorOffsetCalib.OnPreflightCommand += new Symbols.CommandEventHandler(OnPreflightExecCommand);

          // Offset values use the -1 to 1 mL/min type rather than the slope type.
          m_FlowSensorOffsetCurValue = m_Device.CreateProperty("FlowSensorOffsetCurVal", Properties.Resources.HID_Calib_Offset_Data_Parameter, typeDoubleOffset);
          m_FlowSensorOffsetCurValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetCurValue.Update(0.0);
          m_FlowSensorOffsetCurDate = m_Device.CreateProperty("FlowSensorOffsetCurDate", Properties.Resources.HID_Calib_Offset_Date_Parameter, typeString);
          m_FlowSensorOffsetCurDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetCurDate.Update("---");

          m_FlowSensorOffsetPrevValue = m_Device.CreateProperty("FlowSensorOffsetPrevVal", Properties.Resources.HID_Calib_Offset_Prev_Data_Parameter, typeDoubleOffset);
          m_FlowSensorOffsetPrevValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetPrevValue.Update(0.0);
          m_FlowSensorOffsetPrevDate = m_Device.CreateProperty("FlowSensorOffsetPrevDate", Properties.Resources.HID_Calib_Offset_Prev_Date_Parameter, typeString);
          m_FlowSensorOffsetPrevDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetPrevDate.Update("---");

          m_FlowSensorOffsetFacValue = m_Device.CreateProperty("FlowSensorOffsetFacVal", Properties.Resources.HID_Calib_Offset_Factory_Data_Parameter, typeDoubleOffset);
          m_FlowSensorOffsetFacValue.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetFacValue.Update(0.0);
          m_FlowSensorOffsetFacDate = m_Device.CreateProperty("FlowSensorOffsetFacDate", Properties.Resources.HID_Calib_Offset_Factory_Date_Parameter, typeString);
          m_FlowSensorOffsetFacDate.AuditLevel = Symbols.AuditLevel.Service;
          m_FlowSensorOffsetFacDate.Update("---");
       }
       /// <summary>
       /// The device that is associated with this object.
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
       /// Current flow sensor slope. An unset value reads as 0, and the setter writes through
       /// Update.
       /// </summary>
       internal double FlowSensorSlopeCurValue
       {
          get
          {
             return m_FlowSensorSlopeCurValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorSlopeCurValue.Update(value);
          }
       }
       /// <summary>
       /// Date text for the current slope, returned as held.
       /// </summary>
       internal string FlowSensorSlopeCurDate
       {
          get
          {
             return m_FlowSensorSlopeCurDate.Value;
          }
          set
          {
             m_FlowSensorSlopeCurDate.Update(value);
          }
       }
       /// <summary>
       /// Previous slope, with null read as 0.
       /// </summary>
       internal double FlowSensorSlopePrevValue
       {
          get
          {
             return m_FlowSensorSlopePrevValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorSlopePrevValue.Update(value);
          }
       }
       internal string FlowSensorSlopePrevDate
       {
          get
          {
             return m_FlowSensorSlopePrevDate.Value;
          }
          set
          {
             m_FlowSensorSlopePrevDate.Update(value);
          }
       }
       /// <summary>
       /// Factory slope, with null read as 0.
       /// </summary>
       internal double FlowSensorSlopeFacValue
       {
          get
          {
             return m_FlowSensorSlopeFacValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorSlopeFacValue.Update(value);
          }
       }
       internal string FlowSensorSlopeFacDate
       {
          get
          {
             return m_FlowSensorSlopeFacDate.Value;
          }
          set
          {
             m_FlowSensorSlopeFacDate.Update(value);
          }
       }

       /// <summary>
       /// Current flow sensor offset, with null read as 0. The remaining wrappers follow the same
       /// pattern for previous and factory data.
       /// </summary>
       internal double FlowSensorOffsetCurValue
       {
          get
          {
             return m_FlowSensorOffsetCurValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorOffsetCurValue.Update(value);
          }
       }
       internal string FlowSensorOffsetCurDate
       {
          get
          {
             return m_FlowSensorOffsetCurDate.Value;
          }
          set
          {
             m_FlowSensorOffsetCurDate.Update(value);
          }
       }
       internal double FlowSensorOffsetPrevValue
       {
          get
          {
             return m_FlowSensorOffsetPrevValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorOffsetPrevValue.Update(value);
          }
       }
       internal string FlowSensorOffsetPrevDate
       {
          get
          {
             return m_FlowSensorOffsetPrevDate.Value;
          }
          set
          {
             m_FlowSensorOffsetPrevDate.Update(value);
          }
       }
       internal double FlowSensorOffsetFacValue
       {
          get
          {
             return m_FlowSensorOffsetFacValue.Value ?? 0;
          }
          set
          {
             m_FlowSensorOffsetFacValue.Update(value);
          }
       }
       internal string FlowSensorOffsetFacDate
       {
          get
          {
             return m_FlowSensorOffsetFacDate.Value;
          }
          set
          {
             m_FlowSensorOffsetFacDate.Update(value);
          }
       }

       /// <summary>
       /// Runs a flow sensor calibration after preflight. It maps the command and sensor index to
       /// an instrument command code, then sets the calibration status.
       /// </summary>
       private void OnExecCommand(Symbols.CommandEventArgs args)
       {
          // While a calibration is running, the command is audited as ignored and nothing is
          // queued.
          if (this.Driver.Main.IsCalibrationRunning)
          {
             this.Driver.Main.AuditMessage(Symbols.AuditLevel.Message, Mivotor.Chromeleon.IntegralSP.Properties.Resources.MSG_Calib_Ignore_command);
             return;
          }

          // Declared before the branch. It stays 0 for the offset command, which does not use it.
          float setFlowSlopeMeasuredValue = 0;
          if (args.Command == m_CmdFlowSensorSlopeCalib)
          {
             // A missing or non-double parameter leaves 0, and the double is narrowed to float.
             if (args.ParameterValue(args.Command.FindParameter("SetMeasuredFlowRate")) is Symbols.IDoubleParameterValue flowSlopePara)
                setFlowSlopeMeasuredValue = (float)flowSlopePara.Value.GetValueOrDefault();
             // The property is updated before the index check, so it changes even when no command
             // is queued.
             m_SetFlowRateProperty.Update((double)setFlowSlopeMeasuredValue);

             // m_ID picks the codes. Sensor 0 queues 516 for slope and 515 for offset; sensor 1
             // queues 518 and 517. Any other index queues nothing and sets no status.
             if (m_ID == 0)
             {
                Driver.Main.QueueCmd(args.RetentionTime, 0, 516, setFlowSlopeMeasuredValue);
                // show message and change cursor
                string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Flow Sensor 1 slope");
                this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_FLOWSENSOR1_SLOPE_CAL);
             }
             else if (m_ID == 1)
             {
                Driver.Main.QueueCmd(args.RetentionTime, 0, 518, setFlowSlopeMeasuredValue);
                // show message and change cursor
                string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Flow Sensor 2 slope");
                this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_FLOWSENSOR2_SLOPE_CAL);
             }
          }
          else if (args.Command == m_CmdFlowSensorOffsetCalib)
          {
             // The offset path checks the index the same way but queues no value.
             if (m_ID == 0)
             {
                Driver.Main.QueueCmd(args.RetentionTime, 0, 515);
                // show message and change cursor
                string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Flow Sensor 1 offset");
                this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_FLOWSENSOR1_OFFSET_CAL);
             }
             else if (m_ID == 1)
             {
                Driver.Main.QueueCmd(args.RetentionTime, 0, 517);
                // show message and change cursor
                string calMessage = string.Format(Properties.Resources.MSG_CAL_CALIBRATION_START, "Flow Sensor 2 offset");
                this.Driver.Main.SetCalibrationStatus(calMessage, CID_START_FLOWSENSOR2_OFFSET_CAL);
             }

          }
       }
       /// <summary>
       /// Preflight for the flow commands. The wellness flag is set for both, but only the slope
       /// command has a value to check.
       /// </summary>
       private void OnPreflightExecCommand(Symbols.CommandEventArgs args)
       {
          this.Driver.Main.IsWellnessCmdInPGM = true;
          if (args.Command == m_CmdFlowSensorSlopeCalib)
          {
             float setFlowSlopeMeasuredValue = 0;
             if (args.ParameterValue(args.Command.FindParameter("SetMeasuredFlowRate")) is Symbols.IDoubleParameterValue flowSlopePara)
                setFlowSlopeMeasuredValue = (float)flowSlopePara.Value.GetValueOrDefault();
             // The bounds are inclusive and match the slope type. A missing parameter gives 0,
             // which fails whenever the minimum is above 0. The error is only audited.
             if (setFlowSlopeMeasuredValue < m_MinFlowSensorCalSlopeValue || setFlowSlopeMeasuredValue > m_MaxFlowSensorCalSlopeValue)
             {
                string msg = string.Format(Properties.Resources.MSG_FlowSensor_Slope_Calib_Value_Error, m_MinFlowSensorCalSlopeValue, m_MaxFlowSensorCalSlopeValue);
                Device.AuditMessage(Symbols.AuditLevel.Error, msg);
             }
          }
       }
       /// <summary>
       /// Preflight for setting the measured flow rate directly. It uses the same range check as
       /// the command parameter, and exceptions are audited rather than thrown.
       /// </summary>
       private void OnPreflightSetProperty(Symbols.SetPropertyEventArgs args)
       {
          try
          {
             this.Driver.Main.IsWellnessCmdInPGM = true;
             if(args.Property == m_SetFlowRateProperty) 
             {
                float measureFlow = FloatFromDoubleEventArgs(args);
                if (measureFlow < m_MinFlowSensorCalSlopeValue || measureFlow > m_MaxFlowSensorCalSlopeValue)
                {
                   string msg = string.Format(Properties.Resources.MSG_FlowSensor_Slope_Calib_Value_Error, m_MinFlowSensorCalSlopeValue, m_MaxFlowSensorCalSlopeValue);
                   Device.AuditMessage(Symbols.AuditLevel.Error, msg);
                }
             }
          }
          catch (Exception ex)
          {
             string msg = string.Format("IntegralSP: OnPreflightFlowSensorSlopeCalibrationProperty: {0}", ex.Message);
             Device.AuditMessage(Symbols.AuditLevel.Error, msg);
          }
       }
       /// <summary>
       /// Stores the measured flow rate without a range check. Any exception is audited with the
       /// handler name.
       /// </summary>
       private void OnSetProperty(Symbols.SetPropertyEventArgs args)
       {
          try
          {
             if (args.Property == m_SetFlowRateProperty) 
             {
                float measureFlow = FloatFromDoubleEventArgs(args);
                // Widened from float, so the stored double carries float precision.
                m_SetFlowRateProperty.Update((double)measureFlow);
             }
          }
          catch (Exception ex)
          {
             string msg = string.Format("IntegralSP: OnSetFlowSensorSlopeCalibrationProperty: {0}", ex.Message);
             Device.AuditMessage(Symbols.AuditLevel.Error, msg);
          }
       }
    }
    /// <summary>
    /// /Calibration of the ambient temperature
    /// </summary>
    internal partial class AmbientTemperatureCalibration
    {
        /// <summary>
        /// Stays null as long as only the constructor has run.
        /// </summary>
        private Chromeleon.DDK.IDDK m_DDK = null;
        private Symbols.IDevice m_Device = null;
        private readonly Driver m_Driver;
        /// <summary>
        /// Commands for slope and offset calibration of the ambient temperature.
        /// </summary>
        private Symbols.ICommand m_CmdSlopeCurCalib;
        private Symbols.ICommand m_CmdOffsetCurCalib;
        /// <summary>
        /// Holds the read value used for the slope calibration.
        /// </summary>
        private Symbols.IDoubleProperty m_SetReadValueProperty;
        /// <summary>
        /// Offset and slope each keep current, previous and factory value and date properties.
        /// </summary>
        private Symbols.IDoubleProperty m_OffsetCurValue;
        private Symbols.IStringProperty m_OffsetCurDate;
        private Symbols.IDoubleProperty m_OffsetPrevValue;
        private Symbols.IStringProperty m_OffsetPrevDate;
        private Symbols.IDoubleProperty m_OffsetFacValue;
        private Symbols.IStringProperty m_OffsetFacDate;
        private Symbols.IDoubleProperty m_SlopeCurValue;
        private Symbols.IStringProperty m_SlopeCurDate;
        private Symbols.IDoubleProperty m_SlopePrevValue;
        private Symbols.IStringProperty m_SlopePrevDate;
        private Symbols.IDoubleProperty m_SlopeFacValue;
        private Symbols.IStringProperty m_SlopeFacDate;
        
        /// <summary>
        /// Only stores the driver. The device, commands and properties stay null.
        /// </summary>
        public AmbientTemperatureCalibration(Driver driver)
        {
            m_Driver = driver;
        }
    }
 }
}
