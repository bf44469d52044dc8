// Stand-in for the host system's service locator scope (Mivotor.Chromeleon.Common.ServiceLocatorScope).
// A scope holds the registrations of its setup; a lookup that it cannot answer goes to the scope that was current when it was made.
using System;
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Common
{
    public sealed partial class ServiceLocatorScope : IDisposable
    {
        private static readonly object s_Sync = new object();
        private static ServiceLocatorScope s_Current;

        private readonly ServiceLocatorScope m_Parent;
        private readonly Registry m_Registry = new Registry();

        public ServiceLocatorScope(ServiceSetup setup)
        {
            if (setup != null)
            {
                setup.Apply(m_Registry);
            }

            lock (s_Sync)
            {
                m_Parent = s_Current;
                s_Current = this;
            }
        }

        /// <summary>Returns the registered service; throws when none is registered in this scope or the scopes around it.</summary>
        public T GetService<T>()
        {
            for (var scope = this; scope != null; scope = scope.m_Parent)
            {
                object service;
                if (scope.m_Registry.TryResolve(typeof(T), out service))
                {
                    return (T)service;
                }
            }

            throw new InvalidOperationException(string.Format("No service registered for {0}.", typeof(T).FullName));
        }

        public void Dispose()
        {
            lock (s_Sync)
            {
                if (s_Current == this)
                {
                    s_Current = m_Parent;
                }
            }

            m_Registry.Dispose();
        }

        private sealed class Registry : IServiceRegistration, IDisposable
        {
            private readonly Dictionary<Type, Lazy<object>> m_Services = new Dictionary<Type, Lazy<object>>();
            private readonly List<IDisposable> m_Created = new List<IDisposable>();

            // The host's own default services are not rebuilt here: there is nothing to add.
            public void RegisterDefaultServices()
            {
            }

            public void RegisterSingleton<TService, TImplementation>() where TImplementation : class, TService
            {
                lock (m_Services)
                {
                    m_Services[typeof(TService)] = new Lazy<object>(() =>
                    {
                        object created = Activator.CreateInstance(typeof(TImplementation));
                        lock (m_Created)
                        {
                            if (created is IDisposable disposable) m_Created.Add(disposable);
                        }
                        return created;
                    });
                }
            }

            public void RegisterSingleton<TService>(TService instance)
            {
                lock (m_Services)
                {
                    m_Services[typeof(TService)] = new Lazy<object>(() => instance);
                }
            }

            public bool TryResolve(Type type, out object service)
            {
                Lazy<object> entry;
                lock (m_Services)
                {
                    if (!m_Services.TryGetValue(type, out entry))
                    {
                        service = null;
                        return false;
                    }
                }

                service = entry.Value;
                return true;
            }

            // Disposes what the scope created itself; instances handed in belong to their owner.
            public void Dispose()
            {
                lock (m_Created)
                {
                    foreach (var disposable in m_Created) disposable.Dispose();
                    m_Created.Clear();
                }
            }
        }
    }
}
