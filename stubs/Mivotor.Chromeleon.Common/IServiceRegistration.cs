// Stand-in for the host system's service registration interface (Mivotor.Chromeleon.Common.IServiceRegistration).
namespace Mivotor.Chromeleon.Common
{
    public partial interface IServiceRegistration
    {
        /// <summary>Registers the host's process-wide default services.</summary>
        void RegisterDefaultServices();

        /// <summary>Registers one instance of <typeparamref name="TImplementation"/>, created on first request.</summary>
        void RegisterSingleton<TService, TImplementation>() where TImplementation : class, TService;

        /// <summary>Registers an instance that already exists.</summary>
        void RegisterSingleton<TService>(TService instance);
    }
}
