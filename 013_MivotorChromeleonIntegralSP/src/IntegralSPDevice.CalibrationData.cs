/*
 * Copies stored calibration records into the per-sensor calibration symbols, and wraps device
 * status symbols as typed properties. At start-up, InitCalibrationData visits each calibration
 * group whose symbol exists on the driver's main object. For each offset or slope record it issues
 * three ReadCalibrationData calls and then calls the matching Update method. That method copies
 * the current, previous and factory value and date from one m_CalibrationData entry into the
 * symbol. The array is shared state with fixed indices that the read calls and update methods must
 * agree on, and most property getters here turn a missing symbol value into 0.
 */
using System.Collections;
using Mivotor.Diagnostics;
using Mivotor.Chromeleon.DDK;
using Mivotor.Chromeleon.CIP;
using Mivotor.Chromeleon.Symbols;
using Mivotor.Chromeleon.Log;

namespace Mivotor.Chromeleon.IntegralSP {
   internal partial class IntegralSPDevice
   {
      /// <summary>
      /// Input index i maps to offset entry 12 + 2*i, so inputs 0 to 3 read entries 12, 14, 16 and
      /// 18. The slope record for the same input sits at the next odd entry. An index outside 0 to
      /// 3 matches no case, and because the switch has no default, no symbol is written.
      /// </summary>
      private void UpdateAnalogInputOffsetCalSymbol(int index)
      {
         switch (index)
         {
            case 0:
               // Each of the three value/date pairs comes from the same entry, and every stored
               // date is passed through LongDateToStr before it reaches the symbol, so the symbol
               // holds dates only in string form.
               AnalogInputCalib(0).AnalogInputOffsetCurValue = m_CalibrationData[12].m_CurValue;
               AnalogInputCalib(0).AnalogInputOffsetCurDate = LongDateToStr(m_CalibrationData[12].m_CurDate);
               AnalogInputCalib(0).AnalogInputOffsetPrevValue = m_CalibrationData[12].m_PrevValue;
               AnalogInputCalib(0).AnalogInputOffsetPrevDate = LongDateToStr(m_CalibrationData[12].m_PrevDate);
               AnalogInputCalib(0).AnalogInputOffsetFacValue = m_CalibrationData[12].m_FacValue;
               AnalogInputCalib(0).AnalogInputOffsetFacDate = LongDateToStr(m_CalibrationData[12].m_FacDate);
               break;
            case 1:
               AnalogInputCalib(1).AnalogInputOffsetCurValue = m_CalibrationData[14].m_CurValue;
               AnalogInputCalib(1).AnalogInputOffsetCurDate = LongDateToStr(m_CalibrationData[14].m_CurDate);
               AnalogInputCalib(1).AnalogInputOffsetPrevValue = m_CalibrationData[14].m_PrevValue;
               AnalogInputCalib(1).AnalogInputOffsetPrevDate = LongDateToStr(m_CalibrationData[14].m_PrevDate);
               AnalogInputCalib(1).AnalogInputOffsetFacValue = m_CalibrationData[14].m_FacValue;
               AnalogInputCalib(1).AnalogInputOffsetFacDate = LongDateToStr(m_CalibrationData[14].m_FacDate);
               break;
            case 2:
               AnalogInputCalib(2).AnalogInputOffsetCurValue = m_CalibrationData[16].m_CurValue;
               AnalogInputCalib(2).AnalogInputOffsetCurDate = LongDateToStr(m_CalibrationData[16].m_CurDate);
               AnalogInputCalib(2).AnalogInputOffsetPrevValue = m_CalibrationData[16].m_PrevValue;
               AnalogInputCalib(2).AnalogInputOffsetPrevDate = LongDateToStr(m_CalibrationData[16].m_PrevDate);
               AnalogInputCalib(2).AnalogInputOffsetFacValue = m_CalibrationData[16].m_FacValue;
               AnalogInputCalib(2).AnalogInputOffsetFacDate = LongDateToStr(m_CalibrationData[16].m_FacDate);
               break;
            case 3:
               AnalogInputCalib(3).AnalogInputOffsetCurValue = m_CalibrationData[18].m_CurValue;
               AnalogInputCalib(3).AnalogInputOffsetCurDate = LongDateToStr(m_CalibrationData[18].m_CurDate);
               AnalogInputCalib(3).AnalogInputOffsetPrevValue = m_CalibrationData[18].m_PrevValue;
               AnalogInputCalib(3).AnalogInputOffsetPrevDate = LongDateToStr(m_CalibrationData[18].m_PrevDate);
               AnalogInputCalib(3).AnalogInputOffsetFacValue = m_CalibrationData[18].m_FacValue;
               AnalogInputCalib(3).AnalogInputOffsetFacDate = LongDateToStr(m_CalibrationData[18].m_FacDate);
               break;
         }
      }

