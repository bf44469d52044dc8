/*
 * Wraps a SaveAndClose call on the file IO proxy as a queue command. A null proxy is reported as
 * ControllerNotInstanciated rather than thrown. Result stays null, and the queue sets CmdState
 * after the call.
 */
using System;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    internal class FileIOSaveAndCloseProxyCommand : IFileCommand, ICommunicationCommand
    {
        public FileIOSaveAndCloseProxyCommand()
        {
            CmdState = CommandState.INITIALIZED;
        }

        public void ExecuteCommand(AcquisitionServiceEmulation.FileIOAccess.IFileIOProxy fileIOProxy)
        {
            if (fileIOProxy != null)
            {
                // On success CommunicationResult keeps the value the caller assigned before
                // execution; no result value is produced.
                fileIOProxy.SaveAndClose();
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
