using Mapster;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common
{
    /// <summary>
    /// The Mapster rules between a provider's rows and the entities it returns.
    /// </summary>
    public interface IMapperProfile
    {
        TypeAdapterConfig GetMapperConfig();
    }
}
