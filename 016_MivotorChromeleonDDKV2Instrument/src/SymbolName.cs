/*
 * Holds symbol-name constants so that code in this namespace refers to the selector, pressure and
 * flow-ramp symbols by one shared spelling.
 */
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components
{
    internal static class SymbolName
    {
        public const string SelectorA = "%A_Selector";
        public const string SelectorB = "%B_Selector";
        public const string Pressure = "Pressure";
        public const string MasterPressure = "MasterPressure";
        public const string MaximumFlowRamp = "MaximumFlowRamp";
        public const string MaximumFlowRampUp = "MaximumFlowRampUp";
        public const string MaximumFlowRampDown = "MaximumFlowRampDown";
    }
}
