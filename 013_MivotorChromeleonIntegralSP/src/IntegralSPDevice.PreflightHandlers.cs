/*
 * Checks pump and rotary valve property assignments in an instrument program during preflight, and
 * records the last command the program would send. Both set-property handlers first mark that the
 * program contains sample-prep steps, and note whether one came before any BeginSP step. They then
 * check the value against a range and write an audit message when it is out of range, but the
 * value is never rejected. When the run is a sample and SkipOSPCommand() returns false, the
 * retention time, command code and parameter go into the shared m_LastCmd...InPGM fields, so each
 * later assignment overwrites the one before. Exceptions are caught and reported as audit
 * messages.
 */
#region Using Directives
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
#endregion

namespace Mivotor.Chromeleon.IntegralSP
{
    partial class IntegralSPDevice
    {
        /// <summary>
        /// The OnPreflight... functions provide an opportunity to communicate the
        /// state of the device to the batch subsystem. This information is useful
        /// for 3 main reasons:
        /// 1. By knowing how long commands will take to execute, the batch subsystem
        /// can interleave them between injections.
        /// 2. By using command timings instead of waiting for feedback, the batch
        /// subsystem can produce faster throughput.
        /// 3. To show a kind of 'status' report of what the device is doing
        /// </summary>
        /// <param name="args"></param>
        private void OnPreflightBroadcast( BroadcastEventArgs args )
        {
        }

        /// <summary>
        /// Does nothing during preflight; latch events add no timing or state for this device.
        /// </summary>
        private void OnPreflightLatch( PreflightEventArgs args )
        {
        }

        /// <summary>
        /// Does nothing during preflight; sync events add no timing or state for this device.
        /// </summary>
        private void OnPreflightSync( PreflightEventArgs args )
        {
        }