      /// <summary>
      /// Same layout as the offset update but reading the odd entries 13 + 2*i; for example, input
      /// 2 reads entry 17. An index outside 0 to 3 writes nothing.
      /// </summary>
      private void UpdateAnalogInputSlopeCalSymbol(int index)
      {
         switch (index)
         {
            case 0:
               AnalogInputCalib(0).AnalogInputSlopeCurValue = m_CalibrationData[13].m_CurValue;
               AnalogInputCalib(0).AnalogInputSlopeCurDate = LongDateToStr(m_CalibrationData[13].m_CurDate);
               AnalogInputCalib(0).AnalogInputSlopePrevValue = m_CalibrationData[13].m_PrevValue;
               AnalogInputCalib(0).AnalogInputSlopePrevDate = LongDateToStr(m_CalibrationData[13].m_PrevDate);
               AnalogInputCalib(0).AnalogInputSlopeFacValue = m_CalibrationData[13].m_FacValue;
               AnalogInputCalib(0).AnalogInputSlopeFacDate = LongDateToStr(m_CalibrationData[13].m_FacDate);
               break;
            case 1:
               AnalogInputCalib(1).AnalogInputSlopeCurValue = m_CalibrationData[15].m_CurValue;
               AnalogInputCalib(1).AnalogInputSlopeCurDate = LongDateToStr(m_CalibrationData[15].m_CurDate);
               AnalogInputCalib(1).AnalogInputSlopePrevValue = m_CalibrationData[15].m_PrevValue;
               AnalogInputCalib(1).AnalogInputSlopePrevDate = LongDateToStr(m_CalibrationData[15].m_PrevDate);
               AnalogInputCalib(1).AnalogInputSlopeFacValue = m_CalibrationData[15].m_FacValue;
               AnalogInputCalib(1).AnalogInputSlopeFacDate = LongDateToStr(m_CalibrationData[15].m_FacDate);
               break;
            case 2:
               AnalogInputCalib(2).AnalogInputSlopeCurValue = m_CalibrationData[17].m_CurValue;
               AnalogInputCalib(2).AnalogInputSlopeCurDate = LongDateToStr(m_CalibrationData[17].m_CurDate);
               AnalogInputCalib(2).AnalogInputSlopePrevValue = m_CalibrationData[17].m_PrevValue;
               AnalogInputCalib(2).AnalogInputSlopePrevDate = LongDateToStr(m_CalibrationData[17].m_PrevDate);
               AnalogInputCalib(2).AnalogInputSlopeFacValue = m_CalibrationData[17].m_FacValue;
               AnalogInputCalib(2).AnalogInputSlopeFacDate = LongDateToStr(m_CalibrationData[17].m_FacDate);
               break;
            case 3:
               AnalogInputCalib(3).AnalogInputSlopeCurValue = m_CalibrationData[19].m_CurValue;
               AnalogInputCalib(3).AnalogInputSlopeCurDate = LongDateToStr(m_CalibrationData[19].m_CurDate);
               AnalogInputCalib(3).AnalogInputSlopePrevValue = m_CalibrationData[19].m_PrevValue;
               AnalogInputCalib(3).AnalogInputSlopePrevDate = LongDateToStr(m_CalibrationData[19].m_PrevDate);
               AnalogInputCalib(3).AnalogInputSlopeFacValue = m_CalibrationData[19].m_FacValue;
               AnalogInputCalib(3).AnalogInputSlopeFacDate = LongDateToStr(m_CalibrationData[19].m_FacDate);
               break;
         }
      }

      /// <summary>
      /// Ambient temperature keeps its offset at entry 20 and its slope at entry 21, so this slope
      /// update reads 21 and the offset update below reads 20.
      /// </summary>
      private void UpdateAmbientSlopeCalSymbol()
      {
         AmbientTemperatureCalib().AmbientSlopeCurValue = m_CalibrationData[21].m_CurValue;
         AmbientTemperatureCalib().AmbientSlopeCurDate = LongDateToStr(m_CalibrationData[21].m_CurDate);
         AmbientTemperatureCalib().AmbientSlopePrevValue = m_CalibrationData[21].m_PrevValue;
         AmbientTemperatureCalib().AmbientSlopePrevDate = LongDateToStr(m_CalibrationData[21].m_PrevDate);
         AmbientTemperatureCalib().AmbientSlopeFacValue = m_CalibrationData[21].m_FacValue;
         AmbientTemperatureCalib().AmbientSlopeFacDate = LongDateToStr(m_CalibrationData[21].m_FacDate);
      }

