using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using Mivotor.Chromeleon.Symbols; 
using Mivotor.Chromeleon.DDK;
using Microsoft.Win32; 
using System.Resources;
using Mivotor.Chromeleon.IntegralSP.Properties; 

namespace Mivotor.Chromeleon.IntegralSP
{
	/// <summary>
	/// This class is to control the IntegralSPDevice
	/// </summary>
	internal partial class IntegralSPDevice
	{
		#region Properties

        public float MixerMotorNominal_2
        {
            // Reports 0 when the property holds no value, so a real reading of 0 cannot be told
            // apart from no reading.
            get { return (m_MixerMotor2NominalProperty.Value.HasValue ? (float)m_MixerMotor2NominalProperty.Value.Value : 0.0f); }
            set { m_MixerMotor2NominalProperty.Update(value); }
        }

		public int LiquidLevelSensor_1
		{
			get { return m_LiquidLevelSensor1Property.Value.Value; }
			set { m_LiquidLevelSensor1Property.Update(value); }
		}

		public int LiquidLevelSensor_2
		{
			get { return m_LiquidLevelSensor2Property.Value.Value; }
			set { m_LiquidLevelSensor2Property.Update(value); }
		}

		public int LiquidLevelSensor_3
		{
			get { return m_LiquidLevelSensor3Property.Value.Value; }
			set { m_LiquidLevelSensor3Property.Update(value); }
		}

		public int LiquidLevelSensor_4
		{
			get { return m_LiquidLevelSensor4Property.Value.Value; }
			set { m_LiquidLevelSensor4Property.Update(value); }
		}

		public int RotaryValveMode_1
		{
			// When no value is held, mode falls back to 2, while type and position fall back to 0.
			// The getter never throws for a missing value.
			get { return (m_RotaryValve1ModeProperty.Value.HasValue ? m_RotaryValve1ModeProperty.Value.Value : 2); }
			set { m_RotaryValve1ModeProperty.Update(value); }
		}

		public int RotaryValveType_1
		{
            get { return (m_RotaryValve1TypeProperty.Value.HasValue ? m_RotaryValve1TypeProperty.Value.Value : 0); }
			set { m_RotaryValve1TypeProperty.Update(value); }
		}

		public int RotaryValvePosition_1
		{
			get 
			{
                return (m_RotaryValve1PositionProperty.Value.HasValue ? m_RotaryValve1PositionProperty.Value.Value : 0);				 
			}
			set 
			{
				m_RotaryValve1PositionProperty.Update(value);
			}
		}

        public int RotaryValveActuaPosition_1
        {
            get
            {
                return (m_RotaryValve1ActualPositionProperty.Value.HasValue ? m_RotaryValve1ActualPositionProperty.Value.Value : 0);
            }
            set
            {
                m_RotaryValve1ActualPositionProperty.Update(value);
            }
        }

		public int RotaryValveMode_2
		{
            get { return (m_RotaryValve2ModeProperty.Value.HasValue ? m_RotaryValve2ModeProperty.Value.Value : 2); }
			set { m_RotaryValve2ModeProperty.Update(value); }
		}

		public int RotaryValveType_2
		{
            get { return (m_RotaryValve2TypeProperty.Value.HasValue ? m_RotaryValve2TypeProperty.Value.Value : 0); }
			set { m_RotaryValve2TypeProperty.Update(value); }
		}

		public int RotaryValvePosition_2
		{
			get 
			{
                return (m_RotaryValve2PositionProperty.Value.HasValue ? m_RotaryValve2PositionProperty.Value.Value : 0);				 
			}
			set 
			{
				m_RotaryValve2PositionProperty.Update(value);
			}
		}

        public int RotaryValveActuaPosition_2
        {
            get
            {
                return (m_RotaryValve2ActualPositionProperty.Value.HasValue ? m_RotaryValve2ActualPositionProperty.Value.Value : 0);
            }
            set
            {
                m_RotaryValve2ActualPositionProperty.Update(value);
            }
        }

