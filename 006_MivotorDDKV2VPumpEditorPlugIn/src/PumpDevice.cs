/*
 * Declares the pump driver identifier strings that translation classes compare against, plus an
 * enum of pump model variants.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn
{
    internal static class DriverId
    {
        /// <summary>
        /// Identifiers are matched by exact string equality; for example,
        /// VanquishBinaryTranslation.ResponsibleFor uses == against VanquishBinaryPump, which is
        /// case-sensitive.
        /// </summary>
        public const string ISO_3100SD = "Mivotor.PumpISO3100SD";
        public const string ISO_3100BM = "Mivotor.PumpISO3100BM";

        /// <summary>
        /// High Pressure Gradient System.
        /// </summary>
        public const string HPG_3x00SD = "Mivotor.PumpHPG3X00SD";
        public const string HPG_3x00RS = "Mivotor.PumpHPG3X00RS";
        public const string HPG_3200BX = "Mivotor.PumpHPG3200BX";

        /// <summary>
        /// Low Pressure Gradient System.
        /// </summary>
        public const string LPG_3x00SD = "Mivotor.PumpLPG3X00SD";
        public const string LPG_3x00RS = "Mivotor.PumpLPG3X00RS";
        public const string LPG_3x00BM = "Mivotor.PumpLPG3X00BM";

        /// <summary>
        /// Dual Gradient System.
        /// </summary>
        public const string DGP_3x00SD = "Mivotor.PumpDGP3X00SD";
        public const string DGP_3x00RS = "Mivotor.PumpDGP3X00RS";
        public const string DGP_3x00BM = "Mivotor.PumpDGP3X00BM";

        /// <summary>
        /// Low Pressure Gradient System.
        /// </summary>
        public const string LPG_3400XRS = "Brimerel.PumpLPG3400XRS";

        public const string VanquishIsocraticPump = "Brimerel.Vanquish.IsocraticPump";
        public const string VanquishQuaternaryPump = "Brimerel.Vanquish.QuaternaryPump";
        public const string VanquishBinaryPump = "Brimerel.Vanquish.BinaryPump";
        public const string VanquishDualPump = "Brimerel.Vanquish.DualPump";
    }

    enum PumpModelVariants
    {
        /// <summary>
        /// Unknown = 0 is the value an unset PumpModelVariants field holds by default. The
        /// remaining members take 1 to 5 in declaration order, so reordering them changes their
        /// numeric values.
        /// </summary>
        Unknown = 0,
        Isocratic,
        LowPressureGradient,
        HighPressureGradient,
        DualGradientPump,
        DualPump
    }
}
