// Stand-in for the DDK V2 SDK's shared helper library (namespace Mivotor.DDK.V2.Helpers), CommandsHelper part:
// writing and removing command, wait and parameter steps in the first time step of a method stage. Written from
// the calls of the ASAP editor plug-in (020), whose PreparationPage holds local copies of the same logic.
using System;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.Helpers
{
    public static partial class CommandsHelper
    {
        /// <summary>The path of the child of the page's device symbol; "" when the device has no such child.</summary>
        public static string GetSymbolPath(IPage page, string symbolName)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }
            ISymbol symbol = string.IsNullOrEmpty(symbolName) ? null : page.Component.Symbol.Child(symbolName);
            return symbol == null ? string.Empty : symbol.Path;
        }

        /// <summary>
        /// Adds a step of the device's command to the first time step of the stage (created if needed), at index,
        /// or at the end for a negative index. Nothing is written when the device lacks the command.
        /// </summary>
        public static void WriteCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName, int index)
        {
            ICommand command = page.Component.Symbol.Child(commandName) as ICommand;
            if (command == null)
            {
                return;
            }
            ICommandStep step = page.Component.CreateStep(command) as ICommandStep;
            if (step != null)
            {
                Insert(method.Stages.GetFirstTimeStepOfStage(stage, true), step, index);
            }
        }

        /// <summary>
        /// Adds a system Wait step on the device's property (parameters: the property, Hold, Infinite) to the first
        /// time step of the stage, at index, or at the end for a negative index.
        /// </summary>
        public static void WriteWaitCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string waitProperty, int index)
        {
            ICommand wait = method.SymbolTable.Child("Wait") as ICommand;
            ISymbol property = page.Component.Symbol.Child(waitProperty);
            if (wait == null || property == null)
            {
                return;
            }
            ICommandStep step = page.Component.CreateStep(wait) as ICommandStep;
            step.Parameters[0].ValueExpression.Parse(property.Path, ExpressionParseOptions.None);
            step.Parameters[1].ValueExpression.Parse("Hold", ExpressionParseOptions.None);
            step.Parameters[2].ValueExpression.Parse("Infinite", ExpressionParseOptions.None);
            Insert(method.Stages.GetFirstTimeStepOfStage(stage, true), step, index);
        }

        /// <summary>
        /// Removes the first step of the command from the first time step of the stage. A system command name is
        /// the path as is; any other name is looked up under the page's device.
        /// </summary>
        public static void RemoveCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName, bool systemCommand)
        {
            RemoveParameterCommand(method, page, stage, commandName, null, systemCommand);
        }

        /// <summary>As RemoveCommand, for the first step whose first parameters have the values in param.</summary>
        public static void RemoveParameterCommand(IEditMethod method, IPage page, SeparationMethodStage stage, string commandName, string[] param, bool systemCommand)
        {
            ITimeStep timeStep = method.Stages.GetFirstTimeStepOfStage(stage, false);
            string symbolPath = systemCommand ? commandName : GetSymbolPath(page, commandName);
            ISymbolStep step = DDKHelper.FindStepInStage(symbolPath, timeStep, param);
            if (step != null)
            {
                step.Remove();
            }
        }

        private static void Insert(ITimeStep timeStep, ISymbolStep step, int index)
        {
            if (index >= 0 && index <= timeStep.SymbolSteps.Count)
            {
                timeStep.SymbolSteps.Insert(index, step);
            }
            else
            {
                timeStep.SymbolSteps.Add(step);
            }
        }
    }
}