		public int RotaryValveMode_3
		{
            get { return (m_RotaryValve3ModeProperty.Value.HasValue ? m_RotaryValve3ModeProperty.Value.Value : 2); }
			set { m_RotaryValve3ModeProperty.Update(value); }
		}

		public int RotaryValveType_3
		{
            get { return (m_RotaryValve3TypeProperty.Value.HasValue ? m_RotaryValve3TypeProperty.Value.Value : 0); }
			set { m_RotaryValve3TypeProperty.Update(value); }
		}

		public int RotaryValvePosition_3
		{
			get 
			{
                return (m_RotaryValve3PositionProperty.Value.HasValue ? m_RotaryValve3PositionProperty.Value.Value : 0);				 
			}
			set 
			{
				m_RotaryValve3PositionProperty.Update(value);
			}
		}

        public int RotaryValveActuaPosition_3
        {
            get
            {
                return (m_RotaryValve3ActualPositionProperty.Value.HasValue ? m_RotaryValve3ActualPositionProperty.Value.Value : 0);
            }
            set
            {
                m_RotaryValve3ActualPositionProperty.Update(value);
            }
        }

		public float PresTransducerMeasuredValue
		{
			// The pressure and RTD readings follow the same rule: 0 stands for both a zero reading
			// and no reading.
			get { return (m_PresTransducerProperty.Value.HasValue ? (float)m_PresTransducerProperty.Value.Value : 0.0f); }
			set { m_PresTransducerProperty.Update(value); }
		}

		public float RTDTemperature_1
		{
            get { return (m_RTD1TemperatureProperty.Value.HasValue ? (float)m_RTD1TemperatureProperty.Value.Value : 0.0f); }
			set { m_RTD1TemperatureProperty.Update(value); }
		}

		public float RTDTemperature_2
		{
            get { return (m_RTD2TemperatureProperty.Value.HasValue ? (float)m_RTD2TemperatureProperty.Value.Value : 0.0f); }
			set { m_RTD2TemperatureProperty.Update(value); }
		}

		public IIntProperty LED1StatusProperty
		{
			get { return m_LED1StatusProperty; }
		}

		public IIntProperty LED2StatusProperty
		{
			get { return m_LED2StatusProperty; }
		}

		public IIntProperty LED3StatusProperty
		{
			get { return m_LED3StatusProperty; }
		}

		public IIntProperty LED4StatusProperty
		{
			get { return m_LED4StatusProperty; }
		}

		public IIntProperty LED5StatusProperty
		{
			get { return m_LED5StatusProperty; }
		}

		public IIntProperty LED6StatusProperty
		{
			get { return m_LED6StatusProperty; }
		}

		public bool IOBoardEnabled
		{
			get { return m_IOBoardEnabled; }
		}

		public bool LiquidLevelSensor1Enabled
		{
			get { return m_LiquidLevelSensor1Enabled; }
		}

		public bool LiquidLevelSensor2Enabled
		{
			get { return m_LiquidLevelSensor2Enabled; }
		}

		public bool LiquidLevelSensor3Enabled
		{
			get { return m_LiquidLevelSensor3Enabled; }
		}

		public bool LiquidLevelSensor4Enabled
		{
			get { return m_LiquidLevelSensor4Enabled; }
		}

		public bool RTD1Enabled
		{
			get { return m_RTD1Enabled; }
		}

		public bool RTD2Enabled
		{
			get { return m_RTD2Enabled; }
		}

		public bool RotaryValve1Enabled
		{
			get { return m_RotaryValve1Enabled; }
		}

		public bool RotaryValve2Enabled
		{
			get { return m_RotaryValve2Enabled; }
		}

		public bool RotaryValve3Enabled
		{
			get { return m_RotaryValve3Enabled; }
		}

		public bool FlowSensor1Enabled
		{
			get { return m_FlowSensor1Enabled; }
		}

