using Mapster;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    /// <summary>
    /// The argument-less forms of the Mapster settings that MapperProfile calls: each turns its
    /// setting on.
    /// </summary>
    internal static class MapsterSetterExtensions
    {
        public static TSetter IgnoreNullValues<TSetter>(this TSetter setter) where TSetter : TypeAdapterSetter => setter.IgnoreNullValues(true);

        public static TSetter PreserveReference<TSetter>(this TSetter setter) where TSetter : TypeAdapterSetter => setter.PreserveReference(true);
    }
}
