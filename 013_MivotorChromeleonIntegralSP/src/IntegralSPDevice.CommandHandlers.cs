/*
 * Builds the optional relay, user analog input and solenoid symbols, and turns command and
 * property-set events into instrument commands passed to QueueCmd. The heater, cooler, pump, mixer
 * motor and rotary valve property handlers all make the same three-way choice. A manual run that
 * has a current sequence preflight sends the command RightAway. Otherwise the command is queued,
 * unless SkipOSPCommand reports an overlapped later sample still waiting on sample preparation;
 * then CheckEndOfCommand gets the same code and value. Handlers share m_RunSampleOverlap,
 * m_CurrentSequencePreflight, SamplePrepStarted and SamplePrepCompleted, and many turn exceptions
 * into warning audit messages instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Mivotor.CmApp.Controllers.BaseController;
using Mivotor.CM.Common;
using Mivotor.Chromeleon.IntegralSP.Controllers;
using Mivotor.Chromeleon.IntegralSP.Properties;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        #region Symbol Creation Methods

        /// <summary>
        /// The relays on the optional IOB.
        /// </summary>
        private void CreateRelaySymbols()
        {
            // Relay symbols exist only when the IO board is enabled; when it is not, m_Relay is
            // not assigned here and keeps whatever value it already had, so code reading it must
            // allow for that.
            if (m_IOBoardEnabled)
            {
                // Nine slots, indices 0 to 8, matching default names dx800_relay_1 to
                // dx800_relay_9. A slot whose relay is not enabled in the configuration stays
                // null, so every later use of m_Relay has to test each entry before touching it.
                m_Relay = new IntegralSPRelay[9];
                // The loop stops on inequality with the array length, so the count is set only by
                // the allocation above; changing the array size changes how many relays are
                // probed.
                for (uint relayNumber = 0; relayNumber != m_Relay.Length; relayNumber++)
                {
                    // The default name is 1-based while the index is 0-based: index 0 gives
                    // "dx800_relay_1" and index 8 gives "dx800_relay_9".
                    string relayName = "dx800_relay_" + (relayNumber + 1);
                    // Enablement is checked against the fixed default name before that name is
                    // replaced, so this test must stay ahead of the SubDeviceName lookup below.
                    if (Driver.Cfg.IsDeviceEnabled(relayName))
                    {
                        // From here on the configured sub-device name is used, and it becomes the
                        // symbol name passed to Create.
                        relayName = Driver.Cfg.SubDeviceName(relayName);

                        m_Relay[relayNumber] = new IntegralSPRelay(Driver);
                        // Create receives the 1-based relay number (index 0 is relay 1), matching
                        // the number in the default name rather than the array position.
                        m_Relay[relayNumber].Create(DDK, relayName, relayNumber + 1, Device);
                    }
                }
            }
        }


        /// <summary>
        /// The user analog inputs.
        /// </summary>
        private void CreateUserAnalogInputSymbols()
        {

            // There is a fixed number of user analog input, so no need to check array size before using it.
            m_AnalogInput = new IntegralSPAnalogInput[4];
            // Four fixed inputs, indices 0 to 3, named dx800_Analog_Input_1 to
            // dx800_Analog_Input_4; slots whose option is off stay null in m_AnalogInput.
            for (ushort userAnalogInputIndex = 0; userAnalogInputIndex != m_AnalogInput.Length; userAnalogInputIndex++)
            {
                // The name is 1-based (index 2 gives "dx800_Analog_Input_3"), but unlike the
                // relays and solenoids the Create call below receives the 0-based index itself.
                string userAnalogInputName = "dx800_Analog_Input_" + (userAnalogInputIndex + 1);


                // Enablement comes from m_AnalogInputOption, not from Driver.Cfg.IsDeviceEnabled,
                // so that array must already be filled and hold at least four entries; a shorter
                // array throws IndexOutOfRangeException here.
                if (m_AnalogInputOption[userAnalogInputIndex])
                {
                    // The configured sub-device name replaces the default name only for enabled
                    // inputs; the default name is still the key for the lookup.
                    userAnalogInputName = Driver.Cfg.SubDeviceName(userAnalogInputName);

                    m_AnalogInput[userAnalogInputIndex] = new IntegralSPAnalogInput(Driver);
                    // The 0-based index is the last argument, so input 1 is created with index 0.
                    m_AnalogInput[userAnalogInputIndex].Create(DDK, userAnalogInputName, Device, userAnalogInputIndex);
                }
            }
        }

        /// <summary>
        /// The solenoids.
        /// </summary>
        private void CreateSolenoidSymbols()
        {
            // Ten solenoid slots, indices 0 to 9, named dx800_Solenoid_1 to dx800_Solenoid_10.
            // Disabled ones stay null, and m_SolenoidOption must hold at least ten entries or the
            // lookup below throws.
            m_Solenoid = new IntegralSPSolenoid[10];
            for (uint solenoidNumber = 0; solenoidNumber != m_Solenoid.Length; solenoidNumber++)
            {
                // Index 9 gives "dx800_Solenoid_10"; the number is built from the index plus one.
                string solenoidName = "dx800_Solenoid_" + (solenoidNumber + 1);

                // As with the analog inputs, enablement is read from an option array filled before
                // this method runs, not from the driver configuration.
                if (m_SolenoidOption[solenoidNumber])
                {
                    // The configured name, looked up by the default name, becomes the symbol name.
                    solenoidName = Driver.Cfg.SubDeviceName(solenoidName);

                    m_Solenoid[solenoidNumber] = new IntegralSPSolenoid(Driver);
                    // The 1-based solenoid number is passed last here, after Device, while the
                    // relay Create takes its number before Device.
                    m_Solenoid[solenoidNumber].Create(DDK, solenoidName, Device, solenoidNumber + 1);
                }
            }
        }
        #endregion Symbol Creation Methods
        #region Command Event Handlers

        /// <summary>
        /// Checks to see if the command should be skipped because of overlap.
        /// </summary>
        /// <returns>
        /// True if overlap is running, this is not the first sample and
        /// sample preparation has not completed.
        /// </returns>
        private bool SkipOSPCommand()
        {
            // Returns true only when all four conditions hold. Example: overlap on, a preflight
            // present, RunningIndex 2 and SamplePrepCompleted 0 gives true. RunningIndex 0 gives
            // false, so the first sample always runs its commands. With no preflight, or with
            // overlap off, the result is always false.
            bool skip = false;

            // If overlap is enabled and this is after the first sample,
            // don't execute the command.

            // Skip OSP commands when not preparing a sample
            if (m_RunSampleOverlap &&
                m_CurrentSequencePreflight != null &&
                m_CurrentSequencePreflight.RunningIndex > 0 &&
                (SamplePrepCompleted == 0))
            {
                // Setting SamplePrepCompleted to any nonzero value ends the skipping for the
                // current sample, since the test compares with zero only.
                skip = true;
            }

            // Callers treat true as "do not send"; property handlers then pass the command to
            // CheckEndOfCommand instead, while DelaySP and SetPumpMode only audit it in debug
            // mode.
            return skip;
        }


        /// <summary>
        /// Execute begin sample preparation command
        /// </summary>
        /// <param name="args">Command event arguments.</param>
        private void OnCommandBeginSP(CommandEventArgs args)
        {
            // Completion is cleared before start is set, so SkipOSPCommand sees
            // SamplePrepCompleted as zero from here on and begins skipping OSP commands in
            // overlapped later samples. Both flag changes are audited as normal messages.
            SamplePrepCompleted = 0;
            m_CmDevice.AuditMessage(AuditLevel.Normal, "Set SPSamplePrepCompleted = false");
            SamplePrepStarted = 1;
            m_CmDevice.AuditMessage(AuditLevel.Normal, "Set SPSamplePrepStarted = true");
            // A manual run with a sequence preflight sends BEGINSP immediately with a zero value
            // and returns, so the overlap bookkeeping below is not done for it.
            if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
            {
                //Manual Sample Prep Command
                QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_BEGINSP, 0);
                return;
            }

            // If sample overlap is enabled, we need to queue the begin and end
            // commands before and after the first and last runs.
            if (m_RunSampleOverlap &&
                m_CurrentSequencePreflight != null)
            {
                // Queue ManPrepare Begin before the first run
                if (m_CurrentSequencePreflight.RunningIndex == 0)
                {
                    // In overlap mode only the first run queues BEGINSP. When overlap is off and
                    // the run is not manual, this method queues nothing at all and only changes
                    // the two flags.
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_BEGINSP, 0);
                }

                // Set the LastPreparingIndex for current sequence
                if (m_CurrentSequencePreflight.RunningIndex + 1 < ((ICollection<ISamplePreflight>)m_CurrentSequencePreflight.Samples).Count)
                {
                    // LastPreparingIndex moves to the next sample only if one exists. With 5
                    // samples, RunningIndex 3 sets it to 4. RunningIndex 4 leaves it unchanged,
                    // because 5 is not less than 5. The cast to ICollection is what provides
                    // Count.
                    m_CurrentSequencePreflight.LastPreparingIndex =
                       m_CurrentSequencePreflight.RunningIndex + 1;
                }
            }
        }

        /// <summary>
        /// Execute delay sample preparation command
        /// </summary>
        /// <param name="args">Command event arguments.</param>
        private void OnCommandDelaySP(CommandEventArgs args)
        {
            //Only reacts in sample runs
            if (args.RunContext.IsSample)
            {
                // DelaySP acts only in sample runs, and within them only when the overlap skip
                // rule allows it; other run kinds ignore the command without any audit.
                if (!SkipOSPCommand())
                {
                    // Get the parameters from the command.
                    float Duration = (float)(args.ParameterValue(m_DelaySP.FindParameter("Duration")) as IDoubleParameterValue).Value.Value;

                    // Queue it up.
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_DELAYSP, Duration);
                }
                else
                {
                    // A skipped DelaySP is only audited, and only in debug mode. Unlike the
                    // property handlers it does not call CheckEndOfCommand.
                    if (m_DebugMode)
                    {
                        m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip DelaySP command");
                    }
                }
            }
        }

        /// <summary>
        /// Execute end sample preparation command
        /// </summary>
        /// <param name="args">Command event arguments.</param>
        private void OnCommandEndSP(CommandEventArgs args)
        {
            // Same manual shortcut as OnCommandBeginSP: ENDSP is sent immediately with a zero
            // value. This method does not change SamplePrepStarted or SamplePrepCompleted.
            if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
            {
                //Manual Sample Prep Command
                QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_ENDSP, 0);
                return;
            }

            // If sample overlap is enabled, we need to queue the ManPrepare begin/end commands
            // before and after the first and last runs.
            if (m_RunSampleOverlap &&
                m_CurrentSequencePreflight != null)
            {
               // Queue ManPrepare End after the first run
               if (m_CurrentSequencePreflight.RunningIndex == 0)
                {
                   // Both RunningIndex branches queue the same ENDSP command, so in overlap mode
                   // every run queues it.
                   QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_ENDSP, 0);
                }
                else
                {
                   // Queue ManPrepare End after every run to inidicate to the CM that it
                   // may begin preparing the next sample.
                   QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_ENDSP, 0);
                }
            }
            else
            {
                // Without overlap, or without a preflight, ENDSP is queued too. So every
                // non-manual path queues exactly one ENDSP, and only the manual path sends it
                // RightAway.
                QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_ENDSP, 0);
            }
        }

        /// <summary>
        /// Execute set pump mode command
        /// </summary>
        /// <param name="args">Command event arguments.</param>
        private void OnCommandSetPumpMode(CommandEventArgs args)
        {
            // The whole body is guarded, so a missing parameter or a failing queue call becomes a
            // warning audit and the event returns normally.
            try
            {
                // The overlap skip is checked before the command is identified, so during a skip
                // any command routed here is only audited, and only in debug mode.
                if (!SkipOSPCommand())
                {
                    // Only the loading and dilution pump commands are handled; any other command
                    // routed here is ignored without an audit.
                    if (args.Command == m_LoadingPumpCommand || args.Command == m_DilutionPumpCommand)
                    {

                        // Get the parameters from the command.
                        IIntParameterValue waitParam = args.ParameterValue(args.Command.FindParameter("Wait")) as IIntParameterValue;
                        // Wait is optional: when the parameter is missing or not an integer value,
                        // the cast gives null and the command is queued with 0.
                        int isWait = 0;
                        if (waitParam != null)
                        {
                            // The value is copied as an int and becomes the numeric argument of
                            // the queued pump-mode command.
                            isWait = waitParam.Value.Value;
                        }

                        // Queue it up.
                        if (args.Command == m_LoadingPumpCommand)
                        {
                            // The loading pump maps to SETLOADINGPUMPMODE; every other accepted
                            // command, which can only be the dilution one, maps to
                            // SETDILUTIONPUMPMODE.
                            QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETLOADINGPUMPMODE, isWait);
                        }
                        else
                        {
                            QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETDILUTIONPUMPMODE, isWait);
                        }
                    }
                }
                else
                {
                    if (m_DebugMode)
                    {
                        m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip set pump deliver volume command");
                    }
                }
            }
            catch (Exception ex)
            {
                // The handler name is prefixed so the warning shows which handler failed.
                string message = string.Format("OnCommandSetPumpMode: {0}", ex.Message);
                m_CmDevice.AuditMessage(AuditLevel.Warning, message);
            }
        }

        #endregion
        #region Property Event Handlers

        /// <summary>
        /// StreamInUse has been changed.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyStreamInUse(SetPropertyEventArgs args)
        {
            try
            {
                // The raw integer is stored in StreamInUse unchanged; only the audit text reduces
                // it to true or false.
                int inUseValue = Int32FromIntEventArgs(args);
                StreamInUse = inUseValue;

                string message;
                // Any positive value counts as True in the audit: 2 is stored as 2 and logged as
                // "Set StreamInUse = True", while 0 or -1 are logged as False.
                if (inUseValue > 0)
                {
                    message = "Set StreamInUse = True";
                }
                else
                {
                    message = "Set StreamInUse = False";
                }
                // Normal messages go through m_CmDevice while the warning in the catch goes
                // through Device.
                m_CmDevice.AuditMessage(AuditLevel.Normal, message);
            }
            catch (Exception ex)
            {
                // A failing read leaves StreamInUse unchanged, because the assignment comes after
                // the read.
                string message = string.Format("OnSetPropertyStreamInUse: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }


        /// <summary>
        /// Signal from sample preflight about a change in StreamInUse mode
        /// </summary>
        /// <param name="args"></param>

        private void OnPreflightSetPropertyStreamInUse(SetPropertyEventArgs args)
        {
            // Set before the try, so the flag becomes true whenever the preflight sees this
            // property, even when reading its value then throws.
            m_PfSamplePrepInPGM = true;
            try
            {
                // Only 0 and 1 are accepted. Another value, such as 2 or -1, produces a warning,
                // but the preflight handler still completes and nothing stores the value.
                int StreamInUseCheckValue = Int32FromIntEventArgs(args);
                if (StreamInUseCheckValue < 0 || StreamInUseCheckValue > 1)
                {
                    Device.AuditMessage(AuditLevel.Warning, Resources.MSG_InvalidControlMode);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("OnPreflightSetPropertyStreamInUse: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }

        /// <summary>
        /// Negative positions are not passed to m_StreamPosProperty but are still audited. For
        /// example, -1 leaves the property unchanged and logs "Set Stream = -1".
        /// </summary>
        private void OnSetPropertyStreamPos(SetPropertyEventArgs args)
        {
            try
            {
                // The read comes first, so if it throws, neither the property update nor the
                // normal audit happens.
                int strPos = Int32FromIntEventArgs(args);

                if (strPos >= 0)
                {
                    m_StreamPosProperty.Update(strPos);
                }

                // The audit comes after the optional update and reports the value as received,
                // including rejected negatives.
                string message = string.Format("Set Stream = {0}", strPos);
                m_CmDevice.AuditMessage(AuditLevel.Normal, message);
            }
            catch (Exception ex)
            {
                string message = string.Format("OnSetPropertyStreamPos: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }

        /// <summary>
        /// During preflight the value is read and discarded. The only effects are the trace line
        /// and a warning if the read fails.
        /// </summary>
        private void OnPreflightSetPropertyStreamPos(SetPropertyEventArgs args)
        {
            Trace.WriteLine("IntegralSP: OnPreflightSetPropertyStreamPos()");
            try
            {
                Int32FromIntEventArgs(args);
            }
            catch (Exception ex)
            {
                string message = string.Format("OnPreflightSetPropertyStreamPos: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }
        /// <summary>
        /// TotalStrokes1 has been changed
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyTotalStrokes1(SetPropertyEventArgs args)
        {
            // Negative stroke counts are ignored and zero is accepted. There is no try/catch here,
            // so a failing read propagates to the caller. The float read is widened to double for
            // Update.
            double strokes = FloatFromDoubleEventArgs(args);

            if (strokes >= 0)
            {
                m_TotalStrokes1Property.Update(strokes);
            }
        }

        /// <summary>
        /// TotalStrokes2 has been changed
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyTotalStrokes2(SetPropertyEventArgs args)
        {
            // Same rule as TotalStrokes1: values of zero or more update the property, negatives
            // are dropped without an audit.
            double strokes = FloatFromDoubleEventArgs(args);

            if (strokes >= 0)
            {
                m_TotalStrokes2Property.Update(strokes);
            }
        }

        /// <summary>
        /// DeltaTotalStrokes has been changed
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyDeltaTotalStrokes(SetPropertyEventArgs args)
        {
            // Same non-negative filter; nothing is queued to the instrument, only the property is
            // updated.
            double strokes = FloatFromDoubleEventArgs(args);

            if (strokes >= 0)
            {
                m_DeltaTotalStrokesProperty.Update(strokes);
            }
        }

        /// <summary>
        /// GramsMeasured has been changed
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyGramsMeasured(SetPropertyEventArgs args)
        {
            // Measured grams follow the same non-negative filter as the stroke properties, so a
            // value of -0.5 is dropped and 0 is kept.
            double strokes = FloatFromDoubleEventArgs(args);

            if (strokes >= 0)
            {
                m_GramsMeasuredProperty.Update(strokes);
            }

        }

        /// <summary>
        /// RatioGramstoStrokes has been changed
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnSetPropertyRatioGramstoStrokes(SetPropertyEventArgs args)
        {
            // This handler reads through GetValueDouble instead of FloatFromDoubleEventArgs, so
            // the ratio keeps double precision; negatives are still dropped.
            double strokes = GetValueDouble(args);

            if (strokes >= 0)
            {
                m_RatioGramstoStrokesProperty.Update(strokes);
            }

        }

        #endregion
        #region Command Event Handlers



        /// <summary>
        /// Builds a 33-byte buffer. Each character's low byte is copied, positions up to 31 are
        /// padded with spaces (byte 32), and byte 32 stays 0. Example: "AB12" gives
        /// 'A','B','1','2', 28 spaces, then 0. A 33-character string also fills byte 32, and a
        /// longer one throws IndexOutOfRangeException, which is not caught here.
        /// </summary>
        private void OnCommand_SetSerialNo(CommandEventArgs args)
        {

            // Get the parameters from the command.



            string SerialNumber = (args.ParameterValue(m_CmdSetSerialNo.FindParameter("SetSerialNumber")) as IStringParameterValue).Value;

            // Queue it up.

            byte[] data = new byte[33];
            for (int i = 0; i < SerialNumber.Length; i++)
                data[i] = (byte)SerialNumber[i];
            for (int i = SerialNumber.Length; i < 32; i++)
                data[i] = 32;
            // The cached SerialNumber is decoded from all 33 bytes, so it ends in a NUL character;
            // bytes above 127 decode as '?' under ASCII.
            this.SerialNumber = System.Text.Encoding.ASCII.GetString(data);
            // QueueCmd receives the buffer with a length of 32, so the trailing zero byte is
            // outside the length passed.
            QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETSERIALNO,
                data, (ushort)32);

            data = null;
        }

        #endregion


        /// <summary>
        /// Handles the vessel heater's mode and nominal properties; any other property routed here
        /// is ignored.
        /// </summary>
        private void OnSetPropertyVesselHeater(SetPropertyEventArgs args)
        {
            try
            {
                if (args.Property == m_VesselHeaterModeProperty)
                {
                    // The integer mode is cast to ushort without a range check, so -1 would become
                    // 65535.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    // The manual test comes before SkipOSPCommand, so manual commands are never
                    // skipped even in an overlapped sequence.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERMODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        // The Queue action is used for method runs and for manual runs that have
                        // no sequence preflight.
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERMODE, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip VesselHeatererModeProperty command");
                        }
                        // A skipped command is handed to CheckEndOfCommand with the same time,
                        // code and value instead of being dropped.
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERMODE, val);
                    }
                }
                else if (args.Property == m_VesselHeaterNominalProperty)
                {
                    // The nominal temperature is passed on as float in all three branches.
                    float nomTempValue = (float)FloatFromDoubleEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERNOMINAL, nomTempValue);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERNOMINAL, nomTempValue);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip VesselHeaterSetPointProperty command");
                        }
                        // Same skip path as the mode branch, with the nominal temperature as the
                        // value.
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETVESSELHEATERNOMINAL, nomTempValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in either branch ends here; nothing is queued for that event.
                string message = string.Format("OnSetPropertyVesselHeater: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }


        /// <summary>
        /// VialCooler property has been changed
        /// </summary>
        /// <param name="args"></param>
        private void OnSetPropertyVialCooler(SetPropertyEventArgs args)
        {
            try
            {
                // Same structure as the vessel heater handler: the mode is an int narrowed to
                // ushort, and the nominal value is a float.
                if (args.Property == m_VialCoolerModeProperty)
                {
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    // A manual run with a preflight sends the mode immediately.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        // Non-manual and not skipped: the mode is queued at the event's retention
                        // time.
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip VialCoolerModeProperty command");
                        }
                        // A skipped mode change still reaches CheckEndOfCommand.
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERMODE, val);
                    }
                }
                else if (args.Property == m_VialCoolerNominalProperty)
                {
                    // The nominal cooler temperature is read as float.
                    float nomTempValue = (float)FloatFromDoubleEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        // Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERNOMINAL, nomTempValue);
                    }
                    else if (!SkipOSPCommand())
                    {
                        // Queued with the retention time from the event.
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERNOMINAL, nomTempValue);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip VialCoolerSetPointProperty command");
                        }
                        // The skip path passes the same float value on.
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETVIALCOOLERNOMINAL, nomTempValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions in either branch become a warning audit.
                string message = string.Format("OnSetPropertyVialCooler: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }

        /// <summary>
        /// FlowSensor property has been changed
        /// </summary>
        /// <param name="args"></param>
        private void OnSetPropertyFlowSensor(SetPropertyEventArgs args)
        {
            // Flow sensor limits have no manual or overlap handling. Each of the four limit
            // properties is always queued with the Queue action, and other properties are ignored.
            try
            {
                if (args.Property == m_FlowSensor1LLimitProperty)
                {
                    // Sensor 1 low limit maps to SETFLOWSENSORLLIMIT.
                    float Value = FloatFromDoubleEventArgs(args);

                    // Queue Queue
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETFLOWSENSORLLIMIT, Value);
                }
                else if (args.Property == m_FlowSensor1HLimitProperty)
                {
                    // Sensor 1 high limit maps to SETFLOWSENSORHLIMIT.
                    float Value = FloatFromDoubleEventArgs(args);

                    // Queue Queue
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETFLOWSENSORHLIMIT, Value);
                }
                else if (args.Property == m_FlowSensor2LLimitProperty)
                {
                    // Sensor 2 uses the codes with the 2 suffix.
                    float Value = FloatFromDoubleEventArgs(args);

                    // Queue Queue
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETFLOWSENSORLLIMIT2, Value);
                }
                else if (args.Property == m_FlowSensor2HLimitProperty)
                {
                    // Sensor 2 high limit maps to SETFLOWSENSORHLIMIT2.
                    float Value = FloatFromDoubleEventArgs(args);

                    // Queue Queue
                    QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETFLOWSENSORHLIMIT2, Value);
                }
            }
            catch (Exception ex)
            {
                // A failing read or queue call becomes a warning audit.
                string message = string.Format("OnSetPropertyFlowSensor: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }

        }

        /// <summary>
        /// Pump property has been changed
        /// </summary>
        /// <param name="args"></param>
        private void OnSetPropertyPump(SetPropertyEventArgs args)
        {
            // Each of the two pumps has six properties, each mapped to its own command code.
            // Skipped commands here go to CheckEndOfCommand without any debug audit.
            try
            {
                if (args.Property == m_Pump1ModeProperty)
                {
                    // The mode is an integer narrowed to ushort; the flow, volume, stroke and
                    // deliver values below are floats.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1MODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1MODE, val);
                    }
                    else
                    {
                        // The skip path passes the same mode value.
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1MODE, val);
                    }

                }
                else if (args.Property == this.m_Pump1FlowRateProperty)
                {
                    // Flow rate is sent with the SETPUMP1SPEED command code.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1SPEED, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1SPEED, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1SPEED, Value);
                    }
                }
                else if (args.Property == this.m_Pump1TotalVolumeProperty)
                {
                    // The total volume follows the same three-way choice.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALVOLUME, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALVOLUME, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALVOLUME, Value);
                    }
                }
                else if (args.Property == this.m_Pump1TotalStrokeProperty)
                {
                    // The total stroke value is a float, not an integer.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALSTROKE, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALSTROKE, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1TOTALSTROKE, Value);
                    }
                }
                else if (args.Property == this.m_Pump1DeliverVolumeProperty)
                {
                    // The deliver volume uses SETPUMP1DELIVERVOLUME.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1DELIVERVOLUME, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1DELIVERVOLUME, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1DELIVERVOLUME, Value);
                    }
                }

                else if (args.Property == this.m_Pump1PercentageStrokeProperty)
                {
                    // The percentage stroke property is integer-valued, narrowed to ushort, and
                    // sent with the SETPUMP1DEVICENEWACOUP code.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP1DEVICENEWACOUP, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP1DEVICENEWACOUP, val);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP1DEVICENEWACOUP, val);
                    }
                }
                else if (args.Property == m_Pump2ModeProperty)
                {
                    // Pump 2 repeats the pump 1 mapping with the PUMP2 command codes.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2MODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2MODE, val);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2MODE, val);
                    }

                }
                else if (args.Property == this.m_Pump2FlowRateProperty)
                {
                    // Pump 2 flow rate maps to SETPUMP2SPEED.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2SPEED, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2SPEED, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2SPEED, Value);
                    }
                }
                else if (args.Property == this.m_Pump2TotalVolumeProperty)
                {
                    // Pump 2 total volume is a float.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALVOLUME, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALVOLUME, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALVOLUME, Value);
                    }
                }
                else if (args.Property == this.m_Pump2TotalStrokeProperty)
                {
                    // Pump 2 total stroke is a float.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALSTROKE, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALSTROKE, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2TOTALSTROKE, Value);
                    }
                }
                else if (args.Property == this.m_Pump2DeliverVolumeProperty)
                {
                    // Pump 2 deliver volume is a float.
                    float Value = FloatFromDoubleEventArgs(args);
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2DELIVERVOLUME, Value);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2DELIVERVOLUME, Value);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2DELIVERVOLUME, Value);
                    }
                }
                else if (args.Property == this.m_Pump2PercentageStrokeProperty)
                {
                    // Pump 2 percentage stroke is an integer narrowed to ushort.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETPUMP2DEVICENEWACOUP, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETPUMP2DEVICENEWACOUP, val);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETPUMP2DEVICENEWACOUP, val);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the twelve branches becomes a warning audit.
                string message = string.Format("OnSetPropertyPump: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }

        /// <summary>
        /// Mixer motor 1 takes its nominal value as an integer narrowed to ushort, while motor 2
        /// takes a float, so the queued value type differs between the two motors.
        /// </summary>
        private void OnSetPropertyMixerMotor(SetPropertyEventArgs args)
        {
            try
            {
                if (args.Property == m_MixerMotor1ModeProperty)
                {
                    // The motor 1 mode is narrowed to ushort.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1MODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1MODE, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip MixerMotor1ModeProperty command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1MODE, val);
                    }
                }
                else if (args.Property == m_MixerMotor1NominalProperty)
                {
                    // The integer nominal for motor 1 is cast to ushort, so values outside 0 to
                    // 65535 wrap.
                    ushort nomValue = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1NOMINAL, nomValue);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1NOMINAL, nomValue);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip MixerMotor1NominalProperty command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR1NOMINAL, nomValue);
                    }
                }
                else if (args.Property == m_MixerMotor2ModeProperty)
                {
                    // The motor 2 mode follows the same pattern as motor 1.
                    ushort val = (ushort)Int32FromIntEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2MODE, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2MODE, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip DCVoltageControlModeProperty command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2MODE, val);
                    }
                }
                else if (args.Property == this.m_MixerMotor2NominalProperty)
                {
                    // Motor 2's nominal value is read as float, unlike motor 1.
                    float nomValue = (float)FloatFromDoubleEventArgs(args);

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2NOMINAL, nomValue);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2NOMINAL, nomValue);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip DCVoltageControlNominalProperty command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETMIXERMOTOR2NOMINAL, nomValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from any branch are audited as warnings.
                string message = string.Format("OnSetPropertyMixerMotor: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }


        /// <summary>
        /// Switch or position of selected rotary valve has been changed
        /// </summary>
        /// <param name="args"></param>
        private void OnSetPropertyRotary(SetPropertyEventArgs args)
        {
            // Each of the three valves has a mode property and a position property. Modes are
            // normalised and positions may be shifted by the valve style before the usual manual,
            // queue or skip choice.
            try
            {
                if (args.Property == m_RotaryValve1ModeProperty)
                {
                    // Start / Stop
                    ushort val1 = (ushort)Int32FromIntEventArgs(args);

                    // Convert Idle Protocol (2) to Stop (3)
                    if (val1 == (ushort)EnumSwitchMode.IdleProtocol)
                    {
                        // The conversion happens before the branch, so CheckEndOfCommand also
                        // receives Stop rather than IdleProtocol.
                        val1 = (ushort)EnumSwitchMode.Stop;
                    }

                    // The converted mode is what is sent in every branch.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1MODE, val1);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1MODE, val1);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1MODE, val1);
                    }

                }
                else if (args.Property == m_RotaryValve2ModeProperty)
                {
                    // Start / Stop
                    ushort val2 = (ushort)Int32FromIntEventArgs(args);

                    // Convert Idle Protocol (2) to Stop (3)
                    if (val2 == (ushort)EnumSwitchMode.IdleProtocol)
                    {
                        // Valve 2 applies the same IdleProtocol-to-Stop rule.
                        val2 = (ushort)EnumSwitchMode.Stop;
                    }

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2MODE, val2);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2MODE, val2);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2MODE, val2);
                    }
                }
                else if (args.Property == m_RotaryValve3ModeProperty)
                {
                    // Start / Stop
                    ushort val3 = (ushort)Int32FromIntEventArgs(args);

                    // Convert Idle Protocol (2) to Stop (3)
                    if (val3 == (ushort)EnumSwitchMode.IdleProtocol)
                    {
                        // Valve 3 applies the same IdleProtocol-to-Stop rule.
                        val3 = (ushort)EnumSwitchMode.Stop;
                    }

                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3MODE, val3);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3MODE, val3);
                    }
                    else
                    {
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3MODE, val3);
                    }
                }
                else if (args.Property == m_RotaryValve1PositionProperty)
                {
                    // Commanded Position
                    ushort val = (ushort)Int32FromIntEventArgs(args);
                    // The "External"style does not use the position value
                    // The Special26P2LP style is internally 2 less than the value shown in UI.
                    // A value of 1 is an invalid value for valve 1.
                    if (2 == m_RotaryValve1Style || 4 == m_RotaryValve1Style)
                        val--;

                    // For styles 2 and 4 the position was lowered by one above, so a UI value of 5
                    // is sent as 4; other styles send it unchanged. A value of 0 with style 2 or 4
                    // wraps to 65535.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1POS, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1POS, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip SetRotaryValve1Pos command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE1POS, val);
                    }
                }

                else if (args.Property == m_RotaryValve2PositionProperty)
                {

                    // Commanded Position
                    ushort val = (ushort)Int32FromIntEventArgs(args);
                    // The "External"style does not use the position value
                    // The Special26P2LP style is internally 2 less than the value shown in UI.
                    // A value of 1 is an invalid value for valve 2.
                    if (2 == m_RotaryValve2Style || 4 == m_RotaryValve2Style)
                        val--;

                    // Valve 2 uses its own style field, so the shift depends on
                    // m_RotaryValve2Style only.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2POS, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2POS, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip SetRotaryValve2Pos command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE2POS, val);
                    }
                }

                else if (args.Property == m_RotaryValve3PositionProperty)
                {

                    // Commanded Position
                    ushort val = (ushort)Int32FromIntEventArgs(args);
                    // The "External"style does not use the position value
                    // The Special26P2LP style is internally 2 less than the value shown in UI.
                    // A value of 1 is an invalid value for valve 3.
                    if (2 == m_RotaryValve3Style || 4 == m_RotaryValve3Style)
                        val--;

                    // Valve 3 follows the same style-dependent shift using m_RotaryValve3Style.
                    if ((args.RunContext.IsManual) && (m_CurrentSequencePreflight != null))
                    {
                        //Manual Sample Prep Command
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.RightAway, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3POS, val);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, (ushort)CommandAction.Queue, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3POS, val);
                    }
                    else
                    {
                        if (m_DebugMode)
                        {
                            m_CmDevice.AuditMessage(AuditLevel.Normal, "Skip SetRotaryValve3Pos command");
                        }
                        CheckEndOfCommand(args.RetentionTime, (ushort)OSPCommands.OSP_CMD_SETROTARYVALVE3POS, val);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the six valve branches ends here with a warning audit.
                string message = string.Format("OnSetPropertyRotaryValve: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Warning, message);
            }
        }
    }
}