		public bool FlowSensor2Enabled
		{
			get { return m_FlowSensor2Enabled; }
		}

		public bool VesselHeaterEnabled
		{
			get { return m_VesselHeaterEnabled; }
		}

		public bool VialCoolerEnabled
		{
			get { return m_VialCoolerEnabled; }
		}

		public bool Mixermotor1Enabled
		{
			get { return m_Mixermotor1Enabled; }
		}

		public bool Mixermotor2Enabled
		{
			get { return m_Mixermotor2Enabled; }
		}

        public bool LoadPumpEnabled
        {
            get { return m_LoadPumpEnabled; }
        }

        public bool DilutionPumpEnabled
        {
            get { return m_DilutionPumpEnabled; }
        }

        public bool PresTransducerEnabled
        {
            get { return m_PresTransducerEnabled; }
        }

        public bool AnalogInput1Enabled
        {
            get { return m_AnalogInput1Enabled; }
        }

        public bool AnalogInput2Enabled
        {
            get { return m_AnalogInput2Enabled; }
        }

        public bool AnalogInput3Enabled
        {
            get { return m_AnalogInput3Enabled; }
        }
        public bool AnalogInput4Enabled
        {
            get { return m_AnalogInput4Enabled; }
        }

        public bool TTL1Enabled
        {
            get { return m_TTL1Enabled; }
        }
        public bool TTL2Enabled
        {
            get { return m_TTL2Enabled; }
        }
        public bool TTL3Enabled
        {
            get { return m_TTL3Enabled; }
        }
        public bool TTL4Enabled
        {
            get { return m_TTL4Enabled; }
        }
        public bool TTL5Enabled
        {
            get { return m_TTL5Enabled; }
        }
        public bool TTL6Enabled
        {
            get { return m_TTL6Enabled; }
        }
        public bool TTL7Enabled
        {
            get { return m_TTL7Enabled; }
        }
        public bool TTL8Enabled
        {
            get { return m_TTL8Enabled; }
        }

        public bool Relay1Enabled
        {
            get { return m_Relay1Enabled; }
        }

        public bool Relay2Enabled
        {
            get { return m_Relay2Enabled; }
        }
        public bool Relay3Enabled
        {
            get { return m_Relay3Enabled; }
        }
        public bool Relay4Enabled
        {
            get { return m_Relay4Enabled; }
        }
        public bool Relay5Enabled
        {
            get { return m_Relay5Enabled; }
        }
        public bool Relay6Enabled
        {
            get { return m_Relay6Enabled; }
        }
        public bool Relay7Enabled
        {
            get { return m_Relay7Enabled; }
        }
        public bool Relay8Enabled
        {
            get { return m_Relay8Enabled; }
        }
        public bool Relay9Enabled
        {
            get { return m_Relay9Enabled; }
        }
        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller writing to it changes the
        /// driver's option state. SolenoidValveOption behaves the same way.
        /// </summary>
        public bool[] RotaryValveOption
        {
            get { return m_RotaryOption; }
        }

        public bool[] SolenoidValveOption
        {
            get { return m_SolenoidOption; }
        }

        /// <summary>
        /// Backed by m_WellnessCmdFinished, so calibration completion and wellness command
        /// completion share one flag. OnConnect resets it to false.
        /// </summary>
        public bool IsCalibrationDone
        {
            get { return m_WellnessCmdFinished; }
            set { m_WellnessCmdFinished = value; }
        }

        public bool IsCalibrationFail
        {
            get { return m_IsCalibrationFail; }
            set { m_IsCalibrationFail = value; }
        }

        public String OptionString
        {
            get { return m_OptionString; }
        }

        public bool IsConnected
        {
            [DebuggerStepThrough]
            get { return m_IsConnected; }
            set { m_IsConnected = value; }
        }

        public Driver Driver
        {
            [DebuggerStepThrough]
            get { return m_Driver; }
        }

        public DemoModeType DemoMode
        {
            [DebuggerStepThrough]
            get { return m_DemoMode; }
            set { m_DemoMode = value; }
        }
		#endregion