      private void UpdateAmbientOffsetCalSymbol()
      {
         AmbientTemperatureCalib().AmbientOffsetCurValue = m_CalibrationData[20].m_CurValue;
         AmbientTemperatureCalib().AmbientOffsetCurDate = LongDateToStr(m_CalibrationData[20].m_CurDate);
         AmbientTemperatureCalib().AmbientOffsetPrevValue = m_CalibrationData[20].m_PrevValue;
         AmbientTemperatureCalib().AmbientOffsetPrevDate = LongDateToStr(m_CalibrationData[20].m_PrevDate);
         AmbientTemperatureCalib().AmbientOffsetFacValue = m_CalibrationData[20].m_FacValue;
         AmbientTemperatureCalib().AmbientOffsetFacDate = LongDateToStr(m_CalibrationData[20].m_FacDate);
      }

      /// <summary>
      /// Enclosure temperature follows directly after the ambient pair, with its offset at entry 22
      /// and its slope at entry 23.
      /// </summary>
      private void UpdateEnclosureSlopeCalSymbol()
      {
         EnclosureTemperatureCalib().EnclosureSlopeCurValue = m_CalibrationData[23].m_CurValue;
         EnclosureTemperatureCalib().EnclosureSlopeCurDate = LongDateToStr(m_CalibrationData[23].m_CurDate);
         EnclosureTemperatureCalib().EnclosureSlopePrevValue = m_CalibrationData[23].m_PrevValue;
         EnclosureTemperatureCalib().EnclosureSlopePrevDate = LongDateToStr(m_CalibrationData[23].m_PrevDate);
         EnclosureTemperatureCalib().EnclosureSlopeFacValue = m_CalibrationData[23].m_FacValue;
         EnclosureTemperatureCalib().EnclosureSlopeFacDate = LongDateToStr(m_CalibrationData[23].m_FacDate);
      }

      private void UpdateEnclosureOffsetCalSymbol()
      {
         EnclosureTemperatureCalib().EnclosureOffsetCurValue = m_CalibrationData[22].m_CurValue;
         EnclosureTemperatureCalib().EnclosureOffsetCurDate = LongDateToStr(m_CalibrationData[22].m_CurDate);
         EnclosureTemperatureCalib().EnclosureOffsetPrevValue = m_CalibrationData[22].m_PrevValue;
         EnclosureTemperatureCalib().EnclosureOffsetPrevDate = LongDateToStr(m_CalibrationData[22].m_PrevDate);
         EnclosureTemperatureCalib().EnclosureOffsetFacValue = m_CalibrationData[22].m_FacValue;
         EnclosureTemperatureCalib().EnclosureOffsetFacDate = LongDateToStr(m_CalibrationData[22].m_FacDate);
      }

