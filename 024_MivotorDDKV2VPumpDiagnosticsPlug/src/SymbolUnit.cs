/*
 * Holds the string constants this plug-in matches against: the four pump driver IDs named in
 * PlugIn's DriverID attributes, and the two diagnostic symbol names appended to each flow unit's
 * prefix.
 */
namespace Mivotor.DDK.V2.VPump.DiagnosticsPlugIn
{
    static class DriverID
    {
        public const string VPUMP_BINARY = "Brimerel.Vanquish.BinaryPump";
        public const string VPUMP_QUATERNARY = "Brimerel.Vanquish.QuaternaryPump";
        public const string VPUMP_DUAL = "Brimerel.Vanquish.DualPump";
        public const string VPUMP_ISOCRATIC = "Brimerel.Vanquish.IsocraticPump";
    }

    static class SymbolName
    {
        /// <summary>
        /// The prefix plus this name keys the "0"/"1" value; the next name keys the reason text.
        /// </summary>
        public const string Basic_Tightness_Test_AvailabilityInstrumentController = "Basic_Tightness_Test_AvailabilityInstrumentController";
        public const string Basic_Tightness_Test_NotAvailableReasonsInstrumentController = "Basic_Tightness_Test_NotAvailableReasonsInstrumentController";
    }
}
