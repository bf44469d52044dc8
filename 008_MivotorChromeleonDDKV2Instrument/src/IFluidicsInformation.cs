using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Holds information about the connectivity of the instrument.
    /// </summary>
    public interface IFluidicsInformation
    {
        /// <summary>
        /// Indicates if there is a fluidic connection between the two devices
        /// </summary>
        /// <param name="fromDevice">The upstream device of the connection.</param>
        /// <param name="toDevice">The downstream device of the connection.</param>
        /// <returns>True if there is some connection between the two devices.</returns>
        bool HasConnection(IDevice fromDevice, IDevice toDevice);
    }
}
