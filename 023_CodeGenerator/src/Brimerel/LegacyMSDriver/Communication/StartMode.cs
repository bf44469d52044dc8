/*
 * Chooses what starts a run: the device, a contact closure or software.
 */
namespace Brimerel.LegacyMSDriver.Communication
{
    public enum StartMode
    {
        Device = 0,
        ContactClosure = 1,
        Software = 2
    }
}
