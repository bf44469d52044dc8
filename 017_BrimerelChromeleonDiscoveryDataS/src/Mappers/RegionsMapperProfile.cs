/*
 * Builds one Mapster configuration for region data: regions in both directions, region members to
 * the table and from the view, computers from the table and the view, and client settings from a
 * settings row. String ids on the entity side become int keys for tables and turn back into
 * strings with ToString. Every rule sets IgnoreNullValues(true), so a null source member never
 * overwrites its destination.
 */
using Mapster;

using Newtonsoft.Json;

using System;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.Regions;
using Brimerel.Chromeleon.Discovery.Data.Settings;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Mappers
{
   internal class RegionsMapperProfile : IMapperProfile
   {
      #region Public Methods

      /// <summary>
      /// On the read side, RegionInfoTable restores Name from CaseSensitiveName and Id with
      /// ToString, so 7 becomes "7". RegionMemberView fills Name from ComputerAliases through
      /// ConvertHelper.GetMultiValue. ComputerTable maps by matching member names only.
      /// </summary>
      public TypeAdapterConfig GetMapperConfig()
      {
         var typeAdapterConfig = new TypeAdapterConfig();

         // Id goes through ConvertHelper.GetIntFromString. Name is stored in invariant lowercase
         // while CaseSensitiveName keeps the input, so "Lab-East" gives "lab-east" and "Lab-East".
         // The null check keeps a null Name from throwing. Interval members copy to the Seconds
         // columns with no unit conversion here.
         typeAdapterConfig.NewConfig<RegionInfo, RegionInfoTable>()
                          .Map(dest => dest.Id, src => ConvertHelper.GetIntFromString(src.Id, default))
                          .Map(dest => dest.Name, src => src.Name != null ? src.Name.ToLowerInvariant() : null)
                          .Map(dest => dest.CaseSensitiveName, src => src.Name)
                          .Map(dest => dest.ProxyPollingSeconds, src => src.ProxyPollingInterval)
                          .Map(dest => dest.ProxyPublishingSeconds, src => src.ProxyPublishingInterval)
                          .IgnoreNullValues(true);

         // sqlite domain to region

         typeAdapterConfig.NewConfig<RegionInfoTable, RegionInfo>()
                          .Map(dest => dest.Id, src => src.Id.ToString())
                          .Map(dest => dest.Name, src => src.CaseSensitiveName)
                          .Map(dest => dest.ProxyPollingInterval, src => src.ProxyPollingSeconds)
                          .Map(dest => dest.ProxyPublishingInterval, src => src.ProxyPublishingSeconds)
                          .IgnoreNullValues(true);

         // region to sqlite client

         typeAdapterConfig.NewConfig<RegionMember, RegionMemberTable>()
                          .Map(dest => dest.RegionId, src => ConvertHelper.GetIntFromString(src.RegionId, default))
                          .IgnoreNullValues(true);

         // sqlite view to region

         typeAdapterConfig.NewConfig<RegionMemberView, RegionMember>()
                          .Map(dest => dest.RegionId, src => src.RegionId.ToString())
                          .Map(dest => dest.Name, src => ConvertHelper.GetMultiValue(src.ComputerAliases))
                          .IgnoreNullValues(true);

         // sqlite domain to computer

         typeAdapterConfig.NewConfig<ComputerTable, Computer>()
                          .IgnoreNullValues(true);

         // sqlite view to computer

         typeAdapterConfig.NewConfig<ComputerView, Computer>()
                          .Map(dest => dest.Name, src => ConvertHelper.GetMultiValue(src.Aliases))
                          .BeforeMapping((src, dest) =>
                          {
                             // Aliases is filled here instead of by a Map rule. The Ignore below
                             // stops Mapster from assigning the view's single Aliases string onto
                             // this member afterwards.
                             var aliases = ConvertHelper.GetMultiValues(src.Aliases);
                             // A null result from GetMultiValues becomes an empty list, so Aliases
                             // is not left null.
                             dest.Aliases = aliases ?? new System.Collections.Generic.List<string>();
                          })
                          .Ignore(dest => dest.Aliases)
                          .IgnoreNullValues(true);

         // settings

         typeAdapterConfig.NewConfig<SettingsTable, ClientSettings>()
                          .AfterMapping((src, dest) =>
                          {
                             // Runs after the member-by-member mapping and takes the client
                             // settings from the JSON text in the row's Value column.
                             try
                             {
                                // A null Value makes JsonConvert throw, an empty one yields null
                                // and the next line throws, and invalid JSON throws. All three
                                // reach the catch, and dest keeps only what the member mapping
                                // set.
                                var clientSettings = JsonConvert.DeserializeObject<ClientSettings>(src.Value); ;
                                // Only these five members come from the JSON; other ClientSettings
                                // members keep their member-mapped values.
                                dest.MaxChannelsCount = clientSettings.MaxChannelsCount;
                                dest.MaxStreamingCallDeadlineSeconds = clientSettings.MaxStreamingCallDeadlineSeconds;
                                dest.MaxUnaryCallDeadlineSeconds = clientSettings.MaxUnaryCallDeadlineSeconds;
                                dest.PortNumber = clientSettings.PortNumber;
                                dest.RetryPolicy = clientSettings.RetryPolicy;
                             }
                             catch
                             {
                                // settings not initialized
                             }
                          })
                          .IgnoreNullValues(true);

         return typeAdapterConfig;
      }

      #endregion Public Methods
   }
}
