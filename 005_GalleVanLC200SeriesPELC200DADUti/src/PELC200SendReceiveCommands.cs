/*
 * Holds the command name used to request demo files.
 */
namespace GalleVan.LC200Series.PELC200DADUtils
{
	public class PELC200SendReceiveCommands
	{
	    public const string GetDemoFiles = "GetDemoFiles";
	}
}
