/*
 * Builds the device's symbol tree for the Integral SP. Value types (integer or double ranges with
 * named values and units) come from m_DDK, and commands, structs and properties are created on
 * m_CmDevice or Device. Each symbol then gets its audit level, an initial value through Update,
 * and set and preflight handlers. Pump, vessel-heater and vial-cooler symbols are built only when
 * their Enabled flag is true, while the calibration and leak-sensor properties are always built.
 * The leak-sensor set handlers depend on m_EnableSymbols, which GetEnableSymbolsFromRegistry fills
 * from the registry, so that read has to happen before CreateLeakSensorFaultSymbols for the
 * registry setting to count.
 */
using System;
using Mivotor.Chromeleon.IntegralSP.Properties;
using Mivotor.Chromeleon.Symbols;

namespace Mivotor.Chromeleon.IntegralSP
{
    internal partial class IntegralSPDevice
    {

        #region Creation of Symbols

        #region Pumps

        /// <summary>
        /// Creates the value types once and reuses them for both pumps. The loading and dilution
        /// blocks mirror each other. They differ only in symbol names, help texts, and the
        /// flow-rate and deliver-volume types, which take separate maxima. Both pump commands route
        /// to OnCommandSetPumpMode and OnPreflightSetPumpMode, and every settable pump property
        /// routes to OnSetPropertyPump and OnPreflightSetPropertyPump. Any per-pump behaviour
        /// therefore has to come from the arguments those handlers receive.
        /// </summary>
        void CreatePumpSymbols()
        {
            // The range runs from the integer value of PumpMode.Off to that of
            // PumpMode.Continuous. The three named values are the labels a client sees for Mode on
            // either pump.
            ITypeInt mode_enum = m_DDK.CreateInt(
                (int)PumpMode.Off, (int)PumpMode.Continuous);
            mode_enum.AddNamedValue("Off", (int)PumpMode.Off);
            mode_enum.AddNamedValue("On", (int)PumpMode.On);
            mode_enum.AddNamedValue("Continuous", (int)PumpMode.Continuous);

            // Two-valued integer type shared by the Wait command parameters and the *VolumeFinish
            // properties. 0 is labelled False and 1 is labelled True.
            ITypeInt bool_enum = m_DDK.CreateInt(
                0, 1);
            bool_enum.AddNamedValue("False", 0);
            bool_enum.AddNamedValue("True", 1);

			// Shared by both pumps' TotalVolume properties. The upper bound is read from
			// m_MaxPumpVolume at creation time, so a change to that field later does not resize
			// the type.
			ITypeDouble vol_type = m_DDK.CreateDouble(
				(double)0.0, (double)m_MaxPumpVolume, 2);
            vol_type.Unit = "mL";

            // Separate flow types let each pump carry its own maximum. Both start at 0, so a
            // FlowRate of 0.0 (the initial value below) is always in range.
            ITypeDouble flow_type_loading = m_DDK.CreateDouble(
                0.0, (double)m_MaxLoadingPumpFlowRate, 1);
            flow_type_loading.Unit = "mL/min";

            // Dilution counterpart of the loading flow type, bounded by m_MaxDilutionPumpFlowRate
            // instead.
            ITypeDouble flow_type_dilution = m_DDK.CreateDouble(
                0.0, (double)m_MaxDilutionPumpFlowRate, 1);
            flow_type_dilution.Unit = "mL/min";

            // Used for both pumps' TotalStrokes. Unlike the other double types, it has no unit
            // assigned.
            ITypeDouble stroke_type = m_DDK.CreateDouble(
                0.0,
                (double)m_MaxPumpStroke,
                4);

            // The lower bound is 15, not 0, so PercentageStroke cannot be set below 15. The
            // initial value of 100 written later sits at the top of this range.
            ITypeInt percent_stroke = m_DDK.CreateInt(
                15,
                (int)100);
            percent_stroke.Unit = "%";

            // Also used for the loading pump's RemainingVolume, so DeliverVolume and
            // RemainingVolume share the same 0 to m_MaxLoadingPumpDeliverVolume range.
            ITypeDouble deliver_volume_loading = m_DDK.CreateDouble(
                (double)0.0, (double)m_MaxLoadingPumpDeliverVolume, 1);
            deliver_volume_loading.Unit = "mL";

            // Dilution counterpart, also reused for the dilution pump's RemainingVolume.
            ITypeDouble deliver_volume_dilution = m_DDK.CreateDouble(
                (double)0.0, (double)m_MaxDilutionPumpDeliverVolume, 1);
            deliver_volume_dilution.Unit = "mL";

            //---- Loading ----//
            if (LoadPumpEnabled)
            {
                //pump Del. Volume Symbols
                m_LoadingPumpCommand = m_CmDevice.CreateCommand(
                @"StartLoadingPumpDeliverVolume",
                Resources.HID_LoadingPumpDelVolumeMode);
                // The same handler pair serves the dilution command, so the handler must tell the
                // two commands apart from its event arguments.
                m_LoadingPumpCommand.OnCommand +=
                    new CommandEventHandler(OnCommandSetPumpMode);
                m_LoadingPumpCommand.OnPreflightCommand +=
                    new CommandEventHandler(OnPreflightSetPumpMode);
                // The Wait parameter uses the False/True integer type, so callers pass 0 or 1.
                m_LoadingPumpCommand.AddParameter(
                    @"Wait",
                    Resources.HID_LoadingPumpVolumeFinish,
                    bool_enum);

                // Created on the device itself, not inside the LoadingPump struct, so it appears
                // as a top-level property. Its initial value of 1 corresponds to True.
                m_LoadingPumpWaitProperty = m_CmDevice.CreateProperty(
                    @"LoadingPumpVolumeFinish",
                    Resources.HID_LoadingPumpVolumeFinish, bool_enum);
                // The audit flags are OR-ed together. Every pump, wait and leak-sensor symbol in
                // this file uses the same five-flag combination.
                m_LoadingPumpWaitProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_LoadingPumpWaitProperty.Update(1);

                // Every property created through m_Pump1_Struct below becomes a member of the
                // LoadingPump struct rather than of the device.
                m_Pump1_Struct = m_CmDevice.CreateStruct(
                @"LoadingPump", Resources.HID_LoadingPump);
                m_Pump1ModeProperty = m_Pump1_Struct.CreateProperty(
                    @"Mode",
                    Resources.HID_PumpMode,
                    mode_enum);
                m_Pump1ModeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                // The initial value is written before the set handlers are attached, following the
                // order the heater section spells out.
                m_Pump1ModeProperty.Update(0);
                m_Pump1ModeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1ModeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump1FlowRateProperty = m_Pump1_Struct.CreateProperty(
                    @"FlowRate",
                    Resources.HID_PumpFlowRate,
                    flow_type_loading);
                m_Pump1FlowRateProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                // Starts at 0.0, the lower bound of flow_type_loading.
                m_Pump1FlowRateProperty.Update(0.0);
                m_Pump1FlowRateProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1FlowRateProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump1TotalVolumeProperty = m_Pump1_Struct.CreateProperty(
                    @"TotalVolume",
                    Resources.HID_PumpTotalVolume,
                    vol_type);
                m_Pump1TotalVolumeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_Pump1TotalVolumeProperty.Update(0.0);
                m_Pump1TotalVolumeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1TotalVolumeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump1TotalStrokeProperty = m_Pump1_Struct.CreateProperty(
                    @"TotalStrokes",
                    Resources.HID_PumpTotalStroke,
                    stroke_type);
                m_Pump1TotalStrokeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                // TotalStrokes starts at 0.0 and is settable, so clients can write a stroke count
                // through OnSetPropertyPump.
                m_Pump1TotalStrokeProperty.Update(((double)0.0));
                m_Pump1TotalStrokeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1TotalStrokeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump1DeliverVolumeProperty = m_Pump1_Struct.CreateProperty(
                    @"DeliverVolume",
                    Resources.HID_PumpTotalDeliverVolume,
                    deliver_volume_loading);
                m_Pump1DeliverVolumeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_Pump1DeliverVolumeProperty.Update(0.0);
                m_Pump1DeliverVolumeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1DeliverVolumeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                // RemainingVolume gets no set or preflight handler, unlike the properties above
                // it, so only the driver changes its value through Update.
                m_Pump1RemainVolumeProperty = m_Pump1_Struct.CreateProperty(
                    @"RemainingVolume",
                    Resources.HID_PumpRemainVolume,
                    deliver_volume_loading);
                m_Pump1RemainVolumeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_Pump1RemainVolumeProperty.Update(0.0);

                m_Pump1PercentageStrokeProperty = m_Pump1_Struct.CreateProperty(
                    @"PercentageStroke",
                    Resources.HID_PumpPercentageStroke,
                    percent_stroke);
                // Here the handlers are attached before the initial Update, the reverse of the
                // order used for the other pump properties.
                m_Pump1PercentageStrokeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump1PercentageStrokeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);
                m_Pump1PercentageStrokeProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_Pump1PercentageStrokeProperty.Update(100);

                // Reading or writing the LoadingPump struct as a whole reads or writes FlowRate.
                m_Pump1_Struct.DefaultGetProperty =
                    m_Pump1FlowRateProperty;
                m_Pump1_Struct.DefaultSetProperty =
                    m_Pump1FlowRateProperty;
            }