		#region Constructor
		/// <summary>
		/// This function create the CmDevice and bind the OnX() with its function
		/// </summary>
		/// <param name="driver"></param>
		/// <param name="ddk"></param>
		/// <param name="name">the device name</param>
		public IntegralSPDevice(Driver driver, IDDK ddk, string name)
		{
			m_Driver = driver;
            m_DDK = ddk;
            // DemoMode is taken from the driver configuration before the device is created, so it
            // is already set for all later setup.
            DemoMode = Driver.Cfg.DemoMode();
            m_InitializeModule = false; 
			// Create the device
            m_CmDevice = m_DDK.CreateDevice(name, Resources.HID_IntegralDevice);

			// Bind the function when the Chromeleon triggers OnX() event
			//Run() is started 
			m_CmDevice.OnLatch += new RuntimeEventHandler(OnLatch);
			m_CmDevice.OnSync += new RuntimeEventHandler(OnSync);
            // It is called at every broadcastTime Millisecond interval
            // Broadcast Time is the time of milliseconds between broadcast messages.
			m_CmDevice.OnBroadcast += new BroadcastEventHandler(OnBroadcast);

			//PreFlight() is started
			m_CmDevice.OnPreflightBegin += new PreflightEventHandler(this.OnPreflightBegin);
			m_CmDevice.OnPreflightEnd += new PreflightEventHandler(this.OnPreflightEnd);			
			m_CmDevice.OnPreflightLatch += new PreflightEventHandler(this.OnPreflightLatch);
			// This is always called after OnPreflightLatch during PreFlight
			m_CmDevice.OnPreflightSync += new PreflightEventHandler(this.OnPreflightSync);
			// This is the called after OnPreflightSync during PreFlight  
			m_CmDevice.OnPreflightBroadcast += new BroadcastEventHandler(this.OnPreflightBroadcast);
			m_CmDevice.OnTransferPreflightToRun += new PreflightEventHandler(this.OnTransferPreflightToRun);			
			
			// This is called when Sequence start and after OnPreflightEnd in Preflight.
			m_CmDevice.OnSequenceStart += new SequencePreflightEventHandler(this.OnSequenceStart);
			// This is called when sequence end 
			m_CmDevice.OnSequenceEnd += new SequencePreflightEventHandler(this.OnSequenceEnd);
			// This is called when Sequence list changes including: BL, BA creation, change, delete etc.
			m_CmDevice.OnSequenceChange += new SequenceChangeEventHandler(this.OnSequenceChange);

			// This is called when a Batch start and after OnSequenceStart in Preflight.
			m_CmDevice.OnBatchPreflightBegin += new BatchPreflightEventHandler(this.OnBatchPreflightBegin);
			// This is called when a Batch end 
			m_CmDevice.OnBatchPreflightEnd += new BatchPreflightEventHandler(this.OnBatchPreflightEnd);

			// This is called when a Sample in Batch start,  BL needs to call BatchPreflightSample in order for this to trigger.
			// OnBatchPreflightStandAloneProgram() is always called before OnBatchPreflightSample() for a Sample.
			m_CmDevice.OnBatchPreflightSample += new SamplePreflightEventHandler(this.OnBatchPreflightSample);

			// This will only be called with a StandAlone program is used in BatchLine and call BatchEntryPreflight.
			m_CmDevice.OnBatchPreflightStandAloneProgram += new BatchEntryPreflightEventHandler(this.OnBatchPreflightStandAloneProgram);
			// This will only be called with an Emergency program is used in BatchLine and call BatchEntryPreflight.
			m_CmDevice.OnBatchPreflightEmergencyProgram += new BatchEntryPreflightEventHandler(this.OnBatchPreflightEmergencyProgram);
			// This will only be called with an PowerFailure program is used in BatchLine and call BatchEntryPreflight.
			m_CmDevice.OnBatchPreflightPowerFailureProgram += new BatchEntryPreflightEventHandler(this.OnBatchPreflightPowerFailureProgram);
		}
		#endregion
		#region Sample Overlap
		private int m_NextSampleID = -1; 
		#endregion
		/// <summary>
		/// Initialize function
		/// </summary>
		internal void Init()
		{
            // Registry flags must be read before any option string is applied, because
            // GetDeviceOption can only clear flags. An item switched off here stays off whatever
            // the instrument reports.
            GetEnableSymbolsFromRegistry();
			// Create the access of correspond CM symbol.
			ReadDeviceConfiguration();
			// Create the settable and readable symbol
			CreateStandardSymbols();
			// Create the symbol for the sample Preview if Found.
			CreateSampleOverlapCommandSymbols();

            CreateLeakSensorFaultSymbols();
            // Create the overlap symbol for the Liquid Level Sensor Command if Found.
            CreateLiquitLevelSensorSymbols();
            // Create the overlap symbol for the PresTransducer if Found.
            CreatePresTransducerSymbols();
            // Create the overlap symbol for the Flow Sensor if Found.
            CreateFlowSensorSymbols();
            // Create the overlap DFU's for RTD Probe Command if Found.
            CreateRTDSymbols();
			// Create the available rotary valve's symbol
            CreateRotaryValveSymbols(); 
			// Create the overlap DFU's for Pump Command if Found.
            CreatePumpSymbols();
			// Create the properties for the internal calibration of the pumps.
			CreateInternalPumpCalProperties();
			// Create the overlap DFU's for Mixer Motor Command if Found.
            CreateMixerMotorSymbols();
			// Create the overlap DFU's for Vessel Heater if Found.
            CreateVesselHeaterSymbols();
			// Create the overlap DFU's for Cooler OverLap if Found.
            CreateVialCoolerSymbols();
			// Create the overlap DFU's for OnBoard LED Status Command if Found.
            CreateLEDStatusSymbols();
			// Create the overlap DFU's for Solenid Valve Command if Found.
            CreateSolenoidSymbols();
			// Create the overlap DFU's for User Analog Input Command if Found.
            CreateUserAnalogInputSymbols();
			// Create the overlap DFU's for TTL Command if Found.
            CreateTTLSymbols();
			// Create the overlap DFU's for User Relay Command if Found.
            CreateRelaySymbols();
			// Create the overlap DFU's for Misc Calibration Command if Found.
            CreateCalibrationSymbols();
			// Create the overlap DFU's for OPC Command if Found.
            CreateOPCStuffSymbols();
             
		}


