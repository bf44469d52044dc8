/*
 * Holds the child symbol names the editor looks up on the device, its channels and its devices, so
 * that each spelling is defined once.
 */
namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    internal static class SymbolName
    {
        /// <summary>
        /// Its numeric value decides between the pulse and DC configurations.
        /// </summary>
        public const string Mode = "Mode";
        /// <summary>
        /// SecondCell and TempCtrl are tested only for being numeric properties, not for their
        /// values.
        /// </summary>
        public const string SecondCell = "SecondCell";
        public const string GuardCell = "GuardCell";
        public const string TempCtrl = "TempCtrl";
        /// <summary>
        /// Potential and E1_Potential also mark a channel as ECD in
        /// DetectorConfiguration.IsECDChannel.
        /// </summary>
        public const string Potential = "Potential";
        public const string FilterConstant = "FilterConstant";
        public const string GainRange = "GainRange";
        public const string E1_Potential = "E1_Potential";
        public const string E1_PulseWidth = "E1_PulseWidth";
        public const string E2_Potential = "E2_Potential";
        public const string E2_PulseWidth = "E2_PulseWidth";
        public const string E3_Potential = "E3_Potential";
        public const string E3_PulseWidth = "E3_PulseWidth";
        public const string E4_Potential = "E4_Potential";
        public const string E4_PulseWidth = "E4_PulseWidth";
        public const string AcquisitionDelay = "AcquisitionDelay";
        public const string FilterConstantPulse = "FilterConstantPulse";
        public const string Data_Collection_Rate = "Data_Collection_Rate";
        public const string Autozero = "Autozero";
        public const string Ready = "Ready";
        public const string CellClean = "CellClean";
        public const string CellCleanPotential = "CellCleanPotential";
        public const string CellCleanDuration = "CellCleanDuration";
        /// <summary>
        /// Duration and State together identify a relay device.
        /// </summary>
        public const string Duration = "Duration";
        public const string State = "State";
    }
}
