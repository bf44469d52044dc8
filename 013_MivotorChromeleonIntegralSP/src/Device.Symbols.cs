/*
 * Copies calibration records read from the instrument into the calibration symbols.
 * ReadCalibrationData sends a get command and stores the returned value and date into the current,
 * previous or factory slot of one m_CalibrationData entry. Each Update...CalSymbol method copies
 * the three slots of a fixed entry to its symbol, formatting each date through LongDateToStr.
 * Entries 0 and 1 feed the pressure transducer, 2 to 5 the two flow sensors, 6 and 7 the vessel
 * heater, 8 and 9 the vial cooler, 10 the loading pump and 11 the dilution pump. An Update method
 * shows whatever its entry holds, so it reflects the device only after the matching reads.
 */
using System;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.DDK;


namespace Mivotor.Chromeleon.IntegralSP
{
    partial class IntegralSPDevice
    {
        /// <summary>
        /// Turns a stored 32-bit date into a short date string. Zero gives "---". If the conversion
        /// throws, the message is audited and an empty string is returned.
        /// </summary>
        private string LongDateToStr(UInt32 date)
        {
            string dateStr = string.Empty;
            try
            {
                if (date <= 0)
                {
                    dateStr = "---";
                }
                else
                {
                    // The four bytes go into positions 4 to 7, so on a little-endian platform the
                    // value becomes the high half of the Int64, that is, date × 2^32. One unit of
                    // date is therefore 2^32 ticks, about 429.5 seconds. The top two bits of date
                    // land in the bits that FromBinary reads as the DateTimeKind.
                    byte[] binaryData = new byte[8];
                    byte[] dateBytes = BitConverter.GetBytes(date);
                    for (int i = 0; i < 4; i++)
                        binaryData[i + 4] = dateBytes[i];
                    DateTime dateTime = DateTime.FromBinary(BitConverter.ToInt64(binaryData, 0));
                    // Only the date part is kept, and ToShortDateString formats it in the current
                    // culture.
                    dateStr = dateTime.Date.ToShortDateString();
                }
            }
            catch (Exception ex)
            {
                AuditMessage(AuditLevel.Information, ex.Message);
            }
            return dateStr;
        }
        /// <summary>
        /// Reads one calibration record with command cmdID. The reply holds a float value in bytes
        /// 0–3 and a 32-bit date in bytes 4–7. type selects the slot: 0 for current, 1 for
        /// previous, 2 for factory; any other type discards the reply. If SendGetCmd returns false,
        /// the entry is left unchanged. offset indexes m_CalibrationData directly, so it must be a
        /// valid entry index.
        /// </summary>
        private void ReadCalibrationData(ushort cmdID, int offset, int type)
        {
            byte[] InData = new byte[32];

            // The request size is m_CalibrationDataSize, while only the first 8 bytes of the
            // 32-byte buffer are decoded.
            if (Driver.Comm.SendGetCmd(cmdID, InData, (uint)m_CalibrationDataSize))
            {
                float value = BitConverter.ToSingle(InData, 0);
                UInt32 date = BitConverter.ToUInt32(InData, 4);

                if (type == 0)  // CurDate & CurValue
                {
                    m_CalibrationData[offset].m_CurValue = value;
                    m_CalibrationData[offset].m_CurDate = date;
                }
                else if (1 == type)
                {
                    m_CalibrationData[offset].m_PrevValue = value;
                    m_CalibrationData[offset].m_PrevDate = date;
                }
                else if (2 == type)
                {
                    m_CalibrationData[offset].m_FacValue = value;
                    m_CalibrationData[offset].m_FacDate = date;
                }
            }
        }
        /// <summary>
        /// Entry 10 fills the loading pump symbol. Each date goes through LongDateToStr, so a zero
        /// date shows as "---".
        /// </summary>
        private void UpdateLoadPumpCalSymbol()
        {
            LoadingPumpCalib().CurrentValue = m_CalibrationData[10].m_CurValue;
            LoadingPumpCalib().CurrentDate = LongDateToStr(m_CalibrationData[10].m_CurDate);
            LoadingPumpCalib().PreviousValue = m_CalibrationData[10].m_PrevValue;
            LoadingPumpCalib().PreviousDate = LongDateToStr(m_CalibrationData[10].m_PrevDate);
            LoadingPumpCalib().FactoryValue = m_CalibrationData[10].m_FacValue;
            LoadingPumpCalib().FactoryDate = LongDateToStr(m_CalibrationData[10].m_FacDate);


        }
        private void UpdateDilutePumpCalSymbol()
        {
            DilutionPumpCalib().CurrentValue = m_CalibrationData[11].m_CurValue;
            DilutionPumpCalib().CurrentDate = LongDateToStr(m_CalibrationData[11].m_CurDate);
            DilutionPumpCalib().PreviousValue = m_CalibrationData[11].m_PrevValue;
            DilutionPumpCalib().PreviousDate = LongDateToStr(m_CalibrationData[11].m_PrevDate);
            DilutionPumpCalib().FactoryValue = m_CalibrationData[11].m_FacValue;
            DilutionPumpCalib().FactoryDate = LongDateToStr(m_CalibrationData[11].m_FacDate);
        }