		#region Exit related function
		/// <summary>
		/// This function is called when Chromeleon wants to exit.
		/// </summary>
		internal void Exit()
		{ 
			// Only an open connection is torn down, and IsConnected is false afterwards.
			if (IsConnected)
				OnDisconnect();
		}
		#endregion
		#region Connection related function
		/// <summary>
		/// Does nothing while already connected, so a repeated call leaves existing queues and
		/// error lists untouched. Otherwise it builds all per-connection state from scratch: three
		/// empty queues, empty error lists, 24 calibration slots, no wellness command pending, and
		/// calibration not done.
		/// </summary>
		internal void OnConnect()
		{
			if (IsConnected)
				return;

		   SendQueue = new System.Collections.Queue();
		   WaitQueue = new System.Collections.Queue();
           CommandQueue = new System.Collections.Queue();
		   m_VecActiveErrors = new ArrayList();
		   m_VecInactiveErrors = new ArrayList();
		   m_CalibrationData = new CalibrationData[24];
		   WellnessCmd = INVALID_COMMAND;
		   IsCalibrationDone = false;
		   // Set last, so IsConnected becomes true only once all per-connection state exists.
		   IsConnected = true; 
		}

        /// <summary>
        /// The queues are set to null and only OnConnect recreates them. Code using SendQueue,
        /// WaitQueue or CommandQueue must therefore do so only while IsConnected is true. The error
        /// lists are emptied but kept.
        /// </summary>
        internal void OnDisconnect()
		{
            if (!IsConnected)
                return;
            // remove all items from the message queues 
            SendQueue.Clear();
            SendQueue = null;
            CommandQueue.Clear();
            CommandQueue = null;
            WaitQueue.Clear();
            WaitQueue = null;
            m_VecActiveErrors.Clear();
            m_VecInactiveErrors.Clear();
			IsConnected = false;
            // Blocks the calling thread for one second after a real disconnect. OnReconnect and
            // Exit pay this wait whenever a connection was open.
            System.Threading.Thread.Sleep(1000);//1s
		}
		
