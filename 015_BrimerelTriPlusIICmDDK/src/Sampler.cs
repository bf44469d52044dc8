/*
 * Connects an autosampler to the host's device model. Create defines the inject position, volume,
 * tray description, barcode and ready properties and hooks the device events. It must run after
 * the configuration setters and VirtualInstrumentManager have been assigned. Preflight handlers
 * check programs, volumes, vial positions and vial types against the method blob in each run
 * context, and report problems only as audit messages. Per-sample data is saved at sequence start
 * or change, then passed with the running sample to the service proxy at transfer to run, which
 * prepares the instrument and raises the ready flag. An inject sets two wait flags, cleared by the
 * service's sample-injected event, by UpdateStatus when the sample is done, and by broadcasts or
 * sequence end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Threading;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.DDK.Implementation;
using Mivotor.Chromeleon.Symbols;
using Brimerel.TriPlusII.Definitions;
using Brimerel.TriPlusII.CmDDK.Common;
using Brimerel.TriPlusII.CmDDK.Properties;
using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Managers;
using Brimerel.TriPlusII.Services;
using Brimerel.TriPlusII.Utilities;
using TriPlusII.CmDDK.Common;
using Ctc.Palplus.Integration.Driver;
using Ctc.Palplus.Integration.Driver.Modules;


namespace Brimerel.TriPlusII.CmDDK
{
    /// <summary>
    /// Holds per-device sampler state driven by host callbacks and service events; UpdateStatus and
    /// the two service-event handlers serialize on lock(this), while the host callbacks below take
    /// no lock.
    /// </summary>
    internal class Sampler
    {
#region Fields
        /// <summary>
        /// Supplies MinVial, MaxVial and VialList to Create; the setter replaces it, so a new value
        /// only shapes the position type if it is assigned before Create runs.
        /// </summary>
        ConfigurationSettingsValue m_ConfigurationSettingsValue = new ConfigurationSettingsValue();

        IDDK m_DDK;
        IDevice m_Device;
        /// <summary>
        /// Sequence handed over by SaveSequence on sequence start or change and set to null by
        /// OnSequenceEnd; OnBatchPreflightEnd treats null as no sequence being active.
        /// </summary>
        ISequencePreflight m_CurrentSequence;
        IInjectHandler m_InjectHandler;
        IStringProperty m_BarCodeProperty;
        /// <summary>
        /// Standard Prepared property: set to 1 only after a successful prepare in
        /// OnTransferPreflightToRun, and back to 0 on inject, on EndSequence, Abort or StopNow
        /// broadcasts, and at sequence end.
        /// </summary>
        IIntProperty m_ReadyProperty;
        /// <summary>
        /// Last volume accepted by OnSetVolume.
        /// </summary>
        double m_Volume;
        /// <summary>
        /// Last position accepted by OnSetPosition; UpdateStatus uses it when it asks the service
        /// for the barcode.
        /// </summary>
        int m_Position;

        private VirtualInstrumentManager m_VirtualInstrumentManager = null;

        /// <summary>
        /// True between OnSequenceStart and OnSequenceEnd; OnBroadcast only asks the service to
        /// stop a run while it is set.
        /// </summary>
        bool m_RunningSequence;
        /// <summary>
        /// Set by a successful OnInject and cleared when the SampleInjected event arrives; if it is
        /// still set when UpdateStatus sees the sample done, the injection signal is reported as
        /// missing.
        /// </summary>
        bool m_IsWaitForInjectResponse;
        /// <summary>
        /// Set together with m_IsWaitForInjectResponse by OnInject; UpdateStatus only handles a
        /// done status while it is set.
        /// </summary>
        bool m_IsWaitForDone;      //When Prep is complete, wait for Inject Done signal

        /// <summary>
        /// Numbers of the first and last sample in the saved sequence, written and logged by
        /// SaveSequence.
        /// </summary>
        int m_FirstPreparingIndex;
        int m_LastPreparingIndex;
        /// <summary>
        /// Set by OnSequenceChange and passed to PrepareForRun3 so the service learns the sequence
        /// was edited; cleared once a prepare succeeds, and at sequence start and end.
        /// </summary>
        bool m_SequenceChanged;

        TriPlusIIConfigurationData m_TriPlusIIConfigurationData = new TriPlusIIConfigurationData();
        /// <summary>
        /// Parallel lists built by SaveSequence with one entry per sample at the same index;
        /// PrepareForRun3 receives it by ref, and UpdateStatus finds a sample's method data through
        /// its row number.
        /// </summary>
        SequenceInfo m_SequenceInfo = new SequenceInfo();

        /// <summary>
        /// Standard TrayDescription property created in Create and filled by UpdateTrayDescription.
        /// </summary>
        IStringProperty m_TrayDesciptionProperty;

        /// <summary>
        /// Tray description data.
        /// </summary>
        private string m_TrayDescription = string.Empty;
#endregion

#region Properties
        internal IDevice Device
        {
            get
            {
                return m_Device;
            }
        }

        /// <summary>
        /// Moves the two service event subscriptions from the old manager to the new one, so
        /// replacing the manager detaches the handlers from the previous service. The handlers in
        /// this class use the manager without null checks, so it has to be assigned before device
        /// events arrive.
        /// </summary>
        internal VirtualInstrumentManager VirtualInstrumentManager
        {
            set
            {
                if (m_VirtualInstrumentManager != null)
                {
                    // Removing with a newly built delegate works because delegates with the same
                    // target and method compare equal.
                    m_VirtualInstrumentManager.VirInstService.SampleInjected -= new DataEventHandler(VirInstService_SampleInjected);
                    m_VirtualInstrumentManager.VirInstService.SyringeExchanged -= new DataEventHandler(VirInstService_SyringeExchanged);
                }

                m_VirtualInstrumentManager = value;

                if (m_VirtualInstrumentManager != null)
                {
                    m_VirtualInstrumentManager.VirInstService.SampleInjected += new DataEventHandler(VirInstService_SampleInjected);
                    m_VirtualInstrumentManager.VirInstService.SyringeExchanged += new DataEventHandler(VirInstService_SyringeExchanged);
                }
            }
        }

        /// <summary>
        /// Read by Create for IsReadBarcode and by the preflight and run handlers for
        /// IsExtractInjectionVolumeFromMethod.
        /// </summary>
        internal TriPlusIIConfigurationData TriPlusIIConfigurationData
        {
            set
            {
                m_TriPlusIIConfigurationData = value;
            }
        }

        internal ConfigurationSettingsValue ConfigurationSettingsValue
        {
            set
            {
                m_ConfigurationSettingsValue = value;
            }
        }
#endregion

        /// <summary>
        /// Builds the device's properties and event hooks. It reads the configuration settings and
        /// data, so their setters must run first, and it has to run before any handler uses
        /// m_Device or m_InjectHandler.
        /// </summary>
        internal void Create(IDDK ddk, IDevice device)
        {
            m_DDK = ddk;
            m_Device = device;

            // The volume type allows 0.1 to 10000 with two decimals; these limits are separate
            // from the method-based limits checked in OnPreflightSetVolume.
            ITypeDouble volumeType = m_DDK.CreateDouble(0.1, 10000, 2);
            volumeType.Unit = "µL";
            ITypeInt positionType = m_DDK.CreateInt(m_ConfigurationSettingsValue.MinVial, m_ConfigurationSettingsValue.MaxVial);

            // Named vial values are assigned consecutively from MinVial: with MinVial 1 and three
            // names, values 1, 2 and 3 get VialList[0], VialList[1] and VialList[2]. An empty or
            // missing list leaves the position type without names.
            if ((m_ConfigurationSettingsValue.VialList != null) &&
                (m_ConfigurationSettingsValue.VialList.Count > 0))
            {
                for (int i = m_ConfigurationSettingsValue.MinVial; i < m_ConfigurationSettingsValue.MinVial + m_ConfigurationSettingsValue.VialList.Count;
                    i++)
                {
                    positionType.AddNamedValue(m_ConfigurationSettingsValue.VialList[i - m_ConfigurationSettingsValue.MinVial], i);
                }
            }

            ITypeString trayDi;
            {
                trayDi = m_DDK.CreateString(10000);
            }
            m_TrayDesciptionProperty = m_Device.CreateStandardProperty(StandardPropertyID.TrayDescription, trayDi);
            m_TrayDesciptionProperty.AuditLevel = AuditLevel.ConfigurationChange;

            // The inject handler provides the Position and Volume properties and InjectCommand;
            // their starting values of 1 and 1.0 are the same ones OnConnect restores.
            m_InjectHandler = m_Device.CreateInjectHandler(volumeType, positionType);
            m_InjectHandler.VolumeProperty.Update(1.0);
            m_InjectHandler.PositionProperty.Update(1);

            // The set handlers apply values at run time, while the preflight handlers only
            // validate and audit and never update a property.
            m_InjectHandler.PositionProperty.OnSetProperty += new SetPropertyEventHandler(OnSetPosition);
            m_InjectHandler.PositionProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetPosition);
            m_InjectHandler.VolumeProperty.OnSetProperty += new SetPropertyEventHandler(OnSetVolume);
            m_InjectHandler.VolumeProperty.OnPreflightSetProperty += new SetPropertyEventHandler(OnPreflightSetVolume);
            m_InjectHandler.InjectCommand.OnCommand += new CommandEventHandler(OnInject);

            // Lifecycle hooks: preflight end runs validation, transfer to run prepares the
            // instrument, and sequence start, change and end maintain m_CurrentSequence and
            // m_SequenceInfo.
            m_Device.OnBroadcast += new BroadcastEventHandler(OnBroadcast);
            m_Device.OnPreflightBegin += new PreflightEventHandler(m_Device_OnPreflightBegin);
            m_Device.OnPreflightEnd += new PreflightEventHandler(m_Device_OnPreflightEnd);
            m_Device.OnTransferPreflightToRun += new PreflightEventHandler(m_Device_OnTransferPreflightToRun);

            m_Device.OnBatchPreflightBegin += new BatchPreflightEventHandler(m_Device_OnBatchPreflightBegin);
            m_Device.OnBatchPreflightSample += new SamplePreflightEventHandler(m_Device_OnBatchPreflightSample);
            m_Device.OnBatchPreflightStandAloneProgram += new BatchEntryPreflightEventHandler(m_Device_OnBatchPreflightStandAloneProgram);
            m_Device.OnBatchPreflightEmergencyProgram += new BatchEntryPreflightEventHandler(m_Device_OnBatchPreflightEmergencyProgram);
            m_Device.OnBatchPreflightPowerFailureProgram += new BatchEntryPreflightEventHandler(m_Device_OnBatchPreflightPowerFailureProgram);
            m_Device.OnBatchPreflightEnd += new BatchPreflightEventHandler(m_Device_OnBatchPreflightEnd);

            m_Device.OnSequenceStart += new SequencePreflightEventHandler(m_Device_OnSequenceStart);
            m_Device.OnSequenceEnd += new SequencePreflightEventHandler(m_Device_OnSequenceEnd);
            m_Device.OnSequenceChange += new SequenceChangeEventHandler(m_Device_OnSequenceChange);

            // The barcode property exists only when the configuration enables barcode reading;
            // UpdateStatus checks it for null before writing to it.
            m_BarCodeProperty = null;
            if ((m_TriPlusIIConfigurationData != null) && (m_TriPlusIIConfigurationData.IsReadBarcode))
            {
                m_BarCodeProperty = m_Device.CreateProperty("BarCode", "Sample barcode", m_DDK.CreateString(1024));
                m_BarCodeProperty.Writeable = false;
            }

            // Prepared starts at 0 (NotReady) and is raised only by a successful prepare.
            ITypeInt readyType = m_DDK.CreateInt(0, 1);
            readyType.AddNamedValue("NotReady", 0);
            readyType.AddNamedValue("Ready", 1);
            m_ReadyProperty = m_Device.CreateStandardProperty(StandardPropertyID.Prepared, readyType);
            m_ReadyProperty.Update(0);
        }

        /// <summary>
        /// EndSequence, Abort and StopNow all reset the run state: a running sequence is stopped on
        /// the service, both wait flags are cleared, delayed termination is released and the device
        /// is marked not prepared. Any other broadcast is ignored.
        /// </summary>
        private void OnBroadcast(BroadcastEventArgs args)
        {
            if (args != null)
            {
                if ((args.Broadcast == Broadcast.EndSequence) ||
                   (args.Broadcast == Broadcast.Abort) ||
                   (args.Broadcast == Broadcast.StopNow))
                {
                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnBroadcast args.Broadcast = " + Broadcast.StopNow.ToString());

                    // Only handle Sequence Timeout and Abort. In case of Broadcast.StopNow, Sequence Timeout and Abort no need to Pause, just go on with abort event. 
                    if (m_RunningSequence)
                    {
                        // Clearing m_RunningSequence right after keeps a later broadcast from
                        // calling StopRun again until the next sequence start.
                        m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.StopRun();
                        m_RunningSequence = false;
                    }
                    m_IsWaitForInjectResponse = false;
                    m_IsWaitForDone = false;
                    // Releases the hold set in OnTransferPreflightToRun so the host can end the
                    // run.
                    m_Device.DelayTermination = false;
                    m_ReadyProperty.Update(0);
                }
            }
        }

        /// <summary>
        /// Checks the requested vial with the service before accepting it. A ValidateVial result of
        /// 1 takes the error path: GetNextVial fills errorMessage, which is logged and audited, and
        /// the property keeps its previous value.
        /// </summary>
        private void OnSetPosition(SetPropertyEventArgs args)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnSetPosition handler");

            SetIntPropertyEventArgs setIntArgs = args as SetIntPropertyEventArgs;

            if (setIntArgs.NewValue != null)
            {
                m_Position = (int)setIntArgs.NewValue;
                if (m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.ValidateVial(m_Position.ToString(), "", true) == 1)
                {
                    string errorMessage = "";
                    m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.GetNextVial(ref errorMessage, "", "");
                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::OnSetPosition - m_Position = " + m_Position.ToString() + " - Error " + errorMessage);
                    m_Device.AuditMessage(AuditLevel.Error, Resources.Msg_Sampler + errorMessage);
                    return;

                }

                // Only a vial that passed validation is written back to the property.
                m_InjectHandler.PositionProperty.Update(m_Position);
                return;
            }
            // A null new value leaves the position unchanged and audits an invalid-position error.
            m_Device.AuditMessage(AuditLevel.Error, Resources.Err_InvalidPosition);
        }

        /// <summary>
        /// Checks a volume assignment against limits taken from the method in the run context. The
        /// limits default to 0.1 to 10000; EI_LC_NONFT uses the injector's SyringeVolume as the
        /// maximum, and HS uses 100 up to HSSyringeVolume × 1000, so 2.5 gives 2500. Any value
        /// outside the limits is audited only when the volume is not taken from the method.
        /// </summary>
        private void OnPreflightSetVolume(SetPropertyEventArgs args)
        {
            if (args == null)
                return;

            SetDoublePropertyEventArgs setDoubleArgs = args as SetDoublePropertyEventArgs;
            if (setDoubleArgs == null)
                return;

            double? newValue = setDoubleArgs.NewValue;
            if ((newValue == null) || !newValue.HasValue)
                return;

            if ((args.RunContext != null) && (args.RunContext.BlobData != null))
            {
                // GetDataBlob returns null when the context carries no method blob, and then no
                // range check is made.
                byte[] theMethodScript = GetDataBlob(args.RunContext);
                if (theMethodScript != null)
                {
                    TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(theMethodScript);
                    double minVol = 0.1;
                    double maxVol = 10000.0;
                    if (methodData.WorkingMode == eWorkingMode.EI_LC_NONFT)
                    {
                        minVol = 0.1;
                        maxVol = methodData.FirstInjectorData.SyringeVolume;
                    }
                    else if (methodData.WorkingMode == eWorkingMode.HS)
                    {
                        minVol = 100;
                        maxVol = methodData.FirstInjectorData.HSSyringeVolume * 1000;
                    }

                    // newValue is read again from the arguments; HasValue was already checked
                    // above, so both comparisons act on a real number.
                    if (((newValue = setDoubleArgs.NewValue) < minVol) || (newValue > maxVol))
                    {
                        // When volumes are taken from the method the sequence value is not used,
                        // so an out-of-range value raises no error.
                        if (!m_TriPlusIIConfigurationData.IsExtractInjectionVolumeFromMethod)
                        {
                            m_Device.AuditMessage(AuditLevel.Error, String.Format(CultureInfo.CurrentCulture, Resources.Err_InjectVolumeOutOfRange,
                                CmDDKUtilities.FormatValue(minVol.ToString(), "µL"), CmDDKUtilities.FormatValue(maxVol.ToString(), "µL")));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs its checks in order: service vial validation; on failure a range check against the
        /// service's min and max; and, for headspace-style methods, a vial-type check against the
        /// agitator. Each failure is audited as an error, and the property is never changed here.
        /// </summary>
        private void OnPreflightSetPosition(SetPropertyEventArgs args)
        {
            if (args == null)
                return;

            SetIntPropertyEventArgs setIntArgs = args as SetIntPropertyEventArgs;
            if (setIntArgs == null)
                return;

            if (setIntArgs.NewValue == null)
                return;
            // When ValidateVial returns 1, the service's limits decide the message: a position
            // outside them gets a range error, otherwise the service's own text from GetNextVial
            // is audited.
            if (m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.ValidateVial(((int)setIntArgs.NewValue).ToString(), "", true) == 1)
            {
                int iMin = 0, iMax = 0;
                // iMin and iMax start at 0 and are filled by reference.
                m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.GetMinMaxVial(ref iMin, ref iMax);
                if ((setIntArgs.NewValue > iMax) || (setIntArgs.NewValue < iMin))
                {
                    m_Device.AuditMessage(AuditLevel.Error, String.Format(CultureInfo.CurrentCulture, Resources.Err_InjectPositionOutOfRange,
                                                                                iMin.ToString(), iMax.ToString()));
                    return;
                }

                string errorMessage = "";
                m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.GetNextVial(ref errorMessage, "", "");
                LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::OnSetPosition - m_Position = " + m_Position.ToString() + " - Error " + errorMessage);
                m_Device.AuditMessage(AuditLevel.Error, Resources.Msg_Sampler + errorMessage);
                return;
            }

            if ((args.RunContext != null) && (args.RunContext.BlobData != null))
            {
                byte[] theMethodScript = GetDataBlob(args.RunContext);
                if (theMethodScript != null)
                {
                    TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(theMethodScript);
                    // The vial-type check applies only to HS, HSHC, DynamicHeadspace and ITEX
                    // methods, and only while the instrument is alive, because GetVialType and
                    // IsVialTypeCompatible read live tray and agitator data.
                    if ((methodData.WorkingMode == eWorkingMode.HS)
                        || (methodData.WorkingMode == eWorkingMode.HSHC)
                        || (methodData.WorkingMode == eWorkingMode.DynamicHeadspace)
                        || (methodData.WorkingMode == eWorkingMode.ITEX))
                    {
                        if (m_VirtualInstrumentManager.IsInstrumentAlive())
                        {
                            string usedVialType = "";
                            string agiVialType = "";
                            // GetVialType leaves usedVialType empty when no known tray covers the
                            // position; IsVialTypeCompatible fills agiVialType only on a mismatch.
                            GetVialType(setIntArgs.NewValue.Value, ref usedVialType);
                            if (!IsVialTypeCompatible(usedVialType, ref agiVialType))
                            {
                                m_Device.AuditMessage(AuditLevel.Error, String.Format(CultureInfo.CurrentCulture,
                                    Resources.Err_InvalidVialType, setIntArgs.NewValue.Value, usedVialType, agiVialType));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts any non-null volume within the property's type, stores it in m_Volume and writes
        /// it back; a null value audits an invalid-volume error and leaves the property unchanged.
        /// </summary>
        private void OnSetVolume(SetPropertyEventArgs args)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnSetVolume handler");
            SetDoublePropertyEventArgs setDoubleArgs = args as SetDoublePropertyEventArgs;
            if (setDoubleArgs.NewValue != null)
            {
                m_Volume = (double)setDoubleArgs.NewValue;

                m_InjectHandler.VolumeProperty.Update(m_Volume);
                return;
            }
            m_Device.AuditMessage(AuditLevel.Error, Resources.Err_InvalidVolume);
        }

        /// <summary>
        /// Sends the inject to the service. On success the device is marked not prepared and both
        /// wait flags are set: VirInstService_SampleInjected acknowledges the injection to the host
        /// later, and UpdateStatus handles sample completion. On failure the host gets a fatal
        /// audit, with a lock-operation note when the service reported a lock.
        /// </summary>
        private void OnInject(CommandEventArgs args)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnInject handler");
            // Clearing both flags first means a failed inject leaves no wait state left over from
            // an earlier injection.
            m_IsWaitForInjectResponse = false;
            m_IsWaitForDone = false;

            // The audit shows the current Volume and Position property values, not m_Volume and
            // m_Position.
            m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, String.Format(CultureInfo.CurrentCulture,
               Resources.Msg_SamplerInjecting, CmDDKUtilities.FormatValue(m_InjectHandler.VolumeProperty.Value.ToString(), "µL"), m_InjectHandler.PositionProperty.Value.ToString()));

            bool bIsLocked = false;

            if (m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.Inject(ref bIsLocked))
            {
                m_ReadyProperty.Update(0);
                m_IsWaitForInjectResponse = true;
                m_IsWaitForDone = true;
            }
            else
            {
                string errorString = bIsLocked ? " " + Resources.ERR_LockOperation : "";
                m_Device.AuditMessage(AuditLevel.Fatal, Resources.Err_InjectionFailed + errorString);
            }
        }

        /// <summary>
        /// Restores the defaults Create set: position 1 and volume 1.0.
        /// </summary>
        internal void OnConnect()
        {
            m_InjectHandler.PositionProperty.Update(1);
            m_InjectHandler.VolumeProperty.Update(1.0);
        }

        internal void OnDisconnect()
        {
        }


        private void m_Device_OnPreflightBegin(PreflightEventArgs args)
        {
        }

        /// <summary>
        /// Only programs with at least one command step are checked. Semantic checks run for both
        /// ready and semantic checks, and service-side method validation runs afterwards for ready
        /// checks only.
        /// </summary>
        private void m_Device_OnPreflightEnd(PreflightEventArgs args)
        {
            if ((args == null) || (args.RunContext == null))
                return;

            if (HasProgramCommandStep(args.RunContext.ProgramSteps))
            {
                if (args.RunContext.IsReadyCheck || args.RunContext.IsSemanticCheck)
                {
                    ExecuteSemanticChecks(ref args);
                }

                if(args.RunContext.IsReadyCheck)
                {
                    ValidateMethod(args.RunContext);
                }
            }
        }

        /// <summary>
        /// Prepares the instrument for the running sample of a sequence. It decides whether the
        /// next sample may be prepared and checks volume precision, then calls PrepareForRun3 with
        /// the saved sequence data. On success it marks the device prepared, audits the method and
        /// applies the service's injection volume, then records how far preparation reaches in the
        /// sequence. Without a current sequence or a command step it only releases delayed
        /// termination.
        /// </summary>
        private void m_Device_OnTransferPreflightToRun(PreflightEventArgs args)
        {
            // Released first so a hold from an earlier run does not carry over; it is set again
            // below when the next sample is to be prepared.
            m_Device.DelayTermination = false;

            if ((m_CurrentSequence != null) && HasProgramCommandStep(args.RunContext.ProgramSteps))
            {
                // The running sample's Number is sent as the sample index, the same value
                // SaveSequence stored in RowNumbers.
                int index = m_CurrentSequence.RunningSample.Number;
                LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::m_Device_OnTransferPreflightToRun - "
                    + "Position = " + m_CurrentSequence.RunningSample.Position + " Volume = " + m_CurrentSequence.RunningSample.InjectVolume + " Sample Index = " + index.ToString());

                ICommandStep commandStep = FindInjectCommandStep(args.RunContext);
                // A run counts as blank, with no next-sample preparation, when the program has no
                // inject step, or when the sample is Blank and the inject step's Blank parameter
                // is not 1; SaveSequence uses the same rule.
                bool usePrepNextSample = true;
                if ((commandStep == null) ||(!CheckBlankInjectParameterInPgm(commandStep)
                    // The number of blank vials must be equal to the number of blank runs specified in the Sequence Table.
                    && (m_CurrentSequence.RunningSample.SampleType == SampleType.Blank)))
                {
                    usePrepNextSample = false;
                }
                else
                {
                    // avoid RunningSampleIndex dummy incrementation during preflight sequence changes
                    m_Device.TerminationTimeout = Int32.MaxValue;
                    // With an unbounded timeout the run stays held until OnBroadcast, UpdateStatus
                    // on sample done, or the next transfer to run releases it.
                    m_Device.DelayTermination = true;
                }

                // Precision is only checked when the sequence table's volume is the one used.
                if (!m_TriPlusIIConfigurationData.IsExtractInjectionVolumeFromMethod)
                {
                    CheckSequenceInjVolPrecision(args.RunContext, m_CurrentSequence.RunningSample.InjectVolume);
                }

                // Passed by ref so the service can set how many samples it prepares ahead; it is
                // used below to compute LastPreparingIndex.
                int overlappedSamples = 1;
                byte[] theMethodScript = GetDataBlob(args.RunContext);
                string result = m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.
                    PrepareForRun3(theMethodScript, ref m_SequenceInfo, index,
                    m_CurrentSequence.RunningSample.Position, m_CurrentSequence.RunningSample.InjectVolume,
                    m_SequenceChanged, ref overlappedSamples, usePrepNextSample);
                // A non-empty result is an error message and is audited as fatal. The device then
                // stays not prepared, and m_SequenceChanged stays set for the next prepare.
                if (!string.IsNullOrEmpty(result))
                {
                    m_Device.AuditMessage(AuditLevel.Fatal, result);
                }
                else
                {
                    m_SequenceChanged = false;
                    m_ReadyProperty.Update(1);

                    LogAuditMessageForMethod(theMethodScript);

                    if ((m_TriPlusIIConfigurationData != null) && (!m_TriPlusIIConfigurationData.IsExtractInjectionVolumeFromMethod))
                    {
                        m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, Resources.Msg_IgnoreSampleVolumeFromMethod);
                    }

                    // A return of -1 leaves the Volume property as it is; any other value replaces
                    // it, so the host sees the volume the service will use.
                    double injEx = m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.GetInjectionVolume();
                    if (injEx != -1)
                    {
                        m_InjectHandler.VolumeProperty.Update(injEx);
                        LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::m_Device_OnTransferPreflightToRun - "
                            + "Position = " + m_CurrentSequence.RunningSample.Position + " Injection Volume = " + injEx + " Sample Index = " + index.ToString());
                    }

                    // Example: RunningIndex 4 with overlappedSamples 3 gives LastPreparingIndex 6;
                    // the starting value of 1 gives 4, the running sample itself.
                    m_CurrentSequence.LastPreparingIndex = m_CurrentSequence.RunningIndex +
                        overlappedSamples - 1;
                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::m_Device_OnTransferPreflightToRun - "
                       + "overlappedSamples = " + overlappedSamples.ToString() + " m_CurrentSequence.LastPreparingIndex = "
                       + m_CurrentSequence.LastPreparingIndex.ToString());

                    // fix error where a blank run was waiting for an inject signal that had not been sent by the G1 because 
                    // no blank vial had been assigned to the blank run under Sequence Table
                    if (!usePrepNextSample)
                    {
                        m_IsWaitForInjectResponse = false;
                        m_IsWaitForDone = false;
                    }
                }
            }
        }

        /// <summary>
        /// Warns when a sequence volume is not a multiple of the syringe step. The step is 0.1% of
        /// SyringeVolume for EI_LC_NONFT, 0.1% of HSSyringeVolume × 1000 for HS, and a fixed 1 for
        /// ITEX; other modes are not checked. The 0.0001 margin on both sides of the remainder
        /// absorbs floating-point error in the % operator.
        /// </summary>
        private void CheckSequenceInjVolPrecision(IRunContext runContext, Double injectVolume)
        {
            byte[] theMethodScript = GetDataBlob(runContext);
            if (theMethodScript != null)
            {
                TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(theMethodScript);
                if ((methodData.WorkingMode == eWorkingMode.EI_LC_NONFT) ||
                    (methodData.WorkingMode == eWorkingMode.HS))
                {
                    // sValue stays 10000 when FirstInjectorData is null, which gives a step of 10.
                    double sValue = 10000.0;
                    double bValue = 0.0;

                    if (methodData.WorkingMode == eWorkingMode.EI_LC_NONFT)
                    {
                        if (methodData.FirstInjectorData != null)
                        {
                            sValue = methodData.FirstInjectorData.SyringeVolume;
                        }
                    }
                    else if ((methodData.WorkingMode == eWorkingMode.HS))
                    {
                        if (methodData.FirstInjectorData != null)
                        {
                            sValue = methodData.FirstInjectorData.HSSyringeVolume * 1000.0;
                        }
                    }

                    // Example: a SyringeVolume of 10 gives bValue 0.01, so 1.234 leaves a
                    // remainder near 0.004 and the warning suggests 1.23.
                    bValue = 0.001 * sValue;

                    if (bValue > 0)
                    {
                        double prit = injectVolume % bValue;
                        if (prit > 0.0001 && ((bValue - prit) > 0.0001))
                        {
                            // The suggested volume is the nearest multiple of the step, shown
                            // together with the step itself.
                            double volEx = Math.Round(injectVolume / bValue, 0) * bValue;

                            m_Device.AuditMessage(AuditLevel.Warning, String.Format(CultureInfo.CurrentCulture, Resources.WARN_NonValidInjectionVolume,
                                CmDDKUtilities.FormatValue(injectVolume.ToString(), "µL"), CmDDKUtilities.FormatValue(volEx.ToString(), "µL"), CmDDKUtilities.FormatValue(bValue.ToString(), "µL")));
                        }
                    }
                }
                else if (methodData.WorkingMode == eWorkingMode.ITEX)
                {
                    double bValue = 1.0;
                    double prit = injectVolume % bValue;
                    if (prit > 0.0001 && ((bValue - prit) > 0.0001))
                    {
                        // Math.Round without a mode rounds midpoints to even, so 2.5 is suggested
                        // as 2 and 3.5 as 4.
                        double volEx = Math.Round(injectVolume / bValue, 0) * bValue;

                        m_Device.AuditMessage(AuditLevel.Warning, String.Format(CultureInfo.CurrentCulture, Resources.WARN_NonValidInjectionVolume_ITEX,
                            CmDDKUtilities.FormatValue(injectVolume.ToString(), "µL"), CmDDKUtilities.FormatValue(volEx.ToString(), "µL")));
                    }
                }
            }
        }

        /// <summary>
        /// Saves the sequence and its per-sample data before the first run, marks the sequence
        /// running and clears the changed flag.
        /// </summary>
        private void m_Device_OnSequenceStart(SequencePreflightEventArgs args)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnSequenceStart handler");
            SaveSequence(args);
            m_RunningSequence = true;
            m_SequenceChanged = false;
        }

        /// <summary>
        /// Drops the sequence, its saved data and both wait flags, and marks the device not
        /// prepared; SaveSequence rebuilds m_SequenceInfo at the next start or change.
        /// </summary>
        private void m_Device_OnSequenceEnd(SequencePreflightEventArgs args)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnSequenceEnd handler");
            m_CurrentSequence = null;

            m_RunningSequence = false;
            m_SequenceInfo = null;

            m_IsWaitForInjectResponse = false;
            m_IsWaitForDone = false;
            m_SequenceChanged = false;
            //or fix error where G1 is waiting after the sequence has run out of samples

            m_ReadyProperty.Update(0);   
        }

        /// <summary>
        /// The new sequence replaces the saved one, and the changed flag is passed to the service
        /// on the next PrepareForRun3 call.
        /// </summary>
        private void m_Device_OnSequenceChange(SequencePreflightEventArgs oldSequenceArgs, SequencePreflightEventArgs newSequenceArgs)
        {
            LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Samper - OnSequenceChange handler");
            SaveSequence(newSequenceArgs);
            m_SequenceChanged = true;
        }

        private void m_Device_OnBatchPreflightBegin(BatchPreflightEventArgs args)
        {
            args.BatchPreflight.UpdatesWanted = true;
        }

        /// <summary>
        /// Emergency and power-failure programs are skipped. For other samples with an inject step,
        /// volume precision is checked unless volumes come from the method; Blank samples whose
        /// inject step does not set Blank to 1 are not checked.
        /// </summary>
        private void m_Device_OnBatchPreflightSample(SamplePreflightEventArgs args)
        {
            if ((args.SamplePreflight != null) && (args.SamplePreflight.RunContext != null))
            {
                if (args.SamplePreflight.RunContext.IsEmergency || args.SamplePreflight.RunContext.IsPowerFailure)
                {
                    return;
                }

                if (HasProgramCommandStep(args.SamplePreflight.RunContext.ProgramSteps))
                {
                    ICommandStep commandStep = FindInjectCommandStep(args.SamplePreflight.RunContext);
                    if (commandStep != null)
                    {
                        if (CheckBlankInjectParameterInPgm(commandStep)
                            // The number of blank vials must be equal to the number of blank runs specified in the Sequence Table.
                            || (args.SamplePreflight.SampleType != SampleType.Blank))
                        {
                            if (!m_TriPlusIIConfigurationData.IsExtractInjectionVolumeFromMethod)
                            {
                                CheckSequenceInjVolPrecision(args.SamplePreflight.RunContext, args.SamplePreflight.InjectVolume);
                            }
                        }
                    }
                }
            }
        }

        private void m_Device_OnBatchPreflightStandAloneProgram(BatchEntryPreflightEventArgs args)
        {
        }

        private void m_Device_OnBatchPreflightEmergencyProgram(BatchEntryPreflightEventArgs args)
        {
        }

        private void m_Device_OnBatchPreflightPowerFailureProgram(BatchEntryPreflightEventArgs args)
        {
        }

        /// <summary>
        /// Sets chkLock when any pre-execution-check entry has an inject step that is not a plain
        /// blank run. In that case, and only while no sequence is saved, it asks the service
        /// whether operations are locked.
        /// </summary>
        private void m_Device_OnBatchPreflightEnd(BatchPreflightEventArgs args)
        {
            bool chkLock = false;

            foreach (IBatchEntryPreflight bEntry in args.BatchPreflight.Entries)
            {
                if ((bEntry != null) && (bEntry.RunContext != null) 
                    && (bEntry.RunContext.IsPreExecCheck) && HasProgramCommandStep(bEntry.RunContext.ProgramSteps))
                {
                    ICommandStep commandStep = FindInjectCommandStep(bEntry.RunContext);
                    ISamplePreflight sPreflight = bEntry as ISamplePreflight;
                    if (commandStep != null)
                    {
                        if (CheckBlankInjectParameterInPgm(commandStep)
                            // The number of blank vials must be equal to the number of blank runs specified in the Sequence Table.
                            || (sPreflight.SampleType != SampleType.Blank))
                        {
                            chkLock = true;
                        }
                    }
                }
            }

            if (chkLock && (m_CurrentSequence == null))
            {
                CheckLockOperation();
            }
        }

        /// <summary>
        /// Rebuilds m_SequenceInfo from the host's sample list, adding one entry per sample to each
        /// parallel list: row number, vial, method key, method blob, volume and a blank-run flag. A
        /// volume or position set in the program overrides the value from the sample table. An
        /// empty sample list leaves all lists empty and both preparing indexes unchanged.
        /// </summary>
        private void SaveSequence(SequencePreflightEventArgs args)
        {
            m_CurrentSequence = args.SequencePreflight;
            m_CurrentSequence.UpdatesWanted = true;

            m_SequenceInfo = new SequenceInfo();

            ISamplePreflight preflight = null;
            for (int i = 0; i < m_CurrentSequence.Samples.Count; i++)
            {
                preflight = m_CurrentSequence.Samples[i];

                if (i == 0)
                {
                    m_FirstPreparingIndex = preflight.Number;
                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::SaveSequence - m_FirstPreparingIndex = " + m_FirstPreparingIndex.ToString());
                }

                IRunContext runContext = ((IBatchEntryPreflight)preflight).RunContext;
                double injectVolume = preflight.InjectVolume;
                string vial = preflight.Position;
                // Program values come first: the inject step's parameters, then the last matching
                // property assignment.
                double? injVol = GetInjectVolumeFromPgm(runContext);
                int? injPos = GetInjectPositionFromPgm(runContext);
                if (injVol != null)
                {
                    injectVolume = injVol.Value;
                }
                if (injPos != null)
                {
                    // The program position replaces the table's vial string with its decimal text.
                    vial = injPos.ToString();
                }

                int number = preflight.Number;
                m_SequenceInfo.RowNumbers.Add(number);
                m_SequenceInfo.Vials.Add(vial);
                // Every sample records the same key that GetDataBlob searches for.
                m_SequenceInfo.InstrumentMethodFiles.Add("Brimerel.TriPlus100LS.MethodData");
                m_SequenceInfo.InstrumentMethodData.Add(GetDataBlob(((IBatchEntryPreflight)preflight).RunContext));
                m_SequenceInfo.InjectionVolumes.Add(injectVolume);
                
                ICommandStep InjectItem = FindInjectCommandStep(((IBatchEntryPreflight)preflight).RunContext);
                bool IsBlankRun = false;

                // The number of blank vials must be equal to the number of blank runs specified in the Sequence Table.
                if ((InjectItem == null) || (!CheckBlankInjectParameterInPgm(InjectItem)
                    && (preflight.SampleType == SampleType.Blank)))
                {
                    IsBlankRun = true;
                }

                m_SequenceInfo.BlankRun.Add(IsBlankRun);

                if (i == (m_CurrentSequence.Samples.Count - 1))
                {
                    m_LastPreparingIndex = preflight.Number;
                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::SaveSequence - m_LastPreparingIndex = " + m_LastPreparingIndex.ToString());
                }
            }
        }

        /// <summary>
        /// Takes the Volume parameter of the inject step when one is present; otherwise it uses the
        /// last volume assignment in the program, or returns null when there is neither.
        /// </summary>
        private double? GetInjectVolumeFromPgm(IRunContext rc)
        {
            if ((rc == null) || (m_InjectHandler == null))
                return null;

            double? injVol = null;
            int? injPos = null;
            if (GetInjectParameters(m_InjectHandler.InjectCommand, rc, out injPos, out injVol))
            {
                if (injVol != null)
                {
                    return injVol.Value;
                }
            }

            double?[] values = null;
            // Of several assignments, the last one in step order is taken.
            if (GetNumericParametersFromPgm<IDoubleProperty>(m_InjectHandler.VolumeProperty, rc, out values))
                return values[values.Length - 1];

            return null;
        }

        /// <summary>
        /// Same lookup order as GetInjectVolumeFromPgm, for the inject position.
        /// </summary>
        private int? GetInjectPositionFromPgm(IRunContext rc)
        {
            if ((rc == null) || (m_InjectHandler == null))
                return null;

            double? injVol = null;
            int? injPos = null;
            if (GetInjectParameters(m_InjectHandler.InjectCommand, rc, out injPos, out injVol))
            {
                if (injPos != null)
                {
                    return injPos;
                }
            }

            double?[] values = null;
            if (GetNumericParametersFromPgm<IIntProperty>(m_InjectHandler.PositionProperty, rc, out values))
            {
                double? temp = values[values.Length - 1];
                if (temp == null)
                    return null;

                // GetNumericParametersFromPgm widened the int value to double, and the cast back
                // is exact for any int.
                return (int)(temp);
            }

            return null;
        }

        /// <summary>
        /// Finds the first step that runs this handler's inject command and reads its Position and
        /// Volume parameters. The outputs start at -1; a parameter that exists but carries no int
        /// or double value becomes null. Returns true as soon as such a step is found, and false
        /// otherwise.
        /// </summary>
        private bool GetInjectParameters(ICommand injectCmd, IRunContext rc, out int? position, out double? volume)
        {
            position = -1;
            volume = -1.0;

            if ((injectCmd == null) || (rc == null) || (rc.ProgramSteps == null))
                return false;

            foreach (IProgramStep step in rc.ProgramSteps)
            {
                ICommandStep commandStep = step as ICommandStep;
                if ((commandStep != null) && (commandStep.Command == injectCmd))
                {
                    IParameter propParam = commandStep.Command.FindParameter("Position");
                    if (propParam != null)
                    {
                        IIntParameterValue intParameterValue = commandStep.ParameterValue(propParam) as IIntParameterValue;
                        if (intParameterValue != null)
                            position = intParameterValue.Value;
                        else
                            position = null;
                    }

                    propParam = commandStep.Command.FindParameter("Volume");
                    if (propParam != null)
                    {
                        IDoubleParameterValue doubleParameterValue = commandStep.ParameterValue(propParam) as IDoubleParameterValue;
                        if (doubleParameterValue != null)
                            volume = doubleParameterValue.Value;
                        else
                            volume = null;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the value of every property assignment step that targets prop, in step order,
        /// widening int values to double. results stays null when the program has no steps, and the
        /// return value is true only when at least one value was found.
        /// </summary>
        private bool GetNumericParametersFromPgm<T>(T prop, IRunContext rc, out double?[] results) where T : class, IProperty
        {
            results = null;
            if ((rc == null) || (prop == null))
                return false;

            List<double?> resultList = new List<double?>();

            if ((rc.ProgramSteps != null) && (rc.ProgramSteps.Count > 0))
            {
                foreach (IProgramStep step in rc.ProgramSteps)
                {
                    IPropertyAssignmentStep propStep = step as IPropertyAssignmentStep;
                    if ((propStep != null) && (propStep.Property != null) && (propStep.Value != null)
                        && (propStep.Property as T == prop))
                    {
                        if (propStep.Value is IDoublePropertyValue)
                        {
                            IDoublePropertyValue volumeValue = propStep.Value as IDoublePropertyValue;
                            if (volumeValue != null)
                                resultList.Add(volumeValue.Value);
                        }
                        else if (propStep.Value is IIntPropertyValue)
                        {
                            IIntPropertyValue positionValue = propStep.Value as IIntPropertyValue;
                            if (positionValue != null)
                                resultList.Add(positionValue.Value == null ? (double?)null : positionValue.Value.Value);
                        }
                    }
                }
                results = resultList.ToArray();
            }
            return resultList.Count > 0;
        }

        /// <summary>
        /// Writes a header, then each audit object's display name followed by tab-indented "name =
        /// value" lines, all as user-event audits; a null blob writes nothing.
        /// </summary>
        private void LogAuditMessageForMethod(byte[] dataBlob)
        {
            if (dataBlob != null)
            {
                DumpAuditMessage(AuditLevel.ExplicitUserEvent, Resources.Msg_MethodParameters);
                TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(dataBlob);
                ObjectDataValue myDataValue = CmDDKUtilities.ConvertToCmFormattedDataValue(methodData.GetAuditDataInfos());
                foreach (ObjectValue oValue in myDataValue.ObjectList)
                {
                    DumpAuditMessage(AuditLevel.ExplicitUserEvent, oValue.DisplayName.Value);
                    foreach (PropertyValue pValue in oValue.PropertyList)
                    {
                        DumpAuditMessage(AuditLevel.ExplicitUserEvent, "\t" + pValue.DisplayName.Value + " = " + pValue.Value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the method's script name, parameters and script to the service for validation. A
        /// non-empty result is audited as fatal and followed by a pointer to troubleshooting;
        /// nothing happens without a method blob.
        /// </summary>
        private void ValidateMethod(IRunContext runContext)
        {
            byte[] theMethodScript = GetDataBlob(runContext);
            if (theMethodScript != null)
            {
                TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(theMethodScript);
                string result = m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.
                    ValidateMethodForRun(methodData.GetScripName(), methodData.GetMethodParameters(),
                                                methodData.MethodScript);
                if (!string.IsNullOrEmpty(result))
                {
                    m_Device.AuditMessage(AuditLevel.Fatal, result);
                    m_Device.AuditMessage(AuditLevel.Message, Resources.Msg_CheckTroubleshootingForMoreInfo);
                    return;
                }
            }
        }

        /// <summary>
        /// A false answer from the service is audited as a fatal lock-operation error.
        /// </summary>
        private void CheckLockOperation()
        {
            if (!m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.CheckLockOperation())
            {
                m_Device.AuditMessage(AuditLevel.Fatal, Resources.ERR_LockOperation);
            }
        }

        /// <summary>
        /// Scans every blob without stopping, so if several carry the method key the last one wins;
        /// returns null when none match or the context has no blobs.
        /// </summary>
        private byte[] GetDataBlob(IRunContext runContext)
        {
            byte[] dataBlob = null;

            if ((runContext != null) && (runContext.BlobData != null))
            {
               foreach (BlobFE blob in runContext.BlobData)
               {
                  if (blob.Key() == "Brimerel.TriPlus100LS.MethodData")
                  {
                      dataBlob = blob.Data();
                  }
               }
            }
            return dataBlob;
         }

        /// <summary>
        /// Walks the program steps in order, tracking whether this handler's inject has been
        /// passed. It reports a second inject, a manual-mode program, an inject at a retention
        /// other than 0 minutes, and position or volume assignments after the inject. Abort, stop
        /// and end broadcasts after the inject are reported too. Afterwards, headspace-style
        /// methods with an incubation time under 0.5 get a warning.
        /// </summary>
        private void ExecuteSemanticChecks(ref PreflightEventArgs args)
        {
            if ((args == null) || (args.RunContext == null))
                return;

            bool injectCommandPassed = false;

            if (args.RunContext.ProgramSteps != null)
            {
                foreach (IProgramStep step in args.RunContext.ProgramSteps)
                {
                    // check command step
                    ICommandStep commandStep = step as ICommandStep;
                    // Only this handler's inject command counts; commands of other devices pass
                    // through.
                    if ((commandStep != null) && BelongsInjectCmdtoInjector(commandStep))
                    {
                        if (injectCommandPassed)
                        {
                            DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_MultipleAssignedCommandInPreflight, commandStep.Command.Owner.Name, commandStep.Command.Name));
                        }
                        else
                        {
                            injectCommandPassed = true;

                            if (args.RunContext.IsManual)
                            {
                                DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_ManualModeNotAllowed, commandStep.Command.Owner.Name, commandStep.Command.Name));
                                return;
                            }

                            // An inject step at a retention other than 0 minutes is reported as an
                            // error.
                            if (commandStep.Retention.Minutes != 0)
                            {
                                DumpAuditMessage(AuditLevel.Error, Resources.ERR_InjectRetentionTime);
                            }
                        }

                        if (args.RunContext.IsManual)
                        {
                            DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_ManualModeNotAllowed, commandStep.Command.Owner.Name, commandStep.Command.Name));
                            return;
                        }
                    }

                    // check property assignment step
                    IPropertyAssignmentStep propertyStep = step as IPropertyAssignmentStep;
                    // Assignments before the inject are allowed; only those after it are reported.
                    if ((propertyStep != null) && (propertyStep.Property != null))
                    {
                        if ((propertyStep.Property is IIntProperty) && ((propertyStep.Property as IIntProperty) == m_InjectHandler.PositionProperty))
                        {
                            if (injectCommandPassed)
                            {
                                DumpAuditMessage(AuditLevel.Error, Resources.ERR_PosAfterInject);
                            }
                        }
                        else if ((propertyStep.Property is IDoubleProperty) && ((propertyStep.Property as IDoubleProperty) == m_InjectHandler.VolumeProperty))
                        {
                            if (injectCommandPassed)
                            {
                                DumpAuditMessage(AuditLevel.Error, Resources.ERR_VolumeAfterInject);
                            }
                        }
                    }

                    // check broadcast step
                    IBroadcastStep broadcast = step as IBroadcastStep;
                    if (broadcast != null)
                    {
                        CheckBroadcasts(injectCommandPassed, broadcast);
                    }
                }
            }

            byte[] theMethodScript = GetDataBlob(args.RunContext);
            if (theMethodScript != null)
            {
                TriPlusIIMethodData methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(theMethodScript);
                if (methodData != null)
                {
                    if ((methodData.WorkingMode == eWorkingMode.HS)
                       || (methodData.WorkingMode == eWorkingMode.HSHC)
                       || (methodData.WorkingMode == eWorkingMode.DynamicHeadspace)
                       || (methodData.WorkingMode == eWorkingMode.ITEX))
                    {
                        // Example: an incubation time of 0.4 warns, while 0.5 does not.
                        if (methodData.IncubationTime < 0.5)
                        {
                            m_Device.AuditMessage(AuditLevel.Warning, Resources.WARN_LowIncubationTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Before the inject every broadcast passes; after it, Abort, EndSequence and StopNow are
        /// each reported as an error naming the broadcast, and any other broadcast passes.
        /// </summary>
        private void CheckBroadcasts(bool injectCommandPassed, IBroadcastStep broadcast)
        {
            if ((broadcast.Broadcast == Broadcast.Abort) & injectCommandPassed)
            {
                DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_BroadcastAfterInjectNotAllowed, broadcast.Broadcast));
                return;
            }

            if ((broadcast.Broadcast == Broadcast.EndSequence) & injectCommandPassed)
            {
                // end_sequence should be detected by temperature control loss that will raise error as expected
                DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_BroadcastAfterInjectNotAllowed, broadcast.Broadcast));
                return;
            }

            if ((broadcast.Broadcast == Broadcast.StopNow) & injectCommandPassed)
            {
                DumpAuditMessage(AuditLevel.Error, string.Format(Resources.ERR_BroadcastAfterInjectNotAllowed, broadcast.Broadcast));
                return;
            }
        }

       /// <summary>
       /// Returns the first step that runs this handler's inject command, or null; later duplicates
       /// are reported by ExecuteSemanticChecks.
       /// </summary>
       private ICommandStep FindInjectCommandStep(IRunContext runContext)
       {
            if (runContext == null)
                return null;

            ICommandStep commandStep = null;

            if (runContext.ProgramSteps != null)
            {
                foreach (IProgramStep step in runContext.ProgramSteps)
                {
                    ICommandStep cmd = step as ICommandStep;
                    if ((cmd != null) && BelongsInjectCmdtoInjector(cmd))
                    {
                        commandStep = cmd;
                        break;
                    }
                }
            }
            return commandStep;
        }

        /// <summary>
        /// Compares by reference against this handler's InjectCommand; returns false when the step
        /// or the handler is null.
        /// </summary>
        internal bool BelongsInjectCmdtoInjector(ICommandStep cmd)
        {
            if ((cmd == null) || (m_InjectHandler == null))
                return false;

            return m_InjectHandler.InjectCommand == cmd.Command;
        }

        /// <summary>
        /// True only when the step runs this handler's inject command and its Blank parameter holds
        /// the int value 1; a missing, null or non-int value gives false.
        /// </summary>
        private bool CheckBlankInjectParameterInPgm(ICommandStep command)
        {
            if ((command != null) && (command.Command == m_InjectHandler.InjectCommand))
            {
                IParameter param = command.Command.FindParameter("Blank");
                IIntParameterValue blankValue = command.ParameterValue(param) as IIntParameterValue;
                if (blankValue != null)
                {
                    if (blankValue.Value.HasValue && blankValue.Value == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True as soon as any command step is found, whatever device it belongs to; null steps
        /// give false.
        /// </summary>
        private bool HasProgramCommandStep(IProgramSteps pSteps)
        {
            if (pSteps == null)
                return false;

            foreach (IProgramStep step in pSteps)
            {
                if (step is ICommandStep)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Skips auditing until Create has assigned the device.
        /// </summary>
        internal void DumpAuditMessage(AuditLevel level, string msg)
        {
            if (m_Device != null)
                m_Device.AuditMessage(level, msg);
        }

        /// <summary>
        /// Maps a position to a tray by walking the containers and their trays in enumeration order
        /// and adding the capacity of each known tray type. The first tray at which the running
        /// total reaches the position supplies TrayVialTypeName. Example: VT54 followed by R60 puts
        /// position 70 on the second tray, since 54 &lt; 70 ≤ 114. Unknown tray types add nothing,
        /// and usedVialType is left as passed when no tray reaches the position.
        /// </summary>
        private void GetVialType(int position, ref string usedVialType)
        {
            int total = 0;
            foreach (string tcName in m_VirtualInstrumentManager.VirInstService.GetTrayContainerNames())
            {
                foreach (ITray tray in m_VirtualInstrumentManager.VirInstService.GetTraysForContainerName(tcName))
                {
                    Object trayType = tray.Parameters["TrayType"];

                    if (trayType.Equals("VT54"))
                        total += 54;
                    else if (trayType.Equals("R60"))
                        total += 60;
                    else if (trayType.Equals("R32 LiqCooled"))
                        total += 32;
                    else if (trayType.Equals("MTP96ITSP") ||
                        trayType.Equals("DWP96") ||
                        trayType.Equals("DWP96ITSP") ||
                        trayType.Equals("ITSP96") ||
                        trayType.Equals("MTP96"))
                        total += 96;
                    else if (trayType.Equals("VT15"))
                        total += 15;
                    else if (trayType.Equals("VT12"))
                        total += 12;
                    else if (trayType.Equals("VT70"))
                        total += 70;
                    else if (trayType.Equals("MTP384"))
                        total += 384;

                    if (total >= position)
                    {
                        usedVialType = (String)tray.Parameters["TrayVialTypeName"];
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Updates tray description in Instrument Status Properties tab.
        /// </summary>
        private void UpdateTrayDescription()
        {
            #region Local vars
            // The invariant culture keeps '.' as the decimal separator in the generated
            // coordinates whatever the user's locale.
            CultureInfo ci = CultureInfo.InvariantCulture;

            StringBuilder strBuilder = new StringBuilder();

            // ictc counts containers from 1 and chooses each container's horizontal column;
            // offsetTubes is the running vial count, so numbering continues across trays.
            int ictc = 0;
            int offsetTubes = 0;

            const double widthTC = 13.0;
            const double heightVT54 = 8.0;
            const double padding = 0.5;

            // With the values above this is 8 × 3 + 0.5 × 2 = 25: three slot heights plus two
            // paddings.
            const double heightSintered2 = heightVT54 * 3.0 + padding * 2.0;
            #endregion // Local vars

            try
            {
                foreach (String trayContainerName in m_VirtualInstrumentManager.VirInstService.GetTrayContainerNames())
                {
                    ictc++;

                    // Adjust the number of rows to amount of trays in container
                    strBuilder.AppendFormat(ci,
                        "tray{{\"{0}\";fillcol{{1.0;1.0;1.0}};form{{rect;{1};{2};{3};{4}}}}};",
                        trayContainerName,
                        (ictc - 1) * (widthTC + 4.0 * padding), 0,
                        widthTC + 2.0 * padding + (ictc - 1) * (widthTC + 4.0 * padding), heightSintered2 + 2.0 * padding);
                    
                    foreach (ITray tray in m_VirtualInstrumentManager.VirInstService.GetTraysForContainerName(trayContainerName))
                    {
                        // Count is cast directly to int, and the type name is compared with Equals
                        // on the boxed value, so tray types must match their strings exactly.
                        int count = (int)tray.Parameters["Count"];
                        object slotIndex = tray.Parameters["SlotIndex"];
                        object slotName = tray.Parameters["SlotName"];
                        Object trayType = tray.Parameters["TrayType"];
                        object sTrayName = tray.Parameters["Name"];
                        object trayVialTypeName = tray.Parameters["TrayVialTypeName"];
                        // Slot-based trays are stacked at a vertical pitch of 8.5: slot 1 spans y
                        // 0.5 to 8.5 and slot 2 spans 9.0 to 17.0, each 13 wide inside its
                        // container.
                        if (trayType.Equals("VT54"))
                        {
                            // tray type, contianer + slot name, 54 vials, one pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;1.0;1.0}};rect{{9;6;{7};{8};1.375;1.2;enum{{SawH;{9}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("R60"))
                        {
                            // R60 and R32 LiqCooled do not use SlotIndex. R60 fills the container
                            // from y 0.5 to 25.5, while R32 LiqCooled is inset horizontally and
                            // reaches only to 0.5 + 0.75 × 25 = 19.25.
                            strBuilder.AppendFormat(ci, "tray{{\"{0} {1}\";" +
                            "form{{rect;{2};{3};{4};{5}}};" +
                            "tubes{{form{{elli;2.0;2.0}};rect{{dtov;6;10;{6};1.0;2.0;2.3;enum{{SawV;{7}}}}}}}}};", trayType, trayContainerName,
                                        padding + (ictc - 1) * (widthTC + 4.0 * padding), padding,
                                        padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightSintered2,
                                        1.0 + (ictc - 1) * (widthTC + 4.0 * padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("R32 LiqCooled"))
                        {  // tray type, contianer , 32 vials, one pos
                            strBuilder.AppendFormat(ci, @"tray{{""{0} {1}"";" +
                            "form{{rect;{2};{3};{4};{5}}};" +
                             "tubes{{form{{elli;2.0;2.0}};rect{{4;8;{6};1.0;2.3;2.25;enum{{SawV;{7}}}}}}}}};", trayType, trayContainerName,
                                        padding * 4.0 + (ictc - 1) * (widthTC + 4.0 * padding), padding,
                                        -2.0*padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + 0.75 * heightSintered2,
                                        2.5 + (ictc - 1) * (widthTC + 4.0 * padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("MTP96ITSP") ||
                            trayType.Equals("DWP96") ||
                            trayType.Equals("DWP96ITSP") ||
                            trayType.Equals("ITSP96") ||
                            trayType.Equals("MTP96"))
                        {  // tray type, contianer + slot name, 96 vials, one pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;0.75;0.75}};rect{{12;8;{7};{8};1.025;0.9;enum{{SawH;{9}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("VT15"))
                        {  // tray type, contianer + slot name, 15 vials, one pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;2.0;2.0}};rect{{5;3;{7};{8};2.5;2.5;enum{{SawH;{9}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("VT12"))
                        {  // tray type, contianer + slot name, 12 vials, one pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;2.2;2.2}};rect{{4;3;{7};{8};3.2;2.4;enum{{SawH;{9}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("VT70"))
                        {   // tray type, contianer + slot name, 70 vials, one pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;0.8;0.8}};rect{{10;7;{7};{8};1.25;1.025;enum{{SawH;{9}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else if (trayType.Equals("MTP384"))
                        {
                            strBuilder.AppendFormat(ci,
                               "tray{{\"{0} {1} Tray {2}\";" +
                                   "form{{rect;{3};{4};{5};{6}}};" +
                                   "tubes{{form{{elli;0.4;0.4}};rect{{24;16;{7};{8};0.5;0.4375;enum{{SawH;{9}}}}};}}}};",
                               trayType, trayContainerName, slotIndex,
                               padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                               padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                               1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);
                        }
                        else
                        {
                            // tray type, contianer + slot name, unknow vials, no pos
                            strBuilder.AppendFormat(ci,
                                "tray{{\"{0} {1} Tray {2}\";" +
                                    "form{{rect;{3};{4};{5};{6}}};" +
                                    "tubes{{form{{elli;0;0}};rect{{{7};1;{8};{9};0;0;enum{{SawH;{10}}}}};}}}};",
                                trayType, trayContainerName, slotIndex,
                                padding + (ictc - 1) * (widthTC + 4.0 * padding), padding + ((int)slotIndex - 1) * (heightVT54 + padding),
                                padding + widthTC + (ictc - 1) * (widthTC + 4.0 * padding), padding + heightVT54 + ((int)slotIndex - 1) * (heightVT54 + padding),
                                count, 1.0 + (ictc - 1) * (widthTC + 4.0 * padding), 1.0 + ((int)slotIndex - 1) * (heightVT54 + padding), offsetTubes + 1);    
                        }

                        // Advancing by Count makes the next tray's numbering follow this one: a
                        // first tray with Count 54 starts the next tray at 55.
                        offsetTubes += count;
                    }
                }

                // The property is updated only after the whole string is built; if any step
                // throws, the error is logged and the previous description remains.
                m_TrayDescription = strBuilder.ToString();
                m_TrayDesciptionProperty.Update(m_TrayDescription);
            }
            catch(Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        /// <summary>
        /// Compares the vial type with the agitator module's Pos1Config parameter. The default is
        /// compatible: with no agitator module, or when reading fails, true is returned; on a
        /// mismatch agitatorVialType receives the agitator's value.
        /// </summary>
        private bool IsVialTypeCompatible(string vialType, ref string agitatorVialType)
        {
            bool isCompatible = true;
            try
            {
                IModule agi = m_VirtualInstrumentManager.VirInstService.GetAgitatorModule();
                if (agi != null)
                {
                    Object agiVialType = agi.Parameters["Pos1Config"];
                    if (!vialType.Equals(agiVialType))
                    {
                        isCompatible = false;
                        agitatorVialType = (String)agiVialType;
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }

            return isCompatible;
        }

        /// <summary>
        /// Handles a status update under lock(this), shared with the service event handlers. When
        /// the sample is done while an injection is outstanding, it reports the outcome and reads
        /// the barcode. If SampleInjected never cleared m_IsWaitForInjectResponse, it raises a
        /// fatal missing-injection error, and then it clears the wait state. The tray description
        /// is refreshed on every call except during disconnect.
        /// </summary>
        internal void UpdateStatus(TriPlusIIStatusData status, bool calledDuringDisconnect)
        {
            try
            {
                lock (this)
                {
                    if (m_IsWaitForDone && status.IsPreviousSampleDone)
                    {
                        m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, Resources.Msg_SampleDone);
                        string vialType = "";

                        // A transport error starting with this text gets an extra vial-type hint
                        // appended to the message audited below.
                        if (status.ErrorMessage.StartsWith("Cannot transport the vial. Vial and destination is incompatible."))
                        {
                            vialType = " Maybe the wrong vial type was used for the selected injection mode.";
                        }

                        // Without a run error and outside disconnect, error text is only
                        // informational; a run error is audited as fatal instead. During
                        // disconnect without a run error, only the done message is audited.
                        if (!status.IsHasErrorInSequenceRun && !calledDuringDisconnect)
                        {
                            if (!string.IsNullOrEmpty(status.ErrorMessage))
                            {
                                m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, Resources.Msg_Sampler + status.ErrorMessage + vialType);
                            }

                            if (m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.IsBarcodeAvailable())
                            {
                                SampleResultInfo sampleResultInfo = null;
                                // The barcode is requested for m_Position, the last position
                                // accepted by OnSetPosition.
                                m_VirtualInstrumentManager.TriPlusIIVirtualInstrumentServiceProxy.GetBarcode2(m_Position, ref sampleResultInfo);
                                if (m_BarCodeProperty != null)
                                {
                                    if (sampleResultInfo != null)
                                    {
                                        m_BarCodeProperty.Update(sampleResultInfo.Data.ToString());
                                    }
                                    else
                                    {
                                        m_BarCodeProperty.Update("");
                                    }

                                    // The value is logged even when it was set to empty because
                                    // the service returned no result.
                                    m_BarCodeProperty.LogValue();
                                }
                            }

                            if (m_IsWaitForInjectResponse)
                            {
                                // The running sample's method blob is found through its row number
                                // in the lists SaveSequence filled; headspace-style methods get a
                                // separate missing-injection message.
                                int runningSampleNumber = m_CurrentSequence.RunningSample.Number;
                                TriPlusIIMethodData methodData = null;
                                methodData = MethodUtility.Deserialize<TriPlusIIMethodData>(m_SequenceInfo.InstrumentMethodData[m_SequenceInfo.RowNumbers.IndexOf(runningSampleNumber)]);
                                if (methodData != null)
                                {
                                    if ((methodData.WorkingMode == eWorkingMode.HS)
                                        || (methodData.WorkingMode == eWorkingMode.HSHC)
                                        || (methodData.WorkingMode == eWorkingMode.DynamicHeadspace)
                                        || (methodData.WorkingMode == eWorkingMode.ITEX))
                                    {
                                        m_Device.AuditMessage(AuditLevel.Fatal, Resources.Err_NoInjectionSignalOverlappedSamplePrep);
                                        LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::UpdateStatus - *** Verify this " + Resources.Err_NoInjectionSignalOverlappedSamplePrep);
                                    }
                                    else
                                    {
                                        m_Device.AuditMessage(AuditLevel.Fatal, Resources.Err_NoInjectionSignal);
                                        LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::UpdateStatus - *** Verify this " + Resources.Err_NoInjectionSignal);
                                    }
                                }
                                else
                                {
                                    m_Device.AuditMessage(AuditLevel.Fatal, Resources.Err_NoInjectionSignal);
                                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::UpdateStatus - *** Verify this " + Resources.Err_NoInjectionSignal);
                                }
                            }
                        }
                        else if (status.IsHasErrorInSequenceRun)
                        {
                            m_Device.AuditMessage(AuditLevel.Fatal, Resources.Msg_Sampler + status.ErrorMessage + vialType);
                        }

                        // The wait state is cleared whatever the outcome, so one done status
                        // closes one injection.
                        m_IsWaitForInjectResponse = false;
                        m_IsWaitForDone = false;

                        // reset delayTermination if needed (after unforeseen repetitive Stop, for instance)
                        m_Device.DelayTermination = false;
                    }

                    if (!calledDuringDisconnect)
                    {
                        // Update the list of trays on user interface.
                        UpdateTrayDescription();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        /// <summary>
        /// Passes the instrument's injection event to the host only while an injection is awaited,
        /// then clears that flag so a repeated event is ignored; m_IsWaitForDone stays set for
        /// UpdateStatus.
        /// </summary>
        private void VirInstService_SampleInjected(object sender, DataEventArgs args)
        {
            try
            {
                lock (this)
                {
                    if (m_IsWaitForInjectResponse)
                    {
                        m_InjectHandler.NotifyInjectResponse();

                        m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, Resources.Msg_InjectionDone);

                        m_IsWaitForInjectResponse = false;

                        LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::VirInstService_SampleInjected");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }

        /// <summary>
        /// args.Data is cast to a string array. A non-empty first element selects the message that
        /// shows both elements; otherwise only the second element is shown. A wrong data type or a
        /// too-short array throws, and the exception is caught and logged.
        /// </summary>
        private void VirInstService_SyringeExchanged(object sender, DataEventArgs args)
        {
            try
            {
                lock (this)
                {
                    String[] type = (String[])args.Data;                    

                    if (type[0].CompareTo("") != 0)
                    {
                        m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, String.Format(Resources.Msg_SyringeExchangedWithUser, type[0], type[1]));
                    }
                    else 
                    { 
                        m_Device.AuditMessage(AuditLevel.ExplicitUserEvent, String.Format(Resources.Msg_SyringeExchanged, type[1])); 
                    }

                    LogUtility.LogMessage("InstID:" + m_VirtualInstrumentManager.AppEnvironment.InstID.ToString() + " Sampler::VirInstService_SyringeExchanged");
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogError(ex);
            }
        }
    }
}
