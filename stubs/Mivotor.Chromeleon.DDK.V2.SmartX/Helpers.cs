// Stand-in for the host system's symbol helpers (namespaces Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper and
// .TypeHelper): a device's model number, a pump's flow and solvent symbols, unit conversion of constants into a
// numeric type's unit, and clipping to a type's range.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.Symbols.DeviceHelper
{
    public static partial class GenericDevice
    {
        /// <summary>The value of the device's ModelNo property; null when it has none.</summary>
        public static string GetModelNo(ISymbol device)
        {
            var modelNo = device == null ? null : device.Child("ModelNo") as IStringProperty;
            return modelNo == null ? null : modelNo.Value;
        }
    }

    public static partial class GenericPump
    {
        private static readonly Regex s_SolventName = new Regex("^%[A-Z]$");

        /// <summary>True for a device with a flow (a numeric Flow property, or a Flow struct with a numeric Value).</summary>
        public static bool IsFlowDevice(ISymbol symbol)
        {
            return symbol is IDevice && symbol.Type == SymbolType.Device && GetFlowSymbol(symbol) != null;
        }

        public static INumericProperty GetFlowSymbol(ISymbol device)
        {
            var flow = device.Child("Flow");
            if (flow is IStruct) return flow.Child("Value") as INumericProperty;
            return flow as INumericProperty;
        }

        /// <summary>The solvent structs (%A, %B ...); with onlySettable, those whose share can be set.</summary>
        public static IEnumerable<IStruct> GetSolventSymbols(ISymbol device, bool onlySettable)
        {
            return device.Children.OfType<IStruct>().Where(s => s_SolventName.IsMatch(s.Name) && (!onlySettable || s.DefaultSetProperty != null)).ToList();
        }
    }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.TypeHelper
{
    public static partial class TypeHelper
    {
        // Factor into the base unit of each dimension (ml/min, bar, min, ml).
        private static readonly Dictionary<string, Tuple<string, double>> s_Units = new Dictionary<string, Tuple<string, double>>(StringComparer.OrdinalIgnoreCase)
        {
            { "l/min", Tuple.Create("flow", 1000.0) }, { "ml/min", Tuple.Create("flow", 1.0) },
            { "µl/min", Tuple.Create("flow", 1e-3) }, { "ul/min", Tuple.Create("flow", 1e-3) }, { "nl/min", Tuple.Create("flow", 1e-6) },
            { "bar", Tuple.Create("pressure", 1.0) }, { "mbar", Tuple.Create("pressure", 1e-3) }, { "MPa", Tuple.Create("pressure", 10.0) },
            { "kPa", Tuple.Create("pressure", 0.01) }, { "Pa", Tuple.Create("pressure", 1e-5) }, { "psi", Tuple.Create("pressure", 0.0689475729) },
            { "atm", Tuple.Create("pressure", 1.01325) },
            { "min", Tuple.Create("time", 1.0) }, { "s", Tuple.Create("time", 1.0 / 60) }, { "h", Tuple.Create("time", 60.0) },
            { "l", Tuple.Create("volume", 1000.0) }, { "ml", Tuple.Create("volume", 1.0) }, { "µl", Tuple.Create("volume", 1e-3) },
            { "ul", Tuple.Create("volume", 1e-3) }, { "nl", Tuple.Create("volume", 1e-6) },
        };

        /// <summary>Converts a value given in the unit into the type's unit; with clipToRange the result is
        /// clipped to the type's range. Throws when the units cannot be converted into each other.</summary>
        public static double ConvertUnitOfConstant(ITypeNumeric type, string unit, double value, bool clipToRange)
        {
            if (type == null) throw new ArgumentNullException("type");
            string target = type.DefaultUnit ?? string.Empty;
            if (!string.Equals(unit ?? string.Empty, target, StringComparison.OrdinalIgnoreCase))
            {
                Tuple<string, double> from, to;
                if (unit == null || !s_Units.TryGetValue(unit, out from) || !s_Units.TryGetValue(target, out to) || from.Item1 != to.Item1)
                    throw new ArgumentException("Cannot convert " + (unit ?? "(no unit)") + " into " + (target.Length > 0 ? target : "(no unit)") + ".", "unit");
                value = value * from.Item2 / to.Item2;
            }
            return clipToRange ? ClipValueToRange(type, value) : value;
        }

        /// <summary>The value, or the bound of the type's range nearest to it.</summary>
        public static double ClipValueToRange(IType type, double value)
        {
            var numeric = type as ITypeNumeric;
            if (numeric == null || numeric.Range == null) return value;
            return Math.Max(numeric.Range.Minimum, Math.Min(numeric.Range.Maximum, value));
        }
    }
}
