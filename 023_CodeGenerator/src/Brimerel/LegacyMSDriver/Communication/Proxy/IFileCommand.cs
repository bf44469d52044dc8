using AcquisitionServiceEmulation.FileIOAccess;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    /// <summary>
    /// Variant whose command runs against an IFileIOProxy rather than a VIController.
    /// </summary>
    interface IFileCommand : ICommunicationCommand
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="fileIOProxy"></param>
        void ExecuteCommand(IFileIOProxy fileIOProxy);
    }
}