            //---- Dilution ----//

            if (DilutionPumpEnabled)
            {
                // Dilution pump block, built symbol for symbol like the loading pump but under the
                // DilutionPump names.
                m_DilutionPumpCommand = m_CmDevice.CreateCommand(
                    @"StartDilutionPumpDeliverVolume",
                    Resources.HID_DilutionPumpDelVolumeMode);

                m_DilutionPumpCommand.OnCommand +=
                    new CommandEventHandler(OnCommandSetPumpMode);
                m_DilutionPumpCommand.OnPreflightCommand +=
                    new CommandEventHandler(OnPreflightSetPumpMode);
                m_DilutionPumpCommand.AddParameter(
                    @"Wait",
                    Resources.HID_DilutionPumpVolumeFinish,
                    bool_enum);

                // Top-level finish flag for the dilution pump, starting at 1 (True) like its
                // loading counterpart.
                m_DilutionPumpWaitProperty = m_CmDevice.CreateProperty(
                    @"DilutionPumpVolumeFinish",
                    Resources.HID_DilutionPumpVolumeFinish, bool_enum);
                m_DilutionPumpWaitProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd |
                AuditLevel.InSeq |
                AuditLevel.InSuite;
                m_DilutionPumpWaitProperty.Update(1);

                // Properties created through m_Pump2_Struct belong to the DilutionPump struct.
                m_Pump2_Struct = m_CmDevice.CreateStruct(
                    @"DilutionPump",
                    Resources.HID_DilutionPump);
                m_Pump2ModeProperty = m_Pump2_Struct.CreateProperty(
                    @"Mode", Resources.HID_PumpMode, mode_enum);
                m_Pump2ModeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2ModeProperty.Update(0);
                m_Pump2ModeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2ModeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                // Uses flow_type_dilution, so the dilution pump's FlowRate is bounded by
                // m_MaxDilutionPumpFlowRate.
                m_Pump2FlowRateProperty = m_Pump2_Struct.CreateProperty(
                    "FlowRate",
                    Resources.HID_PumpFlowRate, flow_type_dilution);
                m_Pump2FlowRateProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2FlowRateProperty.Update(0.0);
                m_Pump2FlowRateProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2FlowRateProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                // Shares vol_type with the loading pump, so both TotalVolume properties have the
                // same 0 to m_MaxPumpVolume range.
                m_Pump2TotalVolumeProperty = m_Pump2_Struct.CreateProperty(
                "TotalVolume",
                Resources.HID_PumpTotalVolume, vol_type);
                m_Pump2TotalVolumeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2TotalVolumeProperty.Update(0.0);
                m_Pump2TotalVolumeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2TotalVolumeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump2TotalStrokeProperty = m_Pump2_Struct.CreateProperty(
                    "TotalStrokes",
                    Resources.HID_PumpTotalStroke, stroke_type);
                m_Pump2TotalStrokeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2TotalStrokeProperty.Update(0.0);
                m_Pump2TotalStrokeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2TotalStrokeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                m_Pump2DeliverVolumeProperty = m_Pump2_Struct.CreateProperty(
                    "DeliverVolume",
                    Resources.HID_PumpTotalDeliverVolume,
                    deliver_volume_dilution);
                m_Pump2DeliverVolumeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2DeliverVolumeProperty.Update(0.0);
                m_Pump2DeliverVolumeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2DeliverVolumeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);

