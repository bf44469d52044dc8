/*
 * Holds the ELSD driver's settings as a serializable object derived from DriverConfigurationBase.
 * Its parameterless constructor fills in the defaults, and several properties carry a ReportHeader
 * label.
 */
using System;
using CmHelpers;
using Brimerel.bey.CommonDDK.V1;

namespace LorraTix.ELSD.Master.Common
{
	[Serializable]
	public class DriverConfigurationMaster : DriverConfigurationBase
	{
		/// <summary>
		/// Defaults to device mode with simulation writing off, an empty COM port, recording path,
		/// firmware and serial number, and the 1300/1400 model; SelectedSimulationFile is not
		/// assigned here, so it starts as null.
		/// </summary>
		public DriverConfigurationMaster()
		{
			DeviceName = "ELSD";
			SignalChannelName = "SignalChannel";
			PressureChannelName = "PressureChannel";
			DtTemperatureChannelName = "DtTempChannel";
			EtTemperatureChannelName = "EtTempChannel";
			OcTemperatureChannelName = "OcTempChannel";
			ScTemperatureChannelName = "ScTempChannel";
			Mode = DriverMode.Device;
			RecordingPath = String.Empty;
			SimulationWrite = false;
			ComPort = String.Empty;
			// Stores the unit's display name rather than the enum value, built the same way as the
			// strings in SupportedPressureUnits.
			PressureUnit = UnitConversionEx.PhysUnitName(UnitConversion.PhysUnitEnum.psi);
			Firmware = String.Empty;
			SerialNumber = String.Empty;
			ModelNo = DetectorType.OneThousandThreeUndred;
		}

		[ReportHeader("COMPort")]
		public string ComPort { get; set; }
		public string Firmware { get; set; }
		public string SerialNumber{ get; set; }

		public bool SimulationWrite { get; set; }
		public string RecordingPath { get; set; }

		public string SelectedSimulationFile { get; set; }

        [ReportHeader("Pressure Unit")]
        public string PressureUnit { get; set; }
        [ReportHeader("Signal Channel Name")]
        public string SignalChannelName { get; set; }
        [ReportHeader("DT Temperature Channel Name")]
        public string DtTemperatureChannelName { get; set; }
        [ReportHeader("ET Temperature Channel Name")]
        public string EtTemperatureChannelName { get; set; }
        [ReportHeader("OC Temperature Channel Name")]
        public string OcTemperatureChannelName { get; set; }
        [ReportHeader("SC Temperature Channel Name")]
        public string ScTemperatureChannelName { get; set; }
        [ReportHeader("Pressure Channel Name")]
        public string PressureChannelName { get; set; }

        /// <summary>
        /// The default OneThousandThreeUndred carries the Description 1300/1400.
        /// </summary>
        [ReportHeader("ModelNo")]
        public DetectorType ModelNo { get; set; }
    }
}
