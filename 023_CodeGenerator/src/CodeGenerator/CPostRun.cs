/*
 * State after acquisition, left when the device is ready to download again.
 */
namespace CodeGenerator
{
    internal class CPostRun : Framework.RTCommonState
    {
        public CPostRun(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }
    }
}
