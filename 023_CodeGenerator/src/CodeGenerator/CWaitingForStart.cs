/*
 * Action-free state, reached after software synchronization, held until a start or stop request
 * arrives.
 */
namespace CodeGenerator
{
    internal class CWaitingForStart : Framework.RTCommonState
    {
        public CWaitingForStart(Framework.RTElement Parent, string uniqueName, object runContext)
            : base (Parent, uniqueName, runContext)
        {
        }
    }
}
