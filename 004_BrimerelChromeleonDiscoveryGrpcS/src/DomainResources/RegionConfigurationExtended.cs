using Brimerel.Chromeleon.Discovery.Data.Entities;

namespace Brimerel.Chromeleon.Discovery.DomainResources.Server
{
    /// <summary>
    /// The region configuration of this machine together with where its domain controller is.
    /// </summary>
    public class RegionConfigurationExtended
    {
        public RegionConfiguration RegionConfiguration { get; set; }

        /// <summary>
        /// Host name of the domain controller.
        /// </summary>
        public string DomainControllerPath { get; set; }

        public int? DomainControllerPort { get; set; }
    }
}
