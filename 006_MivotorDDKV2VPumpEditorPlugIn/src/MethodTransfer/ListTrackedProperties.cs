/*
 * Extends a list of per-time-step tracked values with queries across all its entries. The four
 * Uses…Value methods return true as soon as any entry uses that solvent channel, and false on an
 * empty list. GetGradientsInAdditionalTimeStep walks the list in order, comparing each entry with
 * the one before it. HasGradientsInAdditionalTimeStep reports whether that walk found anything.
 */
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class ListTrackedProperties : List<TrackedProperties>
    {
        #region public methods

        /// <summary>
        /// Stops at the first entry whose own check is true; TrackedProperties.UsesPercentAValue
        /// derives A usage from the B, C and D values.
        /// </summary>
        internal bool UsesPercentAValue()
        {
            foreach (var trackedProperty in this)
            {
                if (trackedProperty.UsesPercentAValue()) 
                    return true;
            }
            return false;
        }

        internal bool UsesPercentBValue()
        {
            foreach (var trackedProperty in this)
            {
                if (trackedProperty.UsesPercentBValue()) 
                    return true;
            }
            return false;
        }

        internal bool UsesPercentCValue()
        {
            foreach (var trackedProperty in this)
            {
                if (trackedProperty.UsesPercentCValue()) 
                    return true;
            }
            return false;
        }

        internal bool UsesPercentDValue()
        {
            foreach (var trackedProperty in this)
            {
                if (trackedProperty.UsesPercentDValue()) 
                    return true;
            }
            return false;
        }

        internal bool HasGradientsInAdditionalTimeStep()
        {
            return this.GetGradientsInAdditionalTimeStep().Count > 0;
        }

        /// <summary>
        /// Returns, in list order, each entry that has the same time step object as the entry
        /// directly before it. The first entry is never returned because it has no predecessor.
        /// Example: three consecutive entries on one step at 5 min yield the second and third.
        /// </summary>
        internal List<TrackedProperties> GetGradientsInAdditionalTimeStep()
        {
            List<TrackedProperties> ret = new List<TrackedProperties>();
            TrackedProperties prevTrackedProperties = null;
            foreach (var curTrackedProperties in this)
            {
                // the current time step and the previous time step are located at the same "time" -> empty step actions
                // we can just gether them all together at one place with a small time offset added
                if (prevTrackedProperties != null)
                {
                    // Zero and Initial times are excluded, so repeated entries at the method start
                    // are not collected; the translators' TranslateGradientSteps loops use the
                    // same test.
                    if (prevTrackedProperties.TimeStep.Time > MethodTime.Zero && curTrackedProperties.TimeStep.Time > MethodTime.Zero &&
                        prevTrackedProperties.TimeStep.Time != MethodTime.Initial && curTrackedProperties.TimeStep.Time != MethodTime.Initial &&
                        curTrackedProperties.TimeStep == prevTrackedProperties.TimeStep)
                    {
                        ret.Add(curTrackedProperties);
                    }
                }

                // memorize the current properties
                prevTrackedProperties = curTrackedProperties;
            }
            return ret;
        }

        #endregion
    }
}
