/*
 * Sends device commands in two queues and keeps the driver's view of the instrument up to date.
 * The QueueCmd overloads wrap each value in a typed record. They put it on SendQueue for run
 * commands (qtype 0) or on CommandQueue for any other qtype, always under Driver.DataLock.
 * ProcessSendQueue takes at most one entry from each queue per call, and ExecuteQueue sends it
 * through Driver.Comm, usually after copying the value into a device symbol with
 * UpdateDeviceSymbol. Run commands are held while a delay or a pump dispense is active;
 * UpdatePumpStatus polling releases the pump hold once the remaining volume reaches zero.
 * CheckEndOfCommand compares each executed run command with the recorded last program command to
 * free the stream and, with sample overlap, to move the next sample's commands from WaitQueue into
 * SendQueue.
 */
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.BrimerelSpectraSys.ConstVal;
using System;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {
        /// <summary>
        /// Handles a write to one of the six status LED properties, which map in order to device
        /// codes 390 to 395. A manual run with m_CurrentSequencePreflight set queues to
        /// CommandQueue (qtype 1). Otherwise the command goes to SendQueue (qtype 0) unless
        /// SkipOSPCommand asks to skip it. A property matching none of the six is ignored. Any
        /// exception, including an undefined value from Int32FromIntEventArgs, is caught and logged
        /// at error level instead of being passed to the caller.
        /// </summary>
        private void OnSetPropertyLEDStatus(SetPropertyEventArgs args)
        {
            try
            {
                // Narrowing to ushort makes each call below bind to the ushort overload of
                // QueueCmd, so the entry becomes a QueueCmd_Word; an int outside 0 to 65535 does
                // not fit and loses its high bits in an unchecked context.
                ushort when = (ushort)this.Int32FromIntEventArgs(args);
                if (args.Property == m_LED1StatusProperty)
                {
                    // Manual commands during a preflight go to CommandQueue, which
                    // ProcessSendQueue drains with checkLastCommand false, so they never end the
                    // program stream and are not held back by delay or pump waits.
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 390, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 390, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED1 Property command");
                        // Even when the command is skipped, the end-of-program check still runs
                        // with the same time, code and value (the ushort compared as a float), so
                        // a skipped final LED command can still free the stream and start the next
                        // sample's preparation.
                        CheckEndOfCommand(args.RetentionTime, 390, when);
                    }
                }
                else if (args.Property == m_LED2StatusProperty)
                {
                    // Same three-way choice as LED1, with code 391; the LED3 to LED6 branches
                    // repeat it with codes 392 to 395.
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 391, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 391, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED2 Property command");
                        CheckEndOfCommand(args.RetentionTime, 391, when);
                    }
                }
                else if (args.Property == m_LED3StatusProperty)
                {
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 392, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 392, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED3 Property command");
                        CheckEndOfCommand(args.RetentionTime, 392, when);
                    }
                }
                else if (args.Property == m_LED4StatusProperty)
                {
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 393, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 393, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED4 Property command");
                        CheckEndOfCommand(args.RetentionTime, 393, when);
                    }
                }
                else if (args.Property == m_LED5StatusProperty)
                {
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 394, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 394, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED5 Property command");
                        CheckEndOfCommand(args.RetentionTime, 394, when);
                    }
                }
                else if (args.Property == m_LED6StatusProperty)
                {
                    if (args.RunContext.IsManual && m_CurrentSequencePreflight != null)
                    {
                        QueueCmd(args.RetentionTime, 1, 395, when);
                    }
                    else if (!SkipOSPCommand())
                    {
                        QueueCmd(args.RetentionTime, 0, 395, when);
                    }
                    else
                    {
                        if (m_DebugMode)
                            m_CmDevice.AuditMessage(AuditLevel.Information, "Skip Set StatusLED6 Property command");
                        CheckEndOfCommand(args.RetentionTime, 395, when);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message prefix is the same one OnSetPropertyOPCLEDStatus uses, so the log
                // line alone does not show which handler failed.
                string message = string.Format("OnSetPropertyLedStatus: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Error, message);
            }
        }

        /// <summary>
        /// Handles the OPC LED properties, where indexes 0 to 5 of m_OPCLEDStatusProperty map to
        /// codes 390 to 395. Unlike OnSetPropertyLEDStatus, every match goes straight to
        /// CommandQueue with no manual, preflight or skip test. These writes therefore never reach
        /// the end-of-program check, and an unmatched property does nothing.
        /// </summary>
        private void OnSetPropertyOPCLEDStatus(SetPropertyEventArgs args)
        {
            try
            {
                ushort when = (ushort)this.Int32FromIntEventArgs(args);
                // The array index, not the property itself, picks the code, so the array order
                // decides which LED each property drives.
                if (args.Property == m_OPCLEDStatusProperty[0])
                {
                    QueueCmd(args.RetentionTime, 1, 390, when);
                }
                else if (args.Property == m_OPCLEDStatusProperty[1])
                {
                    QueueCmd(args.RetentionTime, 1, 391, when);
                }
                else if (args.Property == m_OPCLEDStatusProperty[2])
                {
                    QueueCmd(args.RetentionTime, 1, 392, when);
                }
                else if (args.Property == m_OPCLEDStatusProperty[3])
                {
                    QueueCmd(args.RetentionTime, 1, 393, when);
                }
                else if (args.Property == m_OPCLEDStatusProperty[4])
                {
                    QueueCmd(args.RetentionTime, 1, 394, when);
                }
                else if (args.Property == m_OPCLEDStatusProperty[5])
                {
                    QueueCmd(args.RetentionTime, 1, 395, when);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("OnSetPropertyLedStatus: {0}", ex.Message);
                Device.AuditMessage(AuditLevel.Error, message);
            }
        }

        /// <summary>
        /// Returns the new value of a double property and throws ArgumentException with the
        /// resource message when the expression has no value. The argument has to be a
        /// SetDoublePropertyEventArgs: for any other type the as-cast yields null and the member
        /// access throws NullReferenceException.
        /// </summary>
        private static double GetValueDouble(SetPropertyEventArgs e)
        {
            if (!(e as SetDoublePropertyEventArgs).NewValue.HasValue)
            {
                throw new ArgumentException(Mivotor.Chromeleon.IntegralSP.Properties.Resources.MSG_InternalErrorExpressionUndefined);
            }
            return (e as SetDoublePropertyEventArgs).NewValue.GetValueOrDefault();
        }

        /// <summary>
        /// Narrows the double to float, so digits beyond float precision are rounded away and
        /// magnitudes beyond float range become infinity.
        /// </summary>
        private static float FloatFromDoubleEventArgs(SetPropertyEventArgs e)
        {
            return (float)IntegralSPDevice.GetValueDouble(e);
        }

        /// <summary>
        /// Same contract as GetValueDouble for int properties: an undefined value throws
        /// ArgumentException, and e has to be a SetIntPropertyEventArgs. The LED handlers above
        /// catch that exception and log it.
        /// </summary>
        private int Int32FromIntEventArgs(SetPropertyEventArgs e)
        {
            if (!(e as SetIntPropertyEventArgs).NewValue.HasValue)
            {
                throw new ArgumentException(Mivotor.Chromeleon.IntegralSP.Properties.Resources.MSG_InternalErrorExpressionUndefined);
            }
            return (e as SetIntPropertyEventArgs).NewValue.Value;
        }

        /// <summary>
        /// Forwards to m_CmDevice and quietly drops the message when no device object is set, so
        /// callers need no null check of their own.
        /// </summary>
        public void AuditMessage(AuditLevel Level, string Message)
        {
            if (m_CmDevice != null)
                m_CmDevice.AuditMessage(Level, Message);
        }

        /// <summary>
        /// Takes the same Driver.DataLock as the QueueCmd overloads and ProcessSendQueue, so a
        /// clear cannot interleave with an enqueue or with an entry being dequeued and executed.
        /// </summary>
        internal void ClearSendQueue()
        {
            lock (this.Driver.DataLock)
            {
                SendQueue.Clear();
            }
        }

        /// <summary>
        /// Discards only pending CommandQueue entries, under the same lock; SendQueue and WaitQueue
        /// are left as they are.
        /// </summary>
        internal void ClearCommandQueue()
        {
            lock (this.Driver.DataLock)
            {
                CommandQueue.Clear();
            }
        }

        /// <summary>
        /// All QueueCmd overloads share one rule: qtype 0 selects SendQueue, whose entries are
        /// gated and end-checked by ProcessSendQueue, and any other value selects CommandQueue.
        /// This overload wraps a byte array and its size in a QueueCmd_Byte, which ExecuteQueue
        /// sends without updating a symbol or checking for the end of the program.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd, byte[] id, ushort size)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_Byte(timeStamp, cmd, id, size));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_Byte(timeStamp, cmd, id, size));
                }
            }
        }

        /// <summary>
        /// Word payloads become QueueCmd_Word. ExecuteQueue copies them into device symbols before
        /// sending, and LoadNextSamplePrep can replay them from WaitQueue.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd, ushort id)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_Word(timeStamp, cmd, id));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_Word(timeStamp, cmd, id));
                }
            }
        }

        /// <summary>
        /// Int32 payloads carry both ordinary settings and the control IDs 3840 to 3846 that
        /// ExecuteQueue handles locally; ordinary values are narrowed to ushort when sent.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd, int value)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_Int32(timeStamp, cmd, value));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_Int32(timeStamp, cmd, value));
                }
            }
        }

        /// <summary>
        /// UInt32 payloads are copied into symbols and then sent narrowed to ushort, so only the
        /// low 16 bits reach the device.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd, uint value)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_UInt32(timeStamp, cmd, value));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_UInt32(timeStamp, cmd, value));
                }
            }
        }

        /// <summary>
        /// Float payloads are sent as floats, except ID 3841, which ExecuteQueue passes to
        /// SetDelayTime instead of the device.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd, float value)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_Float(timeStamp, cmd, value));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_Float(timeStamp, cmd, value));
                }
            }
        }

        /// <summary>
        /// Carries only a command code; ExecuteQueue sends it with no value.
        /// </summary>
        internal void QueueCmd(RetentionTime timeStamp, ushort qtype, ushort cmd)
        {
            if (qtype == 0)
            {
                lock (this.Driver.DataLock)
                {
                    SendQueue.Enqueue(new QueueCmd_None(timeStamp, cmd));
                }
            }
            else
            {
                lock (this.Driver.DataLock)
                {
                    CommandQueue.Enqueue(new QueueCmd_None(timeStamp, cmd));
                }
            }
        }

        /// <summary>
        /// Moves all of WaitQueue into SendQueue in order. Word, Int32 and Float entries are copied
        /// as run commands; any other entry type is dequeued and dropped. Each copied entry
        /// overwrites the last-command time, code and parameter. After the loop they describe the
        /// final command of the next sample program, which CheckEndOfCommand then watches for.
        /// </summary>
        private void LoadNextSamplePrep()
        {
            AuditMessage(AuditLevel.Information, "Load next sample prep commands from Wait Queue");
            while (WaitQueue != null && WaitQueue.Count > 0)
            {
                object obj = WaitQueue.Dequeue();
                QueueCmd_Word queueCmd_Word = (obj as QueueCmd_Word);
                if (queueCmd_Word != null)
                {
                    m_LastCmdTimeInPGM = queueCmd_Word.TimeStamp;
                    m_LastCmdInPGM = queueCmd_Word.ID;
                    m_LastCmdParameterInPGM = queueCmd_Word.Value;
                    // When this is reached from ProcessSendQueue, the thread already holds
                    // Driver.DataLock; C# lock is reentrant for the same thread, so QueueCmd's own
                    // lock does not block here.
                    QueueCmd(queueCmd_Word.TimeStamp, 0, queueCmd_Word.ID, queueCmd_Word.Value);
                }
                QueueCmd_Int32 queueCmd_Int32 = (obj as QueueCmd_Int32);
                if (queueCmd_Int32 != null)
                {
                    m_LastCmdTimeInPGM = queueCmd_Int32.TimeStamp;
                    m_LastCmdInPGM = queueCmd_Int32.ID;
                    m_LastCmdParameterInPGM = queueCmd_Int32.Value;
                    QueueCmd(queueCmd_Int32.TimeStamp, 0, queueCmd_Int32.ID, queueCmd_Int32.Value);
                }
                QueueCmd_Float queueCmd_Float = (obj as QueueCmd_Float);
                if (queueCmd_Float != null)
                {
                    m_LastCmdTimeInPGM = queueCmd_Float.TimeStamp;
                    m_LastCmdInPGM = queueCmd_Float.ID;
                    m_LastCmdParameterInPGM = queueCmd_Float.Value;
                    QueueCmd(queueCmd_Float.TimeStamp, 0, queueCmd_Float.ID, queueCmd_Float.Value);
                }
            }
        }

        private void GetReadyForNextSample()
        {
            // WaitQueue is used without a null check here, so it must exist before this runs; the
            // count test only stops LoadNextSamplePrep from logging when nothing is waiting.
            if (WaitQueue.Count > 0)
            {
                // Load next sample prep commands
                LoadNextSamplePrep();
            }
        }

        /// <summary>
        /// Detects the final command of the current sample program. Time, code and parameter must
        /// all equal the recorded last command exactly, with float equality on the parameter. For
        /// example, if LoadNextSamplePrep last recorded code 390 with value 1 at time T, only a
        /// code 390 command with value 1 stamped T matches; the same code at another time does not.
        /// Outside a run nothing happens.
        /// </summary>
        private void CheckEndOfCommand(RetentionTime timeStamp, ushort cmdID, float value)
        {
            // Check Last Command in PGM
            if (m_RunningStateInPGM &&// within a sample run
                m_LastCmdTimeInPGM == timeStamp &&
                m_LastCmdInPGM == cmdID &&
                m_LastCmdParameterInPGM == value)
            {
                // The {0:X} format logs the code in hexadecimal, so code 390 appears as 186.
                string message = string.Format("Execute last command:{0:X}, set SPStreamInUse = false", cmdID);
                AuditMessage(AuditLevel.Information, message);
                // Freeing the stream is the only change made on every match; fetching and loading
                // the next sample's commands happens only with sample overlap enabled.
                StreamInUse = (int)SP_STREAM_STATUS.NOT_IN_USE;
                // with sample prep overlap 
                if (m_RunSampleOverlap)
                {
                    // Get Sample Prep Commands for next sample run
                    GetNextSamplePgmCommands();
                    // Load sample prep command from wait queue to send queue
                    GetReadyForNextSample();
                }
            }
        }

        /// <summary>
        /// Copies a value about to be sent into the matching driver symbol, chosen by device code,
        /// so the displayed state follows what was commanded. Float to integer casts truncate
        /// toward zero, so 2.7 becomes 2. Codes with no case, including the control IDs 3840 to
        /// 3846, change no symbol.
        /// </summary>
        private void UpdateDeviceSymbol(ushort code, float newValue)
        {
            switch (code)
            {
                //Pump1
                case 302:
                    PumpMode_1 = (ushort)newValue;
                    break;
                case 304:
                    PumpFlowRate_1 = newValue;
                    break;
                case 303:
                    PumpTotalVolume_1 = newValue;
                    break;
                case 305:
                    PumpTotalStrokes_1 = newValue;
                    break;
                case 309:
                    PumpPercentageStroke_1 = (ushort)newValue;
                    break;
                case 450:
                    PumpDeliverVolume_1 = newValue;
                    break;
                //Pump2
                case 311:
                    PumpMode_2 = (ushort)newValue;
                    break;
                case 313:
                    PumpFlowRate_2 = newValue;
                    break;
                case 312:
                    PumpTotalVolume_2 = newValue;
                    break;
                case 314:
                    PumpTotalStrokes_2 = newValue;
                    break;
                case 318:
                    PumpPercentageStroke_2 = (ushort)newValue;
                    break;
                case 451:
                    PumpDeliverVolume_2 = newValue;
                    break;
                //Mixer
                case 375:
                    MixerMotorMode_1 = (ushort)newValue;
                    break;
                case 376:
                    MixerMotorNominal_1 = (int)newValue;
                    break;
                case 379:
                    MixerMotorMode_2 = (ushort)newValue;
                    break;
                case 380:
                    MixerMotorNominal_2 = newValue;
                    break;
                //Heater
                case 322:
                    VesselHeaterMode = (ushort)newValue;
                    break;
                case 323:
                    VesselHeaterSetPoint = newValue;
                    break;
                //Chiller
                case 333:
                    VialCoolerMode = (ushort)newValue;
                    break;
                case 334:
                    VialCoolerSetPoint = newValue;
                    break;
                //FlowSensor
                case 345:
                    FlowSensorLowLimit_1 = newValue;
                    break;
                case 346:
                    FlowSensorHighLimit_1 = newValue;
                    break;
                case 354:
                    FlowSensorLowLimit_2 = newValue;
                    break;
                case 355:
                    FlowSensorHighLimit_2 = newValue;
                    break;
                //RotaryValve
                case 363:
                    // For valve styles 2 and 4 the value is shifted up by one, so a device value
                    // of 0 shows as position 1; other styles show the value unchanged.
                    if (2 == m_RotaryValve1Style || 4 == m_RotaryValve1Style)
                    {
                        RotaryValvePosition_1 = (int)newValue + 1;
                    }
                    else
                    {
                        RotaryValvePosition_1 = (int)newValue;
                    }
                    break;
                case 366:
                    if (2 == m_RotaryValve2Style || 4 == m_RotaryValve2Style)
                    {
                        RotaryValvePosition_2 = (int)newValue + 1;
                    }
                    else
                    {
                        RotaryValvePosition_2 = (int)newValue;
                    }
                    break;
                case 369:
                    if (2 == m_RotaryValve3Style || 4 == m_RotaryValve3Style)
                    {
                        RotaryValvePosition_3 = (int)newValue + 1;
                    }
                    else
                    {
                        RotaryValvePosition_3 = (int)newValue;
                    }
                    break;
                case 464:
                    // Value 3 is shown as mode 2 and every other value unchanged, so device values
                    // 2 and 3 both display as mode 2.
                    if (3.0 == newValue)
                    {
                        RotaryValveMode_1 = (ushort)newValue - 1;
                    }
                    else
                    {
                        RotaryValveMode_1 = (ushort)newValue;
                    }
                    break;
                case 465:
                    if (3.0 == newValue)
                    {
                        RotaryValveMode_2 = (ushort)newValue - 1;
                    }
                    else
                    {
                        RotaryValveMode_2 = (ushort)newValue;
                    }
                    break;
                case 466:
                    if (3.0 == newValue)
                    {
                        RotaryValveMode_3 = (ushort)newValue - 1;
                    }
                    else
                    {
                        RotaryValveMode_3 = (ushort)newValue;
                    }
                    break;
                // Relay codes 293 to 301 map in order to relay indexes 0 to 8.
                case 293:
                    Relay(0).State = (int)newValue;
                    break;
                case 294:
                    Relay(1).State = (int)newValue;
                    break;
                case 295:
                    Relay(2).State = (int)newValue;
                    break;
                case 296:
                    Relay(3).State = (int)newValue;
                    break;
                case 297:
                    Relay(4).State = (int)newValue;
                    break;
                case 298:
                    Relay(5).State = (int)newValue;
                    break;
                case 299:
                    Relay(6).State = (int)newValue;
                    break;
                case 300:
                    Relay(7).State = (int)newValue;
                    break;
                case 301:
                    Relay(8).State = (int)newValue;
                    break;
                // Solenoid codes step by two from 426 to 444 and map to solenoid indexes 0 to 9.
                case 426:
                    Solenoid(0).Position = (int)newValue;
                    break;
                case 428:
                    Solenoid(1).Position = (int)newValue;
                    break;
                case 430:
                    Solenoid(2).Position = (int)newValue;
                    break;
                case 432:
                    Solenoid(3).Position = (int)newValue;
                    break;
                case 434:
                    Solenoid(4).Position = (int)newValue;
                    break;
                case 436:
                    Solenoid(5).Position = (int)newValue;
                    break;
                case 438:
                    Solenoid(6).Position = (int)newValue;
                    break;
                case 440:
                    Solenoid(7).Position = (int)newValue;
                    break;
                case 442:
                    Solenoid(8).Position = (int)newValue;
                    break;
                case 444:
                    Solenoid(9).Position = (int)newValue;
                    break;
                // LED codes 390 to 395 update the six LED properties directly; these are the same
                // codes the LED handlers queue.
                case 390:
                    m_LED1StatusProperty.Update((int)newValue);
                    break;
                case 391:
                    m_LED2StatusProperty.Update((int)newValue);
                    break;
                case 392:
                    m_LED3StatusProperty.Update((int)newValue);
                    break;
                case 393:
                    m_LED4StatusProperty.Update((int)newValue);
                    break;
                case 394:
                    m_LED5StatusProperty.Update((int)newValue);
                    break;
                case 395:
                    m_LED6StatusProperty.Update((int)newValue);
                    break;
            }
        }

        /// <summary>
        /// Executes one dequeued entry by testing it against each record type in turn.
        /// checkLastCommand is true only for SendQueue entries, so CommandQueue entries never free
        /// the stream. Byte and no-value entries are sent with no symbol update or end check. Any
        /// exception from Driver.Comm goes up to ProcessSendQueue after the entry has already left
        /// its queue.
        /// </summary>
        private void ExecuteQueue(object obj, bool checkLastCommand)
        {
            QueueCmd_None queueCmd_None = obj as QueueCmd_None;
            if (queueCmd_None != null)
            {
                Driver.Comm.Send(queueCmd_None.ID);
            }
            QueueCmd_Byte queueCmd_Byte = obj as QueueCmd_Byte;
            if (queueCmd_Byte != null)
            {
                Driver.Comm.Send(queueCmd_Byte.ID, queueCmd_Byte.Value);
            }
            QueueCmd_Word queueCmd_Word = obj as QueueCmd_Word;
            if (queueCmd_Word != null)
            {
                // The symbol is set before the send, so it shows the commanded value even if the
                // send throws.
                this.UpdateDeviceSymbol(queueCmd_Word.ID, (float)queueCmd_Word.Value);
                this.Driver.Comm.Send(queueCmd_Word.ID, queueCmd_Word.Value);
                if (checkLastCommand)
                {
                    CheckEndOfCommand(queueCmd_Word.TimeStamp, queueCmd_Word.ID, (float)queueCmd_Word.Value);
                }
            }
            QueueCmd_Int32 queueCmd_Int = obj as QueueCmd_Int32;
            if (queueCmd_Int != null)
            {
                // IDs 3840 to 3846 are local markers. 3845 and 3846 only log, 3840 and 3842 set
                // the sample prep task states, and 3843 and 3844 start a pump dispense wait. Of
                // these, only 3842 runs the end-of-program check, so a program whose last command
                // is another marker is not detected here.
                if (3845 == queueCmd_Int.ID)
                {
                    AuditMessage(AuditLevel.Information, "Start SP Sample Overlap Block");
                }
                else if (3846 == queueCmd_Int.ID)
                {
                    AuditMessage(AuditLevel.Information, "End SP Sample Overlap Block");
                }
                else if (3840 == queueCmd_Int.ID)
                {
                    // Marks preparation as started and resets the completed state to waiting, so
                    // the two states describe a new task.
                    SamplePrepCompleted = (int)SP_TASK_STATUS.TASK_WAITING;
                    SamplePrepStarted = (int)SP_TASK_STATUS.TASK_ACTIVE;
                }
                else if (3842 == queueCmd_Int.ID)
                {
                    SamplePrepCompleted = (int)SP_TASK_STATUS.TASK_COMPLETED;
                    AuditMessage(AuditLevel.Information, "Set SPSamplePrepComplete = true");
                    SamplePrepStarted = (int)SP_TASK_STATUS.TASK_WAITING;
                    AuditMessage(AuditLevel.Information, "Set SPSamplePrepStarted = false");
                    if (checkLastCommand)
                    {
                        CheckEndOfCommand(queueCmd_Int.TimeStamp, queueCmd_Int.ID, (float)queueCmd_Int.Value);
                    }
                }
                else if (3843 == queueCmd_Int.ID)
                {
                    // A positive volume holds SendQueue until UpdatePumpStatus sees the remaining
                    // volume reach zero. The count of 4 makes the first three successful
                    // remaining-volume reads pass without a completion check, and the fourth one
                    // runs it.
                    if (queueCmd_Int.Value > 0)
                    {
                        m_PumpIsBusy = true;
                        m_LoadPumpDelayCount = 4;
                        m_CheckLoadPumpVolumeFinish = true;
                        LoadingPumpWaitReady = (int)PUMP_WAIT_STATUS.NOT_READY; // To LED notready during dispence
                        AuditMessage(AuditLevel.Information, "Start to deliver loading pump volume, wait until done");
                    }
                    // Update driver database
                    UpdateDeviceSymbol(302, (float)PUMP_STATUS.PUMP_PUMPING);
                    // Whatever the volume, pump 1's mode symbol and the device are set to pumping
                    // through code 302; a zero or negative value only skips the hold.
                    Driver.Comm.Send((ushort)302, (ushort)PUMP_STATUS.PUMP_PUMPING);
                }
                else if (3844 == queueCmd_Int.ID)
                {
                    // Same as 3843 for the dilution pump, with its own delay count, check flag and
                    // wait status, and code 311 for its mode; both pumps share m_PumpIsBusy.
                    if (queueCmd_Int.Value > 0)
                    {
                        m_PumpIsBusy = true;
                        m_DilutePumpDelayCount = 4;
                        m_CheckDilutePumpVolumeFinish = true;
                        DilutionPumpWaitReady = (int)PUMP_WAIT_STATUS.NOT_READY; // To LED notready during dispence
                        AuditMessage(AuditLevel.Information, "Start to deliver dilution pump volume, wait until done");
                    }
                    // Update driver database
                    UpdateDeviceSymbol(311, (float)PUMP_STATUS.PUMP_PUMPING);
                    Driver.Comm.Send((ushort)311, (ushort)PUMP_STATUS.PUMP_PUMPING);
                }
                else
                {
                    this.UpdateDeviceSymbol(queueCmd_Int.ID, (float)queueCmd_Int.Value);
                    // The int is narrowed to ushort for sending, so a value outside 0 to 65535
                    // reaches the device truncated, while UpdateDeviceSymbol got the full value.
                    this.Driver.Comm.Send(queueCmd_Int.ID, (ushort)queueCmd_Int.Value);
                    if (checkLastCommand)
                    {
                        CheckEndOfCommand(queueCmd_Int.TimeStamp, queueCmd_Int.ID, (float)queueCmd_Int.Value);
                    }
                }
            }
            QueueCmd_UInt32 queueCmd_UInt = obj as QueueCmd_UInt32;
            if (queueCmd_UInt != null)
            {
                this.UpdateDeviceSymbol(queueCmd_UInt.ID, (float)queueCmd_UInt.Value);
                this.Driver.Comm.Send(queueCmd_UInt.ID, (ushort)queueCmd_UInt.Value);
                if (checkLastCommand)
                {
                    CheckEndOfCommand(queueCmd_UInt.TimeStamp, queueCmd_UInt.ID, (float)queueCmd_UInt.Value);
                }
            }
            QueueCmd_Float queueCmd_Float = obj as QueueCmd_Float;
            if (queueCmd_Float != null)
            {
                // ID 3841 sets the program delay through SetDelayTime and is neither copied into a
                // symbol nor sent; the end check below still applies to it.
                if (3841 == queueCmd_Float.ID)
                {
                    SetDelayTime(queueCmd_Float.Value);
                }
                else
                {
                    UpdateDeviceSymbol(queueCmd_Float.ID, queueCmd_Float.Value);
                    Driver.Comm.Send(queueCmd_Float.ID, queueCmd_Float.Value);
                }
                if (checkLastCommand)
                {
                    CheckEndOfCommand(queueCmd_Float.TimeStamp, queueCmd_Float.ID, queueCmd_Float.Value);
                }
            }
        }

        /// <summary>
        /// Each call executes at most one SendQueue entry and then at most one CommandQueue entry,
        /// all while holding Driver.DataLock, so the device I/O for these entries happens under the
        /// lock. Run commands wait while DelayWait or m_PumpIsBusy is set; maintenance commands in
        /// CommandQueue are never held by either.
        /// </summary>
        internal void ProcessSendQueue()
        {
            lock (this.Driver.DataLock)
            {
                // Example: with two run commands queued and m_PumpIsBusy set, nothing leaves
                // SendQueue until UpdatePumpStatus clears the flag, while a queued maintenance
                // command still runs in the same call.
                bool condition = false;
                if (SendQueue.Count > 0) condition = true;
                // If loading or dilution pump dispences fluidics, do not send next command in Send Queue to wait loading or dilution pump dispence done.
                condition = condition && (!DelayWait) && (!m_PumpIsBusy);
                if (condition)
                {
                    // Process Run Commands
                    var qcmd = SendQueue.Dequeue();
                    // Process the command
                    ExecuteQueue(qcmd, true);
                }
                // Process Mainteance Commands
                if (CommandQueue.Count > 0)
                {
                    var qcmd = CommandQueue.Dequeue();
                    //Process the command
                    ExecuteQueue(qcmd, false);
                }
            }
        }

        /// <summary>
        /// Polls mode, total volume, total strokes and remaining volume for each enabled pump with
        /// SendGetCmd into one reused 32-byte buffer. Values are decoded with BitConverter in host
        /// byte order. A symbol is written only when its read succeeds and the value differs. The
        /// remaining-volume read also drives the dispense wait that ExecuteQueue starts for IDs
        /// 3843 and 3844.
        /// </summary>
        internal void UpdatePumpStatus()
        {
            byte[] array = new byte[32];
            uint num;
            float num2;
            int status;
            if (LoadPumpEnabled)
            {
                //LoadingPumpSetting
                if (Driver.Comm.SendGetCmd(46, array, 2u))
                {
                    num = BitConverter.ToUInt16(array, 0);
                    if (num != PumpMode_1)
                    {
                        PumpMode_1 = (int)num;
                    }
                }
                //Loading Pump Total Volume
                if (Driver.Comm.SendGetCmd(47, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpTotalVolume_1)
                    {
                        PumpTotalVolume_1 = num2;
                    }
                }
                //Loading Pump Total Stroke
                if (Driver.Comm.SendGetCmd(49, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpTotalStrokes_1)
                    {
                        PumpTotalStrokes_1 = num2;
                    }
                }
                //Loading Pump Remain Volume
                if (Driver.Comm.SendGetCmd(193, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpRemainVolume_1)
                    {
                        PumpRemainVolume_1 = num2;
                    }
                    // The delay count only drops on a successful remaining-volume read, so failed
                    // reads put off the completion check.
                    if (m_LoadPumpDelayCount > 0)
                    {
                        m_LoadPumpDelayCount--;
                    }
                    // Check if PUMP Done
                    if (m_LoadPumpDelayCount == 0 && m_CheckLoadPumpVolumeFinish)
                    {
                        // Once checked, a remaining volume of zero or less ends the wait: the
                        // status becomes READY, the hold is cleared and checking stops. A positive
                        // volume keeps NOT_READY and the check repeats on the next poll. For
                        // example, readings of 1.5 then 0 keep the hold through the first poll and
                        // release it on the second.
                        m_CheckLoadPumpVolumeFinish = (num2 > 0);
                        // Update Loading Pump wait status
                        status = (num2 <= 0) ? ((int)PUMP_WAIT_STATUS.READY) : ((int)PUMP_WAIT_STATUS.NOT_READY);
                        LoadingPumpWaitReady = status;
                        // m_PumpIsBusy is shared with the dilution pump; when both pumps are
                        // checked in one call, the dilution block runs later and its result is the
                        // one that stays.
                        m_PumpIsBusy = (num2 > 0);
                        if (m_PumpIsBusy == false)
                            AuditMessage(AuditLevel.Information, "End of delivering loading pump volume");
                    }
                }
            }
            if (DilutionPumpEnabled)
            {
                //DilutionPumpSetting
                if (Driver.Comm.SendGetCmd(55, array, 2u))
                {
                    num = BitConverter.ToUInt16(array, 0);
                    if (num != PumpMode_2)
                    {
                        PumpMode_2 = (int)num;
                    }
                }
                //Dilution Pump Total Volume
                if (Driver.Comm.SendGetCmd(56, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpTotalVolume_2)
                    {
                        PumpTotalVolume_2 = num2;
                    }
                }
                //Dilution Pump Total Stroke
                if (Driver.Comm.SendGetCmd(58, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpTotalStrokes_2)
                    {
                        PumpTotalStrokes_2 = num2;
                    }
                }
                //Dilution Pump Remain Volume
                if (Driver.Comm.SendGetCmd(195, array, 4u))
                {
                    num2 = BitConverter.ToSingle(array, 0);
                    if (num2 != PumpRemainVolume_2)
                    {
                        PumpRemainVolume_2 = num2;
                    }
                    // Same countdown as the loading pump, on its own counter, started by
                    // ExecuteQueue for ID 3844.
                    if (m_DilutePumpDelayCount > 0)
                    {
                        m_DilutePumpDelayCount--;
                    }
                    // Check if PUMP Done
                    if (m_DilutePumpDelayCount == 0 && m_CheckDilutePumpVolumeFinish)
                    {
                        m_CheckDilutePumpVolumeFinish = (num2 > 0);
                        // Update Dilution Pump wait status
                        status = (num2 <= 0) ? ((int)PUMP_WAIT_STATUS.READY) : ((int)PUMP_WAIT_STATUS.NOT_READY);
                        DilutionPumpWaitReady = status;
                        // This can set or clear the shared hold just written by the loading pump
                        // block in the same call.
                        m_PumpIsBusy = (num2 > 0);
                        if (m_PumpIsBusy == false)
                            AuditMessage(AuditLevel.Information, "End of delivering dilution pump volume");
                    }
                }
            }
        }

        /// <summary>
        /// Reads the two leak sensor words with codes 64 and 65 and updates each symbol only when
        /// its read succeeds and the value changed; a failed read leaves the previous value in
        /// place.
        /// </summary>
        internal void UpdateLeakSensorStatus()
        {
            byte[] array = new byte[32];
            int num;
            //Leak Sensor 1
            if (Driver.Comm.SendGetCmd(64, array, 2u))
            {
                num = BitConverter.ToUInt16(array, 0);
                if (num != LeakSensor_1)
                {
                    LeakSensor_1 = num;
                }
            }
            //Leak Sensor 2
            if (Driver.Comm.SendGetCmd(65, array, 2u))
            {
                num = BitConverter.ToUInt16(array, 0);
                if (num != LeakSensor_2)
                {
                    LeakSensor_2 = num;
                }
            }
        }
    }
}