        /// <summary>
        /// OnConnect returns early while connected, so without the disconnect first nothing would
        /// be rebuilt.
        /// </summary>
        internal void OnReconnect()
		{
			if (IsConnected)
				OnDisconnect();

			OnConnect();
		}
		#endregion
        #region Delay related functions
        //Delay Time param: unit -- Minute

        private void SetDelayTime(float duration)
        {
            // Duration is in minutes and is converted to milliseconds with truncation: 0.5 gives
            // 30000 and 0.0001 gives 6. The timer fires once because its period is
            // Timeout.Infinite. A negative duration makes the Timer constructor throw. Above about
            // 35791 minutes the product no longer fits in an int.
            TimerCallback delayCB = new TimerCallback(OnDelayTimeOut);
            // Any pending delay is disposed first so only one timeout is ever outstanding.
            // Starting a new delay restarts the wait rather than adding to it.
            if (m_DelayTimer != null)
            {
                m_DelayTimer.Dispose();
                m_DelayTimer = null;
            }

            DelayWait = true;
            // After the delay time passed by, the DelayTimeOut event will be called.
            m_DelayTimer = new Timer(delayCB, null, (int)(duration * 60 * 1000), Timeout.Infinite);
        }

        /// <summary>
        /// Runs on a thread-pool thread once the delay set by SetDelayTime elapses. It clears
        /// DelayWait and releases the one-shot timer.
        /// </summary>
        private void OnDelayTimeOut(object stateInfo)
        {
            // Delay time up
            if (DebugMode)
            {
                m_CmDevice.AuditMessage(AuditLevel.Highest, "DelaySP: Timeout");
            }
            DelayWait = false;
            if (m_DelayTimer != null)
            {
                m_DelayTimer.Dispose();
                m_DelayTimer = null;
            }
        }
        #endregion


