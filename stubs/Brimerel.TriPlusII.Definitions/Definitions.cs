// Stand-in for the TriPlus II definitions library: the working modes a method runs in.
namespace Brimerel.TriPlusII.Definitions
{
    /// <summary>Liquid injection, the headspace modes (HS, HSHC, dynamic headspace) and in-tube extraction (ITEX).</summary>
    public enum eWorkingMode
    {
        EI_LC_NONFT,
        HS,
        HSHC,
        DynamicHeadspace,
        ITEX,
    }
}
