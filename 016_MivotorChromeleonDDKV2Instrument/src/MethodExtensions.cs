/*
 * Extension methods on an edit method that list the symbol steps of one separation stage, time
 * step by time step, and derive from the equilibration stage the devices owning those steps.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Components {
    internal static class MethodExtensions {
   
      
        /// <summary>
        /// Iterates the equilibration stage and returns all <see cref="IDevice"/> skipping null/duplicates
        /// in ascending (top-bottom) order of the symbol steps.
        /// </summary>
        public static IEnumerable<IDevice> GetDevicesOfEquilibrationSteps(this IEditMethod method) {
            // Keeps only steps whose symbol's parent is a device symbol; Distinct lists a device
            // used in several steps only once.
            return GetSymbolStepsInStage(method, SeparationMethodStage.Equilibration).
                        Where(sym => sym.Symbol != null && sym.Symbol.Parent != null && sym.Symbol.Parent.Type == Symbols.Client.SymbolType.Device).
                        Select(sym => sym.Symbol.Parent).
                        OfType<IDevice>().Distinct();
        }


        public static IEnumerable<ISymbolStep> GetSymbolStepsInStage(this IEditMethod method, SeparationMethodStage stage) {
            IStage st = method.Stages.GetStage(stage);
            // A missing stage gives an empty sequence; as an iterator, even this lookup runs only
            // when enumerated.
            if (st == null) yield break;
            foreach (var timestep in st.TimeSteps) {
                foreach (var s in timestep.SymbolSteps) {
                    yield return s;
                }
            }
        }
    }
}
