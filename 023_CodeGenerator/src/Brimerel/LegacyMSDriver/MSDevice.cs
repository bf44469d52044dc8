/*
 * Runs an instrument through a VI communication queue and shows it as a device on the DDK. Create
 * builds the device, its properties, commands and event handlers, reads the registry settings for
 * the MS type and asks the VI for extra properties and a poll list. Connect then claims a named
 * mutex for the MS type, opens the queue (a registry ProgID, or a simulation file) and starts the
 * shared state machine. Preflight handlers check the sample's method against the VI, and
 * OnTransferPreflightToRun writes the run's method file and posts PrepareRunRequested; the
 * internal methods such as PrepareRun, StartRun, StopRun and Refresh send the matching VI and file
 * IO commands. VI status changes come back as property updates and state machine events, while the
 * queue reference and the running sequence are each shared under their own lock object.
 */
using System;
using System.Xml;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Timers;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Symbols;
using Framework;
using Microsoft.Win32;
using CodeGenerator;

using Brimerel.Janus.VI;
using Brimerel.Janus.IO;

using Brimerel.LegacyMSDriver.Communication;
using Brimerel.LegacyMSDriver.Communication.Proxy;
using Brimerel.LegacyMSDriver.Controller;
using Brimerel.LegacyMSDriver.VIDriverProperties;

using AcquisitionServiceEmulation;
using AcquisitionServiceEmulation.FileIO;
using AcquisitionServiceEmulation.FileIOAccess;

namespace Brimerel.LegacyMSDriver
{
	[DriverID("Brimerel.MassSpectrography")]
	public partial class MSDevice:IStateObserver
	{
		#region member

		/// <summary>
		/// Two-level integer-keyed map of VI properties, built by CreateVIProperties from the VI's
		/// property description and handed to the CommunicationQueue in Connect, so Create must run
		/// before Connect. It stays null in simulation or when the VI gives no description.
		/// </summary>
		private Dictionary<int, Dictionary<int, Property>> m_pollList;
		/// <summary>
		/// Set only while connected; every read and write goes through
		/// m_viCommunicationQueueSyncObject, and IsConnected tests nothing but this reference.
		/// </summary>
		private CommunicationQueue m_viCommunicationQueue;
		private object m_viCommunicationQueueSyncObject = new object();

		/// <summary>
		/// Raw data handler from the device: asked for a raw file path in preflight, read back at
		/// transfer to run, and told when the raw file acquisition starts and stops.
		/// </summary>
		private IMsRawDataSupportHandler m_rawDataSupportHandler;

		private IDDK m_DDK;

		private IDevice m_registrySettings;

		private MSConfiguration m_msConfiguration;
		/// <summary>
		/// Start mode from the configuration; PrepareRun may use StartMode.Device for a single run
		/// without changing this field.
		/// </summary>
		private StartMode m_startMode;
		private TimeSpan m_methodRuntime;
		private MethodRuntimeType m_methodRuntimeType;
		/// <summary>
		/// Program time of the sample being run, set in OnTransferPreflightToRun;
		/// SetDelayTermination sizes the abort timer from it.
		/// </summary>
		private RetentionTime m_retentionTime;
		/// <summary>
		/// Sequence from the latest start or change event, null after its end; guarded by
		/// m_sequenceQueueSyncObject so InjectResponseExpected reads a consistent value while the
		/// handlers replace it.
		/// </summary>
		private ISequencePreflight m_sequence;
		/// <summary>
		/// Seconds added to the program time for the abort timer; 600 s becomes 600000 ms in
		/// SetDelayTermination.
		/// </summary>
		private const int GracePeriodInSek = 600;
		/// <summary>
		/// True only after Refresh has reported the raw file start for the current run;
		/// AcquisitionStopped reports a stop only while it is true.
		/// </summary>
		private bool m_acquisitionStarted;
		private object m_sequenceQueueSyncObject = new object();

		private IStringProperty m_modelNo;
		private IStringProperty m_deviceType;
		private IStringProperty m_originMethodPath;
		private IStringProperty m_currentMethodPath;
		private IStringProperty m_simulationFilePath;
		private IStringProperty m_sampleStatus;
		private IStringProperty m_rawFilePath;
		private IStringProperty m_sequencePath;
		private IStringProperty m_tempDirectory;

		private IIntProperty m_operatingMode;
		private IIntProperty m_simulationMode;
		private IIntProperty m_ready;
		private IIntProperty m_synchronizationType;
		private IStringProperty m_followVIDisconnect;
		private ICommand m_stopRun;

		/// <summary>
		/// Named after the MS type and held from Connect to Disconnect, so a second connection for
		/// the same MS type fails while the name is held.
		/// </summary>
		private Mutex m_AllowOnlyOneInstrumentPerMSTypeMutex;

		/// <summary>
		/// Blob ID made of "method." and the configured MS type; ExtractMethodData reads the
		/// sample's method from the run context under it.
		/// </summary>
		private IBlobDataID m_methodID;

		private const string RawFileRequested = "RawFileRequested";

		private const string MethodType = "method";
		private const string MethodFileExtension = @".meth";
		private const string SequenceFileExtension = @".sld";
		private const string RawFileExtension = @".raw";
		private const string Company = @"Mivotor";
		private const string Product = @"Chromeleon";
		private const string Drivers = @"Drivers";
		private const string DriverName = @"Brimerel.MassSpectrometer";

		/// <summary>
		/// Created disabled by SetDelayTermination(true), enabled by an Inject or MS_Start
		/// broadcast, and disposed when termination is no longer delayed or files are cleaned up;
		/// each elapse requests a stop.
		/// </summary>
		private System.Timers.Timer m_AbortAcquisitionTimer;

		/// <summary>
		/// Comparer keys already reported by OutputAuditMessageOnce; Connect replaces it with an
		/// empty list.
		/// </summary>
		private List<string> m_auditMessagesOnce = new List<string>();
		#endregion


		#region properties

		/// <summary>
		/// Set in Create; it names the mutex, the temporary files and the registry key of the
		/// installed device.
		/// </summary>
		public string MsType { get; private set; }

		/// <summary>
		/// Last status the VI reported, as recorded by the status handler; NotInstantiated after
		/// Create and after Disconnect.
		/// </summary>
		public DeviceStatus VIDeviceStatus { get; private set; }

		public IDevice Device { get; private set; }

		public bool IsConnected
		{
			get
			{
				bool isConnected = false;

				// Read under the same lock that Connect and Disconnect use to set and clear the
				// queue.
				lock (m_viCommunicationQueueSyncObject)
				{
					isConnected = m_viCommunicationQueue != null;
				}

				return isConnected;
			}
		}

		public bool IsSimulationMode
		{
			get
			{
				// Only SimulationMode.Read counts; None means the real VI reached through its
				// ProgID.
				return m_msConfiguration.SimulationMode == SimulationMode.Read;
			}
		}

		public StartMode StartMode
		{
			get
			{
				return m_startMode;
			}
		}

		public bool InjectResponseExpected
		{
			get
			{
				// Takes the sequence lock because the sequence start, change and end handlers
				// replace m_sequence; with no sequence or no running sample the answer is false.
				lock (m_sequenceQueueSyncObject)
				{
					if (m_sequence != null && m_sequence.RunningSample != null)
					{
						return IsInjectResponseExpected(m_sequence.RunningSample);
					}
					else
					{
						return false;
					}
				}
			}
		}
		#endregion


		#region methods

