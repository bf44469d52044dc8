/*
 * Builds the run-control state machine for the device driver. The top region holds CheckVIState,
 * Ready, a composite Working state and Final, and inside Working sit the download, start,
 * acquisition, post-run and stop states. Construction first adds every region and vertex to
 * m_Elements, attaching the state classes' entry and exit actions, then adds every transition to
 * m_Transitions, each naming its source, target, triggering event and optional methods. A shared
 * instance is created lazily from the static RunContext, which every state then casts to MSDevice.
 * Most device status events eventually route back to CheckVIState, which re-reads the status and
 * decides where to go.
 */
using System;

namespace CodeGenerator
{
    internal class StateMachine : Framework.RTSM
    {
        // Set the run context here:
        private static volatile StateMachine m_stateMachineInstance = null;
        /// <summary>
        /// Lock object used only while the shared instance is first created.
        /// </summary>
        private static object m_creationSyncObject = new object();
        private static object s_runContext;
        /// <summary>
        /// GetInstance reads this only when it builds the instance, so assign it before that first
        /// call; later assignments do not reach the existing machine or its states.
        /// </summary>
        public static object RunContext
        {
            get { return s_runContext; }
            set { s_runContext = value; }
        }

        public static StateMachine GetInstance()
        {
            // Fast path without locking; the field is volatile, so this read sees the latest
            // published reference.
            if (m_stateMachineInstance == null)
            {
                lock (m_creationSyncObject)
                {
                    // Checked again under the lock so that two threads which both saw null still
                    // build only one machine.
                    if (m_stateMachineInstance == null)
                    {
                        m_stateMachineInstance = new StateMachine(StateMachine.s_runContext);
                    }
                }
            }
            return m_stateMachineInstance;
        }

