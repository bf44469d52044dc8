// Stand-in for the host system's part that runs a diagnostics plug-in: raises the end of initialization on it and
// queries test availability with current property values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentController.Diagnostics
{
    public partial class DiagnosticsPlugInContext : IDiagnosticsPlugIn
    {
        private readonly ISymbol m_Root;

        public DiagnosticsPlugInContext(ISymbol root, IDevice symbol)
        {
            if (root == null) throw new ArgumentNullException("root");
            if (symbol == null) throw new ArgumentNullException("symbol");
            m_Root = root;
            Symbol = symbol;
        }

        public IDevice Symbol { get; private set; }
        public event EventHandler OnEndInitialize;
        public event EventHandler<DiagnosticsQueryTestAvailabilityEventArgs> OnQueryTestAvailability;

        public IEnumerable<IDevice> GetAllDevices() { return Devices(m_Root).ToList(); }

        private static IEnumerable<IDevice> Devices(ISymbol symbol)
        {
            foreach (var child in symbol.ChildrenOfType(SymbolType.Device).OfType<IDevice>())
            {
                yield return child;
                foreach (var device in Devices(child)) yield return device;
            }
        }

        public void EndInitialize()
        {
            var handler = OnEndInitialize;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>Asks the plug-in for the availability of its tests, with the given current property values.</summary>
        public IDictionary<string, string> QueryTestAvailability(IReadOnlyDictionary<string, string> propertyValues)
        {
            var args = new DiagnosticsQueryTestAvailabilityEventArgs(propertyValues);
            var handler = OnQueryTestAvailability;
            if (handler != null) handler(this, args);
            return args.TestAvailabilityValues;
        }

        /// <summary>Reads current property values: one "path=value" a line; empty lines and lines starting with '#'
        /// are skipped.</summary>
        public static IReadOnlyDictionary<string, string> ReadPropertyValues(string file)
        {
            var values = new Dictionary<string, string>();
            int number = 0;
            foreach (var line in File.ReadAllLines(file))
            {
                number++;
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#", StringComparison.Ordinal)) continue;
                int equals = line.IndexOf('=');
                if (equals <= 0) throw new FormatException(string.Format(CultureInfo.InvariantCulture, "{0}:{1}: expected path=value", file, number));
                values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return values;
        }
    }
}
