namespace Mivotor.DDK.V2.MelraRex.EditorPlugIn
{
	public partial class DetectorGasesPage
	{
		/// <summary>
		/// Detector child property names. Nominal values are addressed in dotted form, like the
		/// names FillGasFlowControlPanel builds by replacing '_' with '.'.
		/// </summary>
		internal static class DetectorProperties
		{
			/// <summary>
			/// Filter time constant.
			/// </summary>
			public const string FilterConstant = "FilterTimeConstant";
			/// <summary>
			/// Flameout threshold.
			/// </summary>
			public const string FlameoutThreshold = "FlameThreshold";

			/// <summary>
			/// Temperatur nominal
			/// </summary>
			public const string TemperatureNominal = "Temperature.Nominal";

			/// <summary>
			/// Temperature control
			/// </summary>
			public const string TempCtrl = "TempCtrl";

			/// <summary>
			/// Autozero of FID/TCD detector
			/// </summary>
			public const string Autozero = "Autozero";

		}
	}
}
