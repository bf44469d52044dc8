/*
 * Holds string constants that name pump symbols below a pump device, for use when method steps are
 * matched or rewritten by symbol path. A dot in a value marks one level of nesting, and the C#
 * name writes that dot as an underscore. Most groups pair a counter symbol with ".Warning" and
 * ".Limit" children and often a matching "...Changed" symbol. The values are compared as plain
 * strings, so names that differ by a single letter or separator are different symbols.
 */
namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Defines (relative) symbol names for pump related commands and settings
    /// </summary>
    static class CMSymbolName
    {
        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (GitBspIntegratedDDKHelper)
        internal const string Curve = "Curve";
        internal const string Flow = "Flow";
        /// <summary>
        /// Each dot adds one level below Flow, so Flow_Nominal_Value resolves to the Value child of
        /// the Nominal child of Flow.
        /// </summary>
        internal const string Flow_Nominal = "Flow.Nominal";
        internal const string Flow_Nominal_Value = "Flow.Nominal.Value";
        internal const string State = "State";

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (IntegratedDDKHelper)
        internal const string SupportRingWorkload = "SupportRingWorkload";
        /// <summary>
        /// Pattern used throughout: the counter name plus ".Warning" or ".Limit" names that
        /// counter's two threshold children. For example, SupportRingWorkload.Warning sits under
        /// SupportRingWorkload.
        /// </summary>
        internal const string SupportRingWorkload_Warning = "SupportRingWorkload.Warning";
        internal const string SupportRingWorkload_Limit = "SupportRingWorkload.Limit";

        // UI only settings - not in IMT.PlotViewHelper
        internal const string PistonWorkload_Warning = "PistonWorkload.Warning";
        internal const string PistonWorkload_Limit = "PistonWorkload.Limit";
        internal const string SealWorkload_Warning = "SealWorkload.Warning";
        internal const string SealWorkload_Limit = "SealWorkload.Limit";
        /// <summary>
        /// PistonStrokes (singular) and PistonsStrokes in the group further down are distinct
        /// strings. Aligning one with the other would address a different symbol.
        /// </summary>
        internal const string PistonStrokes = "PistonStrokes";
        internal const string PistonStrokes_Warning = "PistonStrokes.Warning";
        internal const string PistonStrokes_Limit = "PistonStrokes.Limit";
        internal const string SealWorkload = "SealWorkload";

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (IntegratedDDKHelper.Solvents)
        internal const string PercentBValue = "%B.Value";
        internal const string PercentCValue = "%C.Value";
        internal const string PercentDValue = "%D.Value";
        internal const string PercentAEquate = "%A.Equate";
        internal const string PercentBEquate = "%B.Equate";
        internal const string PercentCEquate = "%C.Equate";
        internal const string PercentDEquate = "%D.Equate";

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (IntegratedDDKHelper generated based on interface IBasicPumpCommands)
        internal const string Standby = "Standby";
        internal const string ClearDisplayError = "ClearDisplayError";
        internal const string OverrideRearSealDry = "OverrideRearSealDry";
        internal const string AlarmOff = "AlarmOff";
        internal const string Brightness = "Brightness";
        internal const string Contrast = "Contrast";
        internal const string PurgeViaSampler = "PurgeViaSampler";
        internal const string RearSealWashTubeHours = "RearSealWashTubeHours";
        internal const string RearSealWashTubeHours_Warning = "RearSealWashTubeHours.Warning";
        internal const string RearSealWashTubeHours_Limit = "RearSealWashTubeHours.Limit";
        /// <summary>
        /// RearSealWashTubeChanged pairs with the RearSealWashTubeHours counter and its threshold
        /// children above.
        /// </summary>
        internal const string RearSealWashTubeChanged = "RearSealWashTubeChanged";
        internal const string LastLubrication = "LastLubrication";
        internal const string MixerFritWorkload = "MixerFritWorkload";
        internal const string MixerFritWorkload_Warning = "MixerFritWorkload.Warning";
        internal const string MixerFritWorkload_Limit = "MixerFritWorkload.Limit";
        internal const string MixerFritChanged = "MixerFritChanged";
        internal const string Compression = "Compression";
        internal const string SupportRingChanged = "SupportRingChanged";

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (IHPGPump specific)
        internal const string PistonWorkload = "PistonWorkload";
        internal const string ResetProportioningValveCounters = "ResetProportioningValveCounters";

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (HPG-3200 specific)
        internal const string PistonsStrokes = "PistonsStrokes";
        internal const string PistonsStrokes_Warning = "PistonsStrokes.Warning";
        internal const string PistonsStrokes_Limit = "PistonsStrokes.Limit";
        internal const string PistonsWorkload_Limit = "PistonsWorkload.Limit";
        internal const string PistonsWorkload_Warning = "PistonsWorkload.Warning";
        internal const string SealsWorkload = "SealsWorkload";
        internal const string SealsWorkload_Limit = "SealsWorkload.Limit";
        internal const string SealsWorkload_Warning = "SealsWorkload.Warning";
        /// <summary>
        /// Here the underscore is inside the string itself, so "%A_Selector" is one symbol name
        /// rather than a parent and child path like "%A.Equate".
        /// </summary>
        internal const string PercentASelector = "%A_Selector";
        internal const string PercentBSelector = "%B_Selector";

        //UI only settings - not directly part of IMT.PlotViewHelper
        internal const string MuteAlarm = "MuteAlarm"; 
        /// <summary>
        /// The value differs by one letter from PistonWorkload ("PistonWorkload"), so the two never
        /// match each other.
        /// </summary>
        internal const string PistonsWorkload = "PistonsWorkload"; //copied from IMT.PlotViewHelper's PistonWorkload

        // Auto generated symbol identifiers from IMT.PlotViewHelper.cs (LPG-3400 specific)
        internal const string InlineFilterWorkload = "InlineFilterWorkload";
        internal const string InlineFilterWorkload_Warning = "InlineFilterWorkload.Warning";
        internal const string InlineFilterWorkload_Limit = "InlineFilterWorkload.Limit";
        internal const string InlineFilterChanged = "InlineFilterChanged";
        /// <summary>
        /// Same single-name underscore form as the selectors, unlike the dotted "%A.Equate" style
        /// of the solvent group.
        /// </summary>
        internal const string PercentA1_Equate = "%A1_Equate";
        internal const string PercentA2_Equate = "%A2_Equate";
        internal const string PercentA3_Equate = "%A3_Equate";
        internal const string PercentB1_Equate = "%B1_Equate";
        internal const string PercentB2_Equate = "%B2_Equate";
        internal const string PercentB3_Equate = "%B3_Equate";

        /// <summary>
        /// Follows the same counter, .Warning, .Limit and ...Changed layout as MixerFritWorkload
        /// and InlineFilterWorkload.
        /// </summary>
        internal const string MixerWorkload = "MixerWorkload";
        internal const string MixerWorkload_Warning = "MixerWorkload.Warning";
        internal const string MixerWorkload_Limit = "MixerWorkload.Limit";
        internal const string MixerChanged = "MixerChanged";
    }
}
