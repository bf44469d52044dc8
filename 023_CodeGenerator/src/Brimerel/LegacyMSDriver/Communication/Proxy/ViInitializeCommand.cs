/*
 * Calls the VI's parameterless Initialize function through the controller and keeps its boolean
 * answer in Result. An audit entry is written before the call, and another only when the call
 * returns Ok. Without a controller the command reports ControllerNotInstanciated and skips the
 * call.
 */
using System;
using Mivotor.Chromeleon.Symbols;
using Brimerel.LegacyMSDriver.Properties;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class ViInitializeCommand : IVICommand, ICommunicationCommand
    {
        private const string FunctionName = "Initialize";

        public ViInitializeCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public void ExecuteCommand(VIController viController)
        {
            if (viController != null)
            {
                var arguments = new object[] { };
                viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoCallFunction0, FunctionName));
                object result;
                // CommunicationResult tells whether the call reached the VI; the VI's own success
                // flag is in Result.
                CommunicationResult = viController.ExecuteInterfaceFunction(FunctionName, arguments, typeof(bool), out result);
                Result = result;
                if (CommunicationResult == VICommunicationResult.Ok)
                {
                    viController.AuditMessage(AuditLevel.Diagnostic, string.Format(Resources.infoFunctionCalled, FunctionName, Result));
                }
            }
            else
            {
                CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
            }
        }

        public CommandState CmdState { get; set; }

        public VICommunicationResult CommunicationResult { get; set; }

        public object Result { get; set; }

        public Exception CommunicationException { get; set; }
    }
}
