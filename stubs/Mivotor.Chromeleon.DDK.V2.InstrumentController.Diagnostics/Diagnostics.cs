// Stand-in for the host system's DDK V2 diagnostics plug-in interface (namespace
// Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics): what a diagnostics plug-in is handed and the events
// the host raises on it.
using System;
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics
{
    /// <summary>Implemented by a diagnostics plug-in; the host calls Initialize once for the device.</summary>
    public partial interface IInitDiagnosticsPlugIn
    {
        void Initialize(IDiagnosticsPlugIn plugIn);
    }

    /// <summary>What the host hands a diagnostics plug-in.</summary>
    public partial interface IDiagnosticsPlugIn
    {
        /// <summary>The device (module) the plug-in was loaded for.</summary>
        IDevice Symbol { get; }

        /// <summary>Every device of the instrument, at any depth.</summary>
        IEnumerable<IDevice> GetAllDevices();

        /// <summary>Raised once all plug-ins of the instrument are initialized.</summary>
        event EventHandler OnEndInitialize;

        /// <summary>Raised when the host asks which diagnostic tests can run now.</summary>
        event EventHandler<DiagnosticsQueryTestAvailabilityEventArgs> OnQueryTestAvailability;
    }

    public partial class DiagnosticsQueryTestAvailabilityEventArgs : EventArgs
    {
        public DiagnosticsQueryTestAvailabilityEventArgs(IReadOnlyDictionary<string, string> propertyValues)
        {
            PropertyValues = propertyValues;
            TestAvailabilityValues = new Dictionary<string, string>();
        }

        /// <summary>The current values of the instrument's properties, by symbol path.</summary>
        public IReadOnlyDictionary<string, string> PropertyValues { get; private set; }

        /// <summary>Filled by the plug-in: availability property path to value.</summary>
        public IDictionary<string, string> TestAvailabilityValues { get; private set; }
    }
}
