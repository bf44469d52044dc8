// Stand-in for members of the host system's DDK V2 API that the VPump SmartX (003) and diagnostics (024)
// plug-ins call: the generic discrete value and the validity of a value expression.
namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client
{
    /// <summary>A named value of a type.</summary>
    public partial interface IDiscreteValue<T>
    {
        string Name { get; }
        T Value { get; }
    }

    /// <summary>A named value of a numeric type (e.g. On = 1).</summary>
    public partial interface IDiscreteValue : IDiscreteValue<double>
    {
    }
}

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    public partial interface IValueExpression
    {
        /// <summary>True when the expression holds a value that its symbol accepts.</summary>
        bool IsValid { get; }
    }
}
