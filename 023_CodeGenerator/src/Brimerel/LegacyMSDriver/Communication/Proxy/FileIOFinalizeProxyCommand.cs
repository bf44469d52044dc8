/*
 * Wraps a single Finalize call on the file IO proxy as a queue command. The queue's worker passes
 * in its proxy. A null proxy is reported as ControllerNotInstanciated rather than thrown, and the
 * queue sets CmdState after the call.
 */
using System;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class FileIOFinalizeProxyCommand : IFileCommand, ICommunicationCommand
    {
        public FileIOFinalizeProxyCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public void ExecuteCommand(AcquisitionServiceEmulation.FileIOAccess.IFileIOProxy fileIOProxy)
        {
            if (fileIOProxy != null)
            {
                // Result stays null. On success CommunicationResult keeps the Undefined value the
                // queue assigns before execution.
                fileIOProxy.Finalize();
            }
            else
            {
                CommunicationResult = VICommunicationResult.ControllerNotInstanciated;
            }
        }

        public CommandState CmdState
        {
            get;
            set;
        }

        public VICommunicationResult CommunicationResult
        {
            get;
            set;
        }

        public object Result
        {
            get;
            set;
        }

        public Exception CommunicationException
        {
            get;
            set;
        }
    }
}
