// Stand-in for the host system's raw data assembly resolver (Mivotor.RawData.IO.AssemblyResolver):
// once initialized, assemblies that the runtime cannot find are looked for in the program's folder.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Mivotor.RawData.IO
{
    public static partial class AssemblyResolver
    {
        private static int s_Initialized;

        public static void Initialize()
        {
            if (Interlocked.Exchange(ref s_Initialized, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(path) ? Assembly.LoadFrom(path) : null;
            };
        }
    }
}
