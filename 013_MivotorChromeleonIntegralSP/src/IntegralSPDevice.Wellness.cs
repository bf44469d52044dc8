/*
 * Handles calibration ("wellness") runs and the device's error reporting, driven by the periodic
 * poll in ProcessDeviceTask. The poll runs under Driver.DataLock in a fixed order: it sends queued
 * commands, updates status, updates errors, then checks the calibration. SetCalibrationStatus
 * starts a run by storing its command id. CheckWellnessDone watches the device mode until the run
 * ends. If no error in the calibration ranges was flagged, GetCalibrationData reads the result,
 * moves the stored current, previous and factory copies along, writes them back and refreshes the
 * matching symbol. Error handling moves active errors to an inactive list each poll, brings back
 * those reported again, logs them up to a repeat limit, and announces a clear after enough quiet
 * polls.
 */
namespace Mivotor.Chromeleon.IntegralSP;

using Mivotor.Chromeleon.DCP.SystemException;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.Diagnostics;
using Mivotor.Chromeleon.IntegralSP.Parameters;
using Mivotor.Chromeleon.Symbols;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

internal partial class IntegralSPDevice
{
    #region Wellness controls
    /// <summary>
    /// Stores one new calibration result in slot offset of m_CalibrationData and writes its three
    /// copies back through SetCalibrationData: previous, then factory, then current. Example: a
    /// first run giving 1.20 sets all three copies to 1.20. A second run giving 1.35 leaves factory
    /// at 1.20, sets previous to 1.20 and current to 1.35. A third run giving 1.40 gives previous
    /// 1.35 and current 1.40, and factory stays at 1.20.
    /// </summary>
    private void UpdateWellnessData(ushort cmdSetCurID, ushort cmdSetPrevID, ushort cmdSetFacID,
                                int offset, float newValue, uint newCurrentDate)
    {
        // Only offsets below 24 are handled. A larger offset leaves the stored copies and the
        // device untouched and logs nothing.
        if (offset < 24)
        {
            // update the previous value
            if (m_CalibrationData[offset].m_PrevDate == 0)
            {
                // A zero previous date marks a slot that has never been written. The first
                // calibration therefore seeds the previous copy with the new value and date, not
                // with the still-empty current copy.
                m_CalibrationData[offset].m_PrevValue = newValue;
                m_CalibrationData[offset].m_PrevDate = newCurrentDate;
            }
            else
            {
                // Otherwise the old current value and date become the previous copy. This must
                // happen before the current copy is overwritten below, or the previous copy would
                // end up equal to the new one.
                m_CalibrationData[offset].m_PrevValue = m_CalibrationData[offset].m_CurValue;
                m_CalibrationData[offset].m_PrevDate = m_CalibrationData[offset].m_CurDate;
            }
            // The third argument to SetCalibrationData follows the slot written just before it.
            // The three calls in this method pass 1 with the previous copy, 2 with the factory
            // copy and 0 with the current copy.
            SetCalibrationData(cmdSetPrevID, offset, 1);

            // update the factory value
            if (m_CalibrationData[offset].m_FacDate == 0)
            {
                // The factory copy is set only while its date is still zero, that is on the slot's
                // first calibration. After that it keeps its first value and date.
                m_CalibrationData[offset].m_FacValue = newValue;
                m_CalibrationData[offset].m_FacDate = newCurrentDate;
            }
            // The factory copy is sent on every call, including calls that left it unchanged.
            SetCalibrationData(cmdSetFacID, offset, 2);

            // update the current value
            m_CalibrationData[offset].m_CurValue = newValue;
            // The current copy always takes the new value together with the date computed by the
            // caller.
            m_CalibrationData[offset].m_CurDate = newCurrentDate;
            SetCalibrationData(cmdSetCurID, offset, 0);
        }
    }

