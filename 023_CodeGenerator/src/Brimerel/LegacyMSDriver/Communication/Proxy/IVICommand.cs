/*
 * Commands of this kind run against a VIController instance.
 */
using Brimerel.LegacyMSDriver.Communication.Proxy;

namespace Brimerel.LegacyMSDriver.Communication.Proxy
{
    interface IVICommand : ICommunicationCommand
    {
        void ExecuteCommand(VIController viController);
    }
}
