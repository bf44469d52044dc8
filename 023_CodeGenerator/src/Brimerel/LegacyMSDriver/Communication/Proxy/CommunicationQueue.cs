/*
 * Serializes calls to one VI controller and one file IO proxy through a single background worker
 * thread. Callers hand command objects to PostCommand, which returns at once, or to SendCommand,
 * which blocks until the command is done. On each 100 ms pass the worker dequeues at most one
 * command, runs it against the controller or proxy, and records the outcome on the command itself.
 * About once a second the worker also re-queues a shared status command and a shared property-poll
 * command. What the poll contains depends on per-interval timers and on status changes reported
 * back through EmitDeviceStatusChanged. Dispose stops the worker, releases the controller and
 * proxy, and marks every command still queued ABORTED so that blocked senders return.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.VIDriverProperties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class CommunicationQueue
    {
        /// <summary>
        /// Raised with each status that VIGetStatusCommand reads, and with NotInstantiated when
        /// Dispose releases a controller.
        /// </summary>
        internal delegate void VIDeviceStatusChanged(DeviceStatus status);

        internal delegate void VIMessageReceived(
          int errorCode,
          string message,
          int flags,
          int sequenceNumber,
          int messageTime);

        internal delegate void VIAddErrorRecords(string xmlRecords);

        private VIController m_viController = null;
        private AcquisitionServiceEmulation.FileIOAccess.IFileIOProxy m_fileIOProxy = null;
        /// <summary>
        /// Shared between callers and the worker thread; every access goes through m_QueueLock.
        /// </summary>
        private Queue<ICommunicationCommand> m_CommandQueue = new Queue<ICommunicationCommand>();
        private object m_QueueLock = new object();
        private Thread m_WorkerThread;
        /// <summary>
        /// Time of the last cyclic injection, compared against m_UpdateInterval (one second) on
        /// every worker pass.
        /// </summary>
        private DateTime m_LastUpdate;
        private readonly TimeSpan m_UpdateInterval;
        /// <summary>
        /// These two are single reusable instances that InjectCylicCommands re-posts. Checking for
        /// QUEUED there keeps either one from sitting in the queue twice. m_GetPropertiesCommand
        /// stays null when there is nothing to poll.
        /// </summary>
        private VIGetStatusCommand m_GetStatusCommand;
        private VIGetPropertiesCommand m_GetPropertiesCommand;
        private IDevice m_parentDevice;
        private string m_progID;
        private bool disposed;
        /// <summary>
        /// The outer key is read as a Category value when it matches Global or Static, and
        /// otherwise as a poll interval in seconds. Each inner dictionary maps a property index to
        /// its property.
        /// </summary>
        private Dictionary<int, Dictionary<int, Property>> m_pollProperties;
        /// <summary>
        /// Time each outer key was last polled. Initialize fills it for every outer key, so the
        /// lookup in InjectCylicCommands always finds an entry.
        /// </summary>
        private Dictionary<int, DateTime> m_lastPropertyPoll;
        /// <summary>
        /// Set by EmitDeviceStatusChanged when the status leaves a not-ready state, and consumed by
        /// the next property poll.
        /// </summary>
        private bool m_checkStaticProperties;
        /// <summary>
        /// Last status seen; CyclicWork resets it to NotInstantiated when the worker starts.
        /// </summary>
        private DeviceStatus m_status;
        private bool m_isCommunicationLogged;
        private SimulationMode m_simulationMode;
        private string m_simulationFilePath = string.Empty;
        
        internal event VIDeviceStatusChanged OnVIDeviceStatusChanged;

        internal event VIMessageReceived OnVIMessageReceived;

        internal event VIAddErrorRecords OnVIAddErrorRecords;

        private bool KeepRunning { get; set; }

        /// <summary>
        /// Live mode: the worker creates the VI from progID and polls the properties in pollList.
        /// </summary>
        internal CommunicationQueue(IDevice parent, string progID, Dictionary<int, Dictionary<int, Property>> pollList, bool isCommunicationLogged)
        {
            m_simulationMode = SimulationMode.None;
            m_isCommunicationLogged = isCommunicationLogged;
            m_parentDevice = parent;
            m_progID = progID;
            m_pollProperties = pollList;
            m_UpdateInterval = new TimeSpan(0, 0, 0, 1, 0);
            Initialize();
        }

        /// <summary>
        /// Replay mode: the controller reads from simulationFilePath. No poll list is kept, so only
        /// the status command cycles, and file commands are marked executed without running.
        /// </summary>
        internal CommunicationQueue(IDevice parent, string simulationFilePath)
        {
            m_simulationMode = SimulationMode.Read;
            m_simulationFilePath = simulationFilePath;
            m_isCommunicationLogged = false;
            m_parentDevice = parent;
            m_progID = string.Empty;
            m_pollProperties = null;
            m_UpdateInterval = new TimeSpan(0, 0, 0, 1, 0);
            Initialize();
        }

        /// <summary>
        /// Builds the first property-poll command from every entry of every outer key, Global and
        /// Static included, and stamps each key's poll time with now. It then starts the worker.
        /// The worker is started last because it reads the fields set above.
        /// </summary>
        private void Initialize()
        {
            try
            {
                m_GetStatusCommand = new VIGetStatusCommand(this);
                m_GetPropertiesCommand = null;
                if (m_pollProperties != null)
                {
                    m_lastPropertyPoll = new Dictionary<int, DateTime>();
                    var indexes = new List<int>();
                    var propertiesList = new List<Property>();
                    foreach (var kvp in m_pollProperties)
                    {
                        indexes.AddRange(kvp.Value.Keys);
                        propertiesList.AddRange(kvp.Value.Values);
                        m_lastPropertyPoll[kvp.Key] = DateTime.Now;
                    }

                    // An empty poll list leaves m_GetPropertiesCommand null, which turns off
                    // property polling for the lifetime of the queue.
                    if (indexes.Count > 0)
                    {
                        m_GetPropertiesCommand = new VIGetPropertiesCommand(indexes.ToArray(), propertiesList.ToArray());
                    }
                }

                KeepRunning = true;
                m_WorkerThread = new Thread(CyclicWork);
                m_WorkerThread.Name = "CommunicationQueue";
                // A background thread does not keep the process alive if Dispose is never called.
                m_WorkerThread.IsBackground = true;
                m_WorkerThread.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Worker body. It creates the controller on this thread and queues the initial full
        /// property poll. It then loops until KeepRunning is cleared, running at most one command
        /// per pass, checking for cyclic injection, then sleeping 100 ms, so queued commands run at
        /// about ten per second.
        /// </summary>
        private void CyclicWork()
        {
            m_status = DeviceStatus.NotInstantiated;
            if (m_simulationMode == SimulationMode.None)
            {
                // A VI that cannot be created leaves the controller null; commands then report
                // ControllerNotInstanciated instead of the exception ending this thread.
                try
                {
                    m_viController = new VIController(this, m_parentDevice, m_progID, m_isCommunicationLogged);
                    m_fileIOProxy = new AcquisitionServiceEmulation.FileIOAccess.FileIOProxy();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Replay mode creates no file IO proxy, so m_fileIOProxy stays null here.
                m_viController = new VIController(m_parentDevice, m_simulationFilePath);
            }

            m_LastUpdate = DateTime.Now;
            // This first poll is the only one that includes Global properties, because later
            // cyclic polls skip that category.
            if (m_pollProperties != null && m_GetPropertiesCommand != null)
            {
                PostCommand(m_GetPropertiesCommand);
            }

            while (KeepRunning)
            {
                try
                {
                    DequeuAndExecuteCommand();
                    InjectCylicCommands();
                    Thread.Sleep(100);
                }
                catch (ThreadAbortException)
                {
                    // graceful shutdown
                    return;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Clears the loop flag, aborts the worker and waits for it, releases the controller, then
        /// runs the normal Dispose path. The thread and controller fields are already null by then,
        /// so Dispose only releases the file IO proxy, aborts queued commands and emits no status
        /// event.
        /// </summary>
        internal void StopThread()
        {
            KeepRunning = false;
            m_WorkerThread.Abort();
            m_WorkerThread.Join();
            m_WorkerThread = null;
            if (m_viController != null)
            {
                m_viController.Dispose();
                m_viController = null;
            }

            Dispose();
        }

        /// <summary>
        /// Suppressing finalization stops the destructor from running the shutdown a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs its body once; the disposed flag turns later calls into no-ops. The worker is
        /// joined before the controller is released, so no command is still executing against it.
        /// Listeners are told NotInstantiated only when a controller existed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                KeepRunning = false;
                if (m_WorkerThread != null)
                {
                    m_WorkerThread.Abort();
                    m_WorkerThread.Join();
                }

                m_WorkerThread = null;
                if (m_viController != null)
                {
                    m_viController.Dispose();
                    m_viController = null;
                    EmitDeviceStatusChanged(DeviceStatus.NotInstantiated);
                }

                if (m_fileIOProxy != null)
                {
                    m_fileIOProxy.Finalize();
                    m_fileIOProxy = null;
                }

                // Each command still waiting is marked ABORTED so that a caller blocked in
                // SendCommand leaves its wait loop.
                lock (m_QueueLock)
                {
                    while (m_CommandQueue.Count > 0)
                    {
                        ICommunicationCommand cmd = m_CommandQueue.Dequeue();
                        cmd.CmdState = CommandState.ABORTED;
                    }
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Reached from the finalizer with disposing false; the same cleanup steps run.
        /// </summary>
        ~CommunicationQueue()
        {
            Dispose(false);
        }

        /// <summary>
        /// Runs on every worker pass but acts only when more than one second has passed since the
        /// last injection. It posts the status command unless that command is already queued. If
        /// property polling is enabled and the poll command is not queued, it then rebuilds that
        /// command from the categories that are due.
        /// </summary>
        private void InjectCylicCommands()
        {
            if (DateTime.Now.Subtract(m_LastUpdate) > m_UpdateInterval)
            {
                m_LastUpdate = DateTime.Now;
                if (m_GetStatusCommand.CmdState != CommandState.QUEUED)
                {
                    PostCommand(m_GetStatusCommand);
                }

                if (m_pollProperties != null && m_GetPropertiesCommand != null && m_GetPropertiesCommand.CmdState != CommandState.QUEUED)
                {
                    List<int> indexes = new List<int>();
                    List<Property> propertiesList = new List<Property>();

                    foreach (var kvp in m_pollProperties)
                    {
                        // Example with keys Global, Static and 5: Global is skipped, and Static is
                        // added only if m_checkStaticProperties is set. Key 5 polled at t=0 is
                        // skipped at t=4.2 because 4.2 <= 5, and added at t=5.3, which resets its
                        // stamp to t=5.3.
                        Category cat = (Category)kvp.Key;
                        switch (cat)
                        {
                            case Category.Global:
                                continue;
                            case Category.Static:
                                // poll static properties only once after the device status
                                // changed away from a not-ready state
                                if (m_checkStaticProperties)
                                {
                                    indexes.AddRange(kvp.Value.Keys);
                                    propertiesList.AddRange(kvp.Value.Values);
                                }

                                // Cleared even when nothing was added, so one status change causes
                                // at most one static poll.
                                m_checkStaticProperties = false;
                                continue;
                            default:
                                // check if polling should occur according to poll time
                                if (DateTime.Now <= m_lastPropertyPoll[kvp.Key].AddSeconds(kvp.Key))
                                {
                                    continue;
                                }

                                indexes.AddRange(kvp.Value.Keys);
                                propertiesList.AddRange(kvp.Value.Values);
                                m_lastPropertyPoll[kvp.Key] = DateTime.Now;
                                break;
                        }
                    }

                    // If no category is due, nothing is posted and the command keeps its previous
                    // state.
                    if (indexes.Count > 0)
                    {
                        // Reuses the single command object by replacing its index and property
                        // arrays.
                        m_GetPropertiesCommand.Initialize(indexes.ToArray(), propertiesList.ToArray());
                        PostCommand(m_GetPropertiesCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Takes at most one command under the lock and runs it outside the lock, so a slow VI call
        /// does not hold up PostCommand callers. The result fields are reset first so that values
        /// from an earlier run of a reused command do not carry over.
        /// </summary>
        private void DequeuAndExecuteCommand()
        {
            ICommunicationCommand cmd = null;
            lock (m_QueueLock)
            {
                if (m_CommandQueue.Count > 0)
                {
                    cmd = m_CommandQueue.Dequeue();
                }
            }

            if (cmd != null)
            {
                try
                {
                    cmd.CommunicationResult = VICommunicationResult.Undefined;
                    cmd.CommunicationException = null;
                    cmd.Result = null;
                    IVICommand viCmd = cmd as IVICommand;
                    IFileCommand fileCmd = cmd as IFileCommand;
                    // A command that implements both interfaces runs both branches. The controller
                    // may be null here, in which case the commands themselves report
                    // ControllerNotInstanciated.
                    if (viCmd != null)
                    {
                        viCmd.ExecuteCommand(m_viController);
                        viCmd.CmdState = CommandState.EXCECUTED;
                    }

                    if (fileCmd != null)
                    {
                        // In replay mode file commands are marked executed without running, so
                        // their CommunicationResult stays Undefined.
                        if (m_simulationMode == SimulationMode.None)
                        {
                            fileCmd.ExecuteCommand(m_fileIOProxy);
                        }

                        fileCmd.CmdState = CommandState.EXCECUTED;
                    }
                }
                catch (Exception ex)
                {
                    // A command that throws is still marked EXCECUTED with the exception stored,
                    // so SendCommand callers return and can inspect it.
                    cmd.CommunicationResult = VICommunicationResult.ExceptionOccurred;
                    cmd.CmdState = CommandState.EXCECUTED;
                    cmd.CommunicationException = ex;
                }
            }
        }

        /// <summary>
        /// Enqueues the command and sets QUEUED under the same lock. Because the worker dequeues
        /// under that lock, it never picks up a command whose state has not yet been set.
        /// </summary>
        public void PostCommand(ICommunicationCommand command)
        {
            lock (m_QueueLock)
            {
                m_CommandQueue.Enqueue(command);
                command.CmdState = CommandState.QUEUED;
            }
        }

        /// <summary>
        /// Blocks the caller, checking every 100 ms until the worker marks the command EXCECUTED or
        /// Dispose marks it ABORTED. Called on the worker thread it would never return, because
        /// only that thread executes commands.
        /// </summary>
        public void SendCommand(ICommunicationCommand command)
        {
            PostCommand(command);
            while (command.CmdState != CommandState.EXCECUTED && command.CmdState != CommandState.ABORTED)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// If the previous status was NotInstantiated, Undefined, Busy or Off, the static-poll flag
        /// is set to whether the status changed. For example, Off to Off leaves it false, while Off
        /// to any other status sets it true. From any other previous status the flag is left as it
        /// was. Handlers run on the calling thread.
        /// </summary>
        internal void EmitDeviceStatusChanged(DeviceStatus status)
        {
            if (m_status == DeviceStatus.NotInstantiated ||
              m_status == DeviceStatus.Undefined ||
              m_status == DeviceStatus.Busy ||
              m_status == DeviceStatus.Off)
            {
                m_checkStaticProperties = status != m_status;
            }

            m_status = status;
            if (OnVIDeviceStatusChanged != null)
            {
                OnVIDeviceStatusChanged(status);
            }
        }

        /// <summary>
        /// Forwards the message to OnVIMessageReceived subscribers, if any, and always returns 0.
        /// </summary>
        public int EmitVIMessageReceived(
          int errorCode,
          string message,
          int flags,
          int sequenceNumber,
          int messageTime)
        {
            if (OnVIMessageReceived != null)
            {
                OnVIMessageReceived(errorCode, message, flags, sequenceNumber, messageTime);
            }

            return 0;
        }

        /// <summary>
        /// Forwards the records to OnVIAddErrorRecords subscribers, if any, and always returns 0.
        /// </summary>
        public int EmitVIAddErrorRecords(string xmlRecords)
        {
            if (OnVIAddErrorRecords != null)
            {
                OnVIAddErrorRecords(xmlRecords);
            }

            return 0;
        }
    }
}