		public void Connect()
		{
			bool createdNew;
			// Stays true unless the VI reports NotConnected while FollowTheVIDisconnect is set.
			bool isConnected = true;
			// Requested as owned under "LegacyMSDriver." plus MsType; createdNew is false when the
			// name already exists, and then this handle does not own it.
			m_AllowOnlyOneInstrumentPerMSTypeMutex = new Mutex(true, @"LegacyMSDriver." + MsType, out createdNew);

			// Another holder exists: the handle is closed and Connect fails before any queue is
			// opened.
			if (!createdNew)
			{
				string errorMsg = string.Format(Properties.Resources.errDeviceAlreadyUsed, MsType);
				m_AllowOnlyOneInstrumentPerMSTypeMutex.Close();
				m_AllowOnlyOneInstrumentPerMSTypeMutex = null;

				throw new Exception(errorMsg);
			}

			// Clear the messages on every connect
			m_auditMessagesOnce = new List<string>();

			CommunicationQueue viCommunicationQueue = null;

			// Real mode needs the VI class ProgID from the registry; without one only an error is
			// audited, the queue stays null, and Connect returns without sending commands or
			// starting the state machine.
			if (!IsSimulationMode)
			{
				string progId = GetProgID(MsType);

				if (!string.IsNullOrEmpty(progId))
				{
					// The queue gets the poll list from CreateVIProperties and the communication
					// logging flag from the configuration.
					viCommunicationQueue = new CommunicationQueue(Device, progId, m_pollList, m_msConfiguration.IsCommunicationLogged);
				}
				else
				{
					string errorMsg = string.Format(Properties.Resources.errMissingProgID, MsType);
					Device.AuditMessage(AuditLevel.Error, errorMsg);
				}
			}
			else
			{
				// Simulation reads the file named in the configuration, resolved against the
				// directory of the executing assembly.
				string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string simulationFile = Path.Combine(assemblyDirectory, m_msConfiguration.SimulationFile);
				viCommunicationQueue = new CommunicationQueue(Device, simulationFile);
			}

			if (viCommunicationQueue != null)
			{
				// Published before the first commands, because VICommunicationQueueSendCommand
				// only sends while m_viCommunicationQueue is set.
				lock (m_viCommunicationQueueSyncObject)
				{
					m_viCommunicationQueue = viCommunicationQueue;
				}

				ViInitializeCommand viInitializeCmd = new ViInitializeCommand();
				// Initialize first, then query the status; both go through the send wrapper, which
				// audits failures at Abort level.
				VICommunicationQueueSendCommand(viInitializeCmd, false);

				VIGetStatusCommand viGetStatusCommand = new VIGetStatusCommand();
				VICommunicationQueueSendCommand(viGetStatusCommand, false);

				// The result, turned into text, must be a DeviceStatus name or number for
				// Enum.Parse; a result of "Running" yields DeviceStatus.Running.
				DeviceStatus deviceStatus = (DeviceStatus)Enum.Parse(typeof(DeviceStatus), "" + viGetStatusCommand.Result);
				// A NotConnected VI fails the connection only when FollowTheVIDisconnect is
				// configured; otherwise Connect goes on with the VI in that status.
				if (deviceStatus == DeviceStatus.NotConnected && FollowTheVIDisconnect())
				{
					isConnected = false;
				}

				// Undone in reverse order: the queue is disposed, the mutex released and closed,
				// then the exception thrown, so a later Connect for this MS type can claim the
				// name again.
				if (!isConnected)
				{
					lock (m_viCommunicationQueueSyncObject)
					{
						if (m_viCommunicationQueue != null)
						{
							m_viCommunicationQueue.Dispose();
							m_viCommunicationQueue = null;
						}
					}

					if (m_AllowOnlyOneInstrumentPerMSTypeMutex != null)
					{
						ReleaseMutex();
						m_AllowOnlyOneInstrumentPerMSTypeMutex.Close();
						m_AllowOnlyOneInstrumentPerMSTypeMutex = null;
					}

					if (!isConnected)
					{
						throw new Exception(Properties.Resources.errDeviceCouldNotBeConnected);
					}
				}
				else
				{
					// Handlers are attached only on success, so a rejected queue never feeds
					// status changes, messages or error records into this device.
					viCommunicationQueue.OnVIDeviceStatusChanged += new CommunicationQueue.VIDeviceStatusChanged(m_viCommunicationQueue_OnVIDeviceStatusChanged);
					viCommunicationQueue.OnVIMessageReceived += new CommunicationQueue.VIMessageReceived(m_viCommunicationQueue_OnVIMessageReceived);
					viCommunicationQueue.OnVIAddErrorRecords += new CommunicationQueue.VIAddErrorRecords(m_viCommunicationQueue_OnVIAddErrorRecords);
				}

				// register StateObserver
				StateMachine sm = StateMachine.GetInstance();
				// Registers this device as observer of the shared StateMachine instance before its
				// work loop is started.
				sm.RegisterObserver(this);
				sm.StartWorkLoop();
			}
		}

		public void Disconnect(bool shutdownStateMachine)
		{
			try
			{
				// DisconnectFromDDK passes false and leaves the state machine loop running; Exit
				// passes true.
				if (shutdownStateMachine)
				{
					// shutdown state machine
					StateMachine.GetInstance().StopWorkLoop();
				}

				// stop run
				VIStopRunCommand viStopRunCommand = new VIStopRunCommand();
				// The run is stopped and, outside simulation, file IO finalized while the queue
				// still exists; once it is cleared below, the send wrapper sends nothing.
				VICommunicationQueueSendCommand(viStopRunCommand, false);

				// finalize fileio
				FileIOFinalizeProxyCommand fileIOFinalizeCmd = null;

				if (!IsSimulationMode)
				{
					fileIOFinalizeCmd = new FileIOFinalizeProxyCommand();
					VICommunicationQueueSendCommand(fileIOFinalizeCmd, false);
				}

				// close proxy
				lock (m_viCommunicationQueueSyncObject)
				{
					if (m_viCommunicationQueue != null)
					{
						m_viCommunicationQueue.Dispose();
						m_viCommunicationQueue = null;
					}
				}
				// Status property and VIDeviceStatus return to NotInstantiated, the same values
				// Create sets.
				m_sampleStatus.Update("" + DeviceStatus.NotInstantiated.ToString());
				VIDeviceStatus = DeviceStatus.NotInstantiated;
			}
			catch (Exception ex)
			{
				// A failure above is only audited; the mutex release below still runs, so the MS
				// type is freed for a later Connect.
				Device.AuditMessage(AuditLevel.Error, String.Format(Properties.Resources.errExceptionOccured, "Disconnect", ex.Message, ex.StackTrace));
			}

			if (m_AllowOnlyOneInstrumentPerMSTypeMutex != null)
			{
				ReleaseMutex();
				m_AllowOnlyOneInstrumentPerMSTypeMutex.Close();
				m_AllowOnlyOneInstrumentPerMSTypeMutex = null;
			}
		}

		/// <summary>
		/// Releases the owned mutex before it is closed: where closing alone keeps an owned named
		/// mutex alive until its thread ends (Mono), the MS type could not be connected again. On
		/// another thread than the one that connected, only the close is left.
		/// </summary>
		private void ReleaseMutex()
		{
			try
			{
				m_AllowOnlyOneInstrumentPerMSTypeMutex.ReleaseMutex();
			}
			catch (ApplicationException)
			{
			}
		}

		public void Exit()
		{
			// Also shuts the state machine down, unlike DisconnectFromDDK.
			Disconnect(true);
		}

