/*
 * Translates methods of the high-pressure gradient pump drivers accepted by ResponsibleFor.
 * CheckNumberOfEluents reports no error for any solvent combination. TranslateGradientSteps passes
 * each tracked time step in order to the base AssignGradientStep, shifting an entry that repeats
 * the previous step by 0.001 min, as the dual-pump translator does.
 */
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodTransfer;

namespace Mivotor.DDK.V2.VPump.EditorPlugIn.MethodTransfer
{
    class MethodTranslationUltiMateHpg : MethodTranslationBase
    {
        internal MethodTranslationUltiMateHpg(ISymbol target)
            : base(target)
        {
        }

        /// <summary>
        /// Exact, case-sensitive match against the three driver ids; null or any other id yields
        /// false.
        /// </summary>
        internal static bool ResponsibleFor(string sourceDriverId)
        {
            var ret = false;
            switch (sourceDriverId)
            {
                case "Mivotor.PumpHPG3200BX":
                case "Mivotor.PumpHPG3X00RS":
                case "Mivotor.PumpHPG3X00SD":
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

        internal override MethodTranslationBase.ErrorIdsCheckSolvents CheckNumberOfEluents(IMethodTransferPage page, ListTrackedProperties listTrackedProperties)
        {
            // No solvent usage check is made here, unlike the dual-pump and low-pressure
            // translators.
            return ErrorIdsCheckSolvents.None;
        }

        internal override void TranslateGradientSteps(IMethodTransferPage page, ISymbol targetDevice, ListTrackedProperties listTrackedProperties, int countSourceConfiguredSolvents, bool bShowUiDescription)
        {
            // A null page, target device or list skips the translation entirely.
            if (page == null || targetDevice == null || listTrackedProperties == null) 
                return;

            // variables to optimize the number of translated gradient steps
            SelectorIndex a = SelectorIndex.None;  
            // Shared by ref across all AssignGradientStep calls, so state it keeps in them
            // persists from step to step.
            SelectorIndex b = SelectorIndex.None; 
            TrackedProperties prevTrackedProperties = null;

            foreach (var curTrackedProperties in listTrackedProperties)
            {
                MethodTime curTime = curTrackedProperties.TimeStep.Time;
                if (prevTrackedProperties != null)
                {
                    // the current time step and the previous time step are located at the same "time" -> empty step actions
                    // we can just gether them all together at one place with a small time offset added
                    if (prevTrackedProperties.TimeStep.Time > MethodTime.Zero && curTrackedProperties.TimeStep.Time > MethodTime.Zero &&
                        prevTrackedProperties.TimeStep.Time != MethodTime.Initial && curTrackedProperties.TimeStep.Time != MethodTime.Initial &&
                        curTrackedProperties.TimeStep == prevTrackedProperties.TimeStep)
                    {
                        // Example: two entries on a step at 2.0 min are assigned at 2.0 and 2.001
                        // min; Zero and Initial steps are never shifted.
                        curTime = MethodTime.FromMinutes(curTrackedProperties.TimeStep.Time.Minutes + 0.001);
                    }
                }
                this.AssignGradientStep(page, targetDevice, curTrackedProperties.TimeStep.Stage, curTime, curTrackedProperties, countSourceConfiguredSolvents, ref a, ref b, bShowUiDescription);

                // memorize the previous time step gradient values for optimization
                prevTrackedProperties = curTrackedProperties;
            }
        }
    }
}