      /// <summary>
      /// Each block runs only when the corresponding calibration symbol exists on this.Driver.Main,
      /// so a configuration without, say, a vial cooler never requests entries 8 and 9. Within a
      /// block, the second argument of ReadCalibrationData is the m_CalibrationData index that the
      /// following Update call copies from, which is why a record's three reads come before its
      /// update. The third argument takes 0, 1 and 2 in turn for the three calls belonging to one
      /// record.
      /// </summary>
      private void InitCalibrationData()
      {
         if (this.Driver.Main.LoadingPumpCalib() != null)
         {
            // The loading pump has a single record at entry 10, read with the consecutive first
            // arguments 50, 51 and 52, so one update call covers it. The offset/slope pairs
            // further down step their first arguments by 2 instead.
            ReadCalibrationData(50, 10, 0);
            ReadCalibrationData(51, 10, 1);
            ReadCalibrationData(52, 10, 2);

            UpdateLoadPumpCalSymbol();
         }

         // The dilution pump mirrors the loading pump: a single record at entry 11, read with
         // consecutive first arguments 59 to 61.
         if (this.Driver.Main.DilutionPumpCalib() != null)
         {
            ReadCalibrationData(59, 11, 0);
            ReadCalibrationData(60, 11, 1);
            ReadCalibrationData(61, 11, 2);

            UpdateDilutePumpCalSymbol();
         }

         // The pressure transducer stores its offset at entry 0 and its slope at entry 1. The
         // first arguments of the two records interleave (128, 130, 132 for offset and 129, 131,
         // 133 for slope), a pattern every later offset/slope block repeats.
         if (this.Driver.Main.PresTransCalib() != null)
         {
            ReadCalibrationData(128, 0, 0);
            ReadCalibrationData(130, 0, 1);
            ReadCalibrationData(132, 0, 2);

            UpdatePressuteTransOffsetCalSymbol();

            ReadCalibrationData(129, 1, 0);
            ReadCalibrationData(131, 1, 1);
            ReadCalibrationData(133, 1, 2);

            UpdatePressuteTransSlopeCalSymbol();
         }

         // The vessel heater uses entries 6 (offset) and 7 (slope); the vial cooler block after it
         // uses 8 and 9.
         if (this.Driver.Main.VesselHeaterCalib() != null)
         {
            ReadCalibrationData(71, 6, 0);
            ReadCalibrationData(73, 6, 1);
            ReadCalibrationData(75, 6, 2);

            UpdateVesselHeaterOffsetCalSymbol();

            ReadCalibrationData(72, 7, 0);
            ReadCalibrationData(74, 7, 1);
            ReadCalibrationData(76, 7, 2);

            UpdateVesselHeaterSlopeCalSymbol();
         }

         if (this.Driver.Main.VialCoolerCalib() != null)
         {
            ReadCalibrationData(82, 8, 0);
            ReadCalibrationData(84, 8, 1);
            ReadCalibrationData(86, 8, 2);

            UpdateVialCoolerOffsetCalSymbol();

            ReadCalibrationData(83, 9, 0);
            ReadCalibrationData(85, 9, 1);
            ReadCalibrationData(87, 9, 2);

            UpdateVialCoolerSlopeCalSymbol();
         }

         // Each flow sensor takes two consecutive entries, offset first: sensor 0 uses entries 2
         // and 3, and sensor 1 below uses 4 and 5.
         if (this.Driver.Main.FlowSensorCalib(0) != null)
         {
            ReadCalibrationData(91, 2, 0);
            ReadCalibrationData(93, 2, 1);
            ReadCalibrationData(95, 2, 2);

            UpdateFlowSensorOffsetCalSymbol(0);

            ReadCalibrationData(92, 3, 0);
            ReadCalibrationData(94, 3, 1);
            ReadCalibrationData(96, 3, 2);

            UpdateFlowSensorSlopeCalSymbol(0);
         }

         if (this.Driver.Main.FlowSensorCalib(1) != null)
         {
            ReadCalibrationData(100, 4, 0);
            ReadCalibrationData(102, 4, 1);
            ReadCalibrationData(104, 4, 2);

            UpdateFlowSensorOffsetCalSymbol(1);

            ReadCalibrationData(101, 5, 0);
            ReadCalibrationData(103, 5, 1);
            ReadCalibrationData(105, 5, 2);

            UpdateFlowSensorSlopeCalSymbol(1);
         }

         // Analog input 0 fills entries 12 and 13, which the two analog-input update methods read
         // for index 0. Each later input advances the entry by 2 and the first arguments by 7; for
         // example, the first offset argument goes 143, 150, 157, 164.
         if (this.Driver.Main.AnalogInputCalib(0) != null)
         {
            ReadCalibrationData(143, 12, 0);
            ReadCalibrationData(145, 12, 1);
            ReadCalibrationData(147, 12, 2);

            UpdateAnalogInputOffsetCalSymbol(0);

            ReadCalibrationData(144, 13, 0);
            ReadCalibrationData(146, 13, 1);
            ReadCalibrationData(148, 13, 2);

            UpdateAnalogInputSlopeCalSymbol(0);
         }

         if (this.Driver.Main.AnalogInputCalib(1) != null)
         {
            ReadCalibrationData(150, 14, 0);
            ReadCalibrationData(152, 14, 1);
            ReadCalibrationData(154, 14, 2);

            UpdateAnalogInputOffsetCalSymbol(1);

            ReadCalibrationData(151, 15, 0);
            ReadCalibrationData(153, 15, 1);
            ReadCalibrationData(155, 15, 2);

            UpdateAnalogInputSlopeCalSymbol(1);
         }

         if (this.Driver.Main.AnalogInputCalib(2) != null)
         {
            ReadCalibrationData(157, 16, 0);
            ReadCalibrationData(159, 16, 1);
            ReadCalibrationData(161, 16, 2);

            UpdateAnalogInputOffsetCalSymbol(2);

            ReadCalibrationData(158, 17, 0);
            ReadCalibrationData(160, 17, 1);
            ReadCalibrationData(162, 17, 2);

            UpdateAnalogInputSlopeCalSymbol(2);
         }

         if (this.Driver.Main.AnalogInputCalib(3) != null)
         {
            ReadCalibrationData(164, 18, 0);
            ReadCalibrationData(166, 18, 1);
            ReadCalibrationData(168, 18, 2);

            UpdateAnalogInputOffsetCalSymbol(3);

            ReadCalibrationData(165, 19, 0);
            ReadCalibrationData(167, 19, 1);
            ReadCalibrationData(169, 19, 2);

            UpdateAnalogInputSlopeCalSymbol(3);
         }

         // The ambient and enclosure blocks fill entries 20 to 23, the highest indices used here.
         if (this.Driver.Main.AmbientTemperatureCalib() != null)
         {
            ReadCalibrationData(196, 20, 0);
            ReadCalibrationData(198, 20, 1);
            ReadCalibrationData(200, 20, 2);

            UpdateAmbientOffsetCalSymbol();

            ReadCalibrationData(197, 21, 0);
            ReadCalibrationData(199, 21, 1);
            ReadCalibrationData(201, 21, 2);

            UpdateAmbientSlopeCalSymbol();
         }

         if (this.Driver.Main.EnclosureTemperatureCalib() != null)
         {
            ReadCalibrationData(202, 22, 0);
            ReadCalibrationData(204, 22, 1);
            ReadCalibrationData(206, 22, 2);

            UpdateEnclosureOffsetCalSymbol();

            ReadCalibrationData(203, 23, 0);
            ReadCalibrationData(205, 23, 1);
            ReadCalibrationData(207, 23, 2);

            UpdateEnclosureSlopeCalSymbol();
         }
      }

