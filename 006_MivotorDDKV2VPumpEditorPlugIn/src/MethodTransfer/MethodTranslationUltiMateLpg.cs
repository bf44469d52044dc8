using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    /// <summary>
    /// Translator for the low-pressure, quaternary and isocratic source drivers listed in
    /// ResponsibleFor. Its solvent check and step translation follow the dual pump translator.
    /// </summary>
    class MethodTranslationUltiMateLpg : MethodTranslationBase
    {
        internal MethodTranslationUltiMateLpg(ISymbol target)
            : base(target)
        {
        }

        /// <summary>
        /// Static so a translator can be chosen by driver id before one is constructed. Ids not
        /// listed return false.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            var ret = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpLPG3X00RS":
                case "Brimerel.PumpLPG3400XRS":
                case "Mivotor.PumpLPG3X00BM":
                case "Brimerel.Vanquish.IsocraticPump":
                case "Brimerel.Vanquish.QuaternaryPump":
                case "Mivotor.PumpLPG3X00SD":
                case "Mivotor.PumpISO3100BM":
                case "Mivotor.PumpISO3100SD":
                    {
                        ret = true;
                        break;
                    }
            }
            return ret;
        }

        internal override bool IsResponsibleFor(string sourceDriverId)
        {
            return ResponsibleFor(sourceDriverId);
        }

        /// <summary>
        /// The AC/BD check runs first. Any error it reports is returned before the
        /// unsupported-solvent check runs.
        /// </summary>
        internal override MethodTranslationBase.ErrorIdsCheckSolvents CheckNumberOfEluents(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            // currently only NC or AC or BD only supported for the UltiMate double compounds
            MethodTranslationBase.ErrorIdsCheckSolvents ret = this.CheckUsage_AC_or_BD_only(page, listTrackedProperties);
            if (ret != MethodTranslationBase.ErrorIdsCheckSolvents.None)
                return ret;

            return this.CheckUsageUnsupportedSolvents_AC_BD(page, listTrackedProperties);
        }

        /// <summary>
        /// Writes one target step per tracked state, in list order.
        /// </summary>
        internal override void TranslateGradientSteps(IMethodTransferPage page, ISymbol targetDevice, ListTrackedProperties trackedProperties, int countSourceConfiguredSolvents, bool bShowUiDescription)
        {
            SelectorIndex a = SelectorIndex.None;  // device optimization
            // a and b carry state between AssignGradientStep calls, so they live outside the loop
            // and start at None.
            SelectorIndex b = SelectorIndex.None; // device optimization

            TrackedProperties prevTrackedProperties = null;
            // Iterate over all recorded ramp steps in the list
            foreach (var curRampState in trackedProperties)
            {
                MethodTime curTime = curRampState.TimeStep.Time;
                // The first entry, and entries at zero or Initial, keep their time.
                if (prevTrackedProperties != null)
                {
                    // the current time step and the previous time step are located at the same "time" -> empty step actions
                    // we can just gether them all together at one place with a small time offset added
                    if (prevTrackedProperties.TimeStep.Time > MethodTime.Zero && curRampState.TimeStep.Time > MethodTime.Zero &&
                        prevTrackedProperties.TimeStep.Time != MethodTime.Initial && curRampState.TimeStep.Time != MethodTime.Initial &&
                        curRampState.TimeStep == prevTrackedProperties.TimeStep)
                    {
                        // The entry shares the previous TimeStep and is moved 0.001 min later,
                        // e.g. 2.5 becomes 2.501.
                        curTime = MethodTime.FromMinutes(curRampState.TimeStep.Time.Minutes + 0.001);
                    }
                }
                this.AssignGradientStep(page, targetDevice, curRampState.TimeStep.Stage, curTime, curRampState, countSourceConfiguredSolvents, ref a, ref b, bShowUiDescription);

                // memorize the previous time step gradient values for optimization
                prevTrackedProperties = curRampState;
            }
        } 
    }
}