                // As on the loading pump, RemainingVolume has no set handlers and only receives
                // values through Update.
                m_Pump2RemainVolumeProperty = m_Pump2_Struct.CreateProperty(
                    "RemainingVolume",
                    Resources.HID_PumpRemainVolume,
                    deliver_volume_dilution);
                m_Pump2RemainVolumeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2RemainVolumeProperty.Update(0.0);

                // Shares the 15 to 100 percent type. Its handlers are attached before the initial
                // Update of 100.
                m_Pump2PercentageStrokeProperty =
                    m_Pump2_Struct.CreateProperty(
                    "PercentageStroke",
                    Resources.HID_PumpPercentageStroke, percent_stroke);
                m_Pump2PercentageStrokeProperty.OnSetProperty +=
                    new SetPropertyEventHandler(OnSetPropertyPump);
                m_Pump2PercentageStrokeProperty.OnPreflightSetProperty +=
                    new SetPropertyEventHandler(OnPreflightSetPropertyPump);
                m_Pump2PercentageStrokeProperty.AuditLevel = AuditLevel.Off |
                    AuditLevel.InBatch |
                    AuditLevel.InBatchEmbd |
                    AuditLevel.InSeq |
                    AuditLevel.InSuite;
                m_Pump2PercentageStrokeProperty.Update(100);

