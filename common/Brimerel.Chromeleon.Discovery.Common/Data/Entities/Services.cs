using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.Entities
{
    /// <summary>
    /// One published service: where it runs, its address and its own data.
    /// </summary>
    public class ServiceInfo : IEntity
    {
        public string Name { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// The service's own description (XML text), stored as given.
        /// </summary>
        public string ServiceData { get; set; }

        /// <summary>
        /// Unique id of the computer that runs the service.
        /// </summary>
        public string MachineId { get; set; }

        /// <summary>
        /// Name of the computer that runs the service.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Host name as the service's address gives it.
        /// </summary>
        public string UriHost { get; set; }

        /// <summary>
        /// Storage id of the computer.
        /// </summary>
        public int InternalComputerId { get; set; }

        public bool IsDeleted { get; set; }

        public DateTimeOffset? LastUpdated { get; set; }

        /// <summary>
        /// Identifies the service among the services of its type: a Web API by its name and the
        /// path of its address (unique across computers), any other service by its computer and
        /// name.
        /// </summary>
        public string GetServiceId(ServiceType serviceType)
        {
            var name = Name.GetInvariantValue();
            if (serviceType == ServiceType.WebApi && Uri.TryCreate(Address, UriKind.Absolute, out var apiAddress))
            {
                return name + "-" + apiAddress.LocalPath.Trim('/', '\\').ToLowerInvariant();
            }
            var computer = string.IsNullOrEmpty(MachineId) ? Host : MachineId;
            return computer.GetInvariantValue() + "/" + name;
        }

        public override string ToString() => $"{Name} ({Address})";
    }

    /// <summary>
    /// The services of one type.
    /// </summary>
    public class ServiceConnectionInfo
    {
        public ServiceConnectionInfo()
        {
        }

        public ServiceConnectionInfo(ServiceType serviceType) : this(serviceType, null)
        {
        }

        public ServiceConnectionInfo(ServiceType serviceType, ICollection<ServiceInfo> services)
        {
            ServiceType = serviceType;
            Services = services?.ToList() ?? new List<ServiceInfo>();
        }

        public ServiceType ServiceType { get; set; }

        public List<ServiceInfo> Services { get; set; } = new List<ServiceInfo>();

        /// <summary>
        /// Changes whenever the list changes; -1 when unknown.
        /// </summary>
        public long InvalidationTag { get; set; }

        /// <summary>
        /// Time of the oldest entry in Services.
        /// </summary>
        public DateTimeOffset OldestRecordTime { get; set; }
    }
}
