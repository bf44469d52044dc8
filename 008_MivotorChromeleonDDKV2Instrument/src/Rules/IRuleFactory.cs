using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.Rules
{
    /// <summary>
    /// Builds validation rules for numeric properties, such as requiring a non-zero value.
    /// </summary>
    public interface IRuleFactory
    {
        /// <summary>
        ///    Creates a rule that check indicate that a ChromeleonSymbol has a non-zero value.
        /// </summary>
        IRule CreateNonZeroRule(INumericProperty property, string customMessage);
    }
}