        #region Hardware Option string function
        /// <summary>
        /// Applies the instrument's option string to the enable flags. Every update uses &amp;=, so
        /// a flag can only be cleared here. An item stays enabled only if it was already enabled
        /// beforehand and the instrument also reports it fitted. The string must hold at least two
        /// decimal fields separated by '#'. With fewer fields, or a non-numeric field, this throws
        /// partway, after some flags may already have been cleared.
        /// </summary>
        private void GetDeviceOption(String hardwareOption)
        {
            String[] saToken = hardwareOption.Split('#');

            // First field: bit 0 is the IO board, bits 1 to 3 are rotary valves 1 to 3, and bits 4
            // to 13 are solenoids 1 to 10. For example "6" keeps rotary valves 1 and 2 and clears
            // the IO board, valve 3 and all solenoids.
            uint hwOption = UInt32.Parse(saToken[0]);
            //Enable command when the IO board is present
            m_IOBoardEnabled &= ((hwOption & 0x01) != 0);
            // The chained assignment stores the masked flag in both the enable field and
            // m_RotaryOption, so the two always agree after this call.
            m_RotaryOption[0] = m_RotaryValve1Enabled &= ((hwOption & 0x02) != 0);
            m_RotaryOption[1] = m_RotaryValve2Enabled &= ((hwOption & 0x04) != 0);
            m_RotaryOption[2] = m_RotaryValve3Enabled &= ((hwOption & 0x08) != 0);

            m_SolenoidOption[0] &= ((hwOption & 0x10) != 0);
            m_SolenoidOption[1] &= ((hwOption & 0x20) != 0);
            m_SolenoidOption[2] &= ((hwOption & 0x40) != 0);
            m_SolenoidOption[3] &= ((hwOption & 0x80) != 0);

            // The second byte carries solenoids 5 to 10. A first field of 256 (0x100) keeps only
            // solenoid 5, which is index 4.
            m_SolenoidOption[4] &= (((hwOption >> 8) & 0x01) != 0);
            m_SolenoidOption[5] &= (((hwOption >> 8) & 0x02) != 0);
            m_SolenoidOption[6] &= (((hwOption >> 8) & 0x04) != 0);
            m_SolenoidOption[7] &= (((hwOption >> 8) & 0x08) != 0);
            m_SolenoidOption[8] &= (((hwOption >> 8) & 0x10) != 0);
            m_SolenoidOption[9] &= (((hwOption >> 8) & 0x20) != 0);

            // The second field reuses hwOption. Bits 2 to 7 cover the pumps, heater, cooler and
            // flow sensors. Bits 8 to 16 cover the level sensors, mixers, pressure transducer and
            // RTDs. Bits 18 to 21 cover analog inputs 1 to 4. For example "4" keeps only the load
            // pump among these.
            hwOption = UInt32.Parse(saToken[1]);
            m_LoadPumpEnabled &= ((hwOption & 0x04) != 0);
            m_DilutionPumpEnabled &= ((hwOption & 0x08) != 0);
            m_VesselHeaterEnabled &= ((hwOption & 0x10) != 0);
            m_VialCoolerEnabled &= ((hwOption & 0x20) != 0);
            m_FlowSensor1Enabled &= ((hwOption & 0x40) != 0);
            m_FlowSensor2Enabled &= ((hwOption & 0x80) != 0);

            m_LiquidLevelSensor1Enabled &= (((hwOption >> 8) & 0x01) != 0);
            m_LiquidLevelSensor2Enabled &= (((hwOption >> 8) & 0x02) != 0);
            m_LiquidLevelSensor3Enabled &= (((hwOption >> 8) & 0x04) != 0);
            m_LiquidLevelSensor4Enabled &= (((hwOption >> 8) & 0x08) != 0);
            m_Mixermotor1Enabled &= (((hwOption >> 8) & 0x10) != 0);
            m_Mixermotor2Enabled &= (((hwOption >> 8) & 0x20) != 0);
            m_PresTransducerEnabled &= (((hwOption >> 8) & 0x40) != 0);
            m_RTD1Enabled &= (((hwOption >> 8) & 0x80) != 0);
            m_RTD2Enabled &= (((hwOption >> 16) & 0x01) != 0);

            // As with the rotary valves, m_AnalogInputOption mirrors the masked analog input
            // flags.
            m_AnalogInputOption[0] = m_AnalogInput1Enabled &= (((hwOption >> 16) & 0x04) != 0);
            m_AnalogInputOption[1] = m_AnalogInput2Enabled &= (((hwOption >> 16) & 0x08) != 0);
            m_AnalogInputOption[2] = m_AnalogInput3Enabled &= (((hwOption >> 16) & 0x10) != 0);
            m_AnalogInputOption[3] = m_AnalogInput4Enabled &= (((hwOption >> 16) & 0x20) != 0);
        }
        #endregion

        #region Private Variables 