		public void Create(IDDK ddk, MSConfiguration cfg, string msType)
		{
			m_msConfiguration = cfg;

			m_DDK = ddk;
			Device = ddk.CreateDevice(cfg.DeviceName, Properties.Resources.hidMassSpecDevice);
			Device.ImmediateNotReady = true;
			// TimeSpan.FromSeconds(2) in milliseconds, that is 2000.
			Device.ImmediateNotReadyHysteresis = (int)TimeSpan.FromSeconds(2).TotalMilliseconds;

			// The sequence events keep m_sequence current, OnBatchPreflightSample warns about
			// hardware start without an inject, and OnDevicePreflightEnd runs the end-of-preflight
			// checks.
			Device.OnPreflightEnd += new PreflightEventHandler(OnDevicePreflightEnd);
			Device.OnSequenceStart += new SequencePreflightEventHandler(OnSequenceStart);
			Device.OnSequenceChange += new SequenceChangeEventHandler(OnSequenceChange);
			Device.OnSequenceEnd += new SequencePreflightEventHandler(OnSequenceEnd);
			Device.OnBatchPreflightSample += new SamplePreflightEventHandler(OnBatchPreflightSample);

			MsType = msType;

			// 0. Mass spec model
			ITypeString typ0 = ddk.CreateString(25);
			m_modelNo = Device.CreateStandardProperty(StandardPropertyID.Model, typ0);
			m_modelNo.Update(cfg.MSType);

			m_methodID = Device.CreateBlobId(MethodType + "." + cfg.MSType);

			ITypeString typ1 = ddk.CreateString(25);
			m_deviceType = Device.CreateProperty("DeviceFamily", Properties.Resources.hidDeviceFamily, typ1);
			m_deviceType.AuditLevel = AuditLevel.Normal;
			// A null or empty DeviceFamily falls back to "Brimerel MS".
			m_deviceType.Update(string.IsNullOrEmpty(cfg.DeviceFamily) ? "Brimerel MS" : cfg.DeviceFamily);

			// 1. Device status
			ITypeInt typ2 = ddk.CreateInt(0, 2);
			// OnSetOperatingMode maps a written 0, 1 or 2 to Off, On and Standby, so these named
			// values must keep that numbering inside the 0..2 range.
			typ2.AddNamedValue("Off", (int)DeviceOperatingMode.Off);
			typ2.AddNamedValue("On", (int)DeviceOperatingMode.On);
			typ2.AddNamedValue("Standby", (int)DeviceOperatingMode.Standby);

			m_operatingMode = Device.CreateProperty("OperatingMode", Properties.Resources.hidOperatingMode, typ2);
			m_operatingMode.Writeable = true;
			// A write is not stored here; the handler posts ChangeOperatingMode, and the property
			// follows once the VI reports its new status.
			m_operatingMode.OnSetProperty += new SetPropertyEventHandler(OnSetOperatingMode);

			// 2. Synchronization
			ITypeInt typ5 = ddk.CreateInt(0, 1);
			typ5.AddNamedValue("Software", (int)StartMode.Software);
			typ5.AddNamedValue("Hardware", (int)StartMode.ContactClosure);

			m_synchronizationType = Device.CreateProperty("SynchronizationType", Properties.Resources.hidSynchronizationType, typ5);
			// Property and m_startMode are both derived from cfg.IsHardwareSynchronized, so they
			// always agree after Create.
			m_synchronizationType.Update((cfg.IsHardwareSynchronized ? (int)StartMode.ContactClosure : (int)StartMode.Software));

			m_startMode = (cfg.IsHardwareSynchronized ? StartMode.ContactClosure : StartMode.Software);

			// 3. Method file path
			ITypeString typ6 = ddk.CreateString(1024);
			m_currentMethodPath = Device.CreateProperty("CurrentMethodPath", Properties.Resources.hidMethodPath, typ6);
			m_currentMethodPath.AuditLevel = AuditLevel.Debug;
			m_currentMethodPath.Update("");

			m_originMethodPath = Device.CreateProperty("OriginMethodPath", Properties.Resources.hidMethodPath, typ6);
			m_originMethodPath.Writeable = true;
			m_originMethodPath.AuditLevel = AuditLevel.Debug;
			m_originMethodPath.OnSetProperty += new SetPropertyEventHandler(OnSetStringProperty);
			// Writes go through OnSetStringProperty, which stores the new value as given.
			m_originMethodPath.Update(@"C:\tmp\Method.meth");

			// 3*. Simulation file
			m_simulationFilePath = Device.CreateProperty("SimulationFilePath", Properties.Resources.hidSimulationFilePath, typ6);
			m_simulationFilePath.AuditLevel = AuditLevel.Normal;
			m_simulationFilePath.OnSetProperty += new SetPropertyEventHandler(OnSetStringProperty);
			// Connect derives the same path from the configuration, not from this property, so a
			// value written here does not change the file Connect opens.
			string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string simulationFile = Path.Combine(assemblyDirectory, m_msConfiguration.SimulationFile);
			m_simulationFilePath.Update(simulationFile);

			ITypeInt typeSMI = ddk.CreateInt(0, 1);
			typeSMI.AddNamedValue("None", (int)SimulationMode.None);
			typeSMI.AddNamedValue("Read", (int)SimulationMode.Read);
			m_simulationMode = Device.CreateProperty("SimulationMode", Properties.Resources.hidSimulationMode, typeSMI);
			m_simulationMode.Update((int)cfg.SimulationMode);

			// 4. Raw file path
			m_rawFilePath = Device.CreateProperty("RawFilePath", Properties.Resources.hidRawFilePath, typ6);
			// Replaced in OnTransferPreflightToRun whenever the raw data handler returns a path.
			m_rawFilePath.Update(@"C:\tmp\rawFile\steroids02.raw");
			m_rawFilePath.AuditLevel = AuditLevel.Debug;

			// 5. Sequence
			m_sequencePath = Device.CreateProperty("SequencePath", Properties.Resources.hidSequencePath, typ6);
			// Filled by PrepareRun with the sequence path returned by the file IO init command.
			m_sequencePath.AuditLevel = AuditLevel.Debug;

			// 6. Temp directory
			m_tempDirectory = Device.CreateProperty("TempDirectory", Properties.Resources.hidTempDirectory, typ6);
			m_tempDirectory.Writeable = true;
			m_tempDirectory.AuditLevel = AuditLevel.Debug;
			m_tempDirectory.OnSetProperty += new SetPropertyEventHandler(OnSetStringProperty);

			// CommonApplicationData 'all users ok'
			// C:\Documents and Settings\All Users\Application Data
			string tempDirectory;

			// Built from the common application data folder and the four constants, one level
			// each, and created if missing; preflight and run files are written here, and a write
			// through OnSetStringProperty can move them elsewhere.
			tempDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Company);
			tempDirectory = Path.Combine(tempDirectory, Product);
			tempDirectory = Path.Combine(tempDirectory, Drivers);
			tempDirectory = Path.Combine(tempDirectory, DriverName);

			if (!Directory.Exists(tempDirectory))
			{
				Directory.CreateDirectory(tempDirectory);
			}

			m_tempDirectory.Update(tempDirectory);

			// 7. Instrument
			ITypeString vTypeDeviceStatus = ddk.CreateString(30);
			m_sampleStatus = Device.CreateProperty("Status", Properties.Resources.hidRunState, vTypeDeviceStatus);
			// Holds the DeviceStatus name; the status change handler keeps it and VIDeviceStatus
			// in step.
			m_sampleStatus.Update("" + DeviceStatus.NotInstantiated.ToString());
			VIDeviceStatus = DeviceStatus.NotInstantiated;

			// 8. Ready
			ITypeInt vTypeReady = ddk.CreateInt(0, 1);
			vTypeReady.AddNamedValue("NotReady", 0);
			vTypeReady.AddNamedValue("Ready", 1);
			m_ready = Device.CreateStandardProperty(StandardPropertyID.Ready, vTypeReady);
			// Ready stays 0 until the VI waits for contact closure or SetReadyProperty runs.
			m_ready.Update(0);

			ITypeString typeFollowTheVIDisconnect = ddk.CreateString(5);
			m_followVIDisconnect = Device.CreateProperty("FollowVIDisconnect", Properties.Resources.hidFollowVIDisconnect, typeFollowTheVIDisconnect);
			m_followVIDisconnect.AuditLevel = AuditLevel.Debug;
			// The flag is stored as text, "True" or "False", which fits the five-character type.
			m_followVIDisconnect.Update(cfg.FollowTheVIDisconnect.ToString());

			// 9. Commands
			m_stopRun = Device.CreateCommand("StopAcquisition", Properties.Resources.hidStopAcquisition);
			m_stopRun.AuditLevel = AuditLevel.Normal;
			// Posts StopAcquisitionRequested to the state machine rather than stopping the VI
			// directly.
			m_stopRun.OnCommand += new CommandEventHandler(StopAcquisition_OnCommand);

			Device.OnTransferPreflightToRun += new PreflightEventHandler(OnTransferPreflightToRun);
			Device.OnBroadcast += new BroadcastEventHandler(OnBroadcast);

			// Initialize data support handler for raw file data
			m_rawDataSupportHandler = Device.CreateMsRawDataSupportHandler();

			// RunContext is set on the StateMachine type, not per instance, so the most recent
			// Create decides which device it refers to.
			StateMachine.RunContext = this;

			((ISymbol)Device).StoreAdditionalInformation(GetAdditionalConfigInfo(msType, String.Empty));

			Device.RegisterLicenseFeatureEx(LicenseFeature.UniversalDeviceWithLCMethod, 2);

			// Registry properties are created first; CreateVIProperties then asks the VI and fills
			// m_pollList, which Connect needs.
			CreateRegistryProperties(msType);

			CreateVIProperties(msType);
		}

		/// <summary>
		/// Asks the VI for its property descriptions, creates the described properties and groups
		/// on the device and keeps the poll list by which the communication queue polls them. In
		/// simulation, or without a ProgID, there is no VI to ask.
		/// </summary>
		private void CreateVIProperties(string msType)
		{
			string progId = IsSimulationMode ? string.Empty : GetProgID(msType);
			string description;
			if (string.IsNullOrEmpty(progId))
			{
				return;
			}
			// The VI is reached through a temporary VIController, disposed before the description
			// is parsed; a failed direct call or an empty description leaves m_pollList unset.
			using (VIController viController = new VIController(null, Device, progId, false))
			{
				if (!new VIGetPropertyDescriptionCommand().ExecuteDirectly(viController, out description) || string.IsNullOrEmpty(description))
				{
					return;
				}
			}
			// PropertyDescription creates the described properties on the device, then supplies
			// the poll list kept for Connect.
			PropertyDescription propertyDescription = new PropertyDescription(description);
			propertyDescription.Create(Device, m_DDK, this);
			m_pollList = propertyDescription.GetPollList();
		}

		/// <summary>
		/// An inject response is expected when the sample's program injects: it holds an Inject
		/// command step or an Inject broadcast.
		/// </summary>
		private static bool IsInjectResponseExpected(ISamplePreflight sample)
		{
			// Steps are scanned in order; the first command named exactly "Inject" or the first
			// Inject broadcast answers true.
			if (sample == null || sample.RunContext == null || sample.RunContext.ProgramSteps == null)
			{
				return false;
			}
			foreach (IProgramStep step in sample.RunContext.ProgramSteps)
			{
				ICommandStep commandStep = step as ICommandStep;
				IBroadcastStep broadcastStep = step as IBroadcastStep;
				if ((commandStep != null && commandStep.Command.Name == "Inject") || (broadcastStep != null && broadcastStep.Broadcast == Broadcast.Inject))
				{
					return true;
				}
			}
			return false;
		}

		public bool SetConfiguration(RTEvent evt)
		{
			return true;
		}

