using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.ASAP.EditorPlugIn
{
    /// <summary>
    /// Reads what the recommended values of the inject and general pages depend on: the inject
    /// mode, and the installed syringe and loop volumes (µl).
    /// </summary>
    internal static class RecommendedHelper
    {
        /// <summary>
        /// The inject mode of a value of the InjectMode property; Unknown when no mode has that
        /// number.
        /// </summary>
        public static InjectMode GetInjectMode(double value)
        {
            if (value == Math.Floor(value) && value >= (int)InjectMode.Pullfull && value <= (int)InjectMode.UserProg)
            {
                return (InjectMode)(int)value;
            }
            return InjectMode.Unknown;
        }

        /// <summary>
        /// The syringe volume of the page's device; 0 when the device does not give it.
        /// </summary>
        public static double GetSyringeSize(IPage page)
        {
            return GetVolume(page, SymbolName.Syringe);
        }

        /// <summary>
        /// The loop volume of the page's device; 0 when the device does not give it.
        /// </summary>
        public static double GetLoopVolume(IPage page)
        {
            return GetVolume(page, SymbolName.LoopVolume);
        }

        private static double GetVolume(IPage page, string symbolName)
        {
            INumericProperty property = page.Component.Symbol.Child(symbolName) as INumericProperty;
            if (property == null)
            {
                return 0.0;
            }
            return property.Value ?? property.OnlineValue ?? 0.0;
        }
    }
}
