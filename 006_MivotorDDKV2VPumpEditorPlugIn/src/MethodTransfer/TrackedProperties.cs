/*
 * Records the curve, nominal flow and %B/%C/%D values collected for one method time step, with
 * null meaning not set. The Set… methods fill percentages from method steps. The Uses… methods
 * report which solvent channels the values use, and SumBCDValue totals the set percentages.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class TrackedProperties
    {
        internal ITimeStep TimeStep { get; set; }
        internal int? Curve { get; set; }
        internal double? FlowNominal { get; set; }
        internal double? PercentBValue { get; set; }
        internal double? PercentCValue { get; set; }
        internal double? PercentDValue { get; set; }

        internal TrackedProperties()
        {
        }

        /// <summary>
        /// Field-by-field copy; the TimeStep reference is shared with the source, not duplicated.
        /// </summary>
        internal TrackedProperties(TrackedProperties trackedProperties)
        {
            TimeStep = trackedProperties.TimeStep;
            Curve = trackedProperties.Curve;
            FlowNominal = trackedProperties.FlowNominal;
            PercentBValue = trackedProperties.PercentBValue;
            PercentCValue = trackedProperties.PercentCValue;
            PercentDValue = trackedProperties.PercentDValue;
        }

        #region internal methods

        /// <summary>
        /// A step without an extractable number leaves any earlier %B value in place rather than
        /// clearing it.
        /// </summary>
        internal void SetPercentBValue(IStep step)
        {
            var value = MethodTranslationHelper.ExtractDoubleValue(step);
            if (value != null)
                PercentBValue = value;
        }

        internal void SetPercentCValue(IStep step)
        {
            var value = MethodTranslationHelper.ExtractDoubleValue(step);
            if (value != null)
                PercentCValue = value;
        }

        internal void SetPercentDValue(IStep step)
        {
            var value = MethodTranslationHelper.ExtractDoubleValue(step);
            if (value != null)
                PercentDValue = value;
        }

        /// <summary>
        /// Solvent A is the remainder up to 100, so it counts as used when B+C+D is below 100, with
        /// missing values counting as 0. Example: B=30, C=20 gives 50, so true; B=100 gives false;
        /// all null gives true.
        /// </summary>
        internal bool UsesPercentAValue()
        {
            var b = 0.0;
            if (PercentBValue != null)
                b += (double)PercentBValue;
            if (PercentCValue != null)
                b += (double)PercentCValue;
            if (PercentDValue != null)
                b += (double)PercentDValue;

            return b < 100;
        }

        internal bool UsesPercentBValue()
        {
            // A null value compares false, so an unset channel counts as unused.
            return PercentBValue > 0.0;
        }

        internal bool UsesPercentCValue()
        {
            return PercentCValue > 0.0;
        }

        internal bool UsesPercentDValue()
        {
            return PercentDValue > 0.0;
        }

        /// <summary>
        /// Null only when all three are unset; otherwise sums the set ones. Example: B=40 and D=10
        /// with C unset give 50.
        /// </summary>
        internal double? SumBCDValue()
        {
            double? sumValues;
            if (PercentBValue == null && PercentCValue == null && PercentDValue == null) 
                return null;

            sumValues = 0.0;
            if (PercentBValue != null)
                sumValues += PercentBValue.Value;

            if (PercentCValue != null)
                sumValues += PercentCValue.Value;

            if (PercentDValue != null) 
                sumValues += PercentDValue.Value;
            return sumValues;
        }

        #endregion
    }
}