		private void OnDevicePreflightEnd(PreflightEventArgs args)
		{
			// Packs the three check flags into bits, PreExec 4, Ready 2, Semantic 1; a ready and
			// semantic check without pre-exec gives 0 + 2 + 1 = 3.
			int runContextId = (Convert.ToInt32(args.RunContext.IsPreExecCheck) << 2) + (Convert.ToInt32(args.RunContext.IsReadyCheck) << 1) + Convert.ToInt32(args.RunContext.IsSemanticCheck);
			try
			{
				switch (runContextId)
				{
					// Semantic check alone: only the program steps are checked, the VI is not
					// asked.
					case 1: // IsSemanticCheck
						CheckHoldContinue(args);
						break;

					// Ready checks validate the method for samples, but the result is not used;
					// the hold and continue check follows either way.
					case 2: // IsReadyCheck
					case 3: // IsReadyCheck, IsSemanticCheck
						if (args.RunContext.IsSample)
						{
							PreflightEndReadyCheck(args.RunContext);
						}
						CheckHoldContinue(args);
						break;

					// With a pre-exec check, a passed method validation also asks the raw data
					// handler for a raw file path, which OnTransferPreflightToRun later retrieves.
					case 4: // IsPreExecCheck
					case 5: // IsPreExecCheck, IsSemanticCheck
					case 6: // IsPreExecCheck, IsReadyCheck,
					case 7: // IsPreExecCheck, IsReadyCheck, IsSemanticCheck
						if (args.RunContext.IsSample && PreflightEndReadyCheck(args.RunContext))
						{
							Device.AuditMessage(AuditLevel.Debug, Properties.Resources.msgRequestXRawFile);
							m_rawDataSupportHandler.RequestRawFilePath(args.RunContext);
						}
						CheckHoldContinue(args);
						break;

					case 0:
					default:    // all other cases we dont't have to check
						break;
				}
			}
			catch (Exception ex)
			{
				Device.AuditMessage(AuditLevel.Error, String.Format(Properties.Resources.errExceptionOccured, "OnDevicePreflightEnd", ex.Message, ex.StackTrace));
			}
		}

		private void CheckHoldContinue(PreflightEventArgs args)
		{
			bool isHoldUsed = false;

			// A manual pre-exec check while the VI runs or waits for contact closure counts as
			// hold in use from the first step on.
			if (args.RunContext.IsManual && args.RunContext.IsPreExecCheck)
			{
				if (VIDeviceStatus == DeviceStatus.Running || VIDeviceStatus == DeviceStatus.WaitingForContactClosure)
				{
					// Method change only allowed when instrument is stopped
					isHoldUsed = true;
				}
			}

			if (args.RunContext != null && args.RunContext.ProgramSteps != null)
			{
				// Steps are visited in program order, so an Inject broadcast affects only the Hold
				// and Continue steps after it: Inject then Hold audits errHold, while Hold then
				// Inject audits nothing.
				foreach (object obj in args.RunContext.ProgramSteps)
				{
					IBroadcastStep broadcastStep = obj as IBroadcastStep;
					if (broadcastStep != null)
					{
						switch (broadcastStep.Broadcast)
						{
							case Broadcast.Hold:
								if (isHoldUsed)
								{
									Device.AuditMessage(AuditLevel.Error, Properties.Resources.errHold);
								}
								break;

							case Broadcast.Continue:
								// A Continue after that point warns only when the run is not
								// manual.
								if (isHoldUsed && !args.RunContext.IsManual)
								{
									Device.AuditMessage(AuditLevel.Warning, Properties.Resources.errContinue);
								}
								break;

							case Broadcast.Inject:
								isHoldUsed = true;
								break;
						}
					}
				}
			}
		}

		private bool PreflightEndReadyCheck(IRunContext pgmContext)
		{
			// Returns true only in simulation or when the VI accepts the method, after the method
			// data, connection, VI status and usage checks have passed; a missing method returns
			// false with a Message-level audit.
			bool OKReadyCheck = false;

			if (pgmContext.IsSample)
			{
				// Get method data
				byte[] methodContent;
				string methodText;
				TimeSpan runtime = TimeSpan.Zero;
				MethodRuntimeType runtimetype = MethodRuntimeType.Unknown;
				bool result = ExtractMethodData(pgmContext, out methodContent, out methodText, out runtime, out runtimetype);

				if (!result)
				{
					Device.AuditMessage(AuditLevel.Message, String.Format(Properties.Resources.errMissingMethod, m_msConfiguration.MSType));
					return OKReadyCheck;
				}

				// Failures are audited at Abort level, and the chain stops at the first one that
				// applies.
				if (!IsConnected)
				{
					Device.AuditMessage(AuditLevel.Abort, Properties.Resources.errDeviceNotConnected);
				}
				else if (VIDeviceStatus == DeviceStatus.Off || VIDeviceStatus == DeviceStatus.Standby || VIDeviceStatus == DeviceStatus.NotConnected)
				{
					Device.AuditMessage(AuditLevel.Abort, String.Format(Properties.Resources.errDeviceNotReady, VIDeviceStatus));
				}
				else if (MSDriver.IsUsedInXCalibur(MsType))
				{
					Device.AuditMessage(AuditLevel.Abort, String.Format(Properties.Resources.errDeviceAlreadyUsedInXCalibur, MsType));
				}
				else if (m_msConfiguration.IsTemporarilyUsedInXCalibur)
				{
					Device.AuditMessage(AuditLevel.Abort, String.Format(Properties.Resources.errDeviceTemporarilyUsedInXCalibur, MsType));
				}
				else if (IsSimulationMode)
				{
					// Simulation skips method validation entirely.
					OKReadyCheck = true;
				}
				else
				{
					// Prepare files
					string tmpSequenceFilename = Path.Combine(m_tempDirectory.Value, MsType + Guid.NewGuid().ToString() + SequenceFileExtension);
					string tmpMethodFilename = Path.Combine(m_tempDirectory.Value, MsType + Guid.NewGuid().ToString() + MethodFileExtension);

					if (runtimetype == MethodRuntimeType.Fixed)
					{
						// Check method RT against sequence/batch RT
						long delta = pgmContext.ProgramTime.HundredthSeconds * 10 - (long)runtime.TotalMilliseconds;
						if (delta > 1000)
						{
							string warnString = String.Format(Properties.Resources.infoMSRuntimeTooShort, runtime.TotalMinutes, pgmContext.ProgramTime.Minutes);
							Device.AuditMessage(AuditLevel.Message, warnString);
						}
						else if (delta < -1000)
						{
							string infoString = String.Format(Properties.Resources.warnMSRuntimeTooLong, pgmContext.ProgramTime.Minutes, runtime.TotalMinutes, (pgmContext.ProgramTime.Minutes + 10));
							Device.AuditMessage(AuditLevel.Warning, infoString);
						}
					}

					WriteMethodFile(methodContent, methodText, tmpMethodFilename);

					// The proxy is initialized with the temporary sequence and method names; its
					// SequencePath, not tmpSequenceFilename, is what the validation command
					// receives.
					FileIOProxy fileIOProxy = new FileIOProxy();
					PrepareRunErrorCode prepareRunErrorCode = fileIOProxy.Initialize(tmpSequenceFilename, null, tmpMethodFilename, null);

					if (prepareRunErrorCode == PrepareRunErrorCode.OK)
					{
						VIValidateMethodCommand viActivateEndingCommand = new VIValidateMethodCommand(tmpMethodFilename, fileIOProxy.SequencePath, 0);

						if (VICommunicationQueueSendCommand(viActivateEndingCommand, false))
						{
							string result2 = (string)viActivateEndingCommand.Result;

							// An empty result means the VI accepted the method; any other text is
							// the reason and is audited at Abort.
							if (!string.IsNullOrEmpty(result2))
							{
								// Validation failed
								Device.AuditMessage(AuditLevel.Abort, result2);
							}
							else
							{
								OKReadyCheck = true;
							}
						}
					}
					// Reached whether the proxy initialized or validation passed, so the proxy is
					// finalized and the temporary method file removed in both cases.
					fileIOProxy.Finalize();
					File.Delete(tmpMethodFilename);
				}
			}

			return OKReadyCheck;
		}

		private void OnSequenceEnd(SequencePreflightEventArgs args)
		{
			// Cleared under the lock, so InjectResponseExpected then answers false.
			lock (m_sequenceQueueSyncObject)
			{
				m_sequence = null;
			}
		}

		private void OnSequenceChange(SequencePreflightEventArgs oldSequenceArgs, SequencePreflightEventArgs newSequenceArgs)
		{
			lock (m_sequenceQueueSyncObject)
			{
				// The new sequence replaces the old; the old arguments are not used.
				m_sequence = newSequenceArgs.SequencePreflight;
			}
		}

		private void OnSequenceStart(SequencePreflightEventArgs args)
		{
			lock (m_sequenceQueueSyncObject)
			{
				m_sequence = args.SequencePreflight;
			}
		}

		private void OnBatchPreflightSample(SamplePreflightEventArgs args)
		{
			// Warns at batch preflight about the case that PrepareRun later handles by switching
			// to StartMode.Device: hardware start configured but no Inject step in the sample's
			// program.
			if (args.SamplePreflight != null && args.SamplePreflight.RunContext != null && args.SamplePreflight.RunContext.IsSample && !IsInjectResponseExpected(args.SamplePreflight) && m_startMode == StartMode.ContactClosure)
			{
				Device.AuditMessage(AuditLevel.Warning, Properties.Resources.warnHardwareSyncNoInject);
			}
		}

