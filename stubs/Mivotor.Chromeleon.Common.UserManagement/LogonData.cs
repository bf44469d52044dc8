// Stand-in for the host system's logon data (Mivotor.Chromeleon.Common.UserManagement): the logged-on user and the
// privileges that user holds. Nobody is logged on at start, so no privilege is granted until a user logs on.
using System.Collections.Generic;

namespace Mivotor.Chromeleon.Common.UserManagement.Logon
{
    public static partial class LogonData
    {
        private static readonly HashSet<string> privileges = new HashSet<string>();

        public static string UserName { get; private set; }

        public static void LogOn(string userName, params string[] userPrivileges)
        {
            UserName = userName;
            privileges.Clear();
            privileges.UnionWith(userPrivileges);
        }

        public static void LogOff()
        {
            LogOn(null);
        }

        public static bool HasPrivilege(string privilege)
        {
            return privileges.Contains(privilege);
        }
    }
}
