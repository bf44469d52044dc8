// Stand-in for the DDK V2 SDK's shared helper library (namespace Mivotor.DDK.V2.Helpers), DDKHelper part: finding
// steps of a method's time step by symbol path and parameter values. Written from the calls of the ASAP editor
// plug-in (020), whose PreparationPage holds local copies of the same logic.
using System.Globalization;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.DDK.V2.Helpers
{
    public static partial class DDKHelper
    {
        /// <summary>
        /// The first step of the time step whose symbol has that path, or null (also for a null time step).
        /// The step comes back as its own type, so a caller takes it as the property or command step it looks for.
        /// </summary>
        public static dynamic FindStepInStage(string symbolPath, ITimeStep timeStep)
        {
            return FindStepInStage(symbolPath, timeStep, null);
        }

        /// <summary>
        /// As above; with param, only a command step whose first parameters have these values (as text, or as the
        /// same number) matches.
        /// </summary>
        public static dynamic FindStepInStage(string symbolPath, ITimeStep timeStep, string[] param)
        {
            if (timeStep == null)
            {
                return null;
            }
            foreach (ISymbolStep step in timeStep.SymbolSteps)
            {
                if (step.Symbol == null || step.Symbol.Path != symbolPath)
                {
                    continue;
                }
                if (param != null && param.Length > 0 && step is ICommandStep)
                {
                    var command = (ICommandStep)step;
                    if (param.Length > command.Parameters.Count)
                    {
                        continue;
                    }
                    bool match = true;
                    for (int i = 0; i < param.Length; i++)
                    {
                        string value = command.Parameters[i].BindingValue;
                        if (value != param[i] && !NumericalStringValueEquals(value, param[i]))
                        {
                            match = false;
                            break;
                        }
                    }
                    if (!match)
                    {
                        continue;
                    }
                }
                return step;
            }
            return null;
        }

        /// <summary>The index of the first step whose symbol has that path; -1 when none (or no time step).</summary>
        public static int GetStepInStageIndex(string symbolPath, ITimeStep timeStep)
        {
            if (timeStep == null)
            {
                return -1;
            }
            for (int i = 0; i < timeStep.SymbolSteps.Count; i++)
            {
                var symbol = timeStep.SymbolSteps[i].Symbol;
                if (symbol != null && symbol.Path == symbolPath)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>True when both texts are numbers (invariant culture) of the same value.</summary>
        public static bool NumericalStringValueEquals(string value1, string value2)
        {
            double number1, number2;
            return double.TryParse(value1, NumberStyles.Float, CultureInfo.InvariantCulture, out number1)
                && double.TryParse(value2, NumberStyles.Float, CultureInfo.InvariantCulture, out number2)
                && number1 == number2;
        }
    }
}
