/*
 * Fixed channel count, package size and the numeric demo mode codes.
 */
namespace GalleVan.LC200Series.PELC200DADUtils
{
	public enum PELC200DADConstants {
		NumberOfChannels = 2,
		DataPackageLength = 5
	}


	public enum PELC200DADDemoModes {
		demoOff,
		demoRead,
		demoWrite
	}
}
