/*
 * Result codes for a controller call; OK, Ok and Success share the value zero.
 */
namespace Brimerel.LegacyMSDriver.Communication
{
    public enum VICommunicationResult
    {
        Undefined = -1,
        OK = 0,
        Ok = OK,
        Success = OK,
        ControllerNotInstanciated = 1,
        VIObjectNotInstanciated = 2,
        FunctionNotSupported = 3,
        WrongResultType = 4,
        ExceptionOccurred = 5,


    }
}
