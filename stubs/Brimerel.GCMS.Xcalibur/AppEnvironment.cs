// Stand-in for the GC-MS application environment: the instrument id a driver runs under.
namespace Brimerel.GCMS.Xcalibur
{
    public partial class AppEnvironment
    {
        /// <summary>The instrument id (300 to 400) that names the instrument at the virtual instrument service.</summary>
        public int InstID { get; set; } = 300;
    }
}
