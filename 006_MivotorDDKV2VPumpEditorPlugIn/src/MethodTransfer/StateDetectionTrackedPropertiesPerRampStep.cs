/*
 * Holds five flags recording which tracked values (curve, nominal flow, %B, %C, %D) have already
 * been found in the current ramp step. ResetAll clears every flag at once. FoundAny is true when
 * at least one flag is set, and false right after ResetAll.
 */
namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class StateDetectionTrackedPropertiesPerRampStep
    {
        #region internal properties

        internal bool FoundCurveAlready { get; set; }
        internal bool FoundFlowNominalAlready { get; set; }
        internal bool FoundPercentBValueAlready { get; set; }
        internal bool FoundPercentCValueAlready { get; set; }
        internal bool FoundPercentDValueAlready { get; set; }

        #endregion

        internal void ResetAll()
        {
            FoundCurveAlready = false;
            FoundFlowNominalAlready = false;
            FoundPercentBValueAlready = false;
            FoundPercentCValueAlready = false;
            FoundPercentDValueAlready = false;
        }

        /// <summary>
        /// Logical OR of all five flags.
        /// </summary>
        internal bool FoundAny()
        {
            return FoundCurveAlready
                   || FoundFlowNominalAlready
                   || FoundPercentBValueAlready
                   || FoundPercentCValueAlready
                   || FoundPercentDValueAlready;
        }
    }
}
