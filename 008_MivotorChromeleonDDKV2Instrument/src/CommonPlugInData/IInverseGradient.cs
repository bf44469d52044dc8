using System.ComponentModel;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// Provides access to the validated inverse gradient and pumps
    /// </summary>
    public interface IInverseGradient : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the analytical pump.
        /// </summary>
        /// <value>
        /// The analytical pump from the inverse gradient date 
        /// </value>
        IDevice AnalyticalPump { get; }

        /// <summary>
        /// Gets the inverse gradient pump.
        /// </summary>
        /// <value>
        /// The inverse gradient pump from the inverse gradient data 
        /// </value>
        IDevice InverseGradientPump { get; }

        /// <summary>
        /// Inverse Gradient or Pumps have changed
        /// </summary>
        event System.EventHandler InverseGradientChanged;

        /// <summary>
        /// Any error reading the Inverse Gradient data. If no errors
        /// are present returns an empty string
        /// </summary>
        string Error { get; }
    }
}
