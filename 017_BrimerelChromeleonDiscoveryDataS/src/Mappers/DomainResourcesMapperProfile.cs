/*
 * Builds the Mapster settings that turn rows read from the service-info view into ServiceInfo
 * entities, renaming view columns to entity members. Each call to GetMapperConfig creates and
 * returns a new TypeAdapterConfig.
 */
using Mapster;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DomainResources;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Mappers
{
   internal class DomainResourcesMapperProfile : IMapperProfile
   {
      #region Public Methods

      public TypeAdapterConfig GetMapperConfig()
      {
         var typeAdapterConfig = new TypeAdapterConfig();

         // Name is taken from CaseSensitiveName, not the Name column. IgnoreNullValues(true)
         // leaves a destination member as it was whenever its source value is null.
         typeAdapterConfig.NewConfig<ServiceInfoView, ServiceInfo>()
                          .Map(dest => dest.Address, src => ConvertHelper.GetMultiValue(src.ServiceAddresses))
                          .Map(dest => dest.InternalComputerId, src => src.ComputerId)
                          .Map(dest => dest.Name, src => src.CaseSensitiveName)
                          .Map(dest => dest.ServiceData, src => src.Data)
                          .Map(dest => dest.IsDeleted, src => src.IsDeleted)
                          .IgnoreNullValues(true);

         return typeAdapterConfig;
      }

      #endregion Public Methods
   }
}