    /// <summary>
    /// Reads back the result of the calibration named by WellnessCmd and stores it. Vessel heater
    /// and vial cooler runs take two readings, offset then slope; every other known run takes one.
    /// Each reading that succeeds passes through UpdateWellnessData and then the symbol update for
    /// that quantity. CheckWellnessDone calls this once when a run ends without a flagged failure.
    /// </summary>
    private void GetCalibrationData()
    {
        // One 32-byte reply buffer serves every read in this call. Each read asks for
        // m_CalibrationDataSize bytes into it.
        var returnBuf = new byte[32];
        DateTime currentDate = DateTime.Now;
        // Converts the current time to its 8-byte ToBinary form and keeps bytes 4–7 as a uint; on
        // a little-endian machine these are the high 32 bits. The low 32 bits of ticks are
        // dropped, so the stored date has a step of 2^32 ticks × 100 ns ≈ 429.5 seconds. Every
        // slot written in this call gets this same date.
        uint newCurrentDate = BitConverter.ToUInt32(BitConverter.GetBytes(currentDate.ToBinary()), 4);
        try
        {
            // Each case first fetches the device's stored result with a get command. When that
            // call returns false, nothing is stored and no symbol is refreshed. A WellnessCmd
            // value that matches no case does nothing.
            switch (WellnessCmd)
            {
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_PUMP1_FORCE_DONE:// id:4096
                    // Only the two pump cases also require IsCalibrationDone, which
                    // CheckWellnessDone sets once the device has taken up the calibration.
                    // SendGetCmd runs first either way.
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_PUMP1_FORCE_CALIB_DATA, returnBuf, m_CalibrationDataSize, 1) && IsCalibrationDone)
                    {
                        // The calibration value is the single-precision float in bytes 0–3 of the
                        // reply.
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        // This block only logs. It runs after newValue has been taken, so clearing
                        // bytes 0–3 of the buffer does not change the value that is stored.
                        if (DebugMode == true)
                        {
                            for (var i = 0; i < 4; i++)
                            {
                                returnBuf[i] = 0;
                            }

                            // With bytes 0–3 cleared, bytes 4–7 form the high half of an Int64
                            // whose low 32 bits are zero. That is the reverse of how
                            // newCurrentDate is cut down, so a date stored that way comes back to
                            // within about 429 seconds.
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToInt64(returnBuf, 0));
                            string strMsg = string.Format("Loading pump cal value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }

                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_PUMP1_FORCE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PUMP1_FORCE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PUMP1_FORCE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_PUMP1_FORCE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateLoadPumpCalSymbol();
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_PUMP2_FORCE_DONE:// id:4097
                    // This has the same gating as the loading pump.
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_PUMP2_FORCE_CALIB_DATA, returnBuf, m_CalibrationDataSize, 1) && IsCalibrationDone)
                    {
                        // Same decoding as the loading pump. The reply is read from the pump 2
                        // command, and the result goes to the pump 2 slot and symbol.
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            for (var i = 0; i < 4; i++)
                            {
                                returnBuf[i] = 0;
                            }

                            DateTime newTime = DateTime.FromBinary(BitConverter.ToInt64(returnBuf, 0));
                            string strMsg = string.Format("Dilution pump cal value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update the dilute pump calibration data in firmware
                        //Update both register and non-volatile storage
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_PUMP2_FORCE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PUMP2_FORCE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PUMP2_FORCE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_PUMP2_FORCE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateDilutePumpCalSymbol();
                    }
                    break;
                // Two separate readings, each gated on its own get command. If the offset read
                // fails, the slope read still runs, and each success updates only its own slot and
                // symbol. Unlike the pump cases, IsCalibrationDone is not checked here.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_VESSEL_HEATER_DONE:// id: 4098
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_VESSEL_HEATER_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Vessel Heater offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update both register and non-volatile storgae
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_OFFSET_CURRENT_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_OFFSET_PREVIOUS_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_OFFSET_FACTORY_DATA,
                                          (int)Enums.CalibrationDataOffset.CAL_OFFSET_VESSEL_HEATER_OFFSET,
                                          newValue,
                                          newCurrentDate);
                        // The offset symbol is refreshed as soon as the offset slot is stored,
                        // before the slope is requested.
                        UpdateVesselHeaterOffsetCalSymbol();
                    }
                    // The slope reply is read into the same buffer and overwrites the offset
                    // reply, which is no longer needed by this point.
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_VESSEL_HEATER_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Vessel Heater slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update both register and non-volatile storgae
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_SLOPE_CURRENT_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_SLOPE_PREVIOUS_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VESSEL_HEATER_SLOPE_FACTORY_DATA,
                                          (int)Enums.CalibrationDataOffset.CAL_OFFSET_VESSEL_HEATER_SLOPE,
                                          newValue,
                                          newCurrentDate);
                        UpdateVesselHeaterSlopeCalSymbol();
                    }
                    break;
                // Follows the same two-step offset-then-slope pattern as the vessel heater, using
                // the vial cooler's commands and slots.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_VIAL_COOLER_DONE:// id: 4099
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_VIAL_COOLER_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Vial Cooler offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update both register and non-volatile storgae
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_OFFSET_CURRENT_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_OFFSET_PREVIOUS_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_OFFSET_FACTORY_DATA,
                                          (int)Enums.CalibrationDataOffset.CAL_OFFSET_VIAL_COOLER_OFFSET,
                                          newValue,
                                          newCurrentDate);
                        UpdateVialCoolerOffsetCalSymbol();
                    }
                    // The slope read does not depend on the offset read above; either can succeed
                    // alone.
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_VIAL_COOLER_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Vial Cooler slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update both register and non-volatile storgae
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_SLOPE_CURRENT_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_SLOPE_PREVIOUS_DATA,
                                          (ushort)Enums.ID_CMD.CMD_SET_VIAL_COOLER_SLOPE_FACTORY_DATA,
                                          (int)Enums.CalibrationDataOffset.CAL_OFFSET_VIAL_COOLER_SLOPE,
                                          newValue,
                                          newCurrentDate);
                        UpdateVialCoolerSlopeCalSymbol();
                    }
                    break;
                // Pressure slope and pressure offset are separate runs with their own command ids.
                // Each stores one value.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_PRESSURE_SLOPE_DONE:// id: 4100
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_PRESSURE_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Pressure slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_PRESSURE_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PRESSURE_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PRESSURE_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_PRESSURE_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdatePressuteTransSlopeCalSymbol();
                    }
                    break;
                // Takes one offset reading. The pressure slope is not touched by this run.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_PRESSURE_OFFSET_DONE:// id: 4101
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_PRESSURE_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Pressure offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_PRESSURE_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PRESSURE_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_PRESSURE_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_PRESSURE_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdatePressuteTransOffsetCalSymbol();
                    }
                    break;
                // The flow sensor runs share the two symbol updaters and pass the sensor as an
                // index. Here 0 selects sensor 1; the sensor 2 cases pass 1.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_FLOW_SENSOR1_SLOPE_DONE:// id: 4102
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_FLOW_SENSOR1_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("FlowSensor1 slope = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_FLOW_SENSOR1_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateFlowSensorSlopeCalSymbol(0);
                    }
                    break;
                // Offset for sensor 1. The slope slot of the same sensor is left as it is.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_FLOW_SENSOR1_OFFSET_DONE:// id: 4103
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_FLOW_SENSOR1_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Flow Sensor 1 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR1_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_FLOW_SENSOR1_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateFlowSensorOffsetCalSymbol(0);
                    }
                    break;
                // Sensor 2 slope, stored in its own slot. It passes index 1 to the shared slope
                // symbol updater.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_FLOW_SENSOR2_SLOPE_DONE:// id: 4104
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_FLOW_SENSOR2_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("FlowSensor2 slope = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_FLOW_SENSOR2_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateFlowSensorSlopeCalSymbol(1);
                    }
                    break;
                // Sensor 2 offset, passing index 1 to the shared offset symbol updater.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_FLOW_SENSOR2_OFFSET_DONE:// id: 4105
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_FLOW_SENSOR2_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Flow Sensor 2 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_FLOW_SENSOR2_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_FLOW_SENSOR2_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateFlowSensorOffsetCalSymbol(1);
                    }
                    break;
                // For the analog inputs, each offset id is one above its slope id (4107 and 4106
                // for input 1). The order of the case labels does not affect which case matches.
                // Inputs 1 to 4 pass indexes 0 to 3 to the shared symbol updaters.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT1_OFFSET_DONE:// id: 4107
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT1_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 1 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT1_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputOffsetCalSymbol(0);
                    }
                    break;
                // Slope of analog input 1, passing index 0 like its offset case.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT1_SLOPE_DONE:// id: 4106
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT1_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 1 slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT1_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT1_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputSlopeCalSymbol(0);
                    }
                    break;
                // Analog input 2 uses index 1 in both its offset and slope cases.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT2_OFFSET_DONE:// id: 4109
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT2_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 2 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT2_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputOffsetCalSymbol(1);
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT2_SLOPE_DONE:// id: 4108
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT2_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 2 slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT2_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT2_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputSlopeCalSymbol(1);
                    }
                    break;
                // Analog input 3 uses index 2 in both its offset and slope cases.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT3_OFFSET_DONE:// id: 4111
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT3_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 3 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT3_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputOffsetCalSymbol(2);
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT3_SLOPE_DONE:// id: 4110
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT3_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 3 slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT3_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT3_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputSlopeCalSymbol(2);
                    }
                    break;
                // Analog input 4 uses index 3 in both its offset and slope cases.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT4_OFFSET_DONE:// id: 4113
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT4_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 4 offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT4_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputOffsetCalSymbol(3);
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ANALOG_INPUT4_SLOPE_DONE:// id: 4112
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ANALOG_INPUT4_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Analog Input 4 slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ANALOG_INPUT4_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ANALOG_INPUT4_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAnalogInputSlopeCalSymbol(3);
                    }
                    break;
                // Ambient temperature runs, offset (4115) and slope (4114), each store one value.
                // Their symbol updaters take no index.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_AMBIENT_TEMP_OFFSET_DONE:// id: 4115
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_AMBIENT_TEMP_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Ambient temperature offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_AMBIENT_TEMP_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAmbientOffsetCalSymbol();
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_AMBIENT_TEMP_SLOPE_DONE:// id: 4114
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_AMBIENT_TEMP_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Ambient temperature slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_AMBIENT_TEMP_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_AMBIENT_TEMP_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateAmbientSlopeCalSymbol();
                    }
                    break;
                // Enclosure temperature runs follow the same single-reading pattern as ambient
                // temperature, with their own ids and slots.
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ENCLOSURE_TEMP_OFFSET_DONE:// id: 4117
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ENCLOSURE_TEMP_OFFSET_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Enclosure temperature offset value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_OFFSET_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_OFFSET_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_OFFSET_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ENCLOSURE_TEMP_OFFSET,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateEnclosureOffsetCalSymbol();
                    }
                    break;
                case (uint)Enums.ID_CMD_TYPE.CMD_WELLNESS_ENCLOSURE_TEMP_SLOPE_DONE:// id: 4116
                    if (Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_ENCLOSURE_TEMP_SLOPE_DATA, returnBuf, m_CalibrationDataSize, 1))
                    {
                        float newValue = BitConverter.ToSingle(returnBuf, 0);
                        if (DebugMode == true)
                        {
                            DateTime newTime = DateTime.FromBinary(BitConverter.ToUInt32(returnBuf, 4));
                            string strMsg = string.Format("Enclosure temperature slope value = {0}, date = {1}",
                                                           newValue, newTime.ToShortDateString());
                            this.AuditMessage(AuditLevel.Info, strMsg);
                        }
                        //Update fist 8 bytes to non-volatile memory
                        UpdateWellnessData((ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_SLOPE_CURRENT_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_SLOPE_PREVIOUS_DATA,
                                           (ushort)Enums.ID_CMD.CMD_SET_ENCLOSURE_TEMP_SLOPE_FACTORY_DATA,
                                           (int)Enums.CalibrationDataOffset.CAL_OFFSET_ENCLOSURE_TEMP_SLOPE,
                                           newValue,
                                           newCurrentDate);

                        // write back calibration data in firmware
                        UpdateEnclosureSlopeCalSymbol();
                    }
                    break;
            }
        }
        catch (SEHException exp)
        {
            // An SEHException is logged at Serious through Device, with its stack trace at Debug.
            // Slots already written earlier in this call keep their new values.
            Device.AuditMessage(AuditLevel.Serious, exp.Message);
            Device.AuditMessage(AuditLevel.Debug, exp.StackTrace);
            // network may loss its connection so Let's Disconnect driver first to avoid
            // the exception again.
            Driver.Comm.Disconnect();
        }
        catch (Exception exp)
        {
            // Any other exception is logged at Info and not rethrown. The caller carries on, so
            // CheckWellnessDone still clears the failure flag and ends the run after this returns.
            Device.AuditMessage(AuditLevel.Info, exp.Message);
        }
    }

    /// <summary>
    /// A run counts as active whenever WellnessCmd holds anything other than INVALID_COMMAND. In
    /// this code only SetCalibrationStatus changes it.
    /// </summary>
    internal bool IsCalibrationRunning => INVALID_COMMAND != this.WellnessCmd;

    /// <summary>
    /// Starts or ends a run and always logs the message at Info. A real command id puts m_OpMode
    /// into calibration mode and clears IsCalibrationDone, so CheckWellnessDone waits for the
    /// device to take up the run. INVALID_COMMAND ends the run and sets IsCalibrationDone. m_OpMode
    /// is not changed in that case; CheckWellnessDone resets it before calling here.
    /// </summary>
    private void SetCalibrationStatus(string message, uint cmdID)
    {
        WellnessCmd = cmdID;
        Device.AuditMessage(AuditLevel.Info, message);
        if (INVALID_COMMAND != cmdID)
        {
            this.m_OpMode = WellnessOperation.OPMODE_CALIB;
            this.IsCalibrationDone = false;
        }
        else
        {
            this.IsCalibrationDone = true;
        }
    }

    /// <summary>
    /// Polls the device while a calibration is running. When the device is back in direct control
    /// after it took up the calibration, it reads and stores the new values once, unless an error
    /// marked the run as failed.
    /// </summary>
    internal void CheckWellnessDone()
    {
        // Returns at once when no run is active, so no calibration queries go to the device
        // between runs.
        if (!IsCalibrationRunning)
            return;

        var temp = new byte[32];
        // The device mode is read by sending CMD_SET_CALIBRATION through the get path. The mode is
        // the 16-bit value in bytes 0–1 of the reply.
        this.Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_SET_CALIBRATION, temp, 2, 1);
        var realMode = (WellnessOperation)BitConverter.ToUInt16(temp, 0);

        this.Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_GET_CALIBRATION, temp, 2, 1);
        var realCal = BitConverter.ToUInt16(temp, 0);

        // Any mode other than direct control means the device has taken up the calibration
        // command (the wellness command is done) and not finished, so the next poll checks again.
        if (realMode != WellnessOperation.OPMODE_DIRECTCTRL)
        {
            // The flag stays set across polls until SetCalibrationStatus starts another run. Once
            // the device returns to direct control, the branch below can end the run, and the pump
            // cases of GetCalibrationData accept their reading.
            IsCalibrationDone = true;
            return;
        }

        // Direct control before the device took up the calibration (its start command may still
        // wait in the run queue behind a delivery, a delay or earlier sets) ends nothing.
        if (this.m_OpMode == WellnessOperation.OPMODE_CALIB && IsCalibrationDone)
        {
            // Leaving calibration mode before reading the data means this branch cannot run twice
            // for one run.
            this.m_OpMode = WellnessOperation.OPMODE_DIRECTCTRL; // exit calibration mode
            // If ReportError flagged a calibration-range error during the run, the device's values
            // are not read or stored. The run still ends below.
            if (!IsCalibrationFail)
                GetCalibrationData();

            // The failure flag is cleared here so that the next run starts without a failure
            // carried over from this one.
            IsCalibrationFail = false;
            if (IsCalibrationDone)
            {
                // Passing INVALID_COMMAND clears WellnessCmd. IsCalibrationRunning then turns
                // false, and later polls return at the top.
                SetCalibrationStatus(Properties.Resources.MSG_CAL_CALIBRATION_DONE, INVALID_COMMAND);
            }
        }
    }


    /// <summary>
    /// One poll step, run entirely under Driver.DataLock so that its steps do not interleave with
    /// other code holding that lock. Nothing happens while disconnected. The first connected poll
    /// only initializes the module variables; regular work begins on the next poll.
    /// </summary>
    internal void ProcessDeviceTask()
    {
        lock (Driver.DataLock)
        {
            if (this.IsConnected)
            {
                if (!this.m_InitializeModule)
                {
                    // The flag is set before initialization runs, and nothing in this method
                    // clears it again.
                    this.m_InitializeModule = true;
                    InitModuleVariables();
                }
                else
                {
                    ProcessSendQueue();
                    UpdateDeviceStatus();
                    UpdateDeviceErrorStatus();
                    // Error status is updated before the calibration check. A calibration-range
                    // error reported in this poll can therefore set IsCalibrationFail before
                    // CheckWellnessDone decides whether to read the results.
                    CheckWellnessDone();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the error lists from the device's error report and logs changes. The 400-byte
    /// buffer holds the 2-byte count plus up to 99 four-byte records.
    /// </summary>
    internal void UpdateDeviceErrorStatus()
    {
        var tempBuffer = new byte[400];
        // The snapshot must come first. AddError looks for a reported code only in the inactive
        // list, so an error still present must be moved there to be matched and keep its counts.
        TakeSnapshot();
        // If the read fails, every error stays in the inactive list. No reporting or clear
        // counting happens in this poll.
        if (this.Driver.Comm.SendGetCmd((ushort)Enums.ID_CMD.CMD_SET_ERROR_STATUS, tempBuffer, 400))
        {
            AddErrorsFromBuffer(tempBuffer);
            ReportError();
        }
    }

    /// <summary>
    /// Moves every active error, counts included, to the inactive list and empties the active list.
    /// Only errors that AddError finds in this poll's report return to the active list.
    /// </summary>
    private void TakeSnapshot()
    {
        for (var i = 0; i < m_VecActiveErrors.Count; i++)
        {
            var error = (ModuleErrorCount)m_VecActiveErrors[i]!;
            m_VecInactiveErrors.Add(error);
        }
        m_VecActiveErrors.Clear();
    }

    /*****************************************************************************
      Function: AddErrorsFromBuffer()
      Explain:  Parse the error buffer to find error codes and add them to the
                list of errors.
      Input:    char *errorBuffer - error buffer from the device
      Output:   none
      Return:   none
    *****************************************************************************/
    private void AddErrorsFromBuffer(byte [] errorBuffer)
    {
        // The buffer starts with a 16-bit error count, followed by 4-byte records: the code at 2 +
        // 4i and the severity at 4 + 4i. For example, record i = 2 has its code in bytes 10–11 and
        // its severity in bytes 12–13. A count of zero adds nothing.
        var numErrors = BitConverter.ToUInt16(errorBuffer, 0);
        for (var i = 0; i < numErrors; i++)
        {
            var errCode = BitConverter.ToUInt16(errorBuffer, 2 + i * 4);
            var serverity = BitConverter.ToUInt16(errorBuffer, 4 + i * 4);
            // When one report lists the same code twice, the first occurrence takes the inactive
            // entry. The second finds none left in the inactive list and goes down the new-entry
            // path.
            AddError(errCode, serverity);
        }
    }

    /*****************************************************************************
      Function: AddError()
      Explain:  Search through the error list for the code.  Increment the count
                if it is found.  Add it to the list if it is not found.
      Input:    unsigned short int errorCode - code to add to list
      Output:   none
      Return:   none
    *****************************************************************************/
    private void AddError(ushort errorCode, ushort serverity)
    {
        // The search stops at the first match. Removing at i inside the loop is harmless because
        // found ends the loop right after.
        var found = false;
        for (var i = 0; i < m_VecInactiveErrors.Count && !found; i++)
        {
            var e = (ModuleErrorCount)m_VecInactiveErrors[i]!;
            if (e.ErrorCode == errorCode)
            {
                // RepeatCount counts reports since the entry was last reset. Setting ClearCount to
                // 0 restarts the count of quiet polls needed before a clear is announced.
                e.RepeatCount++;
                e.ClearCount = 0;
                m_VecActiveErrors.Add(e);
                m_VecInactiveErrors.RemoveAt(i);
                found = true;
            }
        }

        // A code with no inactive entry has never been seen, or is a second copy in this report.
        // Entries are never removed from both lists in this code, so a known code is always found
        // in one of them.
        if (!found)
        {
            // The message table is indexed from 1, so code 1 uses m_ErrorMessages[0]. Code 0 and
            // codes at or above m_MaxErrorCode are never tracked, so they are logged again on every
            // poll that reports them.
            if (errorCode > 0 && errorCode < this.m_MaxErrorCode)
            {
                // A new entry starts with RepeatCount 1 and the severity from this report. A later
                // report of the same code keeps the severity stored here.
                m_VecActiveErrors.Add(new ModuleErrorCount(errorCode,
                                                      this.m_ErrorMessages[errorCode - 1], 1u, serverity));
            }
            else
            {
                // Unknown codes get only this Info message. It is repeated on every poll that
                // reports them.
                string strMsg = string.Format(Properties.Resources.MSG_Unknow_ErrorCode, errorCode);
                this.AuditMessage(AuditLevel.Info, strMsg);
            }
        }
    }


    /*****************************************************************************
      Function: ReportError()
      Explain:  Perform error reporting actions
      Input:    none
      Output:   none
      Return:   none
    *****************************************************************************/
    private void ReportError()
    {
        // Walks this poll's active errors. During a run it checks for calibration failures, then
        // logs each error at a level set by its severity.
        for (var i = 0; i < m_VecActiveErrors.Count; i++)
        {
            var error = (ModuleErrorCount)m_VecActiveErrors[i]!;

            // The bounds are inclusive. This is the only place in this code that sets the failure
            // flag, and CheckWellnessDone clears it when the run ends.
            if (IsCalibrationRunning)
            {
                if (error.ErrorCode >= m_Error23PressureOffset &&
                    error.ErrorCode <= m_Error34AnalogInput4Slope)
                {
                    this.IsCalibrationFail = true;
                }

                if (error.ErrorCode >= m_Error3CAmbientTemperature &&
                    error.ErrorCode <= m_Error3FEnclosureTemperature)
                {
                    this.IsCalibrationFail = true;
                }
            }

            // Limits repeated logging. If m_MaxRepeats were 3, an error reported on five polls in
            // a row would be logged on the first three and stay silent on the last two.
            if (error.RepeatCount <= m_MaxRepeats)
            {
                // Critical and serious severities both map to Serious. A severity value outside
                // these five cases is not logged.
                switch ((DeviceErrorCode)error.ServerityCode)
                {
                    case DeviceErrorCode.ES_INFORMATIONAL:
                        AuditMessage(AuditLevel.Info, error.StrMessage);
                        break;
                    case DeviceErrorCode.ES_WARNING:
                        AuditMessage(AuditLevel.Warning, error.StrMessage);
                        break;
                    case DeviceErrorCode.ES_ERROR:
                        AuditMessage(AuditLevel.Error, error.StrMessage);
                        break;
                    case DeviceErrorCode.ES_SERIOUS:
                        AuditMessage(AuditLevel.Serious, error.StrMessage);
                        break;
                    case DeviceErrorCode.ES_CRITICAL:
                        AuditMessage(AuditLevel.Serious, error.StrMessage);
                        break;
                }
            }
        }

        // Clear log if all clear
        for (var i = 0; i < m_VecInactiveErrors.Count; i++)
        {
            var error = (ModuleErrorCount)m_VecInactiveErrors[i]!;
            // Inactive entries are errors not reported in this poll. With m_MinClears at 2, an
            // error missing for two polls has RepeatCount reset to 0 and its clear logged once;
            // after that it is skipped. If it comes back, it starts again at 1 and is logged as
            // before. If it comes back before the clear, ClearCount returns to 0 and its repeat
            // count carries on.
            if (error.RepeatCount > 0)
            {
                error.ClearCount++;
                if (error.ClearCount >= m_MinClears)
                {
                    error.RepeatCount = 0;
                    string strMsg = string.Format(Properties.Resources.MSG_Clear_Error, error.StrMessage);
                    AuditMessage(AuditLevel.Info, strMsg);
                }
            }
        }
    }

    internal void SetCalibrationCommand(ushort cmdID, float value, ulong date)
    {
        var buffer = new byte[4];
        buffer = BitConverter.GetBytes(value);

        var temp = new byte[4];
        temp = BitConverter.GetBytes(date);

        var sendBuf = new byte[8];
        for (var i = 0; i < sendBuf.Length; i++)
        {
            if (i < sendBuf.Length / 2)
            {
                sendBuf[i] = buffer[i];
            }
            else
            {
                sendBuf[i] = temp[i - sendBuf.Length / 2];
            }
        }
    }

    /// <summary>
    /// Reads the command's "Value" and "Date" arguments into fVal and lVal. Each output keeps its
    /// incoming value when the argument has no value or is not of the expected kind. The double is
    /// narrowed to float, so 0.1 becomes the nearest float, 0.100000001. The integer date is cast
    /// to ulong.
    /// </summary>
    internal void GetCommandParameter(CommandEventArgs args, ICommand cmd, ref float fVal, ref ulong lVal)
    {
        var dvPara = args.ParameterValue(cmd.FindParameter("Value")) as IDoubleParameterValue;
        if (dvPara != null)
        {
            if (dvPara.Value != null)
            {
                fVal = (float)dvPara.Value; // value
            }
        }

        var date = args.ParameterValue(cmd.FindParameter("Date")) as IIntParameterValue;
        if (date != null)
        {
            if (date.Value != null)
            {
                lVal = (ulong)date.Value; // date
            }
        }
    }
    #endregion

    #region Register parameters from external
    /// <summary>
    /// Returns the stored m_DDK reference.
    /// </summary>
    internal IDDK DDK => this.m_DDK;

    /// <summary>
    /// Returns the stored m_CmDevice. GetCalibrationData and SetCalibrationStatus log through it.
    /// </summary>
    internal IDevice Device => this.m_CmDevice;
    /// <summary>
    /// Returns the element of m_Relay at index. RelayInstalled reads m_RelayOption at the same
    /// index.
    /// </summary>
    internal IntegralSPRelay Relay(int index)
    {
        return this.m_Relay[index];
    }

    internal bool RelayInstalled(int index)
    {
        return this.m_RelayOption[index];
    }

    /// <summary>
    /// Returns the element of m_Input at index.
    /// </summary>
    internal IntegralSPInput TTL(int index)
    {
        return this.m_Input[index];
    }

    /// <summary>
    /// Returns the element of m_AnalogInput at index.
    /// </summary>
    internal IntegralSPAnalogInput AnalogInput(int index)
    {
        return this.m_AnalogInput[index];
    }

    /// <summary>
    /// Returns the element of m_Solenoid at index. SolenoidInstalled reads m_SolenoidOption at the
    /// same index.
    /// </summary>
    internal IntegralSPSolenoid Solenoid(int index)
    {
        return this.m_Solenoid[index];
    }

    internal bool SolenoidInstalled(int index)
    {
        return this.m_SolenoidOption[index];
    }

    /// <summary>
    /// Index 0 selects sensor 1. Every other index, including negative ones and 2, selects sensor
    /// 2.
    /// </summary>
    internal FlowSensorCalibration FlowSensorCalib(int index)
    {
        if (index == 0)
        {
            return m_FlowSensor1Calib;
        }
        else
        {
            return m_FlowSensor2Calib;
        }
    }

    internal PressureTransducerCalibration PresTransCalib()
    {
        return this.m_PressureTransducerCalib;
    }

    internal PumpCalibration LoadingPumpCalib()
    {
        return this.m_LoadingPumpCalib;
    }

    internal PumpCalibration DilutionPumpCalib()
    {
        return this.m_DilutionPumpCalib;
    }

    internal VesselHeaterCalibration VesselHeaterCalib()
    {
        return this.m_VesselHeaterCalib;
    }

    internal VialCoolerCalibration VialCoolerCalib()
    {
        return this.m_VialCoolerCalib;
    }

    /// <summary>
    /// Returns the element of m_UserAnalogInputCalib at index.
    /// </summary>
    internal UserAnalogInputCalibration AnalogInputCalib(int index)
    {
        return this.m_UserAnalogInputCalib[index];
    }

    internal AmbientTemperatureCalibration AmbientTemperatureCalib()
    {
        return this.m_AmbientTemperatureCalib;
    }

    internal EnclosureTemperatureCalibration EnclosureTemperatureCalib()
    {
        return this.m_EnclosureTemperatureCalib;
    }

    #endregion
}