        /// <summary>
        /// Entry 0 fills the offset fields of the pressure transducer symbol; the method below
        /// fills the slope fields of the same symbol from entry 1.
        /// </summary>
        private void UpdatePressuteTransOffsetCalSymbol()
        {
            PresTransCalib().PresTranOffsetCurValue = m_CalibrationData[0].m_CurValue;
            PresTransCalib().PresTranOffsetCurDate = LongDateToStr(m_CalibrationData[0].m_CurDate);
            PresTransCalib().PresTranOffsetPrevValue = m_CalibrationData[0].m_PrevValue;
            PresTransCalib().PresTranOffsetPrevDate = LongDateToStr(m_CalibrationData[0].m_PrevDate);
            PresTransCalib().PresTranOffsetFacValue = m_CalibrationData[0].m_FacValue;
            PresTransCalib().PresTranOffsetFacDate = LongDateToStr(m_CalibrationData[0].m_FacDate);
        }
        private void UpdatePressuteTransSlopeCalSymbol()
        {
            PresTransCalib().PresTranSlopeCurValue = m_CalibrationData[1].m_CurValue;
            PresTransCalib().PresTranSlopeCurDate = LongDateToStr(m_CalibrationData[1].m_CurDate);
            PresTransCalib().PresTranSlopePrevValue = m_CalibrationData[1].m_PrevValue;
            PresTransCalib().PresTranSlopePrevDate = LongDateToStr(m_CalibrationData[1].m_PrevDate);
            PresTransCalib().PresTranSlopeFacValue = m_CalibrationData[1].m_FacValue;
            PresTransCalib().PresTranSlopeFacDate = LongDateToStr(m_CalibrationData[1].m_FacDate);
        }
        private void UpdateVesselHeaterOffsetCalSymbol()
        {
            VesselHeaterCalib().VesselHeaterOffsetCurValue = m_CalibrationData[6].m_CurValue;
            VesselHeaterCalib().VesselHeaterOffsetCurDate = LongDateToStr(m_CalibrationData[6].m_CurDate);
            VesselHeaterCalib().VesselHeaterOffsetPrevValue = m_CalibrationData[6].m_PrevValue;
            VesselHeaterCalib().VesselHeaterOffsetPrevDate = LongDateToStr(m_CalibrationData[6].m_PrevDate);
            VesselHeaterCalib().VesselHeaterOffsetFacValue = m_CalibrationData[6].m_FacValue;
            VesselHeaterCalib().VesselHeaterOffsetFacDate = LongDateToStr(m_CalibrationData[6].m_FacDate);
        }
        private void UpdateVesselHeaterSlopeCalSymbol()
        {
            VesselHeaterCalib().VesselHeaterSlopeCurValue = m_CalibrationData[7].m_CurValue;
            VesselHeaterCalib().VesselHeaterSlopeCurDate = LongDateToStr(m_CalibrationData[7].m_CurDate);
            VesselHeaterCalib().VesselHeaterSlopePrevValue = m_CalibrationData[7].m_PrevValue;
            VesselHeaterCalib().VesselHeaterSlopePrevDate = LongDateToStr(m_CalibrationData[7].m_PrevDate);
            VesselHeaterCalib().VesselHeaterSlopeFacValue = m_CalibrationData[7].m_FacValue;
            VesselHeaterCalib().VesselHeaterSlopeFacDate = LongDateToStr(m_CalibrationData[7].m_FacDate);
        }
        private void UpdateVialCoolerOffsetCalSymbol()
        {
            VialCoolerCalib().VialCoolerOffsetCurValue = m_CalibrationData[8].m_CurValue;
            VialCoolerCalib().VialCoolerOffsetCurDate = LongDateToStr(m_CalibrationData[8].m_CurDate);
            VialCoolerCalib().VialCoolerOffsetPrevValue = m_CalibrationData[8].m_PrevValue;
            VialCoolerCalib().VialCoolerOffsetPrevDate = LongDateToStr(m_CalibrationData[8].m_PrevDate);
            VialCoolerCalib().VialCoolerOffsetFacValue = m_CalibrationData[8].m_FacValue;
            VialCoolerCalib().VialCoolerOffsetFacDate = LongDateToStr(m_CalibrationData[8].m_FacDate);
        }
        private void UpdateVialCoolerSlopeCalSymbol()
        {
            VialCoolerCalib().VialCoolerSlopeCurValue = m_CalibrationData[9].m_CurValue;
            VialCoolerCalib().VialCoolerSlopeCurDate = LongDateToStr(m_CalibrationData[9].m_CurDate);
            VialCoolerCalib().VialCoolerSlopePrevValue = m_CalibrationData[9].m_PrevValue;
            VialCoolerCalib().VialCoolerSlopePrevDate = LongDateToStr(m_CalibrationData[9].m_PrevDate);
            VialCoolerCalib().VialCoolerSlopeFacValue = m_CalibrationData[9].m_FacValue;
            VialCoolerCalib().VialCoolerSlopeFacDate = LongDateToStr(m_CalibrationData[9].m_FacDate);
        }
        /// <summary>
        /// index 0 uses entry 2 and index 1 uses entry 4; any other index changes nothing. The
        /// slope method below uses entries 3 and 5 in the same way.
        /// </summary>
        private void UpdateFlowSensorOffsetCalSymbol(int index)
        {
            if (index == 0)
            {
                FlowSensorCalib(0).FlowSensorOffsetCurValue = m_CalibrationData[2].m_CurValue;
                FlowSensorCalib(0).FlowSensorOffsetCurDate = LongDateToStr(m_CalibrationData[2].m_CurDate);
                FlowSensorCalib(0).FlowSensorOffsetPrevValue = m_CalibrationData[2].m_PrevValue;
                FlowSensorCalib(0).FlowSensorOffsetPrevDate = LongDateToStr(m_CalibrationData[2].m_PrevDate);
                FlowSensorCalib(0).FlowSensorOffsetFacValue = m_CalibrationData[2].m_FacValue;
                FlowSensorCalib(0).FlowSensorOffsetFacDate = LongDateToStr(m_CalibrationData[2].m_FacDate);
            }
            else if (1 == index)
            {
                FlowSensorCalib(1).FlowSensorOffsetCurValue = m_CalibrationData[4].m_CurValue;
                FlowSensorCalib(1).FlowSensorOffsetCurDate = LongDateToStr(m_CalibrationData[4].m_CurDate);
                FlowSensorCalib(1).FlowSensorOffsetPrevValue = m_CalibrationData[4].m_PrevValue;
                FlowSensorCalib(1).FlowSensorOffsetPrevDate = LongDateToStr(m_CalibrationData[4].m_PrevDate);
                FlowSensorCalib(1).FlowSensorOffsetFacValue = m_CalibrationData[4].m_FacValue;
                FlowSensorCalib(1).FlowSensorOffsetFacDate = LongDateToStr(m_CalibrationData[4].m_FacDate);
            }
        }
        private void UpdateFlowSensorSlopeCalSymbol(int index)
        {
            if (index == 0)
            {
                FlowSensorCalib(0).FlowSensorSlopeCurValue = m_CalibrationData[3].m_CurValue;
                FlowSensorCalib(0).FlowSensorSlopeCurDate = LongDateToStr(m_CalibrationData[3].m_CurDate);
                FlowSensorCalib(0).FlowSensorSlopePrevValue = m_CalibrationData[3].m_PrevValue;
                FlowSensorCalib(0).FlowSensorSlopePrevDate = LongDateToStr(m_CalibrationData[3].m_PrevDate);
                FlowSensorCalib(0).FlowSensorSlopeFacValue = m_CalibrationData[3].m_FacValue;
                FlowSensorCalib(0).FlowSensorSlopeFacDate = LongDateToStr(m_CalibrationData[3].m_FacDate);
            }
            else if (1 == index)
            {
                FlowSensorCalib(1).FlowSensorSlopeCurValue = m_CalibrationData[5].m_CurValue;
                FlowSensorCalib(1).FlowSensorSlopeCurDate = LongDateToStr(m_CalibrationData[5].m_CurDate);
                FlowSensorCalib(1).FlowSensorSlopePrevValue = m_CalibrationData[5].m_PrevValue;
                FlowSensorCalib(1).FlowSensorSlopePrevDate = LongDateToStr(m_CalibrationData[5].m_PrevDate);
                FlowSensorCalib(1).FlowSensorSlopeFacValue = m_CalibrationData[5].m_FacValue;
                FlowSensorCalib(1).FlowSensorSlopeFacDate = LongDateToStr(m_CalibrationData[5].m_FacDate);
            }
        }
    }
}
