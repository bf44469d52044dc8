// Stand-in for the host system's CmHelpers unit conversion helpers: the physical units and their display names that 014 uses.
namespace CmHelpers
{
    public partial class UnitConversion
    {
        public enum PhysUnitEnum
        {
            psi,
            Mpa,
            bar,
        }
    }

    public static partial class UnitConversionEx
    {
        public static string PhysUnitName(UnitConversion.PhysUnitEnum unit)
        {
            switch (unit)
            {
                case UnitConversion.PhysUnitEnum.Mpa:
                    return "MPa";
                default:
                    return unit.ToString();
            }
        }
    }
}
