/*
 * Holds fixed symbol names as compile-time string constants, so the rest of the assembly can refer
 * to each symbol through one shared field instead of repeating the literal. The fields fall into
 * groups for pump sync, injection, pipetting, syringe loop volumes, conductivity and pH sample
 * checks, general steps, and pH calibration. The class has no state and no logic, and each field
 * is only a literal.
 */
namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// Being static and internal, the class cannot be instantiated and is visible only inside this
    /// assembly. Callers copy const values into their own code when they are compiled, and all
    /// callers are in this assembly, so they are rebuilt together with any changed value.
    /// </summary>
    static internal class SymbolName
    {
        public const string PumpDevice = "PumpDevice";
        public const string SyncWithPump = "SyncWithPump";

        public const string Inject = "Inject";
        public const string InjectMode = "InjectMode";
        public const string Temperature = "Temperature";
        public const string LoopWashFactor = "LoopWashFactor";
        /// <summary>
        /// The field name is a short form, but the value is the full "AcquireExclusiveAccess".
        /// ReleaseEA below works the same way, so a string match must use the value and not the
        /// field name.
        /// </summary>
        public const string AcquireEA = "AcquireExclusiveAccess";
        public const string ReleaseEA = "ReleaseExclusiveAccess";
        public const string DiverterValve = "DiverterValve";
        public const string TempReady = "TempReady";
        public const string Wait = "Wait";
        public const string Infinite = "Infinite";
        public const string Hold = "Hold";
        public const string CycleTimeState = "CycleTimeState";
        public const string Ready = "Ready";
        public const string Position_1 = "Position_1";
        public const string Position_2 = "Position_2";
        public const string CycleTime = "CycleTime";
        public const string InjectWash = "InjectWash";
        public const string RinseBetweenReinjections = "RinseBetweenReinjections";
        public const string ReadyTempDelta = "ReadyTempDelta";
        public const string ExecuteQueue = "ExecuteQueue";
        public const string PrepareNextInjection = "PrepareNextInjection";

        public const string Pipet = "Pipet";
        public const string Mix = "Mix";
        public const string Load = "Load";
        public const string Dilute = "Dilute";
        public const string DiluteWithWash = "DiluteWithWash";
        /// <summary>
        /// The value is "ReagentFlush", which is spelled differently from the field name, so any
        /// comparison against this string sees "ReagentFlush".
        /// </summary>
        public const string ReagentFlash = "ReagentFlush";
        public const string Mix_DrawDispense = "Mix_DrawDispense";
        public const string PipetToInjectPort = "PipetToInjectPort";
        public const string CurrentVial = "CurrentVial";

        public const string Syringe = "Syringe";
        public const string LoopVolume = "LoopVolume";
        public const string LoopVolume2 = "LoopVolume2";

        public const string Sample_Conductivity = "Sample_Conductivity";
        public const string MinConductivity = "MinConductivity";
        public const string MaxConductivity = "MaxConductivity";
        public const string Sample_pH = "Sample_pH";
        public const string MaxPH = "MaxPH";
        public const string MinPH = "MinPH";

        public const string Volume = "Volume";
        public const string SpSourceVol = "SpSourceVol";
        public const string Protocol = "Protocol";
        public const string Delay = "Delay";
        public const string Wash = "Wash";
        public const string End = "End";

        public const string BufferTubingVolume = "BufferTubingVolume";
        public const string Sample_ConductivityStability = "Sample_ConductivityStability";
        public const string Sample_pHStability = "Sample_pHStability";
        /// <summary>
        /// Unlike every other value here, this one is dot-qualified, with "System." in front of the
        /// name.
        /// </summary>
        public const string SystemAbortInjection = "System.AbortInjection";

        //pH Calibration

        public const string CalibratepHSlope1 = "CalibratepHSlope1";
        public const string CalibratepHSlope2 = "CalibratepHSlope2";
        public const string CalibratepHOffset = "CalibratepHOffset";
        public const string EndpHCalibration = "EndpHCalibration";
        public const string CheckCalibrationMode = "CheckCalibrationMode";
        public const string pH_Slope1_Calibration = "pH_Slope1_Calibration";
        public const string pH_Slope2_Calibration = "pH_Slope2_Calibration";
        public const string pH_Offset_Calibration = "pH_Offset_Calibration";
        public const string pHSlope1 = "pHSlope1";
        /// <summary>
        /// The value has a lowercase h ("phSlope2"), unlike pHSlope1 and pHOffset, so a
        /// case-sensitive comparison matches only that exact spelling.
        /// </summary>
        public const string pHSlope2 = "phSlope2";
        public const string pHOffset = "pHOffset";
        public const string SpProc = "SpProc";
        /// <summary>
        /// This value is lowercase and has an underscore, so it never equals the "ReagentFlush"
        /// value of ReagentFlash, even under a case-insensitive comparison.
        /// </summary>
        public const string reagent_flush = "reagent_flush";
        public const string PunctureOffset = "PunctureOffset";
        public const string SmallAirBubbleVolume = "SmallAirBubbleVolume";
        public const string Capped = "Capped";
    }
}