      /// <summary>
      /// Read-only view of m_DebugMode; nothing in this file assigns it.
      /// </summary>
      public bool DebugMode
      {
         get { return m_DebugMode; }
      }

      /// <summary>
      /// The queue properties expose non-generic System.Collections.Queue instances. The setter
      /// swaps the reference, so code still holding the previous queue keeps working on that old
      /// object.
      /// </summary>
      public Queue SendQueue
      {
         get { return m_SendQueue; }
         set { m_SendQueue = value; }
      }

      public Queue WaitQueue
      {
         get { return m_WaitQueue; }
         set { m_WaitQueue = value; }
      }

      public Queue CommandQueue
      {
         get { return m_CommandQueue; }
         set { m_CommandQueue = value; }
      }

      /// <summary>
      /// A plain flag backed by m_DelayWait; setting it has no other effect here.
      /// </summary>
      public bool DelayWait
      {
         get { return m_DelayWait; }
         set { m_DelayWait = value; }
      }

      /// <summary>
      /// The version and identity strings are backed by symbol properties: the getter returns the
      /// property's current Value, and the setter goes through Update rather than assigning a
      /// field.
      /// </summary>
      public string FirmwareVer
      {
         get { return m_FirmwareVersionProperty.Value; }
         set { m_FirmwareVersionProperty.Update(value); }
      }

      public string BootBlockVer
      {
         get { return m_BootBlockVersionProperty.Value; }
         set { m_BootBlockVersionProperty.Update(value); }
      }

      public string SerialNumber
      {
         get { return m_SerialNoProperty.Value; }
         set { m_SerialNoProperty.Update(value); }
      }

      public string BootBlockID
      {
         get { return m_BootBlockIDProperty.Value; }
         set { m_BootBlockIDProperty.Update(value); }
      }
      public string BootBlockUniqueID
      {
         get { return m_BootBlockUniqueIDProperty.Value; }
         set { m_BootBlockUniqueIDProperty.Update(value); }
      }

      /// <summary>
      /// The getter returns 0 when the symbol has no value, so an unset count cannot be told apart
      /// from a real zero. The nullable double is narrowed to float on read; for example, a stored
      /// 16777217 reads back as 16777216. The setter widens the float back to double.
      /// </summary>
      public float TotalStrokes1
      {
         get { if (m_TotalStrokes1Property.Value.HasValue)
            {
               return (float)m_TotalStrokes1Property.Value;
            }
            return 0;
         }
         set { m_TotalStrokes1Property.Update((double)value); }
      }

      public float TotalStrokes2
      {
         get
         {
            if (m_TotalStrokes2Property.Value.HasValue)
            {
               return (float)m_TotalStrokes2Property.Value;
            }
            return 0;
         }
         set { m_TotalStrokes2Property.Update((double)value); }
      }

