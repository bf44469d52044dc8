// Stand-in for the host system's physical unit library (Mivotor.Common.PhysicalUnits), as the VPump editor
// plug-in (006) calls it: find a unit by its non-localized name and convert a value between pressure units.
using System;
using System.Collections.Generic;

namespace Mivotor.Common
{
    public static partial class PhysicalUnits
    {
        public enum Unit
        {
            Unknown,
            BAR,
            PSI,
            MPA,
        }

        // The size of one unit in pascal.
        private static readonly Dictionary<Unit, double> s_Pascal = new Dictionary<Unit, double>
        {
            { Unit.BAR, 1e5 },
            { Unit.PSI, 6894.757293168 },
            { Unit.MPA, 1e6 },
        };

        private static readonly Dictionary<string, Unit> s_Names = new Dictionary<string, Unit>(StringComparer.OrdinalIgnoreCase)
        {
            { "bar", Unit.BAR },
            { "psi", Unit.PSI },
            { "MPa", Unit.MPA },
        };

        /// <summary>The unit whose non-localized name (e.g. "bar", "psi", "MPa") is given; Unknown when there is none.</summary>
        public static Unit FindForNonLocalizedName(string name)
        {
            Unit unit;
            return name != null && s_Names.TryGetValue(name.Trim(), out unit) ? unit : Unit.Unknown;
        }

        /// <summary>Converts value from one unit to another; false (result unchanged) when either unit is unknown.</summary>
        public static bool TryConvert(Unit from, Unit to, double value, ref double result)
        {
            double fromPascal, toPascal;
            if (!s_Pascal.TryGetValue(from, out fromPascal) || !s_Pascal.TryGetValue(to, out toPascal))
                return false;
            result = from == to ? value : value * fromPascal / toPascal;
            return true;
        }
    }
}