        /// <summary>
        /// Handles preflight of a pump property assignment: checks the value against that
        /// property's range and records it as the program's latest pump command.
        /// </summary>
        private void OnPreflightSetPropertyPump( SetPropertyEventArgs args )
        {
            // Set for every pump assignment, whichever pump property it is, so later checks know
            // the program contains sample-prep property steps.
            m_PfSamplePrepInPGM = true;
            // Only marks the assignment as coming before BeginSP while no BeginSP step has yet
            // been seen in the program.
            if (!m_PfHasBeginSPInPGM)
            {
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            }

            try
            {
                // Time and run state are recorded for any pump property, even one matched by no
                // branch below; only the command code and parameter depend on the property.
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;
                }

                // At most one branch matches. An unrecognised property leaves the stored command
                // code and parameter from the previous assignment untouched.
                if (args.Property == m_Pump1ModeProperty)
                {
                    // Accepted modes are 0, 1 and 2. A value of 3 writes an audit message, yet is
                    // still stored as the command parameter below.
                    int mode = Int32FromIntEventArgs(args);
                    if (mode < 0 || mode > 2)
                    {
                        Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidPumpMode);
                    }

                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1SetMode;
                        m_LastCmdParameterInPGM = mode;
                    }
                }
                else if (args.Property == m_Pump1FlowRateProperty)
                {
                    // Validate the property value.
                    float pumpFlowRate = FloatFromDoubleEventArgs(args);
                    // Loading pump flow rate must lie within 0 to 3.0 inclusive; e.g. 3.5 is
                    // audited and still recorded. The message is filled with "Loading" and
                    // m_MaxLoadingPumpFlowRate.
                    if (pumpFlowRate < 0.0 || pumpFlowRate > 3.0)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpFlowRate, "Loading", m_MaxLoadingPumpFlowRate);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1SetFlow;
                        m_LastCmdParameterInPGM = pumpFlowRate;
                    }
                }
                else if (args.Property == m_Pump1TotalVolumeProperty)
                {
                    // Validate the property value.
                    float pumpVolume = FloatFromDoubleEventArgs(args);
                    // The upper bound m_MaxPumpVolume is shared with the dilution pump's total
                    // volume check.
                    if (pumpVolume < 0.0 || pumpVolume > m_MaxPumpVolume)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpTotalVolume, "Loading", m_MaxPumpVolume);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1SetTotalVol;
                        m_LastCmdParameterInPGM = pumpVolume;
                    }
                }
                else if (args.Property == m_Pump1TotalStrokeProperty)
                {
                    // Validate the property value.
                    float pumpStroke = FloatFromDoubleEventArgs(args);
                    // The stroke limit m_MaxPumpStroke is shared with the dilution pump; negative
                    // strokes are audited too.
                    if (pumpStroke < 0 || pumpStroke > m_MaxPumpStroke)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpStroke, "Loading", m_MaxPumpStroke);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1SetTotalStroke;
                        m_LastCmdParameterInPGM = pumpStroke;
                    }
                }
                else if (args.Property == m_Pump1DeliverVolumeProperty)
                {
                    // Validate the property value.
                    float deliverVolume = FloatFromDoubleEventArgs(args);
                    // Loading pump deliver volume is bounded by its own limit,
                    // m_MaxLoadingPumpDeliverVolume.
                    if (deliverVolume < 0.0 || deliverVolume > m_MaxLoadingPumpDeliverVolume)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpDeliverVolume, "Loading", m_MaxLoadingPumpDeliverVolume);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }
                    // Flags a deliver-volume assignment outside an OSP block. This happens when
                    // sample prep has already completed, or when m_PfBeginSPNumInPGM is anything
                    // other than 1, e.g. 0 before any BeginSP or 2 after a second one.
                    if (m_PfSamplePrepCompleted == true || m_PfBeginSPNumInPGM != 1)
                    {
                        m_PfPumpCommandNotInOSPBlock = true;
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1SetDeliverVol;
                        m_LastCmdParameterInPGM = deliverVolume;
                    }
                }
                else if (args.Property == m_Pump1PercentageStrokeProperty)
                {

                    // Validate the property value.
                    int mode = Int32FromIntEventArgs(args);
                    // Percentage stroke must be 15 to 100 inclusive; e.g. 10 is audited but still
                    // recorded as the parameter.
                    if (mode < 15 || mode > 100)
                    {
                        Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidPumpPercentageStroke);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump1PercentageStroke;
                        m_LastCmdParameterInPGM = mode;
                    }
                }
                else if (args.Property == m_Pump2ModeProperty)
                {
                    // Same 0 to 2 mode range as the loading pump.
                    int mode = Int32FromIntEventArgs(args);
                    if (mode < 0 || mode > 2)
                    {
                        Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidPumpMode);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2SetMode;
                        m_LastCmdParameterInPGM = mode;
                    }
                }
                else if (args.Property == m_Pump2FlowRateProperty)
                {
                    // Validate the property value.
                    float pumpFlowRate = FloatFromDoubleEventArgs(args);
                    // Dilution pump flow rate must lie within 0 to 15.0 inclusive. The message is
                    // filled with "Dilution" and m_MaxDilutionPumpFlowRate.
                    if (pumpFlowRate < 0.0 || pumpFlowRate > 15.0)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpFlowRate, "Dilution", m_MaxDilutionPumpFlowRate);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2SetFlow;
                        m_LastCmdParameterInPGM = pumpFlowRate;
                    }
                }
                else if (args.Property == m_Pump2TotalVolumeProperty)
                {
                    // Validate the property value.
                    float pumpVolume = FloatFromDoubleEventArgs(args);
                    // Same total volume bound as the loading pump, reported with the "Dilution"
                    // label.
                    if (pumpVolume < 0.0 || pumpVolume > m_MaxPumpVolume)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpTotalVolume, "Dilution", m_MaxPumpVolume);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2SetTotalVol;
                        m_LastCmdParameterInPGM = pumpVolume;
                    }
                }
                else if (args.Property == m_Pump2TotalStrokeProperty)
                {
                    // Validate the property value.
                    float pumpStroke = FloatFromDoubleEventArgs(args);
                    // Same stroke bound as the loading pump, reported with the "Dilution" label.
                    if (pumpStroke < 0 || pumpStroke > m_MaxPumpStroke)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpStroke, "Dilution", m_MaxPumpStroke);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2SetTotalStroke;
                        m_LastCmdParameterInPGM = pumpStroke;
                    }
                }
                else if (args.Property == m_Pump2DeliverVolumeProperty)
                {
                    // Validate the property value.
                    float deliverVolume = FloatFromDoubleEventArgs(args);
                    // The dilution pump uses its own deliver-volume limit,
                    // m_MaxDilutionPumpDeliverVolume.
                    if (deliverVolume < 0.0 || deliverVolume > m_MaxDilutionPumpDeliverVolume)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidPumpDeliverVolume, "Dilution", m_MaxDilutionPumpDeliverVolume);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }
                    // Same outside-OSP-block test as the loading pump deliver volume.
                    if (m_PfSamplePrepCompleted == true || m_PfBeginSPNumInPGM != 1)
                    {
                        m_PfPumpCommandNotInOSPBlock = true;
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2SetDeliverVol;
                        m_LastCmdParameterInPGM = deliverVolume;
                    }
                }
                else if (args.Property == m_Pump2PercentageStrokeProperty)
                {
                    // Validate the property value.
                    int mode = Int32FromIntEventArgs(args);
                    // Same 15 to 100 percentage range as the loading pump.
                    if (mode < 15 || mode > 100)
                    {
                        Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidPumpPercentageStroke);
                    }

                    // Create a command
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.Pump2PercentageStroke;
                        m_LastCmdParameterInPGM = mode;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any field already set before the exception keeps its value; only an audit
                // message with the handler name is added.
                string strMessage = string.Format("IntegralSP: OnPreflightSetPropertyPump: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Min, strMessage);
            }
        }

        /// <summary>
        /// Handles preflight of a rotary valve position or mode assignment: records the command and
        /// checks the value against the valve's mode range or position style.
        /// </summary>
        private void OnPreflightSetPropertyRotary( SetPropertyEventArgs args )
        {
            // Same sample-prep bookkeeping as the pump handler.
            m_PfSamplePrepInPGM = true;
            if (!m_PfHasBeginSPInPGM)
            {
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            }

            try
            {
                // Unlike the pump handler, the command code is chosen inside this sample-run
                // guard, so checking the value below runs even when no command is recorded.
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;

                    if (args.Property == m_RotaryValve1PositionProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve1SetPosition;
                    }
                    else if (args.Property == m_RotaryValve2PositionProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve2SetPosition;
                    }
                    else if (args.Property == m_RotaryValve3PositionProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve3SetPosition;
                    }
                    else if (args.Property == m_RotaryValve1ModeProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve1SetMode;
                    }
                    else if (args.Property == m_RotaryValve2ModeProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve2SetMode;
                    }
                    else if (args.Property == m_RotaryValve3ModeProperty)
                    {
                        m_LastCmdInPGM = GeminiHydraulicsCommandCode.RotaryValve3SetMode;
                    }
                }

                // Validate the property value.
                int mode = Int32FromIntEventArgs(args);
                // The integer value becomes the parameter for every rotary property. If the
                // property matched none of the branches above, it pairs with the previously stored
                // command code.
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdParameterInPGM = mode;
                }
       
                // Valve modes accept only 1 or 2; e.g. 0 is audited with the valve number filled
                // into the message.
                if (args.Property == m_RotaryValve1ModeProperty)
                {
                    if (mode < 1 || mode > 2)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidRotaryValve_Mode, 1);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }
                }
               else if (args.Property == m_RotaryValve2ModeProperty)
                {
                    if (mode < 1 || mode > 2)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidRotaryValve_Mode, 2);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }
                }
               else if (args.Property == m_RotaryValve3ModeProperty)
                {
                    if (mode < 1 || mode > 2)
                    {
                        string msg = string.Format(Properties.Resources.MSG_InvalidRotaryValve_Mode, 3);
                        Device.AuditMessage(AuditLevel.Min, msg);
                    }
                }
               else
                {
                    // Any property that is neither a mode property nor the valve 1 or 2 position
                    // uses valve 3's style.
                    int style = -1;
                    if (args.Property == m_RotaryValve1PositionProperty)
                    {
                        style = m_RotaryValve1Style;
                    }
                    else if (args.Property == m_RotaryValve2PositionProperty)
                    {
                        style = m_RotaryValve2Style;
                    }
                    else
                    {
                        style = m_RotaryValve3Style;
                    }
                

                    // Two-position styles accept 0 or 1. Eight-position styles accept 1 to 8, so
                    // with style Center8 a position of 0 is audited. Other styles get no range
                    // check.
                    if (GeminiRotaryPositionCount.Center2 == style ||
                        GeminiRotaryPositionCount.Offset2 == style ||
                        GeminiRotaryPositionCount.NearZero2 == style)
                    {
                        if (mode < 0 || mode > 1)
                        {
                            Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidRotaryValve_2Pos);
                        }
                    }
                    else if (GeminiRotaryPositionCount.Center8 == style ||
                        GeminiRotaryPositionCount.Offset8 == style)
                    {
                        if (mode < 1 || mode > 8)
                        {
                            Device.AuditMessage(AuditLevel.Min, Properties.Resources.MSG_InvalidRotaryValve_8Pos);
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                // The handler name in the audit message tells these exceptions apart from the pump
                // handler's.
                string strMessage = string.Format("IntegralSP: OnPreflightSetPropertyRotary: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Min, strMessage);
            }
        }
    }
}