      public float DeltaTotalStrokes
      {
         get
         {
            if (m_DeltaTotalStrokesProperty.Value.HasValue)
            {
               return (float)m_DeltaTotalStrokesProperty.Value;
            }
            return 0;
         }
         set { m_DeltaTotalStrokesProperty.Update((double)value); }
      }

      /// <summary>
      /// Same null-to-0 mapping and float narrowing as the stroke counts, just written without
      /// braces.
      /// </summary>
      public float GramsMeasured
      {
         get
         { if(m_GramsMeasuredProperty.Value.HasValue)
               return (float)m_GramsMeasuredProperty.Value;
            return 0;
         }
         set { m_GramsMeasuredProperty.Update((double)value); }
      }

      /// <summary>
      /// Unlike the float wrappers, this keeps the full double and uses ?? to map a missing value
      /// to 0.
      /// </summary>
      public double RatioGramstoStrokes
      {
         get { return m_RatioGramstoStrokesProperty.Value ?? 0; }
         set { m_RatioGramstoStrokesProperty.Update(value); }
      }

      /// <summary>
      /// Casts the backing property to ISymbol to read its symbol name, rather than its value.
      /// </summary>
      public string RatioGramstoStrokes_Name
      {
         get { return ((ISymbol)m_RatioGramstoStrokesProperty).Name; }
      }

      /// <summary>
      /// Collapses the stored integer to a 0/1 flag. Any value above 0 reads as 1, while 0,
      /// negative numbers and a missing value read as 0, because the lifted comparison null &gt; 0
      /// is false. The setter stores the int unchanged, so writing 5 and reading back gives 1.
      /// </summary>
      public int SamplePrepCompleted
      {
         get { return m_SamplePrepProperty.Value > 0 ? 1 : 0; }
         set { m_SamplePrepProperty.Update((int)value); }
      }

      public int SamplePrepStarted
      {
         get { return m_SamplePrepStartedProperty.Value > 0 ? 1 : 0; }
         set { m_SamplePrepStartedProperty.Update((int)value); }
      }

      public int StreamInUse
      {
         get { return m_StreamInUseProperty.Value > 0 ? 1 : 0; }
         set { m_StreamInUseProperty.Update((int)value); }
      }

      /// <summary>
      /// The two pump wait flags use the same 0/1 collapse, so any positive stored value reads as
      /// 1.
      /// </summary>
      public int LoadingPumpWaitReady
      {
         get { return m_LoadingPumpWaitProperty.Value > 0 ? 1 : 0; }
         set { m_LoadingPumpWaitProperty.Update((int)value); }
      }