		/// <summary>
		/// For each sample preparing a run we will create a temporary method file.
		/// Add a 'R' at the end to destinguish the name from the method file used in preflight.
		/// </summary>
		private void OnTransferPreflightToRun(PreflightEventArgs args)
		{
			if (args.RunContext.IsSample)
			{
				// Get method data
				byte[] methodContent;
				string methodText;
				TimeSpan runtime = TimeSpan.Zero;
				MethodRuntimeType runtimetype = MethodRuntimeType.Unknown;
				bool result = ExtractMethodData(args.RunContext, out methodContent, out methodText, out runtime, out runtimetype);

				// A sample without a readable method is only reported; no method file is written
				// and no PrepareRunRequested is posted.
				if (!result)
				{
					Device.AuditMessage(AuditLevel.Message, String.Format(Properties.Resources.errMissingMethod, m_msConfiguration.MSType));
					return;
				}

				m_methodRuntimeType = runtimetype;
				// Kept for SetDelayTermination, which sizes the abort timer from this program
				// time.
				m_retentionTime = args.RunContext.ProgramTime;

				m_ready.Update(0);

				// A null path keeps the previous RawFilePath value, which PrepareRun then uses.
				string rawFilePath = m_rawDataSupportHandler.RetrieveRawFilePath(args.RunContext);
				if (rawFilePath != null)
				{
					m_rawFilePath.Update(rawFilePath);
				}
				Device.AuditMessage(AuditLevel.Debug, string.Format(Properties.Resources.msgRawFileName, m_rawFilePath.Value));

				// Write method
				string CurrentMethodFilename = Path.Combine(m_tempDirectory.Value, MsType + Guid.NewGuid().ToString() + "R" + MethodFileExtension);
				WriteMethodFile(methodContent, methodText, CurrentMethodFilename);
				Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.msgMethodFileCreated, CurrentMethodFilename));
				Device.AuditMessage(AuditLevel.Normal, String.Format(Properties.Resources.msgRunTimeType, m_methodRuntimeType));

				m_currentMethodPath.Update(CurrentMethodFilename);

				// Call the state machine
				StateMachine.GetInstance().PostEvent(EventType.PrepareRunRequested, null);

