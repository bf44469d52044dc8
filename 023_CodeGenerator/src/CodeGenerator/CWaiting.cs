/*
 * Action-free state held until the device reports running or a stop request.
 */
namespace CodeGenerator
{
    internal class CWaiting : Framework.RTCommonState
    {
        public CWaiting(Framework.RTElement Parent, string uniqueName, object runContext)
            : base(Parent, uniqueName, runContext)
        {
        }
    }
}
