/*
 * Declares a callback delegate type that takes a single USB address string.
 */
using Mivotor.Chromeleon.DDK;

namespace Brimerel.Vanquish.VWD.Config
{
    public delegate void HasUpdatedBrowseConnection(string newUSBAdress);
}
