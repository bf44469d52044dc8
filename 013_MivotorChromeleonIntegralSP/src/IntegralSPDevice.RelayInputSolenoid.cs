/*
 * Builds relay, TTL input and solenoid child devices under an owner device, plus small immutable
 * records for queued commands and a holder for module error counts. A relay exposes a State
 * property and Closed/Open commands. Its set and command events map relay number n, from 1 to 9,
 * onto command ID 292 + n and hand that ID to the driver's Main object. They go through QueueCmd
 * or, when SkipOSPCommand is true, through CheckEndOfCommand. An optional Duration starts a
 * one-shot timer that later sends the opposite state with the stored retention time. Preflight
 * handlers set shared flags on Main and record the last relay command seen in a sample program.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.IntegralSP.Properties;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        #region SPRelay Class

        /// <summary>
        /// Each instance drives one numbered relay. Create must run before any handler or the State
        /// property does anything useful, because it sets the device, the relay number, and the
        /// property and commands they use.
        /// </summary>
        internal class IntegralSPRelay
        {
            IDDK m_DDK = null;
            IDevice m_Device = null;
            Driver m_Driver = null;

            /// <summary>
            /// Relay number given to Create. TaskRelSwitch, ManualRelSwitch and
            /// SaveRelayLastPgmCommand accept only 1 to 9 and write an error audit for any other
            /// value.
            /// </summary>
            uint m_RelayID;
            IIntProperty m_PropState;
            ICommand m_CmdOn;
            ICommand m_CmdOff;
            /// <summary>
            /// Holds at most one pending delayed switch. SwitchAfter disposes the old timer before
            /// starting a new one, and each callback disposes it after firing.
            /// </summary>
            System.Threading.Timer m_DurationTimer = null;
            /// <summary>
            /// Retention time of the last Closed or Open command. The timer callbacks reuse it, so
            /// the delayed switch carries the command's time, not the time the timer fires.
            /// </summary>
            RetentionTime m_timeStamp;

            public IntegralSPRelay(Driver driver)
            {
                m_Driver = driver;
            }

            public void Create(IDDK ddk,
                                string deviceName,
                                uint index,
                                IDevice owner)
            {
                m_DDK = ddk;
                // The relay number fills the first format item of the resource string.
                string devDescription = string.Format(Resources.HID_RelayDevice, index);
                m_Device = ddk.CreateDevice(deviceName, devDescription);
                m_Device.SetOwner(owner);
                m_RelayID = index;

                // State is limited to 0 and 1, named Open and Closed, the same values the commands
                // send.
                ITypeInt typeOnOff = ddk.CreateInt(0, 1);
                typeOnOff.AddNamedValue("Open", 0);
                typeOnOff.AddNamedValue("Closed", 1);

                m_PropState = Device.CreateProperty("State", Resources.HID_DeviceState, typeOnOff);
                // OnState handles real sets. The preflight handler only records program state and
                // sets flags on Main.
                m_PropState.OnSetProperty += OnState;
                m_PropState.OnPreflightSetProperty += OnPreflightSetProperty;
                // The property starts at 0, shown as Open.
                m_PropState.Update(0);

                // Duration ranges from 0.01 to 59999.99 seconds with two decimals. SwitchAfter
                // turns it into whole milliseconds, so 0.01 s becomes a 10 ms timer.
                ITypeDouble dbPulse = ddk.CreateDouble(0.01, 59999.99, 2);
                dbPulse.Unit = "s";

                // The commands are wired to their handlers by object, not by name. "Closed" sends 1
                // now and 0 after Duration; "Open" sends 0 now and 1 after Duration.
                m_CmdOn = Device.CreateCommand("Closed", Resources.HID_RelayActiveState);
                m_CmdOn.OnCommand += SwitchOnCommand;
                // Both commands share one preflight handler, which tells them apart by command
                // name.
                m_CmdOn.OnPreflightCommand += OnPreflightExecCommand;
                m_CmdOn.AddParameter("Duration", Resources.HID_DelayDuration, dbPulse);

                m_CmdOff = Device.CreateCommand("Open", Resources.HID_RelayInactiveState);
                m_CmdOff.OnCommand += SwitchOffCommand;
                m_CmdOff.OnPreflightCommand += OnPreflightExecCommand;
                m_CmdOff.AddParameter("Duration", Resources.HID_DelayDuration, dbPulse);
            }

            /// <summary>
            /// Converts a set event to its int value. An undefined new value raises
            /// ArgumentException instead of sending anything.
            /// </summary>
            private int IntFromEventArgs(SetPropertyEventArgs e)
            {
                SetIntPropertyEventArgs eIntEvent = e as SetIntPropertyEventArgs;

                if (eIntEvent.NewValue.HasValue == false)
                {
                    throw new ArgumentException("Internal error: The expression has an undefined value.");
                }

                return eIntEvent.NewValue.Value;
            }

            /// <summary>
            /// The double counterpart of IntFromEventArgs, with the same undefined-value check.
            /// </summary>
            private double DoubleFromEventArgs(SetPropertyEventArgs e)
            {
                SetDoublePropertyEventArgs eIntEvent = e as SetDoublePropertyEventArgs;

                if (eIntEvent.NewValue.HasValue == false)
                {
                    throw new ArgumentException("Internal error: The expression has an undefined value.");
                }

                return eIntEvent.NewValue.GetValueOrDefault();
            }

            /// <summary>
            /// Chooses the path by context. A manual set while Main holds a current sequence
            /// preflight goes through ManualRelSwitch. Any other set is sent through TaskRelSwitch
            /// only when SkipOSPCommand is false, and otherwise does nothing.
            /// </summary>
            private void OnState(SetPropertyEventArgs args)
            {
                if (args.RunContext.IsManual && m_Driver.Main.m_CurrentSequencePreflight != null)
                {
                    ManualRelSwitch(IntFromEventArgs(args), args.RetentionTime);
                    return;
                }

                if (m_Driver.Main.SkipOSPCommand() == false)
                {
                    // Because of this guard, the CheckEndOfCommand branch in TaskRelSwitch is
                    // never reached from a State set, only from the commands and the task timer
                    // callback.
                    TaskRelSwitch(IntFromEventArgs(args), args.RetentionTime);
                }
            }

            /// <summary>
            /// Stores the retention time first, so a timer started here sends its delayed switch
            /// with that time. The timer is armed before the immediate switch.
            /// </summary>
            private void SwitchOnCommand(CommandEventArgs args)
            {
                m_timeStamp = args.RetentionTime;
                IDoubleParameterValue eDurationParam = args.ParameterValue(m_CmdOn.FindParameter("Duration")) as IDoubleParameterValue;
                // Duration is optional. Without it no timer is started or cancelled, so a delayed
                // switch still pending from an earlier command on this relay fires as planned.
                if (eDurationParam != null)
                {
                    if (eDurationParam.Value.HasValue == false)
                    {
                        throw new ArgumentException("Internal error: The expression has an undefined value.");
                    }

                    // For a Duration of 2.5, the relay goes to 1 now and to 0 about 2500 ms later.
                    // A manual run context makes only the delayed switch go through
                    // ManualRelSwitch.
                    SwitchAfter(eDurationParam.Value.GetValueOrDefault(), 0, args.RunContext.IsManual);

                }
                // The immediate switch always uses the task path, even in a manual run context.
                TaskRelSwitch(1, m_timeStamp);
            }

            private void SwitchOffCommand(CommandEventArgs args)
            {
                m_timeStamp = args.RetentionTime;
                IDoubleParameterValue eDurationParam = args.ParameterValue(m_CmdOff.FindParameter("Duration")) as IDoubleParameterValue;

                if (eDurationParam != null)
                {
                    if (eDurationParam.Value.HasValue == false)
                    {
                        throw new ArgumentException("Internal error: The expression has an undefined value.");
                    }
                    // The mirror of the "Closed" handler: 0 now, then 1 after the duration.
                    SwitchAfter(eDurationParam.Value.GetValueOrDefault(), 1, args.RunContext.IsManual);                    
                }
                TaskRelSwitch(0, m_timeStamp);
            }

            /// <summary>
            /// Disposes and clears the pending timer if there is one. With no timer it does
            /// nothing.
            /// </summary>
            private void ResetDurationTimer()
            {
                if (m_DurationTimer != null)
                {
                    m_DurationTimer.Dispose();
                    m_DurationTimer = null;
                }
            }

            /// <summary>
            /// Picks the callback by run context and arms a one-shot timer. The due time is
            /// duration times 1000, truncated to int, and a period of -1 disables repeating. So
            /// 1.234 s fires once after 1234 ms, with newState passed as the callback state.
            /// </summary>
            private void SwitchAfter(double duration, int newState, bool manualControl)
            {
                TimerCallback timerCB;

                if (manualControl == true)
                {
                    timerCB = ManualRelSwitchDurationCallBack;
                }
                else
                {
                    timerCB = TaskRelSwitchDurationCallBack;
                }

                // Cancelling first keeps only the newest delayed switch: a second command within
                // the duration replaces the first one's pending switch.
                ResetDurationTimer();
                m_DurationTimer = new System.Threading.Timer(timerCB, newState, (int)(duration * 1000), -1);
            }

            /// <summary>
            /// Runs on a thread-pool thread. It unboxes the state saved by SwitchAfter, sends it
            /// with the stored retention time, then disposes the timer.
            /// </summary>
            private void TaskRelSwitchDurationCallBack(object stateInfo)
            {
                int newState = (int)stateInfo;
                TaskRelSwitch(newState, m_timeStamp);
                ResetDurationTimer();
            }

            /// <summary>
            /// The manual variant of the callback, sending through ManualRelSwitch.
            /// </summary>
            private void ManualRelSwitchDurationCallBack(object stateInfo)
            {
                int newState = (int)stateInfo;
                ManualRelSwitch(newState, m_timeStamp);
                ResetDurationTimer();
            }

            /// <summary>
            /// Maps relay n to command ID 292 + n, so relay 1 uses 293 and relay 9 uses 301. It
            /// sends the value as an unsigned 16-bit word, with 0 as QueueCmd's second argument.
            /// When SkipOSPCommand is true, it calls CheckEndOfCommand with the same ID and value
            /// instead of queuing.
            /// </summary>
            private void TaskRelSwitch(int newValue, RetentionTime timeStamp)
            {
                // The cast does no range check; the callers here pass 0 or 1, or a State value
                // whose type allows only those.
                ushort paramValue = (ushort)newValue;

                switch (m_RelayID)
                {
                    case 1:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 293, paramValue);
                        }
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 293, paramValue);
                        }                            
                        break;

                    case 2:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 294, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 294, paramValue);
                        }                        
                        break;

                    case 3:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 295, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 295, paramValue);
                        }                            
                        break;

                    case 4:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 296, paramValue);
                        }
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 296, paramValue);
                        }                        
                        break;

                    case 5:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 297, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 297, paramValue);
                        }                        
                        break;

                    case 6:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 298, paramValue);
                        }
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 298, paramValue);
                        }                        
                        break;

                    case 7:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 299, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 299, paramValue);
                        }                        
                        break;

                    case 8:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 300, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 300, paramValue);
                        }                        
                        break;

                    case 9:
                        if (m_Driver.Main.SkipOSPCommand() == false)
                        {
                            m_Driver.Main.QueueCmd(timeStamp, 0, 301, paramValue);
                        }                            
                        else
                        {
                            m_Driver.Main.CheckEndOfCommand(timeStamp, 301, paramValue);
                        }

                        break;

                    // Any relay number outside 1 to 9 sends nothing and only writes an error audit
                    // message.
                    default:
                        string strMsg = string.Format("Improper Relay id: {0}", m_RelayID);
                        Device.AuditMessage(AuditLevel.Error, strMsg);
                        break;
                }
            }

            /// <summary>
            /// Uses the same ID mapping as TaskRelSwitch, but always queues, passing 1 as
            /// QueueCmd's second argument, and never consults SkipOSPCommand.
            /// </summary>
            private void ManualRelSwitch(int newValue, RetentionTime timeStamp)
            {
                ushort paramValue = (ushort)newValue;

                switch (m_RelayID)
                {
                    case 1:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 293, paramValue);
                        break;

                    case 2:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 294, paramValue);
                        break;

                    case 3:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 295, paramValue);
                        break;

                    case 4:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 296, paramValue);
                        break;

                    case 5:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 297, paramValue);
                        break;

                    case 6:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 298, paramValue);
                        break;

                    case 7:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 299, paramValue);
                        break;

                    case 8:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 300, paramValue);
                        break;

                    case 9:
                        m_Driver.Main.QueueCmd(timeStamp, 1, 301, paramValue);
                        break;

                    default:
                        string strMsg = string.Format("Improper Relay id: {0}", m_RelayID);
                        Device.AuditMessage(AuditLevel.Error, strMsg);
                        break;
                }
            }

            /// <summary>
            /// Records in m_LastCmdInPGM the command ID this relay sends, using the same 292 + n
            /// mapping. An unknown relay number leaves it unchanged and writes an error audit.
            /// </summary>
            private void SaveRelayLastPgmCommand()
            {
                switch (m_RelayID)
                {
                    case 1:
                        m_LastCmdInPGM = 293;
                        break;

                    case 2:
                        m_LastCmdInPGM = 294;
                        break;

                    case 3:
                        m_LastCmdInPGM = 295;
                        break;

                    case 4:
                        m_LastCmdInPGM = 296;
                        break;

                    case 5:
                        m_LastCmdInPGM = 297;
                        break;

                    case 6:
                        m_LastCmdInPGM = 298;
                        break;

                    case 7:
                        m_LastCmdInPGM = 299;
                        break;

                    case 8:
                        m_LastCmdInPGM = 300;
                        break;

                    case 9:
                        m_LastCmdInPGM = 301;
                        break;

                    default:
                        Device.AuditMessage(AuditLevel.Error, "Task_RelSwitch: Improper m_relay_id");
                        break;
                }
            }

            /// <summary>
            /// Runs during program preflight. It sets m_PfSamplePrepInPGM, also sets
            /// m_PfSamplePrepBeforeBeginSPInPGM while m_PfHasBeginSPInPGM is still false, and
            /// records the relay command for sample runs.
            /// </summary>
            private void OnPreflightSetProperty(SetPropertyEventArgs e)
            {
                SetIntPropertyEventArgs intEvent = e as SetIntPropertyEventArgs;   
             
                m_Driver.Main.m_PfSamplePrepInPGM = true;
                if (m_Driver.Main.m_PfHasBeginSPInPGM == false)
                {
                    m_Driver.Main.m_PfSamplePrepBeforeBeginSPInPGM = true;
                }

                int newState = intEvent.NewValue.Value;

                //should only have 0 or 1
                if (newState < 0 || newState > 1)
                {
                    // An out-of-range value only produces an error audit. The method goes on and
                    // may still record that value below.
                    string strMsg = string.Format(Resources.MSG_InvalidRelayID, m_RelayID);
                    Device.AuditMessage(AuditLevel.Error, strMsg);
                }

                // Recording happens only in a sample run context with SkipOSPCommand false. It
                // stores the retention time, the run flag, the value and, via
                // SaveRelayLastPgmCommand, the command ID.
                if (intEvent.RunContext.IsSample == true && m_Driver.Main.SkipOSPCommand() == false)
                {
                    m_LastCmdTimeInPGM = intEvent.RetentionTime;
                    m_RunningStateInPGM = intEvent.RunContext.IsSample;
                    m_LastCmdParameterInPGM = newState;
                    SaveRelayLastPgmCommand();
                   
                }

            }

            /// <summary>
            /// The command preflight sets the same Main flags. It records for any sample run,
            /// without the SkipOSPCommand test used by the property preflight.
            /// </summary>
            private void OnPreflightExecCommand(CommandEventArgs args)
            {
                m_Driver.Main.m_PfSamplePrepInPGM = true;
                if (m_Driver.Main.m_PfHasBeginSPInPGM == false)
                {
                    m_Driver.Main.m_PfSamplePrepBeforeBeginSPInPGM = true;
                }

                if(args.RunContext.IsSample == true)
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;

                    int parameterValue;
                    // Closed records 1, and the only other command wired here, Open, records 0,
                    // matching what each command sends at once.
                    if ("Closed" == args.Command.Name)
                    {
                        parameterValue = 1;
                    }
                    else
                    {
                        parameterValue = 0;
                    }
                    m_LastCmdParameterInPGM = parameterValue;

                    SaveRelayLastPgmCommand();

                }
            }
           
            internal IDevice Device
            {
                get
                {
                    return m_Device;
                }
            }

            internal Driver Driver
            {
                get
                {
                    return m_Driver;
                }
            }

            /// <summary>
            /// Reads and writes the State property directly. Before Create, the getter returns 0
            /// and the setter does nothing.
            /// </summary>
            internal int State
            {
                get
                {
                    if (m_PropState != null)
                    {
                        return m_PropState.Value.Value;
                    }
                    return 0;
                }
                set
                {
                    if (m_PropState != null)
                    {
                        m_PropState.Update(value);
                    }
                }
            }

            /// <summary>
            /// Exposes the State property object itself, which is null before Create.
            /// </summary>
            public IIntProperty RelayStateproperty => m_PropState;
        }

        #endregion

        #region SPTTL Class
        /// <summary>
        /// One TTL input as a child device with a Mode and a State property. It sends nothing
        /// itself and reacts to State sets only through the handler given to Create.
        /// </summary>
        internal class IntegralSPInput
        {
            IDDK m_DDK = null;
            IDevice m_Device = null;
            Driver m_Driver = null;

            IIntProperty m_PropState;
            IIntProperty m_PropMode;

            public IntegralSPInput(Driver driver)
            {
                m_Driver = driver;
            }

            public void Create(IDDK ddk,
                                string deviceName,
                                IDevice owner,                             
                                int index,
                                bool enableSymbols,
                                SetPropertyEventHandler handler)
            {
                m_DDK = ddk;
                // The index is zero-based, so the description shows index + 1; index 0 appears as
                // input 1.
                string devDescription = string.Format(Resources.HID_TTLDevice, index + 1);
                m_Device = ddk.CreateDevice(deviceName, devDescription);
                m_Device.SetOwner(owner);

                //Create Mode value
                ITypeInt typeMode = ddk.CreateInt(0, 3);
                typeMode.AddNamedValue("Normal_edge", 0);
                typeMode.AddNamedValue("Inverted_edge", 1);
                typeMode.AddNamedValue("Normal_pulse", 2);
                typeMode.AddNamedValue("Inverted_pulse", 3);

                m_PropMode = Device.CreateProperty("Mode", Resources.HID_TTLMode, typeMode);
                
                // Mode starts at 0, named Normal_edge.
                m_PropMode.Update(0);

                //Create State value
                ITypeInt typeOnOff = ddk.CreateInt(0, 1);
                typeOnOff.AddNamedValue("0", 0);
                typeOnOff.AddNamedValue("1", 1);

                // State is 0 or 1 and starts at 0.
                m_PropState = Device.CreateProperty("State", Resources.HID_DeviceState, typeOnOff);
                m_PropState.Update(0);

                // When enableSymbols is false, no handler is attached, so sets of State reach no
                // code in this class.
                if (enableSymbols == true)
                {
                    m_PropState.OnSetProperty += handler;
                }
            }

            internal IDevice Device
            {
                get
                {
                    return m_Device;
                }
            }

            internal Driver Driver
            {
                get
                {
                    return m_Driver;
                }
            }

            /// <summary>
            /// Same null guard as the relay's State: 0 before Create, and a setter that does
            /// nothing until then.
            /// </summary>
            internal int State
            {
                get
                {
                    if (m_PropState != null)
                    {
                        return m_PropState.Value.Value;
                    }
                    return 0;
                }
                set
                {
                    if (m_PropState != null)
                    {
                        m_PropState.Update(value);
                    }
                }
            }

            /// <summary>
            /// Mode follows the same pattern and returns 0 before Create.
            /// </summary>
            internal int Mode
            {
                get
                {
                    if (m_PropMode != null)
                    {
                        return m_PropMode.Value.Value;
                    }
                    return 0;
                }
                set
                {
                    if (m_PropMode != null)
                    {
                        m_PropMode.Update(value);
                    }
                }
            }
        }
        #endregion

        #region SPSolenoid Class
        internal partial class IntegralSPSolenoid
        {
            IDDK m_DDK = null;
            IDevice m_Device = null;
            /// <summary>
            /// Solenoid number from Create. Ids 9 and 10 take their label choice from Main.
            /// </summary>
            uint m_DeviceID;
            Driver m_Driver = null;

            IIntProperty m_prop_State;
            IIntProperty m_prop_Pos;
            IIntProperty m_prop_Location;

            int m_Position;

            public IntegralSPSolenoid(Driver driver)
            {
                m_Driver = driver;
            }

            /// <summary>
            /// Creates the device and its three properties. Only SetPosition gets set and preflight
            /// handlers; ActualPosition and Location are written here through Update.
            /// </summary>
            public void Create(IDDK ddk,
                               string deviceName,
                               IDevice owner,
                               uint id)
            {
                m_DDK = ddk;
                string devDescription = string.Format(Resources.HID_SolenoidDevice, id);
                m_Device = ddk.CreateDevice(deviceName, devDescription);
                m_Device.SetOwner(owner);
                m_DeviceID = id;
                bool controlByDevice = false;

                // Only solenoids 9 and 10 can switch to device-controlled labels, taken from
                // Main's flags. Every other id keeps controlByDevice false.
                if (m_DeviceID == 9)
                {
                    controlByDevice = m_Driver.Main.m_Solenoid9DeviceControl;
                }
                else if (m_DeviceID == 10)
                {
                    controlByDevice = m_Driver.Main.m_Solenoid10DeviceControl;
                }

                ITypeInt typeOnOff = ddk.CreateInt(0, 1);
                // The flag changes only the names shown for 0 and 1, Off/On instead of 0/1. Both
                // cases keep the 0 to 1 range.
                if (controlByDevice == false)
                {
                    typeOnOff.AddNamedValue("0", 0);
                    typeOnOff.AddNamedValue("1", 1);
                }
                else
                {
                    typeOnOff.AddNamedValue("Off", 0);
                    typeOnOff.AddNamedValue("On", 1);
                }

                m_prop_Pos = Device.CreateProperty("SetPosition", Resources.HID_SolenoidSetPos, typeOnOff);
                m_prop_Pos.Update(0);
                m_prop_Pos.OnSetProperty += OnSetProperty;
                m_prop_Pos.OnPreflightSetProperty += OnPreflightSetProperty;

                // ActualPosition shares SetPosition's type, so it has the same labels and range.
                m_prop_State = Device.CreateProperty("ActualPosition", Resources.HID_SolenoidGetPos, typeOnOff);
                m_prop_State.Update(0);

                // Location accepts 1 to 10 and is set to the solenoid id.
                ITypeInt typeLocation = ddk.CreateInt(1, 10);
                m_prop_Location = Device.CreateProperty("Location", string.Empty, typeLocation);
                m_prop_Location.AuditLevel = unchecked((AuditLevel)(-64)); //local,no audit,not saved
                m_prop_Location.Update((int)id);
            }
        }
        #endregion

        #region SPQueueByte Class
        /// <summary>
        /// Queued command with a retention time, a command ID and a byte payload.
        /// </summary>
        private class QueueCmd_Byte
        {
            private readonly ushort m_cmd;
            private readonly byte[] m_data;
            private readonly RetentionTime m_time;

            // datasize is byte 
            public QueueCmd_Byte(RetentionTime timeStamp, ushort cmd, byte[] data, ushort size)
            {
                m_time = timeStamp;
                m_cmd = cmd;

                // The copy means later changes to the caller's buffer do not reach the queued
                // command. Size 0 gives an empty array, and a size above data.Length throws
                // IndexOutOfRangeException. Value then returns this internal array itself.
                m_data = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    m_data[i] = data[i];
                }
            }

            public byte[] Value => m_data;

            public ushort ID => m_cmd;

            public RetentionTime TimeStamp => m_time;
        }

        /// <summary>
        /// Immutable record of a retention time, a command ID and one unsigned 16-bit value.
        /// </summary>
        private class QueueCmd_Word
        {
            private readonly ushort m_cmd;
            private readonly ushort m_value;
            private readonly RetentionTime m_time;

            //data size is word
            public QueueCmd_Word(RetentionTime timeStamp, ushort cmd, ushort value)
            {
                m_time = timeStamp;
                m_cmd = cmd;

                m_value = value;
            }

            public ushort ID => m_cmd;

            public ushort Value => m_value;

            public RetentionTime TimeStamp => m_time;

        }

        /// <summary>
        /// Same shape as QueueCmd_Word, with a signed 32-bit value.
        /// </summary>
        private class QueueCmd_Int32
        {
            private readonly ushort m_cmd;
            private readonly int m_value;
            private readonly RetentionTime m_time;

            // datasize is int 32
            public QueueCmd_Int32(RetentionTime timeStamp, ushort cmd, int value)
            {
                m_time = timeStamp;
                m_cmd = cmd;

                m_value = value;
            }

            public ushort ID => m_cmd;

            public int Value => m_value;

            public RetentionTime TimeStamp => m_time;

        }

        /// <summary>
        /// Same shape, with an unsigned 32-bit value.
        /// </summary>
        private class QueueCmd_UInt32
        {
            private readonly ushort m_cmd;
            private readonly uint m_value;
            private readonly RetentionTime m_time;

            // datasize is uint32
            public QueueCmd_UInt32(RetentionTime timeStamp, ushort cmd, uint value)
            {
                m_time = timeStamp;
                m_cmd = cmd;

                m_value = value;
            }

            public ushort ID => m_cmd;

            public uint Value => m_value;

            public RetentionTime TimeStamp => m_time;

        }

        /// <summary>
        /// Same shape, with a single-precision float value.
        /// </summary>
        private class QueueCmd_Float
        {
            private readonly ushort m_cmd;
            private readonly float m_value;
            private readonly RetentionTime m_time;

            //data size is float
            public QueueCmd_Float(RetentionTime timeStamp, ushort cmd, float value)
            {
                m_time = timeStamp;
                m_cmd = cmd;

                m_value = value;
            }

            public ushort ID => m_cmd;

            public float Value => m_value;

            public RetentionTime TimeStamp => m_time;
        }

        /// <summary>
        /// Carries only a retention time and a command ID, with no data value.
        /// </summary>
        private class QueueCmd_None
        {
            private readonly ushort m_cmd;
            private readonly RetentionTime m_time;

            public QueueCmd_None(RetentionTime time, ushort cmd)
            {
                m_time = time;
                m_cmd = cmd;
            }
            public ushort ID => m_cmd;

            public RetentionTime TimeStamp => m_time;
        }

        #endregion

        #region Module Error Count class
        /// <summary>
        /// Mutable holder for one module error: code, message, severity and two counters.
        /// </summary>
        internal class ModuleErrorCount
        {
            private uint m_RepeatCount;
            /// <summary>
            /// The constructor does not set ClearCount, so it starts at 0.
            /// </summary>
            private uint m_ClearCount;
            private uint m_ErrorCode;
            private uint m_ServerityCode;
            private string m_StrMessage;

            public uint RepeatCount
            {
                get
                {
                    return m_RepeatCount;
                }
                set
                {
                    m_RepeatCount = value;
                }
            }

            public uint ClearCount
            {
                get
                {
                    return m_ClearCount;
                }
                set
                {
                    m_ClearCount = value;
                }
            }

            public uint ErrorCode
            {
                get
                {
                    return m_ErrorCode;
                }
                set
                {
                    m_ErrorCode = value;
                }
            }

            public uint ServerityCode
            {
                get
                {
                    return m_ServerityCode;
                }
                set
                {
                    m_ServerityCode = value;
                }
            }

            public string StrMessage
            {
                get
                {
                    return m_StrMessage;
                }
                set
                {
                    m_StrMessage = value;
                }
            }

            /// <summary>
            /// The repeat count comes from the caller; nothing here increments or compares the
            /// counters.
            /// </summary>
            public ModuleErrorCount(uint errorCode, string errMsg, uint repeatCount, uint serverity)
            {
                m_ErrorCode = errorCode;
                m_StrMessage = errMsg;
                m_RepeatCount = repeatCount;
                m_ServerityCode = serverity;
            }
        }
        #endregion
    }
}
