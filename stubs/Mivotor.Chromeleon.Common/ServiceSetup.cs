// Stand-in for the host system's service setup (Mivotor.Chromeleon.Common.ServiceSetup): the registrations a scope is built from.
using System;

namespace Mivotor.Chromeleon.Common
{
    public partial class ServiceSetup
    {
        private readonly Action<IServiceRegistration> m_Register;

        public ServiceSetup(Action<IServiceRegistration> register)
        {
            m_Register = register;
        }

        /// <summary>Runs the registrations against <paramref name="registration"/>.</summary>
        public void Apply(IServiceRegistration registration)
        {
            m_Register?.Invoke(registration);
        }
    }
}
