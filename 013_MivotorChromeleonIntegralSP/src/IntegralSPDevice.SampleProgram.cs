/*
 * Prepares the next sample's commands so its sample prep can overlap the current run, and stops
 * the hardware when a batch is aborted. GetNextSamplePgmCommands reads the program steps of the
 * sample right after the running one and turns known command and property steps into timed entries
 * in WaitQueue. It then advances m_NextSampleID so each sample is read once. OnBroadcast sends
 * immediate stops and aborts to BatchStop, which, under the driver's data lock, resets run flags,
 * empties the driver's send and command queues and queues Stop commands for the enabled pumps and
 * mixer. Most other broadcasts only write an audit message in debug mode.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;
#endregion

namespace Mivotor.Chromeleon.IntegralSP
{
    partial class IntegralSPDevice
    {
        /// <summary>
        /// This function searches for the next sample pgm commands before the current injection
        /// </summary>
        internal void GetNextSamplePgmCommands()
        {
            // Does nothing without a preflight sequence or once every sample's commands have been
            // read.
            if (m_CurrentSequencePreflight != null &&
                m_NextSampleID < m_CurrentSequencePreflight.Samples.Count)
            {
                // Reads only the sample directly after the running one. With RunningIndex 2 and
                // m_NextSampleID 3 it proceeds; with m_NextSampleID 4 it returns without
                // advancing.
                if (m_CurrentSequencePreflight.RunningIndex + 1 != m_NextSampleID)
                    return;

                // prevCmdTime starts at the sample's program start time. It then tracks the time
                // of the last handled step, so property steps can be preceded by the right delay.
                RetentionTime prevCmdTime = m_CurrentSequencePreflight.Samples[m_NextSampleID].RunContext.ProgramTime; // Sample start injection time
                string strCommand;
                UInt16 cmdCode;

                // Sample numbers in the audit text are 1-based, hence the +1.
                strCommand = string.Format(Properties.Resources.MSG_Start_NextSampleOverlap, m_NextSampleID +1);
                m_CmDevice.AuditMessage(AuditLevel.Info, strCommand); // Audit Message: Start of saving all commands for next sample into the WaitQueue.

                // The queue is emptied first so it holds only this sample's commands.
                WaitQueue.Clear();
                foreach (IProgramStep step in m_CurrentSequencePreflight.Samples[m_NextSampleID].RunContext.ProgramSteps)
                {
                    strCommand = string.Empty;
                    ICommandStep commandStep = step as ICommandStep;
                    if (commandStep != null)
                    {
                        // Every command step moves prevCmdTime to its own retention, even one with
                        // an unrecognised name. A following property step's delay is measured from
                        // there.
                        prevCmdTime = step.Retention;
                        // Command names are matched by exact, case-sensitive string comparison.
                        // The checks are independent ifs, but a step can match at most one name.
                        if ("BeginSPSamplePrep" == commandStep.Command.Name)
                        {
                            cmdCode = (UInt16)GeminiLSCommandCode.BeginSPSamplePrep;
                            WaitQueue.Enqueue(new QueueCmd_Int32(prevCmdTime, cmdCode, 0));
           
                            strCommand += string.Format("Command Name:{0} ", commandStep.Command.Name);
                        }

                        
                        if ("DelaySP" == commandStep.Command.Name)
                        {
                            IParameter parameter = m_DelaySP.FindParameter("Duration");
                            if (parameter != null)
                            {
                                // The duration is read through the DelaySP definition's "Duration"
                                // parameter; a missing value becomes 0.
                                float param = (float)((commandStep.ParameterValue(parameter) as IDoubleParameterValue).Value.GetValueOrDefault());
                                cmdCode = (UInt16)GeminiLSCommandCode.DelaySP;
                                WaitQueue.Enqueue(new QueueCmd_Float(prevCmdTime, cmdCode, param));

                                strCommand += string.Format("Command Name:{0}, Value: {1}", commandStep.Command.Name, param);
                            }
                        }

                        // Wait stays 0 when the command definition has no "Wait" parameter.
                        if ("StartLoadingPumpDeliverVolume" == commandStep.Command.Name)
                        {
                            IParameter parameter = m_LoadingPumpCommand.FindParameter("Wait");
                            int param = 0;
                            if (parameter != null)
                            {
                                param = (commandStep.ParameterValue(parameter) as IIntParameterValue).Value.Value;     
                            }
                            cmdCode = (UInt16)GeminiLSCommandCode.StartLoadingPumpCommand;
                            WaitQueue.Enqueue(new QueueCmd_Int32(prevCmdTime, cmdCode, param));

                            strCommand += string.Format("Command Name:{0}, Wait: {1}", commandStep.Command.Name, param);
                        }

                        if ("StartDilutionPumpDeliverVolume" == commandStep.Command.Name)
                        {
                            IParameter parameter = m_DilutionPumpCommand.FindParameter("Wait");
                            int param = 0;
                            if (parameter != null)
                            {
                                param = (commandStep.ParameterValue(parameter) as IIntParameterValue).Value.Value;     
                            }
                            cmdCode = (UInt16)GeminiLSCommandCode.StartDilutionPumpCommand;
                            WaitQueue.Enqueue(new QueueCmd_Int32(prevCmdTime, cmdCode, param));

                            strCommand += string.Format("Command Name:{0}, Wait: {1}", commandStep.Command.Name, param);
                        }

                        // EndSPSamplePrep ends the scan, so any later steps of the sample are not
                        // queued. It is also stored as the program's last command, with parameter
                        // 0 and its step time.
                        if ("EndSPSamplePrep" == commandStep.Command.Name)
                        {                 
                            cmdCode = (UInt16)GeminiLSCommandCode.EndSPSamplePrep;
                            float cmdParam = 0.0f;
                            WaitQueue.Enqueue(new QueueCmd_Int32(prevCmdTime, cmdCode, 0));

                            m_LastCmdTimeInPGM = prevCmdTime;
                            m_LastCmdInPGM = cmdCode;
                            m_LastCmdParameterInPGM = cmdParam;

                            strCommand += string.Format("Command Name:{0} ", commandStep.Command.Name);
                            // Logged here because the break below skips the shared log at the end
                            // of the loop body.
                            m_CmDevice.AuditMessage(AuditLevel.Info, "Command of Next Sample: " + strCommand);
                            break;
                        }
                    }

                    IPropertyAssignmentStep propertyStep = step as IPropertyAssignmentStep;
                    if (propertyStep != null)
                    {
                        // A code of 0 means the property maps to no device command, so only the
                        // delay, if any, is queued.
                        cmdCode = GetPropertyCommandCode(propertyStep);
                        IPropertyValue pv = propertyStep.Value;

                        IIntPropertyValue ipv = pv as IIntPropertyValue;
                        if (ipv != null)
                        {
                            // An unset integer value is treated as 0.
                            int val = (ipv.Value ?? 0);

                            // Gap in minutes since the previous step. E.g. previous step at 0.5
                            // min and this one at 1.25 min gives a DelaySP of 0.75 queued ahead of
                            // the command.
                            float delay = (float)(step.Retention.Minutes - prevCmdTime.Minutes);
                            if (delay > 0)
                                WaitQueue.Enqueue(new QueueCmd_Float(prevCmdTime, (UInt16)GeminiLSCommandCode.DelaySP, delay));
                            prevCmdTime = step.Retention;

                            // The integer value is sent narrowed to UInt16.
                            if (cmdCode > 0)
                                WaitQueue.Enqueue(new QueueCmd_Word(prevCmdTime, cmdCode, (UInt16)val));

                            string valueName = string.Empty;
                            // Uses a readable name for enumerated values when one exists,
                            // otherwise the number is logged.
                            GetPropertyValueName((IIntProperty)ipv.Property, val, ref valueName);
                            if (valueName.Length > 0)
                            {
                                strCommand = string.Format("Property Name:{0}, Value: {1}", ipv.Property.Name, valueName);
                            }
                            else
                            {
                                strCommand = string.Format("Property Name:{0}, Value: {1}", ipv.Property.Name, ipv.Value);
                            }
                        }

                        IDoublePropertyValue dpv = pv as IDoublePropertyValue;
                        if (dpv != null)
                        {
                            double val = (dpv.Value ?? 0.0);

                            // Same delay rule as for integer properties.
                            float delay = (float)(step.Retention.Minutes - prevCmdTime.Minutes);
                            if (delay > 0)
                                WaitQueue.Enqueue(new QueueCmd_Float(prevCmdTime, (UInt16)GeminiLSCommandCode.DelaySP, delay));
                            prevCmdTime = step.Retention;

                            // Double property values are sent narrowed to float.
                            if (cmdCode > 0)
                                WaitQueue.Enqueue(new QueueCmd_Float(prevCmdTime, cmdCode, (float)dpv.Value.Value));
                            strCommand = string.Format("Property Name:{0}, Value: {1}", dpv.Property.Name, dpv.Value);      
                        }
                    }

                    // Steps that produced no command text, such as unrecognised commands, are not
                    // logged.
                    if (strCommand.Length > 0)
                    {
                        m_CmDevice.AuditMessage(AuditLevel.Info, "Command of Next Sample: " + strCommand);
                    }
                }
                strCommand = string.Format(Properties.Resources.MSG_End_NextSampleOverlap, m_NextSampleID + 1);
                m_CmDevice.AuditMessage(AuditLevel.Info, strCommand); // Audit Message: End of saving all commands for next sample into the WaitQueue.

                // Advanced only after a full read, so the next call targets the following sample.
                m_NextSampleID++;
            }
        }

        /// <summary>
        /// Runs the flush sequence to clean out the manifold and lines
        /// </summary>
        private void BatchStop()
        {
            // While calibration runs nothing is reset or stopped, and the call returns at once.
            if (this.Driver.Main.IsCalibrationRunning)
            {
                return;
            }

            // The driver's data lock keeps other users of the shared queues and flags out while
            // they are reset together.
            lock (this.Driver.DataLock)
            {
                // Stop running pump commands
                m_PumpIsBusy = false;         

                // Clears the delay wait state so a pending DelaySP does not hold back the stop.
                this.DelayWait = false;

                this.StreamInUse = 0;

                // Sample prep is marked complete; a NextSampleInfoChanged broadcast sets it back
                // to 0.
                this.SamplePrepCompleted = 1;

                // Pending send and command queues are emptied first; the Stop commands below are
                // queued afterwards.
                this.Driver.Main.ClearSendQueue();
                this.Driver.Main.ClearCommandQueue();

                // Stop commands are queued at retention time 0.
                RetentionTime pT = new RetentionTime(0);

              
                // Only enabled units get a Stop. The operation type picks the loading pump,
                // dilution pump or mixer motor 1.
                if (LoadPumpEnabled)
                {
                    QueueCmd(pT, GeminiHydraulicsCommandCode.Stop, (UInt16)GeminiHydraulicsOperType.Pump1);
                }
                if (DilutionPumpEnabled)
                {
                    QueueCmd(pT, GeminiHydraulicsCommandCode.Stop, (UInt16)GeminiHydraulicsOperType.Pump2);
                }
                if (Mixermotor1Enabled)
                {
                    QueueCmd(pT, GeminiHydraulicsCommandCode.Stop, (UInt16)GeminiHydraulicsOperType.MixerMotor1);
                }
            }
        }

        /// <summary>
        /// This is called by the system to pass system-wide notifications to this device
        /// </summary>
        /// <param name="args"></param>
        internal void OnBroadcast(BroadcastEventArgs args)
        {
            // Broadcasts are ignored entirely while the device is not connected.
            if (!IsConnected) return;

            switch (args.Broadcast)
            {
                // Abort, AbortRequested, BatchStoppedImmediately and BatchStopRequestImmediately
                // are the four broadcasts that call BatchStop.
                case Broadcast.Abort:
                    {
                        BatchStop();
                    }
                    break;

                case Broadcast.AbortRequested:
                    {
                        AuditMessage(AuditLevel.Info, "Broadcast.AbortRequested");

                        BatchStop();
                    }
                    break;

                case Broadcast.AcquireExclusiveAccess:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.AcquireExclusiveAccess");
                        }
                    }
                    break;

                // Stops after the current sample or sequence only write an audit message in debug
                // mode; hardware is left running.
                case Broadcast.BatchStoppedAfterCurrentSample:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.BatchStoppedAfterCurrentSample");
                        }
                    }
                    break;

                case Broadcast.BatchStoppedAfterCurrentSequence:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.BatchStoppedAfterCurrentSequence");
                        }
                    }
                    break;

                case Broadcast.BatchStoppedImmediately:
                    {
                        AuditMessage(AuditLevel.Info, "Broadcast.BatchStoppedImmediately");

                        BatchStop();
                    }
                    break;

                case Broadcast.BatchStopRequestAfterCurrentSample:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.BatchStopRequestAfterCurrentSample");
                        }
                    }
                    break;

                case Broadcast.BatchStopRequestAfterCurrentSequence:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.BatchStopRequestAfterCurrentSequence");
                        }
                    }
                    break;

                case Broadcast.BatchStopRequestImmediately:
                    {
                        AuditMessage(AuditLevel.Info, "Broadcast.BatchStopRequestImmediately");

                        BatchStop();
                    }
                    break;

                // BeginRun, the calibrate broadcasts, Hold, Play, Resume, Stop and Wait cases do
                // nothing.
                case Broadcast.BeginRun:
                    break;

                case Broadcast.CalibrateOnRequest:
                    break;

                case Broadcast.CalibrateOnSignal:
                    break;

                case Broadcast.Connect:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.Connect");
                        }
                    }
                    break;

                case Broadcast.DeleteProgram:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.DeleteProgram");
                        }
                    }
                    break;

                case Broadcast.DiagnosticsStarted:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.DiagnosticsStarted");
                        }
                    }
                    break;

                case Broadcast.DiagnosticsFinished:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.DiagnosticsFinished");
                        }
                    }
                    break;

                case Broadcast.DiagnosticsAborted:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.DiagnosticsAborted");
                        }
                    }
                    break;

                case Broadcast.FlowRateChanged:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.FlowRateChanged");
                        }
                    }
                    break;

                case Broadcast.Hold:
                    break;

                case Broadcast.InjValveChanged:
                    if (DebugMode)
                    {
                        AuditMessage(AuditLevel.Info, "Broadcast.InjValveChanged");
                    }
                    break;

                case Broadcast.InjValveInject:
                    if (DebugMode)
                    {
                        AuditMessage(AuditLevel.Info, "Broadcast.InjValveInject");
                    }
                    break;

                case Broadcast.Inject:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.Inject");
                        }
                    }
                    break;

                case Broadcast.InjectQuery:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.InjectQuery");
                        }
                    }
                    break;

                case Broadcast.InjectResponse:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.InjectResponse");
                        }
                    }
                    break;

                case Broadcast.InjectBlankRun:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.InjectBlankRun");
                        }
                    }
                    break;

                case Broadcast.InjectCancelled:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.InjectCancelled");
                        }
                    }
                    break;

                case Broadcast.InjValveLoad:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.InjValveLoad");
                        }
                    }
                    break;

                case Broadcast.LeakDetected:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.LeakDetected");
                        }
                    }
                    break;

                case Broadcast.NextSampleInfoChanged:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.NextSampleInfoChanged");
                        }

                        // New next-sample information makes sample prep count as not completed.
                        SamplePrepCompleted = 0;
                    }
                    break;

                case Broadcast.PeakParkStart:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.PeakParkStart");
                        }
                    }
                    break;

                case Broadcast.PeakParkEnd:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.PeakParkEnd");
                        }
                    }
                    break;

                case Broadcast.Play:
                    break;

                case Broadcast.ReleaseExclusiveAccess:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.ReleaseExclusiveAccess");
                        }
                    }
                    break;

                case Broadcast.Resume:
                    break;

                case Broadcast.StopFlow:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.StopFlow");
                        }
                    }
                    break;

                case Broadcast.Stop:
                    break;

                case Broadcast.Wait:
                    break;

                case Broadcast.WaitCondition:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.WaitCondition");
                        }
                    }
                    break;

                // Any broadcast not listed only writes an audit message in debug mode.
                default:
                    {
                        if (DebugMode)
                        {
                            AuditMessage(AuditLevel.Info, "Broadcast.Default");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runtime latch events need no action from this device.
        /// </summary>
        internal void OnLatch(RuntimeEventArgs args)
        {
        }

        /// <summary>
        /// Runtime sync events need no action from this device.
        /// </summary>
        internal void OnSync(RuntimeEventArgs args)
        {
        }
    }
}