        // Constructor (public):
        public StateMachine(object runContext)
            : base(runContext)
        {
            // Public constructors build an independent machine that GetInstance does not know
            // about.
            Initialize(runContext);
        }
        /// <summary>
        /// With no run context, every state's cast to MSDevice yields null and all device calls are
        /// skipped, leaving only the event routing.
        /// </summary>
        public StateMachine()
            : base(null)
        {
            Initialize(null);
        }
        /// <summary>
        /// Appends a full set of elements and transitions on each call; the constructors already
        /// call it once, so calling it again adds duplicates. Vertices are created before
        /// transitions because each transition takes its source and target objects.
        /// </summary>
        public void Initialize(object runContext)
        {
            // Create regions:
            Framework.RTElement reg1 = new Framework.RTRegion(this, "_", runContext);
            // Top region "_" holding Initial, CheckVIState, Ready, Working and Final.
            m_Elements.Add(reg1);

            // Create vertices:
            Framework.RTElement v0 = new Framework.RTInitialState(reg1, "Initial", runContext);
            m_Elements.Add(v0);
            CCheckVIState v1 = new CCheckVIState(reg1, "CheckVIState", runContext);
            m_Elements.Add(v1);
            // Every entry into CheckVIState re-reads the device status and may post the next
            // event.
            v1.AddEntryAction(v1.CheckVIStateAndResetReadyProperty);
            CReady v2 = new CReady(reg1, "Ready", runContext);
            m_Elements.Add(v2);
            v2.AddEntryAction(v2.SetReadyProperty);
            // Every transition leaving Ready therefore clears the ready flag.
            v2.AddExitAction(v2.ResetReadyProperty);
            // Composite state for one run; CWorking's Initialize and Cleanup run on its entry and
            // exit.
            CWorking v3 = new CWorking(reg1, "Working", runContext);
            m_Elements.Add(v3);
            ((Framework.RTCommonState)v3).AddEntryAction(v3.Initialize);
            ((Framework.RTCommonState)v3).AddExitAction(v3.Cleanup);
            // Nested region "Working_" holding the run sequence, from Initial_Working to the
            // SynchronizationMode junction.
            Framework.RTElement reg1_1 = new Framework.RTRegion(v3, "Working_", runContext);
            m_Elements.Add(reg1_1);
            Framework.RTElement v3_1 = new Framework.RTInitialState(reg1_1, "Initial_Working", runContext);
            m_Elements.Add(v3_1);
            CDownloading v3_2 = new CDownloading(reg1_1, "Downloading", runContext);
            m_Elements.Add(v3_2);
            v3_2.AddEntryAction(v3_2.PrepareForRun);
            // On exit, start requests buffered during the download are posted again, in the order
            // they arrived.
            v3_2.AddExitAction(v3_2.RunBufferedEvent);
            CPostRun v3_3 = new CPostRun(reg1_1, "PostRun", runContext);
            m_Elements.Add(v3_3);
            CRunning v3_4 = new CRunning(reg1_1, "Running", runContext);
            m_Elements.Add(v3_4);
            v3_4.AddEntryAction(v3_4.NotifyAcquisitionStarted);
            v3_4.AddExitAction(v3_4.NotifyAcquisitionFinalized);
            CStartRun v3_5 = new CStartRun(reg1_1, "StartRun", runContext);
            m_Elements.Add(v3_5);
            v3_5.AddEntryAction(v3_5.StartRun);
            CStopping v3_6 = new CStopping(reg1_1, "Stopping", runContext);
            m_Elements.Add(v3_6);
            // Every stop request inside Working leads here, and entering this state stops the run
            // on the device.
            v3_6.AddEntryAction(v3_6.StopAcquisition);
            // Waiting and WaitingForStart have no actions and only wait for events.
            CWaiting v3_7 = new CWaiting(reg1_1, "Waiting", runContext);
            m_Elements.Add(v3_7);
            CWaitingForStart v3_8 = new CWaitingForStart(reg1_1, "WaitingForStart", runContext);
            m_Elements.Add(v3_8);
            // Junction left at once by one of two completion transitions, THardwareSynchronized or
            // TSoftwareSynchronized.
            Framework.RTElement v3_9 = new Framework.RTJunctionState(reg1_1, "SynchronizationMode", runContext);
            m_Elements.Add(v3_9);
            // Reached only from CheckVIState, on OnVINotConnected.
            Framework.RTElement v4 = new Framework.RTFinalState(reg1, "Final", runContext);
            m_Elements.Add(v4);

            // Create transitions:
            CTInitial t0 = new CTInitial(v0, "TInitial", v1, runContext);
            // Completion transition: the machine moves from Initial straight into CheckVIState,
            // whose entry action evaluates the device status at startup.
            t0.SetTransitionData((System.Enum)Framework.RTTransition.BaseEventType.Completion, null, null);
            m_Transitions.Add(t0);
            // The only transition into Final; it passes FollowTheVIDisconnect in the second slot
            // and DisconnectFromDDK in the third.
            CTOnVINotConnected_CheckVIState t1 = new CTOnVINotConnected_CheckVIState(v1, "TOnVINotConnected_CheckVIState", v4, runContext);
            t1.SetTransitionData((System.Enum)EventType.OnVINotConnected, t1.FollowTheVIDisconnect, t1.DisconnectFromDDK);
            m_Transitions.Add(t1);
            // Configuration and operating-mode events in CheckVIState are self-transitions that
            // run AssignConfiguration or ChangeOperatingMode.
            CSetConfiguration t2 = new CSetConfiguration(v1, "TSetConfiguration_CheckVIState", v1, runContext);
            t2.SetTransitionData((System.Enum)EventType.SetConfiguration, null, t2.AssignConfiguration);
            m_Transitions.Add(t2);
            CTChangeOperatingMode t3 = new CTChangeOperatingMode(v1, "TChangeOperatingMode_CheckVIState", v1, runContext);
            t3.SetTransitionData((System.Enum)EventType.ChangeOperatingMode, null, t3.ChangeOperatingMode);
            m_Transitions.Add(t3);
            // CheckVIState's entry action posts this event when the status is ReadyToDownload.
            CTOnVIReadyToDownload t4 = new CTOnVIReadyToDownload(v1, "TOnVIReadyToDownload", v2, runContext);
            t4.SetTransitionData((System.Enum)EventType.OnVIReadyToDownload, null, null);
            m_Transitions.Add(t4);
            // From Ready, configuration and mode changes return to CheckVIState, so the status is
            // read again after the change.
            CTChangeOperatingMode t5 = new CTChangeOperatingMode(v2, "TChangeOperatingMode_Ready", v1, runContext);
            t5.SetTransitionData((System.Enum)EventType.ChangeOperatingMode, null, t5.ChangeOperatingMode);
            m_Transitions.Add(t5);
            CSetConfiguration t6 = new CSetConfiguration(v2, "TSetConfiguration_Ready", v1, runContext);
            t6.SetTransitionData((System.Enum)EventType.SetConfiguration, null, t6.AssignConfiguration);
            m_Transitions.Add(t6);
            // A prepare-run request is the only event that takes Ready into Working.
            CTPrepareRunRequested t7 = new CTPrepareRunRequested(v2, "TPrepareRunRequested", v3, runContext);
            t7.SetTransitionData((System.Enum)EventType.PrepareRunRequested, null, null);
            m_Transitions.Add(t7);
            // t8 to t22 send every other VI status from Ready back to CheckVIState. Example: Ready
            // receives OnVIStandby, and its exit clears the ready flag. CheckVIState's entry
            // clears it again and reads VIDeviceStatus. ReadyToDownload posts OnVIReadyToDownload
            // and returns to Ready through t4, NotConnected posts OnVINotConnected, and any other
            // status leaves the machine in CheckVIState.
            CTOnVIError_Ready t8 = new CTOnVIError_Ready(v2, "TOnVIError_Ready", v1, runContext);
            t8.SetTransitionData((System.Enum)EventType.OnVIError, null, null);
            m_Transitions.Add(t8);
            CTOnVIReadyToRun_Ready t9 = new CTOnVIReadyToRun_Ready(v2, "TOnVIReadyToRun_Ready", v1, runContext);
            t9.SetTransitionData((System.Enum)EventType.OnVIReadyToRun, null, null);
            m_Transitions.Add(t9);
            CTOnVIStandby_Ready t10 = new CTOnVIStandby_Ready(v2, "TOnVIStandby_Ready", v1, runContext);
            t10.SetTransitionData((System.Enum)EventType.OnVIStandby, null, null);
            m_Transitions.Add(t10);
            CTOnVIOff_Ready t11 = new CTOnVIOff_Ready(v2, "TOnVIOff_Ready", v1, runContext);
            t11.SetTransitionData((System.Enum)EventType.OnVIOff, null, null);
            m_Transitions.Add(t11);
            CTOnVIDirectControl_Ready t12 = new CTOnVIDirectControl_Ready(v2, "TOnVIDirectControl_Ready", v1, runContext);
            t12.SetTransitionData((System.Enum)EventType.OnVIDirectControl, null, null);
            m_Transitions.Add(t12);
            CTOnVINotReady_Ready t13 = new CTOnVINotReady_Ready(v2, "TOnVINotReady_Ready", v1, runContext);
            t13.SetTransitionData((System.Enum)EventType.OnVINotReady, null, null);
            m_Transitions.Add(t13);
            CTOnVIPreparingForRun_Ready t14 = new CTOnVIPreparingForRun_Ready(v2, "TOnVIPreparingForRun_Ready", v1, runContext);
            t14.SetTransitionData((System.Enum)EventType.OnVIPreparingForRun, null, null);
            m_Transitions.Add(t14);
            CTOnVIWaitingContactClosure_Ready t15 = new CTOnVIWaitingContactClosure_Ready(v2, "TOnVIWaitingContactClosure_Ready", v1, runContext);
            t15.SetTransitionData((System.Enum)EventType.OnVIWaitingContactClosure, null, null);
            m_Transitions.Add(t15);
            CTOnVIInitializing_Ready t16 = new CTOnVIInitializing_Ready(v2, "TOnVIInitializing_Ready", v1, runContext);
            t16.SetTransitionData((System.Enum)EventType.OnVIInitializing, null, null);
            m_Transitions.Add(t16);
            CTOnVIPostRun_Ready t17 = new CTOnVIPostRun_Ready(v2, "TOnVIPostRun_Ready", v1, runContext);
            t17.SetTransitionData((System.Enum)EventType.OnVIPostRun, null, null);
            m_Transitions.Add(t17);
            CTOnVIRunning_Ready t18 = new CTOnVIRunning_Ready(v2, "TOnVIRunning_Ready", v1, runContext);
            t18.SetTransitionData((System.Enum)EventType.OnVIRunning, null, null);
            m_Transitions.Add(t18);
            CTOnVIServerFailed_Ready t19 = new CTOnVIServerFailed_Ready(v2, "TOnVIServerFailed_Ready", v1, runContext);
            t19.SetTransitionData((System.Enum)EventType.OnVIServerFailed, null, null);
            m_Transitions.Add(t19);
            CTOnVILampWarmup_Ready t20 = new CTOnVILampWarmup_Ready(v2, "TOnVILampWarmup_Ready", v1, runContext);
            t20.SetTransitionData((System.Enum)EventType.OnVILampWarmup, null, null);
            m_Transitions.Add(t20);
            CTOnVIDownloading_Ready t21 = new CTOnVIDownloading_Ready(v2, "TOnVIDownloading_Ready", v1, runContext);
            t21.SetTransitionData((System.Enum)EventType.OnVIDownloading, null, null);
            m_Transitions.Add(t21);
            // OnVINotConnected from Ready does not go to Final directly; CheckVIState first
            // re-reads the status.
            CTOnVINotConnected_Ready t22 = new CTOnVINotConnected_Ready(v2, "TOnVINotConnected_Ready", v1, runContext);
            t22.SetTransitionData((System.Enum)EventType.OnVINotConnected, null, null);
            m_Transitions.Add(t22);
            // While Working, new prepare, configuration and mode requests loop back to Working
            // with OutputErrorMessage as effect.
            CTPrepareRunRequested_Working t23 = new CTPrepareRunRequested_Working(v3, "TPrepareRunRequested_Working", v3, runContext);
            t23.SetTransitionData((System.Enum)EventType.PrepareRunRequested, null, t23.OutputErrorMessage);
            m_Transitions.Add(t23);
            CTSetConfiguration_Working t24 = new CTSetConfiguration_Working(v3, "TSetConfiguration_Working", v3, runContext);
            t24.SetTransitionData((System.Enum)EventType.SetConfiguration, null, t24.OutputErrorMessage);
            m_Transitions.Add(t24);
            CTChangeOperatingMode_Working t25 = new CTChangeOperatingMode_Working(v3, "TChangeOperatingMode_Working", v3, runContext);
            t25.SetTransitionData((System.Enum)EventType.ChangeOperatingMode, null, t25.OutputErrorMessage);
            m_Transitions.Add(t25);
            // Status events showing that the device left the run cycle are declared on Working
            // itself, not on a substate. They end the run in CheckVIState, running
            // OutputStateChange.
            CTStateChanged t26 = new CTStateChanged(v3, "TOnVIError_Working", v1, runContext);
            t26.SetTransitionData((System.Enum)EventType.OnVIError, null, t26.OutputStateChange);
            m_Transitions.Add(t26);
            CTStateChanged t27 = new CTStateChanged(v3, "TOnVINotConnected_Working", v1, runContext);
            t27.SetTransitionData((System.Enum)EventType.OnVINotConnected, null, t27.OutputStateChange);
            m_Transitions.Add(t27);
            CTStateChanged t28 = new CTStateChanged(v3, "TOnVIStandby_Working", v1, runContext);
            t28.SetTransitionData((System.Enum)EventType.OnVIStandby, null, t28.OutputStateChange);
            m_Transitions.Add(t28);
            CTStateChanged t29 = new CTStateChanged(v3, "TOnVIOff_Working", v1, runContext);
            t29.SetTransitionData((System.Enum)EventType.OnVIOff, null, t29.OutputStateChange);
            m_Transitions.Add(t29);
            CTStateChanged t30 = new CTStateChanged(v3, "TOnVIServerFailed_Working", v1, runContext);
            t30.SetTransitionData((System.Enum)EventType.OnVIServerFailed, null, t30.OutputStateChange);
            m_Transitions.Add(t30);
            CTStateChanged t31 = new CTStateChanged(v3, "TOnVILampWarmup_Working", v1, runContext);
            t31.SetTransitionData((System.Enum)EventType.OnVILampWarmup, null, t31.OutputStateChange);
            m_Transitions.Add(t31);
            CTStateChanged t32 = new CTStateChanged(v3, "TOnVIDirectControl_Working", v1, runContext);
            t32.SetTransitionData((System.Enum)EventType.OnVIDirectControl, null, t32.OutputStateChange);
            m_Transitions.Add(t32);
            CTStateChanged t33 = new CTStateChanged(v3, "TOnVINotReady_Working", v1, runContext);
            t33.SetTransitionData((System.Enum)EventType.OnVINotReady, null, t33.OutputStateChange);
            m_Transitions.Add(t33);
            // A driver error likewise ends the run in CheckVIState, running OutputErrorMessage.
            CTDriverErrorOccurred t34 = new CTDriverErrorOccurred(v3, "TDriverErrorOccurred", v1, runContext);
            t34.SetTransitionData((System.Enum)EventType.DriverErrorOccurred, null, t34.OutputErrorMessage);
            m_Transitions.Add(t34);
            // Entering Working goes straight to Downloading, whose entry prepares the run and
            // starts a fresh event buffer.
            CT_Initial_Working t35 = new CT_Initial_Working(v3_1, "T_Initial_Working", v3_2, runContext);
            t35.SetTransitionData((System.Enum)Framework.RTTransition.BaseEventType.Completion, null, null);
            m_Transitions.Add(t35);
            // A start request during download stays in Downloading and runs the transition's
            // BufferEvent. CDownloading.BufferEvent fills the list that Downloading's exit action
            // posts again.
            CTStartRunRequested_Downloading t36 = new CTStartRunRequested_Downloading(v3_2, "TStartRunRequested_Downloading", v3_2, runContext);
            t36.SetTransitionData((System.Enum)EventType.StartRunRequested, null, t36.BufferEvent);
            m_Transitions.Add(t36);
            // Download finished: the effect runs SetReadyProperty, and the target is the
            // SynchronizationMode junction.
            CTOnVIReadyToRun t37 = new CTOnVIReadyToRun(v3_2, "TOnVIReadyToRun", v3_9, runContext);
            t37.SetTransitionData((System.Enum)EventType.OnVIReadyToRun, null, t37.SetReadyProperty);
            m_Transitions.Add(t37);
            // Status reports expected during download are self-transitions with no methods;
            // Working has no transition for these two events.
            CTOnVIDownloading_Downloading t38 = new CTOnVIDownloading_Downloading(v3_2, "TOnVIDownloading_Downloading", v3_2, runContext);
            t38.SetTransitionData((System.Enum)EventType.OnVIDownloading, null, null);
            m_Transitions.Add(t38);
            CTOnVIPreparingForRun_Downloading t39 = new CTOnVIPreparingForRun_Downloading(v3_2, "TOnVIPreparingForRun_Downloading", v3_2, runContext);
            t39.SetTransitionData((System.Enum)EventType.OnVIPreparingForRun, null, null);
            m_Transitions.Add(t39);
            // Stop requests from Downloading, StartRun, Running, Waiting and WaitingForStart all
            // lead to Stopping.
            CTStopAcquisitionRequested_Downloading t40 = new CTStopAcquisitionRequested_Downloading(v3_2, "TStopAcquisitionRequested_Downloading", v3_6, runContext);
            t40.SetTransitionData((System.Enum)EventType.StopAcquisitionRequested, null, null);
            m_Transitions.Add(t40);
            // PostRun, Running, StartRun and Stopping return to CheckVIState when the device
            // reports ReadyToDownload, which closes the run cycle.
            CTOnVIReadyToDownload_PostRun t41 = new CTOnVIReadyToDownload_PostRun(v3_3, "TOnVIReadyToDownload_PostRun", v1, runContext);
            t41.SetTransitionData((System.Enum)EventType.OnVIReadyToDownload, null, null);
            m_Transitions.Add(t41);
            // Normal end of acquisition: Running moves to PostRun.
            CTOnVIPostRun_Running t42 = new CTOnVIPostRun_Running(v3_4, "TOnVIPostRun_Running", v3_3, runContext);
            t42.SetTransitionData((System.Enum)EventType.OnVIPostRun, null, null);
            m_Transitions.Add(t42);
            CTStopAcquisitionRequested_Running t43 = new CTStopAcquisitionRequested_Running(v3_4, "TStopAcquisitionRequested_Running", v3_6, runContext);
            t43.SetTransitionData((System.Enum)EventType.StopAcquisitionRequested, null, null);
            m_Transitions.Add(t43);
            CTOnVIReadyToDownload_Running t44 = new CTOnVIReadyToDownload_Running(v3_4, "TOnVIReadyToDownload_Running", v1, runContext);
            t44.SetTransitionData((System.Enum)EventType.OnVIReadyToDownload, null, null);
            m_Transitions.Add(t44);
            // Refresh requests keep the machine in Running and run the Refresh effect.
            CTRefreshRequested_Running t45 = new CTRefreshRequested_Running(v3_4, "TRefreshRequested_Running", v3_4, runContext);
            t45.SetTransitionData((System.Enum)EventType.RefreshRequested, null, t45.Refresh);
            m_Transitions.Add(t45);
            CTOnVIReadyToDownload_StartRun t46 = new CTOnVIReadyToDownload_StartRun(v3_5, "TOnVIReadyToDownload_StartRun", v1, runContext);
            t46.SetTransitionData((System.Enum)EventType.OnVIReadyToDownload, null, t46.OutputEmptyMethod);
            m_Transitions.Add(t46);
            CTStopAcquisitionRequested_StartRun t47 = new CTStopAcquisitionRequested_StartRun(v3_5, "TStopAcquisitionRequested_StartRun", v3_6, runContext);
            t47.SetTransitionData((System.Enum)EventType.StopAcquisitionRequested, null, null);
            m_Transitions.Add(t47);
            // With contact closure pending, StartRun waits in Waiting until the device reports
            // running.
            CTOnVIWaitingContactClosure_StartRun t48 = new CTOnVIWaitingContactClosure_StartRun(v3_5, "TOnVIWaitingContactClosure_StartRun", v3_7, runContext);
            t48.SetTransitionData((System.Enum)EventType.OnVIWaitingContactClosure, null, null);
            m_Transitions.Add(t48);
            // OnVIRunning, from StartRun or Waiting, is the only way into Running from another
            // state.
            CTOnVIRunning_StartRun t49 = new CTOnVIRunning_StartRun(v3_5, "TOnVIRunning_StartRun", v3_4, runContext);
            t49.SetTransitionData((System.Enum)EventType.OnVIRunning, null, null);
            m_Transitions.Add(t49);
            CTOnVIReadyToDownload_Stopping t50 = new CTOnVIReadyToDownload_Stopping(v3_6, "TOnVIReadyToDownload_Stopping", v1, runContext);
            t50.SetTransitionData((System.Enum)EventType.OnVIReadyToDownload, null, null);
            m_Transitions.Add(t50);
            CTOnVIRunning_Waiting t51 = new CTOnVIRunning_Waiting(v3_7, "TOnVIRunning_Waiting", v3_4, runContext);
            t51.SetTransitionData((System.Enum)EventType.OnVIRunning, null, null);
            m_Transitions.Add(t51);
            CTStopAcquisitionRequested_Waiting t52 = new CTStopAcquisitionRequested_Waiting(v3_7, "TStopAcquisitionRequested_Waiting", v3_6, runContext);
            t52.SetTransitionData((System.Enum)EventType.StopAcquisitionRequested, null, null);
            m_Transitions.Add(t52);
            CTStopAcquisitionRequested_WaitingForStart t53 = new CTStopAcquisitionRequested_WaitingForStart(v3_8, "TStopAcquisitionRequested_WaitingForStart", v3_6, runContext);
            t53.SetTransitionData((System.Enum)EventType.StopAcquisitionRequested, null, null);
            m_Transitions.Add(t53);
            // Software-synchronized runs wait in WaitingForStart for an explicit start request
            // before StartRun.
            CTStartRunRequested t54 = new CTStartRunRequested(v3_8, "TStartRunRequested", v3_5, runContext);
            t54.SetTransitionData((System.Enum)EventType.StartRunRequested, null, null);
            m_Transitions.Add(t54);
            // Both junction exits fire on Completion and differ only in the method in the second
            // slot, so HardwareSynchronized and SoftwareSynchronized pick the branch: hardware
            // goes straight to StartRun, software to WaitingForStart. Example: OnVIReadyToRun in
            // Downloading runs SetReadyProperty and reaches the junction, and on the hardware
            // branch StartRun's entry calls msDevice.StartRun.
            CTHardwareSynchronized t55 = new CTHardwareSynchronized(v3_9, "THardwareSynchronized", v3_5, runContext);
            t55.SetTransitionData((System.Enum)Framework.RTTransition.BaseEventType.Completion, t55.HardwareSynchronized, null);
            m_Transitions.Add(t55);
            CTSoftwareSynchronized t56 = new CTSoftwareSynchronized(v3_9, "TSoftwareSynchronized", v3_8, runContext);
            t56.SetTransitionData((System.Enum)Framework.RTTransition.BaseEventType.Completion, t56.SoftwareSynchronized, null);
            m_Transitions.Add(t56);
        }
    }
}
