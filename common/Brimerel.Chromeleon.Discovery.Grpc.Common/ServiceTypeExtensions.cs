using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Grpc.Common.V1
{
    /// <summary>
    /// Converts between the service type of the data layer and that of the gRPC contract, whose
    /// numbers are the same.
    /// </summary>
    public static class ServiceTypeExtensions
    {
        public static ServiceType ToServiceType(this ServiceTypeProto serviceType) => (ServiceType)serviceType;

        public static ServiceTypeProto ToServiceTypeProto(this ServiceType serviceType) => (ServiceTypeProto)serviceType;
    }
}
