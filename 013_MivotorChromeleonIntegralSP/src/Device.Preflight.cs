/*
 * Checks an instrument program during preflight and reports layout problems as audit warnings.
 * OnPreflightBegin clears the per-program flags and counters. The property and command handlers
 * then run for each program line: they range-check values and set flags such as "sample-prep
 * command before BeginSP" or "more than one BeginSP". OnPreflightEnd turns the flags that were set
 * into warnings. On sample runs that SkipOSPCommand does not exclude, the handlers also record the
 * latest command code, parameter and retention time in the m_LastCmd... fields. The sequence
 * handlers reset the driver queues, the wait queue and the next sample index around a sequence.
 */
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using System;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        /// <summary>
        /// Handles a vessel heater property on a program line. The line is marked as sample prep
        /// before the try, so it counts for OnPreflightEnd even if the body later throws. If no
        /// BeginSP has been seen yet, the line is also flagged as coming before the sample-prep
        /// block.
        /// </summary>
        private void OnPreflightSetPropertyVesselHeater(SetPropertyEventArgs args)
        {
            m_PfSamplePrepInPGM = true;
            if (!m_PfHasBeginSPInPGM)
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            try
            {
                // Retention time and run state are recorded only for sample runs that
                // SkipOSPCommand does not exclude. In any other run context these fields keep the
                // values from the last line that was recorded.
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    // This branch requires IsSample, so the value stored here is always true.
                    m_RunningStateInPGM = args.RunContext.IsSample;
                }
                if (args.Property == m_VesselHeaterModeProperty)
                {
                    Int32 iTmp = Int32FromIntEventArgs(args);
                    // The mode is valid as 0 or 1. Any other value only raises a warning, and the
                    // value is still recorded below.
                    if (iTmp < 0 || iTmp > 1)
                        Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidControlMode);
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_VESSEL_HEATER_MODE;
                        m_LastCmdParameterInPGM = iTmp;
                    }
                }
                else if (args.Property == m_VesselHeaterNominalProperty)
                {
                    float fTmp = FloatFromDoubleEventArgs(args);
                    // A setpoint of 0 or below skips the range check, so only positive setpoints
                    // outside 15 to 40 warn. For example, 10 warns, while 0 does not.
                    if (fTmp > 0)
                    {
                        if (fTmp < 15 || fTmp > 40)
                            Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidVesselHeaterTemp);
                    }
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_VESSEL_HEATER_TEMP;
                        // The float setpoint goes into the same field that holds the integer mode
                        // values.
                        m_LastCmdParameterInPGM = fTmp;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading the value or comparing properties are posted as warnings
                // and not rethrown, so the handler returns normally.
                string msg = string.Format("IntegralSP: OnPreflightSetPropertyVesselHeater: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, msg);
            }
        }
        /// <summary>
        /// Follows the same pattern as the vessel heater handler, here for the vial cooler mode and
        /// setpoint properties.
        /// </summary>
        private void OnPreflightSetPropertyVialCooler(SetPropertyEventArgs args)
        {
            m_PfSamplePrepInPGM = true;
            if (!m_PfHasBeginSPInPGM)
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            try
            {
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;
                }
                if (args.Property == m_VialCoolerModeProperty)
                {
                    Int32 iTmp = Int32FromIntEventArgs(args);
                    if (iTmp < 0 || iTmp > 1)
                        Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidControlMode);
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_VIAL_COOLER_MODE;
                        m_LastCmdParameterInPGM = iTmp;
                    }
                }
                else if (args.Property == m_VialCoolerNominalProperty)
                {
                    float fTmp = FloatFromDoubleEventArgs(args);
                    if (fTmp > 0)
                    {
                        // Positive setpoints outside 4 to 15 warn. For example, 3 or 20 warns,
                        // while 0 or a negative value passes unchecked here.
                        if (fTmp < 4 || fTmp > 15)
                            Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidVialCoolerTemp);
                    }
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_VIAL_COOLER_TEMP;
                        m_LastCmdParameterInPGM = fTmp;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("IntegralSP: OnPreflightSetPropertyVialCooler: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, msg);
            }
        }
        /// <summary>
        /// Handles both mixer motors. The modes of motors 1 and 2 and the speed of motor 1 are
        /// integers, while motor 2 takes a float that is checked against m_MaxDCVolt.
        /// </summary>
        private void OnPreflightSetPropertyMixerMotor(SetPropertyEventArgs args)
        {
            m_PfSamplePrepInPGM = true;
            if (!m_PfHasBeginSPInPGM)
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            try
            {
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;
                }
                if (args.Property == m_MixerMotor1ModeProperty)
                {
                    Int32 iTmp = Int32FromIntEventArgs(args);
                    if (iTmp < 0 || iTmp > 1)
                        Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidControlMode);
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_MIXER_MOTOR_1_MODE;
                        m_LastCmdParameterInPGM = iTmp;
                    }
                }
                else if (args.Property == m_MixerMotor1NominalProperty)
                {
                    Int32 iTmp = Int32FromIntEventArgs(args);
                    // Motor 1 speed is valid from 0 to 100 inclusive, so 101 or -1 warns.
                    if (iTmp < 0 || iTmp > 100)
                        Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidMixerMotorSpeed);
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_MIXER_MOTOR_1_SPEED;
                        m_LastCmdParameterInPGM = iTmp;
                    }
                }
                else if (args.Property == m_MixerMotor2ModeProperty)
                {
                    Int32 iTmp = Int32FromIntEventArgs(args);
                    if (iTmp < 0 || iTmp > 1)
                        Device.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidControlMode);
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_MIXER_MOTOR_2_MODE;
                        m_LastCmdParameterInPGM = iTmp;
                    }
                }
                else if (args.Property == m_MixerMotor2NominalProperty)
                {
                    float fTmp = FloatFromDoubleEventArgs(args);
                    // Unlike the heater and cooler setpoints, zero is allowed here and negative
                    // values warn. The upper bound m_MaxDCVolt is inserted into the message; with
                    // a limit of 24, a value of 25 warns.
                    if (fTmp < 0 || fTmp > m_MaxDCVolt)
                    {
                        string msg = string.Format(Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidDCVoltageControl, m_MaxDCVolt);
                        Device.AuditMessage(AuditLevel.Warning, msg);
                    }
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                    {
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_MIXER_MOTOR_2_VALUE;
                        m_LastCmdParameterInPGM = fTmp;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("IntegralSP: OnPreflightSetPropertyMixerMotor: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, msg);
            }
        }

        /// <summary>
        /// Handles the six LED status properties. The value is range-checked (0 to 2) in every run
        /// context, but the command code and parameter are recorded only for sample runs. A
        /// property that matches none of the six still records the time, but no command.
        /// </summary>
        private void OnPreflightSetPropertyLEDStatus(SetPropertyEventArgs args)
        {
            m_PfSamplePrepInPGM = true;
            if (!m_PfHasBeginSPInPGM)
                m_PfSamplePrepBeforeBeginSPInPGM = true;
            try
            {

                Int32 iTmp = Int32FromIntEventArgs(args);
                if (iTmp < 0 || iTmp > 2)
                {
                    string msg = string.Format(Chromeleon.IntegralSP.Properties.Resources.MSG_InvalidLEDValue);
                    Device.AuditMessage(AuditLevel.Warning, msg);
                }
                // Outside sample runs the handler stops after the range check.
                if (args.RunContext.IsSample)
                {

                    if (!SkipOSPCommand())
                    {
                        m_LastCmdTimeInPGM = args.RetentionTime;
                        m_RunningStateInPGM = args.RunContext.IsSample;
                    }
                    if (args.Property == m_LED1StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_1_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }
                    else if (args.Property == m_LED2StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_2_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }
                    else if (args.Property == m_LED3StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_3_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }
                    else if (args.Property == m_LED4StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_4_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }
                    else if (args.Property == m_LED5StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_5_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }
                    else if (args.Property == m_LED6StatusProperty)
                    {
                        if (!SkipOSPCommand())
                        {
                            m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_LED_6_STATUS;
                            m_LastCmdParameterInPGM = iTmp;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                string msg = string.Format("IntegralSP: OnPreflightSetPropertyLEDStatus: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, msg);
            }
        }

        /// <summary>
        /// Must run before any other handler for a program, because every flag and counter that
        /// OnPreflightEnd reads is cleared here. Without it, results from the previous program
        /// would carry over. m_OSPPGMTime and the m_LastCmd... fields are not reset here.
        /// </summary>
        private void OnPreflightBegin(PreflightEventArgs args)
        {
            m_PfSamplePrepCompleted = false;
            m_PfHasBeginSPInPGM = false;
            m_PfHasEndSPInPGM = false;
            m_PfEndSPBeforeBeginSPInPGM = false;
            m_PfBeginSPAndEndSPNotSamePGMTime = false;
            m_PfDelayCommandNotInOSPBlock = false;
            m_PfPumpCommandNotInOSPBlock = false;
            m_PfSamplePrepBeforeBeginSPInPGM = false;
            m_PfSamplePrepInPGM = false;
            IsWellnessCmdInPGM = false;

            m_PfBeginSPNumInPGM = 0;
            m_PfEndSPNumInPGM = 0;
        }

        /// <summary>
        /// Tracks the commands of the sample-prep block. The time is recorded first so that BeginSP
        /// can copy it into m_OSPPGMTime and EndSP can compare against it. The parameter is reset
        /// to 0 because none of these commands stores a parameter.
        /// </summary>
        private void OnPreflightExecCommand(CommandEventArgs args)
        {
            try
            {
                if (args.RunContext.IsSample && !SkipOSPCommand())
                {
                    m_LastCmdTimeInPGM = args.RetentionTime;
                    m_RunningStateInPGM = args.RunContext.IsSample;
                    m_LastCmdParameterInPGM = 0;
                }

                if ("BeginSPSamplePrep" == args.Command.Name)
                {
                    // Counting, rather than only flagging, lets OnPreflightEnd detect a second
                    // BeginSP. It also lets the DelaySP and pump-mode checks require exactly one
                    // BeginSP.
                    m_PfBeginSPNumInPGM++;
                    m_PfHasBeginSPInPGM = true;
                    // The time is copied even outside sample runs, where m_LastCmdTimeInPGM may
                    // still hold an earlier line's time.
                    m_OSPPGMTime = m_LastCmdTimeInPGM;
                    if (args.RunContext.IsSample && !SkipOSPCommand())
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_BEGIN_SAMPLEPREP;

                }

                if ("DelaySP" == args.Command.Name)
                {
                    m_PfSamplePrepInPGM = true;
                    // A delay is outside the block when it follows EndSP or when the BeginSP count
                    // is not exactly 1. So zero BeginSPs and a second BeginSP both set the flag.
                    if (m_PfSamplePrepCompleted || (m_PfBeginSPNumInPGM != 1))
                        m_PfDelayCommandNotInOSPBlock = true;
                    IDoubleParameterValue duration = args.ParameterValue(m_DelaySP.FindParameter("Duration")) as IDoubleParameterValue;
                    // A duration with no value reads as 0 through GetValueOrDefault and so warns,
                    // as do values below 0.01 or above 99.99. A parameter that is missing or is
                    // not a double parameter is skipped.
                    if (duration != null && (duration.Value.GetValueOrDefault() < 0.01 || duration.Value.GetValueOrDefault() > 99.99))
                        m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_DelaySP_Range);

                    if (args.RunContext.IsSample && !SkipOSPCommand())
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_SP_DELAY_MIN;
                }

                if ("EndSPSamplePrep" == args.Command.Name)
                {
                    m_PfEndSPNumInPGM++;
                    m_PfHasEndSPInPGM = true;
                    // Setting this closes the block, so any later DelaySP or pump-mode command is
                    // flagged as outside it.
                    m_PfSamplePrepCompleted = true;
                    if (!m_PfHasBeginSPInPGM)
                        m_PfEndSPBeforeBeginSPInPGM = true;
                    // The block must begin and end at the same retention time. BeginSP at 0.000
                    // with EndSP at 0.000 passes; EndSP at 1.000 sets the flag.
                    if (m_OSPPGMTime != m_LastCmdTimeInPGM)
                        m_PfBeginSPAndEndSPNotSamePGMTime = true;

                    if (args.RunContext.IsSample && !SkipOSPCommand())
                        m_LastCmdInPGM = (Int16)CommandCode.IDC_OSP_END_SAMPLEPREP;

                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("IntegralSP: OnPreflightExecCommand: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, msg);
            }
        }

        /// <summary>
        /// Uses the same block test as DelaySP. A pump-mode command is flagged if it comes after
        /// EndSP, or if the number of BeginSPs so far is not exactly one.
        /// </summary>
        private void OnPreflightSetPumpMode(CommandEventArgs args)
        {
            if (m_PfSamplePrepCompleted || (m_PfBeginSPNumInPGM != 1))
            {
                m_PfPumpCommandNotInOSPBlock = true;
            }
        }


        /// <summary>
        /// Reports the accumulated flags, but only for semantic checks or sample runs that are not
        /// manual. Each condition posts its own warning, so one program can produce several; the
        /// method only posts warnings.
        /// </summary>
        private void OnPreflightEnd(PreflightEventArgs args)
        {
            if (args == null)
            {
                string msg = "IntegralSP: OnPreflightEnd: args is null";
                Device.AuditMessage(AuditLevel.Warning, msg);
                return;
            }
            if ((args.RunContext.IsSemanticCheck || args.RunContext.IsSample) && !args.RunContext.IsManual)
            {
                if (!m_PfHasBeginSPInPGM)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_BeginSP_Not_In_Pgm);
                if (!m_PfHasEndSPInPGM)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_EndSP_Not_In_Pgm);
                if (m_PfEndSPBeforeBeginSPInPGM)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_EndSP_Before_BeginSP_IN_Pgm);
                // Either count above 1 warns, for example two BeginSP lines with one EndSP.
                if (m_PfBeginSPNumInPGM > 1 || m_PfEndSPNumInPGM > 1)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_Multiple_OSP_Block_In_Pgm);
                if (m_PfBeginSPAndEndSPNotSamePGMTime)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_Incorrect_Pgm_Time);
                if (m_PfDelayCommandNotInOSPBlock)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_DelaySP_Not_In_OSP_Block);
                if (m_PfPumpCommandNotInOSPBlock)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_PumpVolume_Not_In_OSP_Block);
                if (m_PfSamplePrepBeforeBeginSPInPGM)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Error_SP_Command_Before_OSP_Block);
                // Warns only when a wellness command and a sample-prep line appear in the same
                // program.
                if (IsWellnessCmdInPGM && m_PfSamplePrepInPGM)
                    m_CmDevice.AuditMessage(AuditLevel.Warning, Chromeleon.IntegralSP.Properties.Resources.MSG_Calib_Cmd_In_Pgm_File);
            }
        }

        private void OnTransferPreflightToRun(PreflightEventArgs args)
        {
        }

        /// <summary>
        /// Apart from setting UpdatesWanted here, the batch-level handlers only write debug audit
        /// messages when m_DebugMode is on.
        /// </summary>
        private void OnBatchPreflightBegin(BatchPreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightBegin ");
            }
            args.BatchPreflight.UpdatesWanted = true;
        }

        private void OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightEnd ");
            }
        }

        private void OnBatchPreflightSample(SamplePreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightSampleProgram ");
            }
        }

        private void OnBatchPreflightStandAloneProgram(BatchEntryPreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightStandAloneProgram ");
            }
        }

        private void OnBatchPreflightEmergencyProgram(BatchEntryPreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightEmergencyProgram ");
            }
        }

        private void OnBatchPreflightPowerFailureProgram(BatchEntryPreflightEventArgs args)
        {
            if (m_DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnBatchPreflightPowerFailureProgram ");
            }
        }

        /// <summary>
        /// Clears the send, command and wait queues and the pump-busy and delay-wait state, so
        /// nothing pending from earlier work is carried into the new sequence. m_NextSampleID is
        /// one past the running index; for example, RunningIndex 3 gives 4.
        /// </summary>
        private void OnSequenceStart(SequencePreflightEventArgs args)
        {
            Driver.Main.ClearSendQueue();
            Driver.Main.ClearCommandQueue();
            m_PumpIsBusy = false;
            DelayWait = false;
            m_CurrentSequencePreflight = args.SequencePreflight;
            m_CurrentSequencePreflight.UpdatesWanted = true;
            m_NextSampleID = m_CurrentSequencePreflight.RunningIndex + 1;
            WaitQueue.Clear();

            if (DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnSequenceStart");
            }
        }

        private void OnSequenceEnd(SequencePreflightEventArgs args)
        {
            if (DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnSequenceEnd");
            }
            m_CurrentSequencePreflight = null;
            // -1 is the value held while no sequence is running.
            m_NextSampleID = -1;
            WaitQueue.Clear();
        }

        /// <summary>
        /// Only the sequence preflight reference is swapped; m_NextSampleID and WaitQueue keep the
        /// values from the old sequence.
        /// </summary>
        private void OnSequenceChange(SequencePreflightEventArgs oldSequenceArgs, SequencePreflightEventArgs newSequenceArgs)
        {
            if (DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Information, "OnSequenceChange ");
            }
            m_CurrentSequencePreflight = newSequenceArgs.SequencePreflight;
        }
    }
}