      public int DilutionPumpWaitReady
      {
         get { return m_DilutionPumpWaitProperty.Value > 0 ? 1 : 0; }
         set { m_DilutionPumpWaitProperty.Update((int)value); }
      }
      /// <summary>
      /// Pump mode is an int symbol, returned through Value.Value after the HasValue check with no
      /// cast; a missing value reads as 0.
      /// </summary>
      public int PumpMode_1
      {
         get
         {
            if (m_Pump1ModeProperty.Value.HasValue)
            {
               return m_Pump1ModeProperty.Value.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1ModeProperty.Update(value);
         }
      }
      /// <summary>
      /// Pump 1's flow rate, volume and stroke getters all map a missing value to 0 and narrow to
      /// float. The pump 2 properties below mirror them on their own m_Pump2 backing properties.
      /// </summary>
      public float PumpFlowRate_1
      {
         get
         {
            if(m_Pump1FlowRateProperty.Value.HasValue)
            {
               return (float)m_Pump1FlowRateProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1FlowRateProperty.Update((double)value);
         }
      }
      public float PumpTotalVolume_1
      {
         get
         {
            if (m_Pump1TotalVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump1TotalVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1TotalVolumeProperty.Update((double)value);
         }
      }
      public float PumpTotalStrokes_1
      {
         get
         {
            if (m_Pump1TotalStrokeProperty.Value.HasValue)
            {
               return (float)m_Pump1TotalStrokeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1TotalStrokeProperty.Update((double)value);
         }
      }
      public float PumpDeliverVolume_1
      {
         get
         {
            if (m_Pump1DeliverVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump1DeliverVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1DeliverVolumeProperty.Update((double)value);
         }
      }
      /// <summary>
      /// Percentage of stroke is an int symbol, stored and returned without conversion.
      /// </summary>
      public int PumpPercentageStroke_1
      {
         get
         {
            if (m_Pump1PercentageStrokeProperty.Value.HasValue)
            {
               return m_Pump1PercentageStrokeProperty.Value.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1PercentageStrokeProperty.Update(value);
         }
      }
      public float PumpRemainVolume_1
      {
         get
         {
            if (m_Pump1RemainVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump1RemainVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump1RemainVolumeProperty.Update((double)value);
         }
      }
      public int PumpMode_2
      {
         get
         {
            if (m_Pump2ModeProperty.Value.HasValue)
            {
               return m_Pump2ModeProperty.Value.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2ModeProperty.Update(value);
         }
      }
      public float PumpFlowRate_2
      {
         get
         {
            if(m_Pump2FlowRateProperty.Value.HasValue)
            {
               return (float)m_Pump2FlowRateProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2FlowRateProperty.Update((double)value);
         }
      }
      public float PumpTotalVolume_2
      {
         get
         {
            if (m_Pump2TotalVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump2TotalVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2TotalVolumeProperty.Update((double)value);
         }
      }
      public float PumpTotalStrokes_2
      {
         get
         {
            
            if (m_Pump2TotalStrokeProperty.Value.HasValue)
            {
               return (float)m_Pump2TotalStrokeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2TotalStrokeProperty.Update((double)value);
         }
      }
      public float PumpDeliverVolume_2
      {
         get
         {
            if (m_Pump2DeliverVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump2DeliverVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2DeliverVolumeProperty.Update((double)value);
         }
      }
      public int PumpPercentageStroke_2
      {
         get
         {
            if (m_Pump2PercentageStrokeProperty.Value.HasValue)
            {
               return m_Pump2PercentageStrokeProperty.Value.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2PercentageStrokeProperty.Update(value);
         }
      }
      public float PumpRemainVolume_2
      {
         get
         {
            if (m_Pump2RemainVolumeProperty.Value.HasValue)
            {
               return (float)m_Pump2RemainVolumeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_Pump2RemainVolumeProperty.Update((double)value);
         }
      }

      /// <summary>
      /// The heater's mode, status and control values are int symbols cast explicitly to int. Its
      /// set point and measured value are doubles narrowed to float on read.
      /// </summary>
      public int VesselHeaterMode
      {
         get
         {
            if (m_VesselHeaterModeProperty.Value.HasValue)
            {
               return (int)m_VesselHeaterModeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VesselHeaterModeProperty.Update((int)value);
         }
      }

      public int VesselHeaterStatus
      {
         get
         {
            if (m_VesselHeaterStatusProperty.Value.HasValue)
            {
               return (int)m_VesselHeaterStatusProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VesselHeaterStatusProperty.Update((int)value);
         }
      }

      /// <summary>
      /// The set point is backed by m_VesselHeaterNominalProperty, so the public name and the
      /// backing property's name differ.
      /// </summary>
      public float VesselHeaterSetPoint
      {
         get
         {
            if (m_VesselHeaterNominalProperty.Value.HasValue)
            {
               return (float)m_VesselHeaterNominalProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VesselHeaterNominalProperty.Update((double)value);
         }
      }

      public float VesselHeaterValue
      {
         get
         {
            if (m_VesselHeaterValueProperty.Value.HasValue)
            {
               return (float)m_VesselHeaterValueProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VesselHeaterValueProperty.Update((double)value);
         }
      }

      public int VesselHeaterControl
      {
         get
         {
            if (m_VesselHeaterControlProperty.Value.HasValue)
            {
               return (int)m_VesselHeaterControlProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VesselHeaterControlProperty.Update((int)value);
         }
      }
      /// <summary>
      /// The vial cooler wrappers follow the vessel heater pattern, using their own m_VialCooler
      /// backing properties.
      /// </summary>
      public int VialCoolerMode
      {
         get
         {
            if (m_VialCoolerModeProperty.Value.HasValue)
            {
               return (int)m_VialCoolerModeProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VialCoolerModeProperty.Update((int)value);
         }
      }

      public int VialCoolerStatus
      {
         get
         {
            if (m_VialCoolerStatusProperty.Value.HasValue)
            {
               return (int)m_VialCoolerStatusProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VialCoolerStatusProperty.Update((int)value);
         }
      }

      public float VialCoolerSetPoint
      {
         get
         {
            if (m_VialCoolerNominalProperty.Value.HasValue)
            {
               return (float)m_VialCoolerNominalProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VialCoolerNominalProperty.Update((double)value);
         }
      }

      public float VialCoolerValue
      {
         get
         {
            if (m_VialCoolerValueProperty.Value.HasValue)
            {
               return (float)m_VialCoolerValueProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VialCoolerValueProperty.Update((double)value);
         }
      }
      public int VialCoolerControl
      {
         get
         {
            if (m_VialCoolerControlProperty.Value.HasValue)
            {
               return (int)m_VialCoolerControlProperty.Value;
            }
            return 0;
         }
         set
         {
            m_VialCoolerControlProperty.Update((int)value);
         }
      }
      public float FlowSensorFlowRate_1
      {
         get
         {
            if (m_FlowSensor1FlowRateProperty.Value.HasValue)
            {
               return (float)m_FlowSensor1FlowRateProperty.Value;
            }
            return 0;
         }
         set
         {
            // Unlike the limit setters, this setter passes the float to Update without an explicit
            // (double) cast.
            m_FlowSensor1FlowRateProperty.Update(value);
         }
      }
      public float FlowSensorLowLimit_1
      {
         get
         {
            if (m_FlowSensor1LLimitProperty.Value.HasValue)
            {
               return (float)m_FlowSensor1LLimitProperty.Value;
            }
            return 0;
         }
         set
         {
            m_FlowSensor1LLimitProperty.Update((double)value);
         }
      }
      public float FlowSensorHighLimit_1
      {
         get
         {
            if (m_FlowSensor1HLimitProperty.Value.HasValue)
            {
               return (float)m_FlowSensor1HLimitProperty.Value;
            }
            return 0;
         }
         set
         {
            m_FlowSensor1HLimitProperty.Update((double)value);
         }
      }
      public float FlowSensorFlowRate_2
      {
         get
         {
            if (m_FlowSensor2FlowRateProperty.Value.HasValue)
            {
               return (float)m_FlowSensor2FlowRateProperty.Value;
            }
            return 0;
         }
         set
         {
            m_FlowSensor2FlowRateProperty.Update(value);
         }
      }

      public float FlowSensorLowLimit_2
      {
         get
         {
            if (m_FlowSensor2LLimitProperty.Value.HasValue)
            {
               return (float)m_FlowSensor2LLimitProperty.Value;
            }
            return 0;
         }
         set
         {
            m_FlowSensor2LLimitProperty.Update((double)value);
         }
      }

      public float FlowSensorHighLimit_2
      {
         get
         {
            if (m_FlowSensor2HLimitProperty.Value.HasValue)
            {
               return (float)m_FlowSensor2HLimitProperty.Value;
            }
            return 0;
         }
         set
         {
            m_FlowSensor2HLimitProperty.Update((double)value);
         }
      }

      /// <summary>
      /// Value.Value is read without the HasValue check the other getters make, so this getter
      /// needs the symbol to already hold a value; reading an empty nullable throws
      /// InvalidOperationException. LeakSensor_2 and both mixer mode getters have the same
      /// precondition.
      /// </summary>
      public int LeakSensor_1
      {
         get { return m_LeakSensor1Property.Value.Value; }
         set { m_LeakSensor1Property.Update((int)value); }
      }

      public int LeakSensor_2

      {
         get { return m_LeakSensor2Property.Value.Value; }
         set { m_LeakSensor2Property.Update((int)value); }
      }

      public int MixerMotorMode_1
      {
         get { return m_MixerMotor1ModeProperty.Value.Value; }
         set { m_MixerMotor1ModeProperty.Update((int)value); }
      }

      /// <summary>
      /// The nominal and measured mixer speeds keep the HasValue guard and return 0 when unset,
      /// unlike the mode getter above.
      /// </summary>
      public int MixerMotorNominal_1
      {
         get
         {
            if (m_MixerMotor1NominalProperty.Value.HasValue)
            {
               return (int)m_MixerMotor1NominalProperty.Value;
            }
            return 0;
         }
         set { m_MixerMotor1NominalProperty.Update(value); }
      }

      public int MixerMotorValue_1
      {
         get
         {
            if (m_MixerMotor1ValueProperty.Value.HasValue)
            {
               return (int)m_MixerMotor1ValueProperty.Value;
            }
            return 0;
         }
         set { m_MixerMotor1ValueProperty.Update((int)value); }
      }

      /// <summary>
      /// Mixer 2 mode reads Value.Value without a HasValue check, the same precondition as
      /// MixerMotorMode_1.
      /// </summary>
      public int MixerMotorMode_2
      {
         get { return m_MixerMotor2ModeProperty.Value.Value; }
         set { m_MixerMotor2ModeProperty.Update((int)value); }
      }
   }
}
