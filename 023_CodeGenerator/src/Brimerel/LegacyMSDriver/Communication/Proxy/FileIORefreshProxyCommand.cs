/*
 * Wraps a Refresh call on the file IO proxy as a queue command and stores Refresh's return value
 * in Result. A null proxy is reported as ControllerNotInstanciated, and the queue sets CmdState
 * after the call.
 */
using System;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class FileIORefreshProxyCommand : IFileCommand, ICommunicationCommand
    {
        public FileIORefreshProxyCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public void ExecuteCommand(AcquisitionServiceEmulation.FileIOAccess.IFileIOProxy fileIOProxy)
        {
            if (fileIOProxy != null)
            {
                // The value is stored unchanged; on success CommunicationResult keeps whatever the
                // caller assigned before execution.
                Result = fileIOProxy.Refresh();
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
