/*
 * Two nested device classes. The solenoid turns integer set-property requests into queued valve
 * commands, or records them as the last command of a program. The analog input exposes one double
 * property per channel. OnSetProperty maps m_DeviceID (1 to 10) to a PGMCommand and then takes one
 * of three routes: a manual action during a current preflight sequence is queued with the
 * preflight valve style, a normal action is queued with ValveStyle2, and CheckEndOfCommand is
 * called instead when SkipOSPCommand returns true. OnPreflightSetProperty sets preflight flags on
 * Main, range-checks the value and, for sample runs, stores command, time and parameter in static
 * fields of IntegralSPDevice.
 */
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;


namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        public enum PumpType
        {
            Loading,
            Dilution
        }


        //--------------------------------------------------------------
        // Solenoid Inner Class
        //--------------------------------------------------------------

        internal partial class IntegralSPSolenoid
        {
            /// <summary>
            /// Handles a solenoid value change at run time. Each case repeats the same three-way
            /// decision and differs only in the PGMCommand it passes, so a new solenoid id needs a
            /// case here and in the switch of OnPreflightSetProperty.
            /// </summary>
            void OnSetProperty(SetPropertyEventArgs e)
            {
                SetIntPropertyEventArgs ie = e as SetIntPropertyEventArgs;
                // QueueCmd and CheckEndOfCommand take the value as ushort, and the cast keeps only
                // the low 16 bits. For example, 1 stays 1, and 70000 becomes 4464.
                ushort newValue = (ushort)ie.NewValue.Value;

                switch (m_DeviceID)
                {
                    case 1: //JCK 1

                        // A manual action while a preflight sequence object exists is queued with
                        // ValvePreflightStyle1. The break leaves the switch before the
                        // SkipOSPCommand test, so these actions are queued even when that test
                        // would skip normal commands.
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetJck1, newValue);
                            break;
                        }
                        // When SkipOSPCommand returns true, no valve command is queued.
                        // CheckEndOfCommand still receives the retention time, command and value.
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetJck1, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetJck1, newValue);
                        }
                        break;

                    case 2: //JCK 2
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetJck2, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetJck2, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetJck2, newValue);
                        }
                        break;

                    case 3: //Wash1
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetWash1, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetWash1, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetWash1, newValue);
                        }
                        break;

                    case 4: //Wash2
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetWash2, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetWash2, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetWash2, newValue);
                        }
                        break;

                    case 5:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetCFN1, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetCFN1, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetCFN1, newValue);
                        }
                        break;

                    case 6:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetCFN2, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetCFN2, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetCFN2, newValue);
                        }
                        break;

                    case 7:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetCFN3, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetCFN3, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetCFN3, newValue);
                        }
                        break;

                    case 8:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetBypass1, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetBypass1, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetBypass1, newValue);
                        }
                        break;

                    case 9:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetPurge1, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetPurge1, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetPurge1, newValue);
                        }
                        break;

                    case 10:
                        if (ie.RunContext.IsManual && this.Driver.Main.m_CurrentSequencePreflight != null) //action triggered from Preflight
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValvePreflightStyle1, (ushort)IntegralSPMain.PGMCommand.SetDilution3Way, newValue);
                            break;
                        }
                        if (!this.Driver.Main.SkipOSPCommand())
                        {
                            this.Driver.Main.QueueCmd(ie.RetentionTime, (ushort)IntegralSPMain.ValveType.ValveStyle2, (ushort)IntegralSPMain.PGMCommand.SetDilution3Way, newValue);
                        }
                        else
                        {
                            this.Driver.Main.CheckEndOfCommand(ie.RetentionTime, (ushort)IntegralSPMain.PGMCommand.SetDilution3Way, newValue);
                        }
                        break;

                    // An id outside 1 to 10 only writes a Normal-level audit message, and nothing
                    // is queued or checked.
                    default:
                        string sMessage = string.Format("Improper Solenoid id: {0}", m_DeviceID);
                        this.Driver.Main.AuditMessage(AuditLevel.Normal, sMessage);
                        break;

                }
            }

            // called in OnPreflight mode
            void OnPreflightSetProperty(SetPropertyEventArgs e)
            {
                // Runs during preflight of a program. It sets flags on Main and may store the step
                // as the program's last solenoid command, but it sends nothing to the hardware.
                SetIntPropertyEventArgs ie = e as SetIntPropertyEventArgs;

                // Set on every call, before the range check, so even an out-of-range step marks
                // the program as containing sample-prep steps.
                this.Driver.Main.m_PfSamplePrepInPGM = true;

                // Records order. If no begin step has been seen in the program yet, this solenoid
                // step counts as coming before it.
                if (! this.Driver.Main.m_PfHasBeginSPInPGM)
                {
                    this.Driver.Main.m_PfSamplePrepBeforeBeginSPInPGM = true;
                }

                int intVal = ie.NewValue.Value;
                // A value below PositionAtLoad or above PositionAtInject raises an Error audit
                // message. The method does not return here, so the value is still recorded below.
                if (intVal < (int)IntegralSPMain.ValvePosition.PositionAtLoad || intVal > (int)IntegralSPMain.ValvePosition.PositionAtInject)
                {
                    string sMessage = string.Format(Properties.Resources.MSG_InvalidSolenoid_Pos, m_DeviceID);
                    Device.AuditMessage(AuditLevel.Error, sMessage);
                }

                // Recording happens only for sample runs, and only when SkipOSPCommand returns
                // false. Manual or skipped runs leave the stored last command unchanged.
                if (ie.RunContext.IsSample && (!this.Driver.Main.SkipOSPCommand()))
                {
                    // These are static fields of IntegralSPDevice, shared by every solenoid. Each
                    // qualifying call overwrites them, so after preflight they describe the last
                    // solenoid step in the program.
                    IntegralSPDevice.m_LastCmdTimeInPGM = ie.RetentionTime;
                    IntegralSPDevice.m_RunningStateInPGM = ie.RunContext.IsSample;
                    IntegralSPDevice.m_LastCmdParameterInPGM = intVal;

                    switch (m_DeviceID)
                    {
                        case 1: //JCK 1
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetJck1;
                            break;
                        case 2: //JCK 2
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetJck2;
                            break;
                        case 3: //Wash1
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetWash1;
                            break;
                        case 4: //Wash2
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetWash2;
                            break;
                        case 5:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetCFN1;
                            break;
                        case 6:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetCFN2;
                            break;
                        case 7:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetCFN3;
                            break;
                        case 8:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetBypass1;
                            break;
                        case 9:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetPurge1;
                            break;
                        case 10:
                            IntegralSPDevice.m_LastCmdInPGM = (short)IntegralSPMain.PGMCommand.SetDilution3Way;
                            break;

                        // For an unknown id, time, running state and parameter have already been
                        // overwritten above, but m_LastCmdInPGM keeps the command from an earlier
                        // call.
                        default:
                            string sMessage = string.Format("Improper Solenoid id: {0}", m_DeviceID);
                            this.Driver.Main.AuditMessage(AuditLevel.Normal, sMessage);
                            break;
                    }


                }
            }


            //-----------------------------------------------------
            // Properties
            //-----------------------------------------------------
            internal IDevice Device
            {
                get { return m_Device; }
            }

            internal Driver Driver
            {
                get { return m_Driver; }
            }

            /// <summary>
            /// Reads the integer held by the state property. Returns 0 when that property has not
            /// been created, and the setter then does nothing.
            /// </summary>
            internal int State
            {
                get
                {
                    if (null != m_prop_State)
                    {
                        return m_prop_State.Value.Value;
                    }
                    else
                    {
                        return 0;
                    }
                }
                set
                {
                    if (null != m_prop_State)
                    {
                        m_prop_State.Update(value);
                    }
                }
            }

            /// <summary>
            /// The getter returns the cached m_Position rather than reading the property. The
            /// setter updates both, so they agree only while the position is changed through this
            /// setter.
            /// </summary>
            internal int Position
            {
                get
                {
                    if (null != m_prop_Pos)
                    {
                        return m_Position;
                    }
                    return 0;
                }
                // When the position property is null, the assignment is dropped entirely, and
                // m_Position is not updated either.
                set
                {
                    if (null != m_prop_Pos)
                    {
                        m_prop_Pos.Update(value);
                        m_Position = value;
                    }
                }
            }

            /// <summary>
            /// Hands out the underlying position property itself; it is null until that property
            /// has been created.
            /// </summary>
            public IIntProperty SolenoidPositionProperty
            {
                get { return m_prop_Pos; }
            }
        }

        //--------------------------------------------------------------
        // Analog Input Inner Class
        //--------------------------------------------------------------

        internal class IntegralSPAnalogInput
        {

            /// <summary>
            /// Only stores the driver. Create must run before Device or Value are used, because
            /// both rely on objects built there.
            /// </summary>
            public IntegralSPAnalogInput(Driver driver)
            {
                m_Driver = driver;
            }


            /// <summary>
            /// Builds the DDK device for one analog channel under the given owner. It then creates
            /// either a percent property for the mixer motor reading or a voltage property, and
            /// starts that property at 0.0.
            /// </summary>
            public void Create(IDDK ddk, string deviceName, IDevice owner, ushort index)
            {
                m_DDK = ddk;
                // The zero-based index is shown one-based, so index 0 yields a device labelled
                // with 1.
                string hid = string.Format(Properties.Resources.HID_AnalogInputDevice, index + 1);

                m_Device = ddk.CreateDevice(deviceName, hid);
                m_Device.SetOwner(owner);
                // Stored before the branch below, which tests this index.
                m_ID = index;
                // Voltage type covers 0 to 10 with 2 decimal places. The percent type covers 0 to
                // 100 with 1 decimal place. Both types are created, but only one is attached.
                ITypeDouble prop_AIVolt = ddk.CreateDouble(0, 10, 2);
                prop_AIVolt.Unit = "vdc"; // no percent for 0 to 10
                ITypeDouble prop_AIPercent = ddk.CreateDouble(0, 100, 1);
                prop_AIPercent.Unit = "%"; //  for 0 to 100

                // Only index 3 (the fourth channel) with mixer motor sense control enabled in the
                // configuration gets the percent property "ActualMixerMotorReading". Every other
                // channel gets "MeasuredVoltage". Code that reads by property name must expect
                // either name.
                if (m_ID == 3 && this.Driver.Cfg.GetMixerMotorSenseControl())
                {
                    m_prop_Value = Device.CreateProperty("ActualMixerMotorReading", Properties.Resources.HID_AnalogInputMixerReading, prop_AIPercent);
                    // Starts at 0.0, so Value reads 0 before the first hardware update.
                    m_prop_Value.Update(0.0);
                }
                else
                {
                    m_prop_Value = Device.CreateProperty("MeasuredVoltage", Properties.Resources.HID_AnalogInputVolt, prop_AIVolt);
                    m_prop_Value.Update(0.0);
                }
            }


            //-----------------------------------------------------
            // Properties
            //-----------------------------------------------------
            internal IDevice Device
            {
                get { return m_Device; }
            }

            internal Driver Driver
            {
                get { return m_Driver; }
            }

            /// <summary>
            /// The getter turns a property with no value into 0.0 through GetValueOrDefault. The
            /// setter writes through to the DDK property and is ignored while that property is
            /// null.
            /// </summary>
            internal double Value
            {
                get
                {
                    return m_prop_Value.Value.GetValueOrDefault();
                }
                set
                {
                    if (null != m_prop_Value)
                    {
                        m_prop_Value.Update(value);
                    }
                }
            }

            //--------------------------------------------
            // Member Variables
            //--------------------------------------------
            IDDK m_DDK = null;
            IDevice m_Device = null;

            /// <summary>
            /// Zero-based channel index set by Create. It decides whether the channel is the mixer
            /// reading channel.
            /// </summary>
            ushort m_ID = 0;

            readonly Driver m_Driver;

            /// <summary>
            /// Holds whichever property Create chose, percent or voltage, so Value reads and writes
            /// the same property in both cases.
            /// </summary>
            IDoubleProperty m_prop_Value = null;
        }
    }
}
