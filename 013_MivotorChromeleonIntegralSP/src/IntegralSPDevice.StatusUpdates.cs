using System;
using System.Runtime.InteropServices;
using System.Text;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.IntegralSP
{
	internal partial class IntegralSPDevice
	{
		#region temperture Status
		/**
			* Poll the device for vessel heater temp and status.
			* @param none
			* @returns none
			*/
		internal void UpdateTempStatus()
		{
			// One buffer serves every read in this method. Values are converted only when a
			// command succeeds, so a failed read leaves the stored property as it was.
			byte[] data = new byte[32];
			int iValue;
			float value;
			//vessel heater
			if (VesselHeaterEnabled)
			{
				//Vessel Heater Temp
				if (Driver.Comm.SendGetCmd(CID.GetVesselHeaterTemp, data, 4))
				{
					// The comparison is exact, so any difference, however small, is pushed. A NaN
					// reading never equals the stored value, so it is reassigned on every poll.
					value = BitConverter.ToSingle(data, 0);
					if (value != VesselHeaterValue)
						VesselHeaterValue = value;
				}
				//Vessel Heater Status
				if (Driver.Comm.SendGetCmd(CID.GetVesselHeaterStatus, data, 2))
				{
					// Status and control mode arrive as unsigned 16-bit values and are widened to
					// int for the properties.
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != VesselHeaterStatus)
						VesselHeaterStatus = iValue;
				}
				//Vessel Heater Control mode
				if (Driver.Comm.SendGetCmd(CID.GetVesselHeaterControlMode, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != VesselHeaterControl)
						VesselHeaterControl = iValue;
				}
			}
			//vial cooler
			if (VialCoolerEnabled)
			{
				//Vial Cooler Temp
				if (Driver.Comm.SendGetCmd(CID.GetVialCoolerTemp, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != VialCoolerValue)
						VialCoolerValue = value;
				}
				//Vial Cooler Status
				if (Driver.Comm.SendGetCmd(CID.GetVialCoolerStatus, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != VialCoolerStatus)
						VialCoolerStatus = iValue;
				}
				//Vial Cooler Control mode
				if (Driver.Comm.SendGetCmd(CID.GetVialCoolerControlMode, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != VialCoolerControl)
						VialCoolerControl = iValue;
				}
			}
			//RTD1
			if (RTD1Enabled)
			{
				//RTD
				if (Driver.Comm.SendGetCmd(CID.RTD1Get, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != RTDTemperature_1)
						RTDTemperature_1 = value;
				}
			}
			//RTD2
			if (RTD2Enabled)
			{
				//RTD
				if (Driver.Comm.SendGetCmd(CID.RTD2Get, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != RTDTemperature_2)
						RTDTemperature_2 = value;
				}

			}
		}
		#endregion
		#region flow sensor status
		/**
			* Poll the device for flow sensor flow rate.
			* @param none
			* @returns none
			*/
		internal void UpdateFlowSensorStatus()
		{
			byte[] data = new byte[32];
			float value;
			if (FlowSensor1Enabled)
			{
				//Flow Sensor 1 Flowrate
				if (Driver.Comm.SendGetCmd(CID.GetFlowSensorFlowRate_1, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != FlowSensorFlowRate_1)
						FlowSensorFlowRate_1 = value;
				}
			}
			if (FlowSensor2Enabled)
			{
				//Flow Sensor 2 Flowrate		
				if (Driver.Comm.SendGetCmd(CID.GetFlowSensorFlowRate_2, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != FlowSensorFlowRate_2)
						FlowSensorFlowRate_2 = value;
				}
			}
		}
		#endregion
		#region analog input status
		/**
		  * Poll the device for analog input value notification status.
		  * @param none
		  * @returns none
		  */
		internal void UpdateAnalogInputStatus()
		{
			float value;
			byte[] data = new byte[32];
			if (AnalogInput1Enabled)
			{
				//Get AnalogInput value of AnalogInput1
				if (Driver.Comm.SendGetCmd(CID.GetAnalogInput1, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != AnalogInput(0).Value)
						AnalogInput(0).Value = value;
				}
			}

			if (AnalogInput2Enabled)
			{
				//Get AnalogInput value of AnalogInput2
				if (Driver.Comm.SendGetCmd(CID.GetAnalogInput2, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != AnalogInput(1).Value)
						AnalogInput(1).Value = value;
				}
			}

			if (AnalogInput3Enabled)
			{
				//Get AnalogInput value of AnalogInput3
				if (Driver.Comm.SendGetCmd(CID.GetAnalogInput3, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != AnalogInput(2).Value)
						AnalogInput(2).Value = value;
				}
			}

			if (AnalogInput4Enabled)
			{
				//Get AnalogInput value of AnalogInput4
				if (Driver.Comm.SendGetCmd(CID.GetAnalogInput4, data, 4))
				{
					value = BitConverter.ToSingle(data, 0);
					if (value != AnalogInput(3).Value)
						AnalogInput(3).Value = value;
				}
			}
		}
		#endregion
		#region Liquid Level Sensor
		/**
		  * Poll the device for liquid level sensor
		  * @param none
		  * @returns none
		  */
		internal void UpdateLiquidSensorStatus()
		{
			int iValue;
			byte[] data = new byte[32];

			if (m_LiquidLevelSensor1Enabled)
			{
				//Liquid Sensor 1
				if (Driver.Comm.SendGetCmd(CID.GetLiquidLevelSensor_1, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != LiquidLevelSensor_1)
						LiquidLevelSensor_1 = iValue;
				}
			}
			if (m_LiquidLevelSensor2Enabled)
			{
				//Liquid Sensor 2
				if (Driver.Comm.SendGetCmd(CID.GetLiquidLevelSensor_2, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != LiquidLevelSensor_2)
						LiquidLevelSensor_2 = iValue;
				}
			}
			if (m_LiquidLevelSensor3Enabled)
			{
				//Liquid Sensor 3
				if (Driver.Comm.SendGetCmd(CID.GetLiquidLevelSensor_3, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != LiquidLevelSensor_3)
						LiquidLevelSensor_3 = iValue;
				}
			}
			if (m_LiquidLevelSensor4Enabled)
			{
				//Liquid Sensor 4
				if (Driver.Comm.SendGetCmd(CID.GetLiquidLevelSensor_4, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if (iValue != LiquidLevelSensor_4)
						LiquidLevelSensor_4 = iValue;
				}
			}
		}
		#endregion
		#region Rotary Valve Status
		/**
		  * Poll the device for RotaryValve information.
		  * @param none
		  * @returns none
		  */
		internal void UpdateRotaryValveStatus()
		{
			int iValue;
			byte[] data = new byte[32];
			if (RotaryValve1Enabled)
			{
				//RotaryValve_1 Position
				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveActuaPosition_1, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					// The +1 applies only to styles 2 and 4; other styles keep the raw value.
					// There is no change check here, unlike the other polls, so the property is
					// written on every successful read.
					if ((2 == m_RotaryValve1Style) || (4 == m_RotaryValve1Style)) //only in 2 tracks style, the position will minus one. So we need adjust it. 
					{
						RotaryValveActuaPosition_1 = iValue + 1;
					}
					else
					{
						RotaryValveActuaPosition_1 = iValue;
					}
				}
			}
			if (RotaryValve2Enabled)
			{
				//RotaryValve_2 Position
				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveActuaPosition_2, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if ((2 == m_RotaryValve2Style) || (4 == m_RotaryValve2Style)) //only in 2 tracks style, the position will minus one. So we need adjust it. 
					{
						RotaryValveActuaPosition_2 = iValue + 1;
					}
					else
					{
						RotaryValveActuaPosition_2 = iValue;
					}
				}
			}
			if (RotaryValve3Enabled)
			{
				//RotaryValve_3 Position
				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveActuaPosition_3, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					if ((2 == m_RotaryValve3Style) || (4 == m_RotaryValve3Style)) //only in 2 tracks style, the position will minus one. So we need adjust it. 
					{
						RotaryValveActuaPosition_3 = iValue + 1;
					}
					else
					{
						RotaryValveActuaPosition_3 = iValue;
					}
				}
			}
		}
		#endregion
		#region Pres Transducer Status
		/**
		  * Poll the device for pres transducer 
		  * @param none
		  * @returns none
		  */
		internal void UpdatePresTransducerStatus()
		{
			float Value;
			byte[] data = new byte[32];
			if (m_PresTransducerEnabled)
			{
				//pres transducer
				if (Driver.Comm.SendGetCmd(CID.GetPresTransducerMeasuredValue, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					if (Value != PresTransducerMeasuredValue)
						PresTransducerMeasuredValue = Value;
				}
			}
		}
		#endregion
		#region Solenoid Group Status
		/**
		* Poll the device for solenoid count and status.
		* @param none
		* @returns none
		*/
		internal void UpdateSolenoidGroupStatus()
		{
			int iValue;
			uint uiTemp;
			byte[] data = new byte[32];

			if (Driver.Comm.SendGetCmd(CID.GetSolenoidGroupStateInfo, data, 4))
			{
				// Each solenoid owns three bits of this word: bit 0 is its state, bit 1 its
				// position and bit 2 its enable flag. Ten solenoids use bits 0 to 29, so the whole
				// group fits in one 32-bit value.
				uint e = BitConverter.ToUInt32(data, 0);
				uint enableMask = 0x04;
				uint stateMask = 0x01;
				// Example for i = 2: stateMask is 0x01 << 6 = 0x40 and enableMask is 0x04 << 6 =
				// 0x100.
				for (int i = 0; i < 10; i++)
				{
					if (((e & enableMask) > 0) && m_SolenoidOption[i])
					{
						// The masked bit is turned into 0 or 1 so it compares with the stored
						// state.
						uiTemp = (e & stateMask) > 0 ? (uint)1 : 0;
						iValue = (int)uiTemp;
						if (iValue != Solenoid(i).State)
							Solenoid(i).State = iValue;
					}
					// Both masks advance on every pass, even for solenoids that are skipped, so
					// bit positions stay tied to the solenoid index.
					stateMask = stateMask << 3;
					enableMask = enableMask << 3;
				}
			}
		}
		#endregion
		#region Relay Group Status
		/**
		  * Poll the device for Relay count and status.
		  * @param none
		  * @returns none
		  */
		internal void UpdateRelayGroupStatus()
		{
			int iValue;
			byte[] data = new byte[32];
			if (IOBoardEnabled && Driver.Comm.SendGetCmd(CID.GetRelayGroupStatus, data, 4))
			{
				// Each relay has one bit, relay i at bit i. Nine relays use bits 0 to 8, so the
				// ushort mask never goes past 0x100.
				uint e = BitConverter.ToUInt32(data, 0);

				ushort mask = 1;
				for (ushort i = 0; i < 9; i++)
				{
					if (m_RelayOption[i])
					{
						iValue = (e & mask) > 0 ? 1 : 0;
						if (iValue != Relay(i).State)
							Relay(i).State = iValue;
					}

					// The mask moves on even when a relay is not optioned, so bit i always maps to
					// Relay(i).
					mask <<= 1;
				}
			}
		}
		#endregion
		#region TTL Group Status

		/**
		  * Update TTL group status if required.  Used for polling.  Only TTLs enabled
		  * as option in hardware (if auto-detect is on and IO Board is enabled) configuration
		  * are reported.  If TTL is in symbols mode, will not poll - because it is never used
		  * for control and would be a needless waste of time.
		  * @param none
		  * @returns none
		  */
		internal void UpdateTTLGroupStatus()
		{
			int iValue;
			byte[] data = new byte[32];
			if (IOBoardEnabled && !m_EnableSymbols && Driver.Comm.SendGetCmd(CID.GetTTLGroupStatus, data, 4))
			{
				// Each TTL line has one state bit, line i at bit i, using bits 0 to 7.
				uint e = BitConverter.ToUInt32(data, 0);

				ushort mask = 1;

				for (ushort i = 0; i < 8; i++)
				{

					if (m_TTLOption[i])
					{
						iValue = (e & mask) > 0 ? 1 : 0;
						if (iValue != TTL(i).State)
						{
							TTL(i).State = iValue;
							// The OPC property is pushed only when the state changes, together
							// with the TTL object.
							m_OPCTTLStateProperty[i].Update(iValue);
						}
					}
					mask <<= 1;
				}
			}
		}
		/**
		  * Poll the device for TTL group mode.  Only TTLs enabled
		  * as options in hardware (if auto-detect is on and IO Board is enabled)
		  * configuration are reported.
		  * @param none
		  * @returns none
		  */
		internal void UpdateTTLGroupMode()
		{
			byte[] data = new byte[32];
			if (IOBoardEnabled && Driver.Comm.SendGetCmd(CID.GetTTLGroupMode, data, 4))
			{
				// Each TTL has two bits of mode: TTL i uses bits 2i and 2i+1, so TTL 3 is at bits
				// 6-7. Sixteen bits cover all eight lines.
				uint e = BitConverter.ToUInt32(data, 0);
				for (ushort i = 0; i < 8; i++)
				{
					if (m_TTLOption[i])
					{
						TTL(i).Mode = (int)(e & 0x03);
					}
					// The shift runs for every index, optioned or not, so the low two bits always
					// belong to TTL i.
					e >>= 2;
				}
			}
		}
		#endregion
		#region Mixermotor Status
		/**
		* Poll the detector for the MixerMotor value
		* @param none
		* @returns none
		*/
		internal void UpdateMixerMotorStatus()
		{
			if (m_Mixermotor1Enabled)
			{
				byte[] data = new byte[32];

				//Mixer Motor
				if (Driver.Comm.SendGetCmd(CID.GetMixerMotorSpeed, data, 2))
				{
					// The speed is read as a signed 16-bit value, unlike the unsigned status words
					// elsewhere.
					Int16 iValue = BitConverter.ToInt16(data, 0);
					if (iValue != MixerMotorValue_1)
						MixerMotorValue_1 = iValue;
				}
			}
		}
		#endregion
		#region DeviceStatus
		/**
		* Poll the device for its status and send it to the notification subsystem. This function is periodically called
		* by the driver ticker using dias poll timer. 
		* @param none
		* @returns none
		*/
		internal void UpdateDeviceStatus()
		{
			try
			{
				// The modulo runs before the test, so the index is always 0 or 1 and the two
				// halves run on alternate ticks. If a call below throws, the increment is skipped
				// and the same half runs again on the next tick.
				m_PollIndex %= 2;

				// Even ticks read solenoids, relays, TTLs, leak, level, pressure, pump and LEDs.
				// Odd ticks read mixer, temperatures, flow, valve positions and analog inputs.
				// Each group is therefore refreshed every second tick.
				if (0 == m_PollIndex)
				{
					//Fastest polling part
					UpdateSolenoidGroupStatus();
					UpdateRelayGroupStatus();
					UpdateTTLGroupStatus();
					UpdateLeakSensorStatus();
					UpdateLiquidSensorStatus();
					UpdatePresTransducerStatus();
					UpdatePumpStatus();
					UpdateLEDStatus();
				}
				else
				{
					UpdateMixerMotorStatus();
					UpdateTempStatus();
					UpdateFlowSensorStatus();
					UpdateRotaryValveStatus();
					UpdateAnalogInputStatus();
				}

				m_PollIndex++;
			}
			catch (SEHException SEH) // if the communication software "slams the door" in our face
			{
				// SEHException derives from Exception, so this handler must stay ahead of the
				// general catch. The compiler rejects the reverse order.
				Device.AuditMessage(AuditLevel.Error, SEH.Message);
				Device.AuditMessage(AuditLevel.Debug, SEH.StackTrace);
				// Got a Microsoft SEH exception -- not a valid way to do error handling, but there's nothing else we can do.
				// Signal the communication software to close its handle.
				Driver.Comm.Disconnect();
			}
			catch (Exception Error)
			{
				// Any other failure is only logged. The connection stays open and polling goes on
				// at the next tick.
				Device.AuditMessage(AuditLevel.Normal, Error.Message);
			}

		}
		#endregion
		#region ModuleGetFunctions
		private void UpdateSerialNumber()
		{
			byte[] data = new byte[32];
			if (Driver.Comm.SendGetCmd(CID.GetSerialNumber, data, 32))
			{
				// The whole 32-byte buffer is decoded, so anything after the text, such as zero
				// padding, stays in the string.
				SerialNumber = Encoding.ASCII.GetString(data);
			}
		}
		private void UpdateDeviceVersion()
		{
			byte[] data = new byte[32];
			// Each part stays 0 if its read fails, so a failed minor read gives a string such as
			// "2.0.5".
			byte v1 = 0, v2 = 0, v3 = 0;
			if (Driver.Comm.SendGetCmd(CID.GetFirmwareMajorVer, data, 2))
			{
				v1 = (byte)data[0];
			}
			if (Driver.Comm.SendGetCmd(CID.GetFirmwareMinorVer, data, 2))
			{
				v2 = (byte)data[0];
			}
			if (Driver.Comm.SendGetCmd(CID.GetFirmwareBugfixVer, data, 2))
			{
				v3 = (byte)data[0];
			}
			// Only the first byte of each reply is used, so each part ranges from 0 to 255.
			Driver.Main.FirmwareVer = Convert.ToString(v1) + "." + Convert.ToString(v2) + "." + Convert.ToString(v3);

			// These are reset so a failed boot-version read shows 0 and not the firmware part.
			v1 = 0;
			v2 = 0;
			v3 = 0;

			if (Driver.Comm.SendGetCmd(CID.GetBootMajorVer, data, 2))
			{
				v1 = (byte)data[0];
			}
			if (Driver.Comm.SendGetCmd(CID.GetBootMinorVer, data, 2))
			{
				v2 = (byte)data[0];
			}
			if (Driver.Comm.SendGetCmd(CID.GetBootBugfixVer, data, 2))
			{
				v3 = (byte)data[0];
			}
			Driver.Main.BootBlockVer = Convert.ToString(v1) + "." + Convert.ToString(v2) + "." + Convert.ToString(v3);
			if (Driver.Comm.SendGetCmd(CID.GetBootBlockID, data, 32))
			{
				BootBlockID = Encoding.ASCII.GetString(data);
			}
			if (Driver.Comm.SendGetCmd(CID.GetBootBlockUniqueID, data, 32))
			{
				BootBlockUniqueID = Encoding.ASCII.GetString(data);
			}

		}
		private void UpdateRotaryValveValue()
		{
			byte[] data = new byte[32];
			ushort usValue;
			int iValue;

			if (RotaryValve1Enabled)
			{
            if (Driver.Comm.SendGetCmd(CID.GetRotaryValveCntrlMode_1, data, 2))
            {
               iValue = BitConverter.ToInt32(data, 0);
               // legacy control mode "3" only appears when dealing with six port and high pressure, and 
               // it has the same effect as "2". In order to cover the corner case, conversion is needed.  
               if (iValue == 3)
               {
                  iValue = 2;
               }
               RotaryValveMode_1 = iValue;
            }

				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveType_1, data, 2))
				{
					usValue = BitConverter.ToUInt16(data, 0);
					Driver.ConvertOptionToIndex(ref usValue);
					RotaryValveType_1 = usValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveDesiredPosition_1, data, 2))
				{
					RotaryValvePosition_1 = BitConverter.ToInt32(data, 0);
				}
			}
			if (RotaryValve2Enabled)
			{
            if (Driver.Comm.SendGetCmd(CID.GetRotaryValveCntrlMode_2, data, 2))
            {
               iValue = BitConverter.ToInt32(data, 0);
               // legacy control mode "3" only appears when dealing with six port and high pressure, and 
               // it has the same effect as "2". In order to cover the corner case, conversion is needed.  
               if (iValue == 3)
               {
                  iValue = 2;
               }
               RotaryValveMode_2 = iValue;
            }

            if (Driver.Comm.SendGetCmd(CID.GetRotaryValveType_2, data, 2))
				{
					usValue = BitConverter.ToUInt16(data, 0);
					Driver.ConvertOptionToIndex(ref usValue);
					RotaryValveType_2 = usValue;
				}
				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveDesiredPosition_2, data, 2))
				{
					RotaryValvePosition_2 = BitConverter.ToInt32(data, 0);
				}
			}
			if (RotaryValve3Enabled)
			{
            if (Driver.Comm.SendGetCmd(CID.GetRotaryValveCntrlMode_3, data, 2))
            {
               iValue = BitConverter.ToInt32(data, 0);
               // legacy control mode "3" only appears when dealing with six port and high pressure, and 
               // it has the same effect as "2". In order to cover the corner case, conversion is needed.  
               if (iValue == 3)
               {
                  iValue = 2;
               }
               RotaryValveMode_3 = iValue;
            }

            if (Driver.Comm.SendGetCmd(CID.GetRotaryValveType_3, data, 2))
				{
					usValue = BitConverter.ToUInt16(data, 0);
					Driver.ConvertOptionToIndex(ref usValue);
					RotaryValveType_3 = usValue;
				}
				if (Driver.Comm.SendGetCmd(CID.GetRotaryValveDesiredPosition_3, data, 2))
				{
					RotaryValvePosition_3 = BitConverter.ToInt32(data, 0);
				}
			}
		}
		private void UpdatePumpValue()
		{
			byte[] request = new byte[32];
			byte[] data = new byte[32];
			int iValue;
			float Value;

			//both the Single Cylinder Pump 1 and the Dual Cylinder Pump 1 device can use this code

			if (Driver.Cfg.PumpEnabled(1))
			{
				// The configured flow rate is sent as a 4-byte float before anything is read back.
				// The result of that send is ignored, so the reads below still run if it fails.
				Value = Driver.Cfg.GetPumpFlowRate(1);
				request = BitConverter.GetBytes(Value);

				Driver.Comm.SendGetCmd(CID.SetPumpFlowRange_1, request, 4, data, 2);
				//supports many modes on Dual Cylinder Pump and Single Cylinder Pump
				if (Driver.Comm.SendGetCmd(CID.GetPumpMode_1, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					PumpMode_1 = iValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpActualFlowRate_1, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					PumpFlowRate_1 = Value;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpOperatedStrokes_1, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					PumpDeliverVolume_1 = Value;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpPercentStroke_1, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					PumpPercentageStroke_1 = iValue;
				}
			}
			//both the Single Cylinder Pump 2 and the Dual Cylinder Pump 2 device can use this code
			if (Driver.Cfg.PumpEnabled(2))
			{
				Value = Driver.Cfg.GetPumpFlowRate(2);
				request = BitConverter.GetBytes(Value);

				Driver.Comm.SendGetCmd(CID.SetPumpFlowRange_2, request, 4, data, 2);
				//supports many modes on Dual Cylinder Pump and Single Cyclinder Pump
				if (Driver.Comm.SendGetCmd(CID.GetPumpMode_2, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					PumpMode_2 = iValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpActualFlowRate_2, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					PumpFlowRate_2 = Value;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpOperatedStrokes_2, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					PumpDeliverVolume_2 = Value;
				}

				if (Driver.Comm.SendGetCmd(CID.GetPumpPercentStroke_2, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					PumpPercentageStroke_2 = iValue;
				}
			}
		}
		private void UpdateTTLsMode()
		{
			byte[] data = new byte[32];
			if (IOBoardEnabled)
			{
				ushort usValue;
				if (TTL1Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL1Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(0).Mode = usValue;
					}
				}
				if (TTL2Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL2Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(1).Mode = usValue;
					}
				}
				if (TTL3Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL3Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(2).Mode = usValue;
					}
				}
				if (TTL4Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL4Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(3).Mode = usValue;
					}
				}
				if (TTL5Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL5Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(4).Mode = usValue;
					}
				}
				if (TTL6Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL6Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(5).Mode = usValue;
					}
				}
				if (TTL7Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL7Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(6).Mode = usValue;
					}
				}
				if (TTL8Enabled)
				{
					if (Driver.Comm.SendGetCmd(CID.GetTTL8Mode, data, 2))
					{
						usValue = BitConverter.ToUInt16(data, 0);
						TTL(7).Mode = usValue;
					}
				}
			}

		}
		#endregion
		#region ModuleSetFunctions
		private void SetTTLsMode()
		{
			byte[] response = new byte[32];
			byte[] request = new byte[32];
			if (IOBoardEnabled)
			{
				if (TTL1Enabled)
				{
					// Only the first two bytes of the encoded mode are sent.
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput1));
					Driver.Comm.SendGetCmd(CID.SetTTL1Mode, request, 2, response, 2);
				}
				if (TTL2Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput2));
					Driver.Comm.SendGetCmd(CID.SetTTL2Mode, request, 2, response, 2);
				}
				if (TTL3Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput3));
					Driver.Comm.SendGetCmd(CID.SetTTL3Mode, request, 2, response, 2);
				}
				if (TTL4Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput4));
					Driver.Comm.SendGetCmd(CID.SetTTL4Mode, request, 2, response, 2);
				}
				if (TTL5Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput5));
					Driver.Comm.SendGetCmd(CID.SetTTL5Mode, request, 2, response, 2);
				}
				if (TTL6Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput6));
					Driver.Comm.SendGetCmd(CID.SetTTL6Mode, request, 2, response, 2);
				}
				if (TTL7Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput7));
					Driver.Comm.SendGetCmd(CID.SetTTL7Mode, request, 2, response, 2);
				}
				if (TTL8Enabled)
				{
					request = BitConverter.GetBytes(Driver.Cfg.GetTTLMode(TTLinput8));
					Driver.Comm.SendGetCmd(CID.SetTTL8Mode, request, 2, response, 2);
				}
			}
		}
		private void SetFlowSensorLimit()
		{
			byte[] response = new byte[32];
			byte[] request = new byte[32];
			float fLimit;

			//Flow Sensor 1
			if (FlowSensor1Enabled)
			{
				if (Driver.Comm.SendGetCmd(CID.GetFlowSensorFlowRate_1, response, 4))
				{
					fLimit = BitConverter.ToSingle(response, 0);
					FlowSensorFlowRate_1 = fLimit;
				}

				// Limit index 1 is the low limit and 2 is the high limit. Each is stored in
				// Driver.Main before it is sent, so the stored value does not depend on the send
				// succeeding.
				fLimit = (float)Driver.Cfg.FlowSensorLimit(1, 1);
				Driver.Main.FlowSensorLowLimit_1 = fLimit;
				request = BitConverter.GetBytes(fLimit);
				Driver.Comm.SendGetCmd(CID.FLOW1_LOW_LIMIT, request, 4, response, 2);
				fLimit = (float)Driver.Cfg.FlowSensorLimit(1, 2);
				Driver.Main.FlowSensorHighLimit_1 = fLimit;
				request = BitConverter.GetBytes(fLimit); ;
				Driver.Comm.SendGetCmd(CID.FLOW1_HIGH_LIMIT, request, 4, response, 2);
			}
			//Flow Sensor 2
			if (FlowSensor2Enabled)
			{
				if (Driver.Comm.SendGetCmd(CID.GetFlowSensorFlowRate_2, response, 4))
				{
					fLimit = BitConverter.ToSingle(response, 0);
					FlowSensorFlowRate_2 = fLimit;
				}
				fLimit = (float)Driver.Cfg.FlowSensorLimit(2, 1);
				Driver.Main.FlowSensorLowLimit_2 = fLimit;
				request = BitConverter.GetBytes(fLimit);
				Driver.Comm.SendGetCmd(CID.FLOW2_LOW_LIMIT, request, 4, response, 2);

				fLimit = (float)Driver.Cfg.FlowSensorLimit(2, 2);
				Driver.Main.FlowSensorHighLimit_2 = fLimit;
				request = BitConverter.GetBytes(fLimit); ;
				Driver.Comm.SendGetCmd(CID.FLOW2_HIGH_LIMIT, request, 4, response, 2);
			}
		}
		private void UpdateSolenoidGroupValue()
		{
			byte[] response = new byte[32];
			byte[] request = new byte[32];

			if (Driver.Comm.SendGetCmd(CID.GetSolenoidGroupStateInfo, response, 4))
			{
				uint e = BitConverter.ToUInt32(response, 0);
				uint enableMask = 0x04;
				// This uses the same three-bit layout as the status poll, but it reads bit 1
				// (position) where the status poll reads bit 0 (state).
				uint stateMask = 0x02;
				for (int i = 0; i < 10; i++)
				{
					if (((e & enableMask) > 0) && m_SolenoidOption[i])
					{
						Solenoid(i).Position = ((e & stateMask) > 0) ? (int)1 : 0;
					}
					stateMask = stateMask << 3;
					enableMask = enableMask << 3;
				}
			}
			// Indices 8 and 9 are solenoids 9 and 10. Their device-control flag is sent as a
			// 16-bit 0 or 1, and only for solenoids present in the options.
			if (m_SolenoidOption[8])
			{
				request = BitConverter.GetBytes((ushort)(Driver.Main.m_Solenoid9DeviceControl ? 1 : 0));
				Driver.Comm.SendGetCmd(CID.Solenoid_9_Device_Control, request, 2, response, 2);
			}
			if (m_SolenoidOption[9])
			{
				request = BitConverter.GetBytes((ushort)(Driver.Main.m_Solenoid10DeviceControl ? 1 : 0));
				Driver.Comm.SendGetCmd(CID.Solenoid_10_Device_Control, request, 2, response, 2);
			}
		}
		private void UpdateTempValue()
		{
			byte[] data = new byte[32];
			byte[] request = new byte[32];
			float Value;
			int iValue;

			if (VesselHeaterEnabled)
			{
				Value = Driver.Cfg.GetVesselHeaterTemp();
				request = BitConverter.GetBytes(Value);

				// The temperature setpoint goes out first. Mode and setpoint are then read back
				// from the device, not copied from the configuration.
				Driver.Comm.SendGetCmd(CID.SetVesselHeaterTemp, request, 4, data, 2);
				if (Driver.Comm.SendGetCmd(CID.GetVesselHeaterMode, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					VesselHeaterMode = iValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetVesselHeaterSetPoint, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					VesselHeaterSetPoint = Value;
				}
			}

			if (VialCoolerEnabled)
			{
				Value = Driver.Cfg.GetVialCoolerTemp();
				request = BitConverter.GetBytes(Value);

				Driver.Comm.SendGetCmd(CID.SetVialCoolerTemp, request, 4, data, 2);

				if (Driver.Comm.SendGetCmd(CID.GetVialCoolerMode, data, 2))
				{
					iValue = BitConverter.ToUInt16(data, 0);
					VialCoolerMode = iValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetVialCoolerSetPoint, data, 4))
				{
					Value = BitConverter.ToSingle(data, 0);
					VialCoolerSetPoint = Value;
				}
			}
		}
		private void UpdateMixerMotorValue()
		{
			byte[] response = new byte[32];

			byte[] request = new byte[32];
			ushort usValue;

			//Mixer Motor
			if (Mixermotor1Enabled)
			{
				// Motor 1's speed goes out as two bytes from a ushort. Motor 2's level below goes
				// out as a 4-byte float.
				usValue = Driver.Cfg.GetMixerMotorSpeed();
				request = BitConverter.GetBytes(usValue);

				Driver.Comm.SendGetCmd(CID.SetMixerMotorSpeed, request, 2, response, 2);
				if (Driver.Comm.SendGetCmd(CID.GetMixerMotorCntrlMode_1, response, 2, 1))
				{
					usValue = BitConverter.ToUInt16(response, 0);
					MixerMotorMode_1 = usValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetMixerMotorNominalLevel_1, response, 2, 1))
				{
					usValue = BitConverter.ToUInt16(response, 0);
					MixerMotorNominal_1 = usValue;
				}
			}

			if (Mixermotor2Enabled)
			{
				float fValue = Driver.Cfg.GetDCVoltCtrlLevel();
				request = BitConverter.GetBytes(fValue);
				Driver.Comm.SendGetCmd(CID.SetDCVoltCtrlLevel, request, 4, response, 2);
				if (Driver.Comm.SendGetCmd(CID.GetDCVoltCtrlCntrlMode, response, 2, 1))
				{
					usValue = BitConverter.ToUInt16(response, 0);
					MixerMotorMode_2 = usValue;
				}

				if (Driver.Comm.SendGetCmd(CID.GetDCVoltCtrlLevel, response, 4, 1))
				{
					fValue = BitConverter.ToSingle(response, 0);
					MixerMotorNominal_2 = fValue;
				}
			}
		}
		private void SetCalibrationData(ushort cmdID, int offset, int type)
		{
			byte[] response = new byte[32];
			byte[] temp = new byte[32];
			byte[] request = new byte[32];
			float nValue;
			uint nDate;

			// type picks the record to send: 0 is current, 1 is previous, and any other value is
			// factory.
			if (type == 0)
			{
				nValue = m_CalibrationData[offset].m_CurValue;
				nDate = m_CalibrationData[offset].m_CurDate;
			}
			else if (1 == type)
			{
				nValue = m_CalibrationData[offset].m_PrevValue;
				nDate = m_CalibrationData[offset].m_PrevDate;
			}
			else
			{
				nValue = m_CalibrationData[offset].m_FacValue;
				nDate = m_CalibrationData[offset].m_FacDate;
			}

			// The request holds the value as a 4-byte float in bytes 0-3 and the date as a 4-byte
			// unsigned int in bytes 4-7. m_CalibrationDataSize decides how many bytes are sent.
			temp = BitConverter.GetBytes(nValue);
			for (int i = 0; i < 4; i++)
			{
				request[i] = temp[i];
			}

			temp = BitConverter.GetBytes(nDate);
			for (int i = 0; i < 4; i++)
			{
				request[4 + i] = temp[i];
			}
			//send command
			Driver.Comm.SendGetCmd(cmdID, request, (uint)m_CalibrationDataSize, response, 2);
		}
		// Following is a mapping between LED state and LED status/position OPC properties
		// LED1  ==       LightBar LED 1
		// LED2  ==       LightBar LED 2
		// LED3  ==       Yellow LED
		// LED4  ==       Cyan LED
		// LED5  ==       Magneta LED
		// LED6  ==       Red LED
		// Mapping for OPC property to actuation name is:
		// m_OPCLEDStatusProperty[0] is for LED1
		// m_OPCLEDStatusProperty[1] is for LED2
		// m_OPCLEDStatusProperty[2] is for LED3
		// m_OPCLEDStatusProperty[3] is for LED4
		// m_OPCLEDStatusProperty[4] is for LED5
		// m_OPCLEDStatusProperty[5] is for LED6
		private void UpdateLEDStatus()
		{
			byte[] data = new byte[32];
			uint mask = 0x03;
			int iValue;
			if (Driver.Comm.SendGetCmd(CID.GetLEDGroupStates, data, 4))
			{
				// The low four bits carry no LED data. Six LEDs follow at two bits each: LED1 at
				// bits 4-5 through LED6 at bits 14-15.
				uint uiValue = BitConverter.ToUInt32(data, 0);

				uiValue = (uiValue >> 4);

				iValue = (int)(uiValue & mask);
				m_LED1StatusProperty.Update(iValue);        // LightBar1
				// Any nonzero two-bit status counts as lit, so position and OPC status are set to
				// 1. Only 0 gives 0.
				if (iValue > 0)
				{
					m_LED1PositionProperty.Update(1);
					m_OPCLEDStatusProperty[0].Update(1);
				}
				else
				{
					m_LED1PositionProperty.Update(0);
					m_OPCLEDStatusProperty[0].Update(0);
				}

				// Each shift by two brings the next LED's field into the low bits that the 0x03
				// mask reads.
				uiValue = (uiValue >> 2);
				iValue = (int)(uiValue & mask);
				m_LED2StatusProperty.Update(iValue);       // LightBar2
				if (iValue > 0)
				{
					m_LED2PositionProperty.Update(1);
					m_OPCLEDStatusProperty[1].Update(1);
				}
				else
				{
					m_LED2PositionProperty.Update(0);
					m_OPCLEDStatusProperty[1].Update(0);
				}

				uiValue = (uiValue >> 2);
				iValue = (int)(uiValue & mask);
				m_LED3StatusProperty.Update(iValue);       // Yellow
				if (iValue > 0)
				{
					m_LED3PositionProperty.Update(1);
					m_OPCLEDStatusProperty[2].Update(1);
				}
				else
				{
					m_LED3PositionProperty.Update(0);
					m_OPCLEDStatusProperty[2].Update(0);
				}

				uiValue = (uiValue >> 2);
				iValue = (int)(uiValue & mask);
				m_LED4StatusProperty.Update(iValue);       // Cyan
				if (iValue > 0)
				{
					m_LED4PositionProperty.Update(1);
					m_OPCLEDStatusProperty[3].Update(1);
				}
				else
				{
					m_LED4PositionProperty.Update(0);
					m_OPCLEDStatusProperty[3].Update(0);
				}

				uiValue = (uiValue >> 2);
				iValue = (int)(uiValue & mask);
				m_LED5StatusProperty.Update(iValue);       // Magenta
				if (iValue > 0)
				{
					m_LED5PositionProperty.Update(1);
					m_OPCLEDStatusProperty[4].Update(1);
				}
				else
				{
					m_LED5PositionProperty.Update(0);
					m_OPCLEDStatusProperty[4].Update(0);
				}

				uiValue = (uiValue >> 2);
				iValue = (int)(uiValue & mask);
				m_LED6StatusProperty.Update(iValue);       // Red
				if (iValue > 0)
				{
					m_LED6PositionProperty.Update(1);
					m_OPCLEDStatusProperty[5].Update(1);
				}
				else
				{
					m_LED6PositionProperty.Update(0);
					m_OPCLEDStatusProperty[5].Update(0);
				}
			}
		}
		private void SetAnalogInputSenseControl()
		{
			if (Mixermotor1Enabled)
			{
				byte[] response = new byte[32];

				byte[] request = new byte[32];
				ushort usValue;

				// The sense-control flag is sent as a 16-bit 1 or 0, and only when mixer motor 1
				// is enabled.
				if (Driver.Cfg.GetMixerMotorSenseControl())
				{
					usValue = 1;
				}
				else
				{
					usValue = 0;
				}

				request = BitConverter.GetBytes(usValue);
				Driver.Comm.SendGetCmd(CID.SetMixerMotor1SenseControl, request, 2, response, 2);
			}
		}
		#endregion
		#region Module Initialization
		/**
		   * Initialize the status variables for the detector.
		   * @param None
		   * @returns None
		   */
		internal void InitModuleVariables()
		{
			// The hardware option string is read before any other exchange with the device.
			m_OptionString = Driver.ReadHardwareOption(Driver.Comm);
			UpdateDeviceVersion();
			UpdateSerialNumber();
			UpdateMixerMotorValue();
			UpdateTempValue();
			UpdatePumpValue();
			UpdateRotaryValveValue();
			SetFlowSensorLimit();
			UpdateSolenoidGroupValue();
			// The TTL modes are written before UpdateTTLsMode reads them, so the read-back returns
			// the modes just set.
			SetTTLsMode();
			UpdateTTLsMode();
			// LED states are read once here and then again on every even poll tick.
			UpdateLEDStatus();
			SetAnalogInputSenseControl();
			InitCalibrationData();
		}
		#endregion
	}
}
