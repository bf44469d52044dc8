/*
 * Checks the pulse mode rule that the first pulse width must exceed the acquisition delay by at
 * least 5.0. When the rule fails, both grid values are marked with the same error text.
 */
using System.Windows.Forms;

using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.CouloChemIII.EditorPlugIn
{
    internal static class PulseModeConstraintChecker
    {
        /// <summary>
        /// Errors on both values are cleared first, so an earlier error disappears even when the
        /// check is skipped. A null value, or one without a number, passes and leaves both values
        /// unmarked.
        /// </summary>
        public static bool CheckAcquisitionDelay(INumericSymbolValue symvalPulseWidth1, INumericSymbolValue symvalAcqusitionDelay)
        {
            if (symvalPulseWidth1 != null)
            {
                symvalPulseWidth1.ConstraintError.ResetError();
            }
            if (symvalAcqusitionDelay != null)
            {
                symvalAcqusitionDelay.ConstraintError.ResetError();
            }

            if ((symvalPulseWidth1 == null) || (symvalAcqusitionDelay == null))
            {
                return true;
            }

            if (!symvalPulseWidth1.Value.HasValue || !symvalAcqusitionDelay.Value.HasValue)
            {
                return true;
            }

            double pulseWidth1 = (double)symvalPulseWidth1.Value.Value;
            double acquisitionDelay = (double)symvalAcqusitionDelay.Value.Value;
            if (AcquisitionDelayConstraint(pulseWidth1, acquisitionDelay))
            {
                return true;
            }

            string err = Resource.ErrorPulseModeAcquisitionDelay;
            symvalPulseWidth1.ConstraintError.SetError(err);
            symvalAcqusitionDelay.ConstraintError.SetError(err);
            return false;
        }

        /// <summary>
        /// A pure comparison: width 100 with delay 95 passes (difference 5.0), while delay 96 fails
        /// (difference 4.0).
        /// </summary>
        public static bool AcquisitionDelayConstraint(double first, double second)
        {
            if ((first - second) >= 5.0)
            {
                return true;
            }

            return false;
        }
    }
}