        //Error description
        readonly ushort m_MaxErrorCode = 64;
        /// <summary>
        /// Ordered by error code, 0x01 through 0x3F, as the resource names show. Inserting or
        /// removing an entry shifts every later message to the wrong code.
        /// </summary>
        readonly String[] m_ErrorMessages = new String[]
        {
			Resources.MSG_Err01_FlowSensor,
            Resources.MSG_Err02_FlowSensor,
            Resources.MSG_Err03_FlowSensor,
            Resources.MSG_Err04_FlowSensor,
            Resources.MSG_Err05_LeakSensor,
            Resources.MSG_Err06_LeakSensor,
            Resources.MSG_Err07_LeakSensor,
            Resources.MSG_Err08_LeakSensor,
            Resources.MSG_Err09_LoadingPump,
            Resources.MSG_Err0A_LoadingPump,
            Resources.MSG_Err0B_LoadingPump,
            Resources.MSG_Err0C_LoadingPump,
            Resources.MSG_Err0D_DilutionPump,
            Resources.MSG_Err0E_DilutionPump,
            Resources.MSG_Err0F_DilutionPump,
            Resources.MSG_Err10_DilutionPump,
            Resources.MSG_Err11_RS232,
            Resources.MSG_Err12_FlashMemory,
            Resources.MSG_Err13_VesselHeater,
            Resources.MSG_Err14_VialCooler,
            Resources.MSG_Err15_RotaryValve,
            Resources.MSG_Err16_RotaryValve,
            Resources.MSG_Err17_RotaryValve,
            Resources.MSG_Err18_MixerMotor,
            Resources.MSG_Err19_Splenoid,
            Resources.MSG_Err1A_Splenoid,
            Resources.MSG_Err1B_Splenoid,
            Resources.MSG_Err1C_Splenoid,
            Resources.MSG_Err1D_Splenoid,
            Resources.MSG_Err1E_Splenoid,
            Resources.MSG_Err1F_Splenoid,
            Resources.MSG_Err20_Splenoid,
            Resources.MSG_Err21_Splenoid,
            Resources.MSG_Err22_Splenoid,
            Resources.MSG_Err23_PresTrans,
            Resources.MSG_Err24_PresTrans,
            Resources.MSG_Err25_FlowSensor,
            Resources.MSG_Err26_FlowSensor,
            Resources.MSG_Err27_FlowSensor,
            Resources.MSG_Err28_FlowSensor,
            Resources.MSG_Err29_VesselHeater,
            Resources.MSG_Err2A_VesselHeater,
            Resources.MSG_Err2B_VialCooler,
            Resources.MSG_Err2C_VialCooler,
            Resources.MSG_Err2D_AnalogInput,
            Resources.MSG_Err2E_AnalogInput,
            Resources.MSG_Err2F_AnalogInput,
            Resources.MSG_Err30_AnalogInput,
            Resources.MSG_Err31_AnalogInput,
            Resources.MSG_Err32_AnalogInput,
            Resources.MSG_Err33_AnalogInput,
            Resources.MSG_Err34_AnalogInput,
            Resources.MSG_Err35_System,
            Resources.MSG_Err36_FlowSensor,
            Resources.MSG_Err37_FlowSensor,
            Resources.MSG_Err38_RotaryValve,
            Resources.MSG_Err39_RotaryValve,
            Resources.MSG_Err3A_RotaryValve,
            Resources.MSG_Err3B_VesselHeater,
            Resources.MSG_Err3C_AmbientTemperature,
            Resources.MSG_Err3D_AmbientTemperature,
            Resources.MSG_Err3E_EnclosureTemperature,
            Resources.MSG_Err3F_EnclosureTemperature
        };

        //Max Number of errors that can occur
        readonly int m_MaxErrors = 100;

        /// <summary>
        /// Sized for six LEDs and eight TTL lines; index 0 is channel 1.
        /// </summary>
        private readonly IIntProperty[] m_OPCLEDStatusProperty = new IIntProperty[6];
        private readonly IIntProperty[] m_OPCTTLStateProperty = new IIntProperty[8];
        //Device Option: include Rotarys, AnalogInputs, Relays, Solenoids
        private readonly bool[] m_RotaryOption = new bool[3];
        private readonly bool[] m_AnalogInputOption = new bool[4];
        private readonly bool[] m_RelayOption = new bool[9];
        private readonly bool[] m_TTLOption = new bool[8];
        private readonly bool[] m_SolenoidOption = new bool[10];
        #endregion

    }
}