                // Struct-level get and set both map to the dilution pump's FlowRate.
                m_Pump2_Struct.DefaultGetProperty =
                    m_Pump2FlowRateProperty;
                m_Pump2_Struct.DefaultSetProperty =
                    m_Pump2FlowRateProperty;
            }
        }

        #endregion

        #region Pumps Volume Calibration Symbols and operations

        /// <summary>
        /// Five properties for stroke counts, a measured mass and their ratio. They are created
        /// unconditionally on Device, regardless of which pumps are enabled. They share one double
        /// type from 0 to 100000 and use a narrower audit combination (Off, InBatch, InBatchEmbd)
        /// than the pump symbols. Each one gets its own set handler, which is attached before the
        /// initial Update of 0.0.
        /// </summary>
        private void CreateInternalPumpCalProperties()
        {
            // One type instance is shared by all five properties, so every one of them is limited
            // to 0 to 100000.
            ITypeDouble internalCalType = m_DDK.CreateDouble((double)0.0,
                (double)100000.0, 1);

            m_TotalStrokes1Property = Device.CreateProperty(
                @"TotalStrokes1", Resources.HID_Temporary_Pump_Cal_Prop,
                internalCalType);
            m_TotalStrokes1Property.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd;
            m_TotalStrokes1Property.OnSetProperty +=
                new SetPropertyEventHandler(
                    OnSetPropertyTotalStrokes1);
            m_TotalStrokes1Property.Update((double)0.0);

            m_TotalStrokes2Property = Device.CreateProperty(
                @"TotalStrokes2", Resources.HID_Temporary_Pump_Cal_Prop,
                internalCalType);
            m_TotalStrokes2Property.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd;
            m_TotalStrokes2Property.OnSetProperty +=
                new SetPropertyEventHandler(
                    OnSetPropertyTotalStrokes2);
            m_TotalStrokes2Property.Update((double)0.0);

            // Has its own handler, OnSetPropertyDeltaTotalStrokes, so writes to it are processed
            // separately from TotalStrokes1 and TotalStrokes2.
            m_DeltaTotalStrokesProperty = Device.CreateProperty(
                @"DeltaTotalStrokes", Resources.HID_Temporary_Pump_Cal_Prop,
                internalCalType);
            m_DeltaTotalStrokesProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd;
            m_DeltaTotalStrokesProperty.OnSetProperty +=
                new SetPropertyEventHandler(
                    OnSetPropertyDeltaTotalStrokes);
            m_DeltaTotalStrokesProperty.Update((double)0.0);

            m_GramsMeasuredProperty = Device.CreateProperty(
                @"GramsMeasured", Resources.HID_Temporary_Pump_Cal_Prop,
                internalCalType);
            m_GramsMeasuredProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd;
            m_GramsMeasuredProperty.OnSetProperty +=
                new SetPropertyEventHandler(
                    OnSetPropertyGramsMeasured);
            m_GramsMeasuredProperty.Update((double)0.0);

            // Like the others, this starts at 0.0 and is bounded by internalCalType.
            m_RatioGramstoStrokesProperty = Device.CreateProperty(
            @"RatioGramstoStrokes", Resources.HID_Temporary_Pump_Cal_Prop,
            internalCalType);
            m_RatioGramstoStrokesProperty.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch |
                AuditLevel.InBatchEmbd;
            m_RatioGramstoStrokesProperty.OnSetProperty +=
                new SetPropertyEventHandler(
                    OnSetPropertyRatioGramstoStrokes);
            m_RatioGramstoStrokesProperty.Update((double)0.0);
        }
        #endregion

        #region Vessel Heater

        /// <summary>
        /// Builds the VesselHeater struct only when VesselHeaterEnabled is true. Only Mode and
        /// SetPoint receive set and preflight handlers, so Status, Control and ActualValue change
        /// only through the driver's own Update calls.
        /// </summary>
        void CreateVesselHeaterSymbols()
        {
            if (VesselHeaterEnabled)
            {
                ITypeInt mode_enum = m_DDK.CreateInt(
                (int)TempMode.Off, (int)TempMode.On);
                mode_enum.AddNamedValue("Off", (int)TempMode.Off);
                mode_enum.AddNamedValue("On", (int)TempMode.On);

                // The integer range spans UnderTemperature to SetTemperature. OverTemperature is
                // also labelled, so all three TempStatus values have names.
                ITypeInt status_enum = m_DDK.CreateInt(
                    (int)TempStatus.UnderTemperature,
                    (int)TempStatus.SetTemperature);
                status_enum.AddNamedValue("UnderTemperature",
                    (int)TempStatus.UnderTemperature);
                status_enum.AddNamedValue("OverTemperature",
                    (int)TempStatus.OverTemperature);
                status_enum.AddNamedValue("SetTemperature",
                    (int)TempStatus.SetTemperature);

                //for 16-bit control value
                ITypeInt ctrl_enum = m_DDK.CreateInt(
                    (int)0, (int)65535);

                // A setpoint must lie between 15 and 40 °C. The named value "Off" is attached at
                // 0.0, which is outside that numeric range.
                ITypeDouble set_type = m_DDK.CreateDouble(
                    (double)15.0, (double)40.0, 1);
                set_type.AddNamedValue("Off", (double)0.0);
                set_type.Unit = "°C";

                // The actual-value type is wider (0 to 100 °C) than the setpoint type, so readings
                // outside the settable window can still be shown.
                ITypeDouble actual_type = m_DDK.CreateDouble(
                    (double)0.0, (double)100.0, 1);
                actual_type.AddNamedValue("Off", (double)0.0);
                actual_type.Unit = "°C";

                m_VesselHeaterStruct = m_CmDevice.CreateStruct(
                    @"VesselHeater", Resources.HID_VesselHeater);

                // Mode uses the Off/On integer type local to this method, not the pump mode type.
                m_VesselHeaterModeProperty = m_VesselHeaterStruct.CreateProperty(
                    @"Mode", Resources.HID_VesselHeaterMode, mode_enum);

                m_VesselHeaterStatusProperty =
                    m_VesselHeaterStruct.CreateProperty(
                    @"Status", Resources.HID_VesselHeaterStatus, status_enum);

                //for setting control value only
                m_VesselHeaterControlProperty =
                    m_VesselHeaterStruct.CreateProperty(
                        @"Control", "", ctrl_enum);

                // SetPoint uses set_type, so writes through the struct are checked against the 15
                // to 40 range.
                m_VesselHeaterNominalProperty =
                    m_VesselHeaterStruct.CreateProperty(
                    @"SetPoint", Resources.HID_VesselHeaterSetPoint, set_type);

                m_VesselHeaterValueProperty =
                    m_VesselHeaterStruct.CreateProperty(
                    @"ActualValue", Resources.HID_VesselHeaterGetPoint,
                    actual_type);

                // Get and set on the struct as a whole go to different members: writes go to
                // SetPoint, and reads come from ActualValue.
                m_VesselHeaterStruct.DefaultSetProperty =
                  m_VesselHeaterNominalProperty;
                m_VesselHeaterStruct.DefaultGetProperty =
                  m_VesselHeaterValueProperty;

                //initialize values before set handler are attached
                m_VesselHeaterModeProperty.Update(
                    ((int)TempMode.Off));
                // Status is updated twice in a row, so it starts as UnderTemperature. The heater's
                // Control property is not given an initial value here, unlike the cooler's.
                m_VesselHeaterStatusProperty.Update(
                    (int)TempStatus.SetTemperature);
                m_VesselHeaterStatusProperty.Update(
                    (int)TempStatus.UnderTemperature);
                // Both SetPoint and ActualValue start at 15.0, the lower bound of the setpoint
                // range.
                m_VesselHeaterNominalProperty.Update(((double)15.0));
                m_VesselHeaterValueProperty.Update(((double)15.0));

                //Set Control Handlers
                m_VesselHeaterModeProperty.OnSetProperty +=
                        new SetPropertyEventHandler(OnSetPropertyVesselHeater);

                // Preflight and live set requests for Mode and SetPoint share one handler pair,
                // which distinguishes them by the property it is given.
                m_VesselHeaterModeProperty.OnPreflightSetProperty +=
                        new SetPropertyEventHandler(
                            OnPreflightSetPropertyVesselHeater);

                m_VesselHeaterNominalProperty.OnSetProperty +=
                        new SetPropertyEventHandler(OnSetPropertyVesselHeater);

                m_VesselHeaterNominalProperty.OnPreflightSetProperty +=
                        new SetPropertyEventHandler(
                            OnPreflightSetPropertyVesselHeater);
            }
        }

        #endregion

        #region Vial Cooler

        /// <summary>
        /// Mirrors the vessel heater setup under VialCooler names. The setpoint range is 4 to 15 °C
        /// and the initial temperatures are 10 °C. Status starts at SetTemperature and Control is
        /// initialized to 0.
        /// </summary>
        void CreateVialCoolerSymbols()
        {
            if (VialCoolerEnabled)
            {
                ITypeInt mode_enum = m_DDK.CreateInt(
                (int)TempMode.Off, (int)TempMode.On);
                mode_enum.AddNamedValue("Off", (int)TempMode.Off);
                mode_enum.AddNamedValue("On", (int)TempMode.On);

                ITypeInt status_enum = m_DDK.CreateInt(
                    (int)TempStatus.UnderTemperature,
                    (int)TempStatus.SetTemperature);
                status_enum.AddNamedValue("UnderTemperature",
                    (int)TempStatus.UnderTemperature);
                status_enum.AddNamedValue("OverTemperature",
                    (int)TempStatus.OverTemperature);
                status_enum.AddNamedValue("SetTemperature",
                    (int)TempStatus.SetTemperature);

                //for 16-bit control value
                ITypeInt ctrl_enum = m_DDK.CreateInt(
                    (int)0, (int)65535);

                // A cooler setpoint must lie between 4 and 15 °C. "Off" is again labelled at 0.0,
                // outside that range.
                ITypeDouble set_type = m_DDK.CreateDouble(
                    (double)4.0, (double)15.0, 1);
                set_type.AddNamedValue("Off", (double)0.0);
                set_type.Unit = "°C";

                ITypeDouble actual_type = m_DDK.CreateDouble(
                    (double)0.0, (double)100.0, 1);
                actual_type.AddNamedValue("Off", (double)0.0);
                actual_type.Unit = "°C";

                m_VialCoolerStruct = m_CmDevice.CreateStruct(
                    @"VialCooler", Resources.HID_VialCooler);

                m_VialCoolerModeProperty = m_VialCoolerStruct.CreateProperty(
                    @"Mode", Resources.HID_VialCoolerMode, mode_enum);

                m_VialCoolerStatusProperty =
                    m_VialCoolerStruct.CreateProperty(
                    @"Status", Resources.HID_VialCoolerStatus, status_enum);

                //for setting control value only
                m_VialCoolerControlProperty =
                    m_VialCoolerStruct.CreateProperty(
                        @"Control", "", ctrl_enum);

                m_VialCoolerNominalProperty =
                    m_VialCoolerStruct.CreateProperty(
                    @"SetPoint", Resources.HID_VialCoolerSetPoint, set_type);

                m_VialCoolerValueProperty =
                    m_VialCoolerStruct.CreateProperty(
                    @"ActualValue", Resources.HID_VialCoolerGetPoint,
                    actual_type);

                // As with the heater, struct-level writes target SetPoint and struct-level reads
                // return ActualValue.
                m_VialCoolerStruct.DefaultSetProperty =
                  m_VialCoolerNominalProperty;
                m_VialCoolerStruct.DefaultGetProperty =
                  m_VialCoolerValueProperty;

                //initialize values before set handler are attached
                m_VialCoolerModeProperty.Update(
                    ((int)TempMode.Off));
                // The cooler's Status starts at SetTemperature, whereas the heater's starts at
                // UnderTemperature.
                m_VialCoolerStatusProperty.Update(
                    (int)TempStatus.SetTemperature);
                m_VialCoolerControlProperty.Update(0);
                // The initial 10.0 lies inside the 4 to 15 setpoint range. ActualValue is given
                // the same starting reading.
                m_VialCoolerNominalProperty.Update(((double)10.0));
                m_VialCoolerValueProperty.Update(((double)10.0));

                //Set Control Handlers
                m_VialCoolerModeProperty.OnSetProperty +=
                        new SetPropertyEventHandler(
                            OnSetPropertyVialCooler);

                m_VialCoolerModeProperty.OnPreflightSetProperty +=
                        new SetPropertyEventHandler(
                            OnPreflightSetPropertyVialCooler);

                // SetPoint shares OnSetPropertyVialCooler with Mode.
                m_VialCoolerNominalProperty.OnSetProperty +=
                        new SetPropertyEventHandler(
                            OnSetPropertyVialCooler);

                m_VialCoolerNominalProperty.OnPreflightSetProperty +=
                        new SetPropertyEventHandler(
                            OnPreflightSetPropertyVialCooler);
            }
        }
        #endregion

        #region LeakSensorFault Symbols

        /// <summary>
        /// Creates two Dry/Wet leak-sensor properties at device level on every call, regardless of
        /// the Enabled flags. Both start Dry (0).
        /// </summary>
        private void CreateLeakSensorFaultSymbols()
        {
            ITypeInt fault_enum = m_DDK.CreateInt(
                (int)0, (int)1);
            // 0 is labelled Dry and 1 is labelled Wet. No other values are in range.
            fault_enum.AddNamedValue("Dry", (int)0);
            fault_enum.AddNamedValue("Wet", (int)1);

            // The sensor number (1 here, 2 below) fills the format item of the shared help
            // resource, giving each sensor its own help text from one string.
            string propHelpTopicOne = string.Format(
                Resources.HID_LeakSensorFault, 1);
            m_LeakSensor1Property = m_CmDevice.CreateProperty(
                        @"LeakSensorFault_1", propHelpTopicOne, fault_enum);
            m_LeakSensor1Property.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch | AuditLevel.InBatchEmbd |
                AuditLevel.InSeq | AuditLevel.InSuite;
            m_LeakSensor1Property.Update((int)0);
            // The handler is attached only when m_EnableSymbols is already true at creation time.
            // A later change to the flag does not add or remove handlers.
            if (this.m_EnableSymbols)
            {
                m_LeakSensor1Property.OnSetProperty +=
                    new SetPropertyEventHandler(
                        SimplyUpdateProperty);
            }

            // Same pattern as the first sensor, using index 2 for both the help text and the
            // symbol name.
            string propHelpTopicTwo = string.Format(
                Resources.HID_LeakSensorFault, 2);
            m_LeakSensor2Property = m_CmDevice.CreateProperty(
                        @"LeakSensorFault_2", propHelpTopicTwo, fault_enum);
            m_LeakSensor2Property.AuditLevel = AuditLevel.Off |
                AuditLevel.InBatch | AuditLevel.InBatchEmbd |
                AuditLevel.InSeq | AuditLevel.InSuite;
            m_LeakSensor2Property.Update((int)0);
            if (this.m_EnableSymbols)
            {
                m_LeakSensor2Property.OnSetProperty +=
                    new SetPropertyEventHandler(
                        SimplyUpdateProperty);
            }
        }
        #endregion

        #endregion

        #region public bool GetEnableSymbolsFromRegistry()

        /// <summary>
        /// Returns true only when the registry value exists and could be read. Only then is
        /// m_EnableSymbols overwritten. On false the field keeps whatever value it already had. A
        /// DWORD value converts by non-zero meaning true. A string value must parse as "True" or
        /// "False", otherwise Convert.ToBoolean throws a FormatException, which is not caught here.
        /// </summary>
        public bool GetEnableSymbolsFromRegistry()
        {
            //Defaulted to false (disabled).
            object value = false;

            // Read Registry if EnableSymbols from driver installation.
            if (TryGetRegistryKeyValue(
                                            s_SubKey,
                                            s_EnableSymbols,
                                            ref value))
            {
                // The ref argument now holds the raw registry object, which is converted here.
                m_EnableSymbols = Convert.ToBoolean(value);
                return true;
            }
            return false;
        }

        //Helper Functions
        #region public static bool TryGetRegistryKeyValue( ...
        /// <summary>
        /// A helper function to get any registry key value.
        /// </summary>
        /// <param name="subKey">The sub key we look for.</param>
        /// <param name="valueName">Name of registry key.</param>
        /// <param name="value">The sub key value.</param>
        /// <returns>Returns true if successful.</returns>
        public static bool TryGetRegistryKeyValue(
                                                    string subKey,
                                                    string valueName,
                                                    ref object value)
        {
            // A null or an empty string is reported as ArgumentNullException. These checks run
            // outside the try block, so they reach the caller instead of returning false.
            if (string.IsNullOrEmpty(subKey))
            {
                throw new ArgumentNullException(@"subKey");
            }

            if (string.IsNullOrEmpty(valueName))
            {
                throw new ArgumentNullException(@"valueName");
            }

            // The key path is RegistryKeyPath with subKey appended directly, so any separator
            // between them has to be part of one of the two strings. The key is opened under
            // HKEY_LOCAL_MACHINE.
            try
            {
                // Open the sub key.
                Microsoft.Win32.RegistryKey key =
                    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                                                                RegistryKeyPath
                                                                + subKey);

                // If succeeded, return the value.
                if (key != null)
                {
                    // GetValue returns null when the value name does not exist. The ref argument
                    // is then left null and false is returned, so callers must not rely on their
                    // default surviving a failed lookup.
                    value = key.GetValue(valueName);
                    // True means only that some value was present. Its type is not checked here.
                    return value != null;
                }
            }
            catch 
            {
                // Do nothing.
            }

            // Return false if any error occured.
            return false;
        }
        #endregion
        #endregion
    }
}
