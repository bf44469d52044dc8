/*
 * Declares operations that build a conditional block of symbol steps from a condition expression,
 * steps for the if branch and steps for the else branch.
 */
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    public interface ITimeStepExtensions
    {
        void AddIfBlock(string conditionExpression, IEnumerable<ISymbolStep> ifSteps, IEnumerable<ISymbolStep> elseSteps);

        void InsertIfBlock(int index, string conditionExpression, IEnumerable<ISymbolStep> ifSteps, IEnumerable<ISymbolStep> elseSteps);
    }
}