				// Refresh sets this true again once the raw file for the new run is confirmed.
				m_acquisitionStarted = false;
			}
		}

		private void OnBroadcast(BroadcastEventArgs args)
		{
			try
			{
				switch (args.Broadcast)
				{
					case Broadcast.NormalTermination:
					case Broadcast.EarlyTermination:
						// Termination first cancels delayed termination, which disposes the abort
						// timer, then requests the stop.
						Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.msgBroadcastEvent, args.Broadcast));
						SetDelayTermination(false);
						StateMachine.GetInstance().PostEvent(new RTEvent(EventType.StopAcquisitionRequested, null));
						break;

					case Broadcast.Stop:
					case Broadcast.Wash:
						// Stop and Wash leave the delayed termination setting and the abort timer
						// as they are.
						Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.msgBroadcastEvent, args.Broadcast));
						StateMachine.GetInstance().PostEvent(new RTEvent(EventType.StopAcquisitionRequested, null));
						break;

					case Broadcast.MS_Start:
					case Broadcast.Inject:
						// With software start, or hardware start without an expected inject
						// response, the start is requested here; with hardware start and an
						// expected inject, this broadcast posts no start event.
						if (m_startMode == StartMode.Software || !InjectResponseExpected)
						{
							StateMachine.GetInstance().PostEvent(new RTEvent(EventType.StartRunRequested, null));
						}

						// The timer exists only after SetDelayTermination(true); enabling it
						// starts the count toward a forced stop request.
						if (m_AbortAcquisitionTimer != null)
						{
							m_AbortAcquisitionTimer.Enabled = true;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				Device.AuditMessage(AuditLevel.Error, String.Format(Properties.Resources.errExceptionOccured, "OnBroadcast", ex.Message, ex.StackTrace));
			}
		}

		private void OnSetOperatingMode(SetPropertyEventArgs args)
		{
			// No value, or a value outside 0..2, posts nothing.
			int? deviceState = ((SetIntPropertyEventArgs)args).NewValue;
			if (deviceState.HasValue)
			{
				switch (deviceState.Value)
				{
					case 0:
						StateMachine.GetInstance().PostEvent(new RTEvent(EventType.ChangeOperatingMode, DeviceOperatingMode.Off));
						break;
					case 1:
						StateMachine.GetInstance().PostEvent(new RTEvent(EventType.ChangeOperatingMode, DeviceOperatingMode.On));
						break;
					case 2:
						StateMachine.GetInstance().PostEvent(new RTEvent(EventType.ChangeOperatingMode, DeviceOperatingMode.Standby));
						break;
				}
			}
		}

		private void OnSetStringProperty(SetPropertyEventArgs args)
		{
			SetStringPropertyEventArgs ia = args as SetStringPropertyEventArgs;
			IStringProperty p = args.Property as IStringProperty;
			if (args != null && p != null)
			{
				p.Update(ia.NewValue);
			}
		}

		private void StopAcquisition_OnCommand(CommandEventArgs args)
		{
			// Posts the same event as the Stop and Wash broadcasts.
			StateMachine.GetInstance().PostEvent(new RTEvent(EventType.StopAcquisitionRequested, null));
		}

		/// <summary>
		/// Acts only on a real change. VIDeviceStatus takes the new status after the audit message,
		/// which shows old and new, and before the events are posted. Each status maps to an operating mode (Initializing to
		/// unknown) and to a state machine event; Busy posts no event.
		/// </summary>
		private void m_viCommunicationQueue_OnVIDeviceStatusChanged(DeviceStatus status)
		{
			if (status != VIDeviceStatus)
			{
				Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.infoStateChange, VIDeviceStatus, status));
				// Set before the events are posted: the CheckVIState entry reads it when it handles them.
				VIDeviceStatus = status;

				StateMachine sm = StateMachine.GetInstance();
				switch (status)
				{
					case DeviceStatus.Initializing:
						m_operatingMode.Update(null);
						sm.PostEvent(EventType.OnVIInitializing, null);
						break;
					case DeviceStatus.ReadyToDownload:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIReadyToDownload, null);
						break;
					case DeviceStatus.Downloading:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIDownloading, null);
						break;
					case DeviceStatus.PreparingForRun:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIPreparingForRun, null);
						break;
					case DeviceStatus.ReadyForRun:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIReadyToRun, null);
						break;
					case DeviceStatus.WaitingForContactClosure:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						// Waiting for contact closure is the only status here that sets Ready to
						// 1, and LogValue records that value.
						m_ready.Update(1);
						// internal order confirmation to wait for the injection to occur
						m_ready.LogValue();
						sm.PostEvent(EventType.OnVIWaitingContactClosure, null);
						break;
					case DeviceStatus.Running:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIRunning, null);
						Device.AuditMessage(AuditLevel.Message, Properties.Resources.msgAcquisitionStarted);
						break;
					case DeviceStatus.PostRun:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIPostRun, null);
						break;
					case DeviceStatus.Error:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIError, null);
						break;
					case DeviceStatus.Busy:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						// Busy and Off both reset Ready to 0.
						m_ready.Update(0);
						break;
					case DeviceStatus.NotConnected:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVINotConnected, null);
						break;
					case DeviceStatus.Standby:
						m_operatingMode.Update((int)DeviceOperatingMode.Standby);
						sm.PostEvent(EventType.OnVIStandby, null);
						break;
					case DeviceStatus.Off:
						m_operatingMode.Update((int)DeviceOperatingMode.Off);
						m_ready.Update(0);
						sm.PostEvent(EventType.OnVIOff, null);
						break;
					case DeviceStatus.ServerFailed:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIServerFailed, null);
						break;
					case DeviceStatus.LampWarmup:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVILampWarmup, null);
						break;
					case DeviceStatus.NotReady:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVINotReady, null);
						break;
					case DeviceStatus.DirectControl:
						m_operatingMode.Update((int)DeviceOperatingMode.On);
						sm.PostEvent(EventType.OnVIDirectControl, null);
						break;
				}

				// The status text is updated after the switch for every status, Busy included.
				m_sampleStatus.Update("" + status.ToString());
			}
		}

		private void m_viCommunicationQueue_OnVIAddErrorRecords(string xmlRecords)
		{
			//			<addErrorRecords>
			//				<errorRecord seqNo="10695" time="11:44:27" severity="error">
			//				<errorMsg>Syringe failed to fill the sample loop. Check the auxiliary pump tubing and syringe.</errorMsg>
			//				</errorRecord>
			//			</addErrorRecords>

			XmlDocument xmldoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities named in the VI's
			// text.
			xmldoc.XmlResolver = null;
			xmldoc.LoadXml(xmlRecords);

			// Each top-level element is a list of records; each of its child nodes is read as one
			// InstrumentErrorRecord and audited at that record's own level.
			foreach (XmlNode xmlNode in xmldoc.ChildNodes)
			{
				if (xmlNode is XmlElement)
				{
					foreach (XmlNode xmlErrorRecordNode in xmlNode.ChildNodes)
					{
						InstrumentErrorRecord errorRecord = new InstrumentErrorRecord(xmlErrorRecordNode);
						Device.AuditMessage(errorRecord.AuditLevel, errorRecord.ErrorText);
					}
				}
			}
		}

		private void m_viCommunicationQueue_OnVIMessageReceived(int errorCode, string message, int flags, int sequenceNumber, int messageTime)
		{
			// Only the message text is audited; error code, flags, sequence number and time are
			// not used.
			Device.AuditMessage(AuditLevel.Message, message);
		}

		/// <summary>
		/// PrepareRun
		/// </summary>
		internal void PrepareRun()
		{
			StateMachine sm = StateMachine.GetInstance();
			Trace.Assert(sm != null, "sm is null");
			Trace.Assert(m_tempDirectory != null, "tempDirectory is null");
			Trace.Assert(m_rawFilePath != null, "m_rawFilePath is null");

			// A fresh Guid-based sequence name with the "R" suffix for each run; the init command
			// returns the sequence path that PrepareForRun actually receives.
			string sequenceFileName = Path.Combine(m_tempDirectory.Value, MsType + Guid.NewGuid().ToString() + "R" + SequenceFileExtension);
			string rawFileName = m_rawFilePath.Value;

			PrepareRunErrorCode prepRunErr = PrepareRunErrorCode.NotExecutedYet;
			string sequencePath = string.Empty;

			Trace.Assert(m_currentMethodPath != null, "m_currentMethodPath is null");

			StartMode startMode = m_startMode;

			// Hardware start without an expected inject response falls back to StartMode.Device
			// for this run only; m_startMode is not changed.
			if (!InjectResponseExpected && m_startMode == StartMode.ContactClosure)
			{
				Device.AuditMessage(AuditLevel.Warning, Properties.Resources.warnHardwareSyncNoInject);
				startMode = StartMode.Device;
			}

			Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.infoStartMode, startMode));

			if (!IsSimulationMode)
			{
				Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.infoCreateRawFile, rawFileName));

				// Init carries the sequence, raw and method paths and returns a
				// PrepareRunErrorCode plus the sequence path.
				FileIOInitProxyCommand fileIOInitCmd = new FileIOInitProxyCommand(sequenceFileName, rawFileName, m_currentMethodPath.Value, string.Empty);
				Trace.Assert(fileIOInitCmd != null, "cmd1 is null");

				VICommunicationQueueSendCommand(fileIOInitCmd, false);

				Trace.Assert(fileIOInitCmd != null, "cmd1 is null");

				// OK goes on to prepare the VI; any other code is posted as DriverErrorOccurred
				// with that code.
				prepRunErr = (PrepareRunErrorCode)fileIOInitCmd.Result;
				sequencePath = fileIOInitCmd.SequencePath;

				if (prepRunErr == PrepareRunErrorCode.OK)
				{
					Trace.Assert(sequencePath != null, "sequence is null");
					VIPrepareForRunCommand viPrepareForRunCommand = new VIPrepareForRunCommand(rawFileName, m_currentMethodPath.Value, sequencePath, 0, startMode, "", 1.0, RunOptions.MethodUnchanged);

					Trace.Assert(viPrepareForRunCommand != null, "cmd2 is null");

					VICommunicationQueueSendCommand(viPrepareForRunCommand, false);

					Trace.Assert(viPrepareForRunCommand != null, "cmd2 is null");

					// A false result from PrepareForRun is posted as PrepareRunCommandFailed.
					if (!(bool)viPrepareForRunCommand.Result)
					{
						sm.PostEvent(EventType.DriverErrorOccurred, PrepareRunErrorCode.PrepareRunCommandFailed);
					}
				}
				else
				{
					sm.PostEvent(EventType.DriverErrorOccurred, prepRunErr);
				}

				// Both paths are published whether or not the steps above succeeded.
				if (sequencePath != null)
				{
					m_sequencePath.Update(sequencePath);
				}
				if (m_rawFilePath != null)
				{
					m_rawFilePath.Update(rawFileName);
				}
			}
			else
			{
				// Simulation prepares the VI with an empty sequence path and creates no raw file.
				VIPrepareForRunCommand viPrepareForRunCommand = new VIPrepareForRunCommand(rawFileName, m_currentMethodPath.Value, sequencePath, 0, startMode, "", 1.0, RunOptions.MethodUnchanged);
				VICommunicationQueueSendCommand(viPrepareForRunCommand, false);
				Device.AuditMessage(AuditLevel.Message, String.Format(Properties.Resources.infoSimulationFile, m_simulationFilePath.Value));
			}
		}

		/// <summary>
		/// StartRun
		/// </summary>
		internal void StartRun()
		{
			VIStartRunCommand viStartRunCommand = new VIStartRunCommand();
			// Posted rather than sent, so no result is checked or audited here; without a queue
			// nothing is posted.
			VICommunicationQueuePostCommand(viStartRunCommand);

			Device.AuditMessage(AuditLevel.Message, Properties.Resources.msgStartingAcquisition);
		}

		private void OnAbortRun(object sender, ElapsedEventArgs e)
		{
			// Runs on each elapse while the timer is enabled, since AutoReset is true, until the
			// timer is disposed.
			Device.AuditMessage(AuditLevel.Warning, Properties.Resources.warnStopAcquisition);
			StateMachine.GetInstance().PostEvent(new RTEvent(EventType.StopAcquisitionRequested, null));
		}

		/// <summary>
		/// StopRun
		/// </summary>
		internal void StopRun()
		{
			Device.AuditMessage(AuditLevel.Message, Properties.Resources.msgStoppingAcquisition);

			VIStopRunCommand viStopRunCommand = new VIStopRunCommand();
			VICommunicationQueuePostCommand(viStopRunCommand);
		}

		/// <summary>
		/// CleanupFiles
		/// </summary>
		internal void CleanupFiles()
		{
			Device.AuditMessage(AuditLevel.Debug, "CleanupFiles");

			// The abort timer is disposed first, so it cannot request a stop after cleanup.
			if (m_AbortAcquisitionTimer != null)
			{
				m_AbortAcquisitionTimer.Dispose();
				m_AbortAcquisitionTimer = null;
			}

			if (!IsSimulationMode)
			{
				// finalize fileio
				FileIOSaveAndCloseProxyCommand fileIOSaveAndCloseCmd = new FileIOSaveAndCloseProxyCommand();
				VICommunicationQueueSendCommand(fileIOSaveAndCloseCmd, false);

				FileIOFinalizeProxyCommand fileIOFinalizeCmd = new FileIOFinalizeProxyCommand();
				VICommunicationQueueSendCommand(fileIOFinalizeCmd, false);
			}

			Device.AuditMessage(AuditLevel.Message, Properties.Resources.msgAcquisitionStopped);
		}

		internal void SetDelayTermination(bool isDelayed)
		{
			// The message below reads DelayTermination back from the device after it is set.
			Device.DelayTermination = isDelayed;
			string message = string.Format(Properties.Resources.msgDelayTerminationChanged, Device.Name, Device.DelayTermination);
			Device.AuditMessage(AuditLevel.Debug, message);

			if (isDelayed)
			{
				Device.TerminationTimeout = 900;

				if (m_AbortAcquisitionTimer != null)
				{
					m_AbortAcquisitionTimer.Dispose();
				}
				// Interval is the program time in ms plus the grace period: a 20 min program is
				// 120000 hundredths, 1200000 ms, plus 600000 ms gives 1800000 ms, 30 minutes.
				m_AbortAcquisitionTimer = new System.Timers.Timer(10.0 * m_retentionTime.HundredthSeconds + GracePeriodInSek * 1000.0);
				m_AbortAcquisitionTimer.Elapsed += new ElapsedEventHandler(OnAbortRun);
				m_AbortAcquisitionTimer.AutoReset = true;
				// Created disabled; an Inject or MS_Start broadcast enables it.
				m_AbortAcquisitionTimer.Enabled = false;
			}
			else
			{
				if (m_AbortAcquisitionTimer != null)
				{
					m_AbortAcquisitionTimer.Dispose();
					m_AbortAcquisitionTimer = null;
				}
			}
		}

		internal void AcquisitionStarted()
		{
			// Acquisition start is handled as a file refresh; Refresh decides whether the raw file
			// start is reported.
			Refresh();
		}

		internal void AcquisitionStopped()
		{
			if (!IsSimulationMode)
			{
				// finalize fileio
				FileIOSaveAndCloseProxyCommand fileIOSaveAndCloseCmd = new FileIOSaveAndCloseProxyCommand();
				VICommunicationQueueSendCommand(fileIOSaveAndCloseCmd, false);

				FileIOFinalizeProxyCommand fileIOFinalizeCmd = new FileIOFinalizeProxyCommand();
				VICommunicationQueueSendCommand(fileIOFinalizeCmd, false);
			}

			// The handler hears about a stop only when it was told about the start for this run.
			if (m_rawDataSupportHandler != null && m_acquisitionStarted)
			{
				Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.msgRawFileAcqHasStopped, m_rawFilePath.Value));
				m_rawDataSupportHandler.RawFileAcqHasStopped(m_rawFilePath.Value);
			}

			// Ends delayed termination, which also disposes the abort timer.
			SetDelayTermination(false);
		}

		internal void Refresh()
		{
			bool viFileIORefresh = false;

			if (!IsSimulationMode)
			{
				FileIORefreshProxyCommand fileIOCommand = new FileIORefreshProxyCommand();
				// Success needs a delivered command and a true result; a delivered command whose
				// result is false still counts as a failed refresh.
				viFileIORefresh = VICommunicationQueueSendCommand(fileIOCommand, false) && (bool)fileIOCommand.Result;

				Device.AuditMessage(AuditLevel.Debug, string.Format(Properties.Resources.msgRefreshViewOfFile, " " + fileIOCommand.Result));

				try
				{
					// Opening and closing the raw file checks that it can be read; any exception
					// marks the refresh as failed.
					RawFileWrapper rawFileWrapper = new RawFileWrapper(m_rawFilePath.Value);
					rawFileWrapper.Close();
				}
				catch (Exception ex)
				{
					Device.AuditMessage(AuditLevel.Debug, string.Format(Properties.Resources.msgRefreshViewOfFile, " " + ex.Message + ex.StackTrace));
					viFileIORefresh = false;
				}
			}
			else
			{
				// Simulation has no raw file to check, so the refresh counts as done.
				viFileIORefresh = true;
			}

			if (viFileIORefresh)
			{
				if (m_rawDataSupportHandler != null)
				{
					Device.AuditMessage(AuditLevel.Debug, String.Format(Properties.Resources.msgRawFileAcqHasStarted, m_rawFilePath.Value));
					m_rawDataSupportHandler.RawFileAcqHasStarted(m_rawFilePath.Value);
					m_acquisitionStarted = true;
				}
			}
			else
			{
				// On failure RefreshRequested is posted to the state machine instead of reporting
				// the start.
				StateMachine.GetInstance().PostEvent(new RTEvent(EventType.RefreshRequested, null));
			}
		}

		internal void ResetReadyProperty()
		{
			m_ready.Update(0);
		}

		internal void SetReadyProperty()
		{
			m_ready.Update(1);
			// LogValue records the Ready value, as the WaitingForContactClosure status does.
			m_ready.LogValue();
		}

		internal void ChangeOperatingMode(DeviceOperatingMode mode)
		{
			VIChangeOperatingModeCommand viChangeOperatingMode = new VIChangeOperatingModeCommand(mode);
			// Posted without waiting; the VI's later status change updates the operating mode
			// property.
			VICommunicationQueuePostCommand(viChangeOperatingMode);
		}

		public void DisconnectFromDDK()
		{
			// Audits at Abort, disconnects without stopping the state machine, then disconnects
			// from the DDK.
			Device.AuditMessage(AuditLevel.Abort, Properties.Resources.errVINotConnected);
			Disconnect(false);
			m_DDK.Disconnect();
		}

		public bool FollowTheVIDisconnect()
		{
			// Read from the configuration, not from the FollowVIDisconnect property.
			return m_msConfiguration.FollowTheVIDisconnect;
		}

		private void WriteMethodFile(byte[] methodContent, string methodText, string methodFilename)
		{
			// One storage named after MsType with a "Data" stream of raw bytes and a "Text" stream
			// of UTF-16 text ending in a newline; the text "A" becomes the four bytes of "A\n" in
			// Encoding.Unicode.
			MemoryStorage methodMemStorage = new MemoryStorage(MsType);
			using (MemoryStream writeStream = (MemoryStream)methodMemStorage.CreateStream("Data"))
			{
				writeStream.Write(methodContent, 0, methodContent.Length);
			}

			using (MemoryStream writeStream = (MemoryStream)methodMemStorage.CreateStream("Text"))
			{
				byte[] bytes = Encoding.Unicode.GetBytes(methodText + "\n");
				writeStream.Write(bytes, 0, bytes.Length);
			}

			// The method file is written with this single storage.
			MethodFile.WriteInstMethod(methodFilename, new MemoryStorage[] { methodMemStorage });
		}

		private bool ExtractMethodData(IRunContext runContext, out byte[] methodContent, out string methodText, out TimeSpan runtime, out MethodRuntimeType runtimetype)
		{
			bool ret = false;
			// Every output starts at a default, so a false return leaves them empty, null or
			// Unknown.
			runtime = TimeSpan.Zero;
			runtimetype = MethodRuntimeType.Unknown;
			methodContent = null;
			methodText = string.Empty;
			string xmlConfigText = string.Empty;

			if (runContext != null)
			{
				ICollection<byte[]> blobData = null;
				// Any exception from GetBlobData is swallowed and treated like no blob.
				try
				{
					blobData = runContext.GetBlobData(m_methodID);
				}
				catch
				{
				}

				// Exactly one blob is required; none or several return false.
				if (blobData != null && blobData.Count == 1)
				{
					IEnumerator<byte[]> enumerator = blobData.GetEnumerator();
					enumerator.MoveNext();
					byte[] binaryData = enumerator.Current;

					using (MemoryStream ms1 = new MemoryStream(binaryData))
					using (MemoryStream ms2 = new MemoryStream())
					{
						// The blob is GZip data; it is inflated in 4096-byte chunks into ms2 and
						// then read as UTF-8 XML.
						using (GZipStream gz = new GZipStream(ms1, CompressionMode.Decompress))
						{
							byte[] buf = new byte[4096];
							int len;
							while ((len = gz.Read(buf, 0, buf.Length)) != 0) ms2.Write(buf, 0, len);
						}
						xmlConfigText = Encoding.UTF8.GetString(ms2.ToArray());
					}

					if (!string.IsNullOrEmpty(xmlConfigText))
					{
						XmlDocument doc = new XmlDocument();
						doc.XmlResolver = null;
						doc.LoadXml(xmlConfigText);

						// Method/Content/Text holds base64 of UTF-16 text and Method/Content/Data
						// base64 of the raw method bytes; both go on to WriteMethodFile.
						byte[] ss = Convert.FromBase64String(doc.SelectSingleNode("Method/Content/Text").InnerText);

						methodText = Encoding.Unicode.GetString(ss);

						XmlNode node = doc.SelectSingleNode("Method/Content/Data");
						methodContent = Convert.FromBase64String(node.InnerText);

						ret = true;
					}
				}
			}

			return ret;
		}

		public static string GetAdditionalConfigInfo(string msType, string viConfig)
		{
			Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
			// VIConfig is always present; registry entries are keyed by a path starting with a
			// backslash, such as "\Sub\Name", so they never replace it.
			keyValuePairs["VIConfig"] = viConfig;

			if (!string.IsNullOrEmpty(msType))
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MSDriver.REG_KEY_INSTALLED_DEVICES + msType))
				{
					ReadRegistyContent(key, "", ref keyValuePairs);
				}
			}

			XmlDocument driverConfigXml = new XmlDocument();
			XmlElement root = driverConfigXml.CreateElement("configuration");
			driverConfigXml.AppendChild(root);

			foreach (KeyValuePair<string, string> keyValue in keyValuePairs)
			{
				// XmlConvert.EncodeName escapes characters not allowed in XML names, such as the
				// backslash as _x005C_; values pass through the same encoding.
				XmlElement xmlNode = driverConfigXml.CreateElement(XmlConvert.EncodeName(keyValue.Key));
				XmlText xmlText = driverConfigXml.CreateTextNode(XmlConvert.EncodeName(keyValue.Value));
				xmlNode.AppendChild(xmlText);
				root.AppendChild(xmlNode);
			}

			return driverConfigXml.InnerXml;
		}

		private void CreateRegistryProperties(string msType)
		{
			// A separate child device owned by Device, holding one property per registry value of
			// this MS type.
			m_registrySettings = m_DDK.CreateDevice("RegistrySettings", Properties.Resources.hidRegistrySettings);
			m_registrySettings.AuditLevel = AuditLevel.Debug;
			m_registrySettings.SetOwner(Device);

			if (!string.IsNullOrEmpty(msType))
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MSDriver.REG_KEY_INSTALLED_DEVICES + msType))
				{
					// Only the values of the MS type key itself are read; its subkeys are not
					// visited here, unlike in ReadRegistyContent.
					foreach (string keyValueName in key.GetValueNames())
					{
						// After spaces are removed, a name must be optional digits, then a letter,
						// underscore or percent, then letters, digits, underscores or percents:
						// "Com Port" becomes "ComPort" and matches, while "Port-1" fails and is
						// warned about.
						Regex rx = new Regex(@"^\d*[a-zA-Z_%][a-zA-Z0-9_%]*$");
						string noSpace = keyValueName.Replace(" ", string.Empty);

						if (!string.IsNullOrEmpty(noSpace))
						{
							if (!rx.IsMatch(noSpace))
							{
								string errorText = String.Format(Properties.Resources.errInvalidPropertyName, keyValueName);
								m_registrySettings.AuditMessage(AuditLevel.Warning, errorText);
							}
							else
							{
								try
								{
									string keyValue = "" + key.GetValue(keyValueName);
									RegistryValueKind valueKind = key.GetValueKind(keyValueName);

									// Only String and DWord values become properties; other kinds
									// are skipped without a message.
									if (valueKind == RegistryValueKind.String)
									{
										ITypeString typeProperty = m_DDK.CreateString(1024);
										IStringProperty stringProperty = m_registrySettings.CreateProperty(noSpace, string.Empty, typeProperty);
										stringProperty.AuditLevel = AuditLevel.Debug;
										stringProperty.Update(keyValue);
									}
									else if (valueKind == RegistryValueKind.DWord)
									{
										ITypeDouble valueType = m_DDK.CreateDouble(Double.MinValue, Double.MinValue, 0);
										IDoubleProperty doubleProperty = m_registrySettings.CreateProperty(noSpace, string.Empty, valueType);
										doubleProperty.AuditLevel = AuditLevel.Debug;

										double value;
										// The DWord is parsed back from its text form; a value
										// that does not parse leaves the property without a value.
										if (Double.TryParse(keyValue, out value))
										{
											doubleProperty.Update(value);
										}
									}
								}
								catch (Exception ex)
								{
									// A failure on one value is audited and the loop goes on with
									// the next.
									string errorText = String.Format(Properties.Resources.errExceptionOccured, "CreateRegistryProperties", ex.Message, ex.StackTrace);
									m_registrySettings.AuditMessage(AuditLevel.Error, errorText);
								}
							}
						}
					}
				}
			}
		}

		public static void ReadRegistyContent(RegistryKey key, string prefix, ref Dictionary<string, string> keyValuePair)
		{
			// Depth first: subkeys are read before the key's own values, each level adding a
			// backslash and its name to the prefix, so value Port under subkey Com gives
			// "\Com\Port".
			foreach (string subKeyName in key.GetSubKeyNames())
			{
				using (RegistryKey subKey = key.OpenSubKey(subKeyName))
				{
					ReadRegistyContent(subKey, prefix + "\\" + subKeyName, ref keyValuePair);
				}
			}

			foreach (string subValueName in key.GetValueNames())
			{
				// Values of any kind are stored as text; an entry with the same path overwrites
				// the earlier one.
				string subValue = "" + key.GetValue(subValueName);
				keyValuePair[prefix + "\\" + subValueName] = subValue;
			}
		}

		internal static string GetProgID(string msType)
		{
			string progId = string.Empty;

			if (!string.IsNullOrEmpty(msType))
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(MSDriver.REG_KEY_INSTALLED_DEVICES + msType))
				{
					// When the VI class name value is missing, the default string.Empty is
					// returned, which callers treat as no ProgID.
					progId = (string)key.GetValue(MSDriver.REG_KEY_VI_CLASSNAME, string.Empty);
				}
			}

			return progId;
		}

		private bool VICommunicationQueuePostCommand(ICommunicationCommand command)
		{
			bool success = false;

			// Returns true only when a queue existed to take the command; no result is checked.
			lock (m_viCommunicationQueueSyncObject)
			{
				if (m_viCommunicationQueue != null)
				{
					m_viCommunicationQueue.PostCommand(command);
					success = true;
				}
			}

			return success;
		}

		private bool VICommunicationQueueSendCommand(ICommunicationCommand command, bool outputExceptionMessage, bool silentErrorMode)
		{
			string className = command.GetType().Name;
			bool success = false;
			// silentErrorMode lowers the failure messages below to Debug; the aborted case stays a
			// Warning either way.
			AuditLevel auditLevel = silentErrorMode ? AuditLevel.Debug : AuditLevel.Abort;

			// The lock is held while SendCommand runs, so Connect, Disconnect, posts and other
			// sends wait until it returns.
			lock (m_viCommunicationQueueSyncObject)
			{
				if (m_viCommunicationQueue != null)
				{
					m_viCommunicationQueue.SendCommand(command);
					success = true;
				}
			}

			// The command's state is read even when no queue existed; the checks run in order and
			// the first match decides.
			if (command.CmdState == CommandState.ABORTED)
			{
				Device.AuditMessage(AuditLevel.Warning, String.Format(Properties.Resources.warnCommandAborted, className));
				success = false;
			}
			else if (command.CommunicationResult == VICommunicationResult.VIObjectNotInstanciated || command.CommunicationResult == VICommunicationResult.ControllerNotInstanciated)
			{
				Device.AuditMessage(auditLevel, String.Format(Properties.Resources.errCommandCannotbeExecutedControllerFailure, className));
				success = false;
			}
			else if (command.CommunicationResult == VICommunicationResult.FunctionNotSupported)
			{
				Device.AuditMessage(auditLevel, String.Format(Properties.Resources.errCommandCannotbeExecutedFunctionNotSupported, className));
				success = false;
			}
			else if (command.CommunicationResult == VICommunicationResult.WrongResultType)
			{
				Device.AuditMessage(auditLevel, String.Format(Properties.Resources.errCommandCannotbeExecutedWrongResultType, command.Result, className));
				success = false;
			}
			else if (outputExceptionMessage && command.CommunicationResult == VICommunicationResult.ExceptionOccurred && command.CommunicationException != null)
			{
				Exception exception = command.CommunicationException;
				Device.AuditMessage(auditLevel, String.Format(Properties.Resources.errCommandCannotbeExecutedExceptionOccured, className, exception.Message, exception.StackTrace));

				if (exception.InnerException != null)
				{
					Device.AuditMessage(auditLevel, String.Format(Properties.Resources.errCommandCannotbeExecutedExceptionOccured, className, exception.InnerException.Message, exception.InnerException.StackTrace));
				}

				success = false;
			}

			return success;
		}

		private bool VICommunicationQueueSendCommand(ICommunicationCommand command, bool silentErrorMode)
		{
			// Exceptions are reported in this form; its bool is silentErrorMode, and the calls in
			// this file pass false, so failures are audited at Abort.
			return VICommunicationQueueSendCommand(command, true, silentErrorMode);
		}

		private bool VICommunicationQueueSendRepeatingCommand(ICommunicationCommand command, bool silentErrorMode)
		{
			int retryCount = 3;
			int delay = 0;
			bool success = false;

			do
			{
				success = VICommunicationQueueSendCommand(command, false, silentErrorMode);

				if (command.CommunicationResult == VICommunicationResult.ExceptionOccurred && command.CommunicationException != null)
				{
					if (command.CommunicationException.Data.Contains("RetryCount"))
					{
						int count;
						if (Int32.TryParse("" + command.CommunicationException.Data["RetryCount"], out count) && count < retryCount)
						{
							retryCount = count;
						}
					}

					if (command.CommunicationException.Data.Contains("RetryInterval") && delay == 0)
					{
						TimeSpan interval;
						if (TimeSpan.TryParse("" + command.CommunicationException.Data["RetryInterval"], out interval))
						{
							delay = (int)(interval.TotalMilliseconds);
						}
					}
				}
				else
				{
					break;
				}

				if (delay == 0)
				{
					delay = 1000;
				}

				Thread.Sleep(delay);
				--retryCount;
			}
			while (retryCount > 0);

			return success;
		}

		internal void OutputAuditMessage(AuditLevel level, string message)
		{
			// Lets other code audit through this device at a chosen level.
			Device.AuditMessage(level, message);
		}

		internal void OutputAuditMessageOnce(AuditLevel level, string comparer, string message)
		{
			// Each comparer is reported once per connection; the message text itself is not
			// compared.
			if (!m_auditMessagesOnce.Contains(comparer))
			{
				Device.AuditMessage(level, message);
				m_auditMessagesOnce.Add(comparer);
			}
		}

		void IStateObserver.WorkingStateChanged(RTElement element, RTElement.WorkingState state)
		{
		}
		void IStateObserver.TransitionStateChanged(RTElement element, RTTransition transition, RTTransition.TransitionState state)
		{
		}

		void IStateObserver.StateActionRunning(string message)
		{
		}

		bool IStateObserver.GuardRunning(string message)
		{
			// Returns true for every guard message.
			return true;
		}

		void IStateObserver.EffectRunning(string message)
		{
		}

		void IStateObserver.TransitionIsExecuting(RTEvent evt, RTTransition transition)
		{
			// Only transitions into a different state are audited; self-transitions and
			// transitions without a parent or target are skipped.
			if (transition != null && transition.Parent != null && transition.TargetRTState != null && transition.Parent != transition.TargetRTState)
			{
				string transInfo = string.Format(Properties.Resources.msgExecutingTransaction, evt.Type, transition.Parent.UniqueName, transition.TargetRTState.UniqueName);
				Device.AuditMessage(AuditLevel.Debug, transInfo);
			}
		}

		void IStateObserver.EventQueueStateChanged(bool isEmpty)
		{
		}
		#endregion
	}
}
