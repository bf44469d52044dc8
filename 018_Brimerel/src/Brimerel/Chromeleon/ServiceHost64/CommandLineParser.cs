/*
 * Turns the process arguments into a start mode and a set of services picked from the dictionary
 * given by the caller. Parse looks only at args[0] and matches it, ignoring case, against a fixed
 * series of switch prefixes. For the service-list switches it fills ServicesToStart through
 * ParseServiceList. The help and assembly switches print to the console and return false, so no
 * service starts. The caller should read StartAsService, OwnProcessStarted and ServicesToStart
 * only after Parse has returned true.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Brimerel.Chromeleon.ServiceHost64
{
    /// <summary>
    /// Parses the command line for start up parameter
    /// </summary>
    internal class CommandLineParser
    {
        /// <summary>
        /// Set by an empty argument list, /s: or /specific:. The switches /n:, /noservice: and /op:
        /// leave it false.
        /// </summary>
        private bool m_StartAsService;
        /// <summary>
        /// Set only by /op:, which otherwise parses its list the same way as /n:.
        /// </summary>
        private bool m_OwnProcessStarted;

        private readonly Dictionary<string, HostableService> m_ServicesToStart = new Dictionary<string, HostableService>();
        /// <summary>
        /// Keys are expected in lower case, because ParseServiceList lowercases each requested name
        /// before the lookup.
        /// </summary>
        private readonly IDictionary<string, HostableService> m_Services;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="services">The dictionary containing all available services.</param>
        internal CommandLineParser(IDictionary<string, HostableService> services)
        {
            m_Services = services;
        }

        public Dictionary<string, HostableService> ServicesToStart
        {
            get { return m_ServicesToStart; }
        }

        public bool StartAsService
        {
            get { return m_StartAsService; }
        }

        public bool OwnProcessStarted
        {
            get { return m_OwnProcessStarted; }
        }

        /// <summary>
        /// Only args[0] is examined, so any further arguments are ignored, even after a valid
        /// switch.
        /// </summary>
        internal bool Parse(string[] args)
        {
            // start as service if no command line parameters are provided
            if (args.Length < 1)
            {
                // ServicesToStart stays empty here, and the caller decides which services run in
                // this case.
                m_StartAsService = true;
                return true;
            }

            string parameters;
            // The prefixes are tested in order. "/specific:x" cannot match "/s:" because its third
            // character is 'p', and "/noservice:" cannot match "/n:" for the same reason, so the
            // short and long forms never shadow each other.
            if (Match(args[0], "/s:", out parameters))
            {
                m_StartAsService = true;
                return ParseServiceList(parameters);
            }
            if (Match(args[0], "/specific:", out parameters))
            {
                m_StartAsService = true;
                return ParseServiceList(parameters);
            }
            if (Match(args[0], "/op:", out parameters))
            {
                m_OwnProcessStarted = true;
                return ParseServiceList(parameters);
            }
            if (Match(args[0], "/n:", out parameters))
            {
                return ParseServiceList(parameters);
            }
            if (Match(args[0], "/noservice:", out parameters))
            {
                return ParseServiceList(parameters);
            }
            // Because Match is a prefix test, "/?anything" and "/helpme" also show the help.
            if (Match(args[0], "/?", out parameters))
            {
                ShowHelp();
                return false;
            }
            if (Match(args[0], "/help", out parameters))
            {
                ShowHelp();
                return false;
            }
            if (Match(args[0], "/loadedAssemblies", out parameters))
            {
                ShowLoadedAssemblies();
                return false;
            }

            Console.WriteLine(string.Format("Unknown command line parameter: {0}", args[0]));
            return false;
        }

        private static void ShowHelp()
        {
            Console.WriteLine("Usage:");
            Console.WriteLine("SERVICEHOST /noservice:ServiceList or /n:ServiceList");
            Console.WriteLine("   starts specified server(s) in non-service mode");
            Console.WriteLine();
            Console.WriteLine("SERVICEHOST /specific:ServiceList or /s:ServiceList");
            Console.WriteLine("   starts specified server(s) in service mode");
            Console.WriteLine();
            Console.WriteLine("   ServiceList: All or one or more server(s) separated by ','.");
            Console.WriteLine("   Valid servers are:");
            foreach (var service in Program.Services.Keys)
            {
                Console.WriteLine("      {0}", service);
            }
            Console.WriteLine("   Use 'All' to start all services");
            Console.WriteLine();
            Console.WriteLine("SERVICEHOST /loadedAssemblies");
            Console.WriteLine("   shows the loaded assemblies");
            Console.WriteLine();
            Console.WriteLine("SERVICEHOST /? or /help");
            Console.WriteLine("   shows this info");
        }

        private static void ShowLoadedAssemblies()
        {
            foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Console.WriteLine("Loaded: {0}", assembly.FullName);
            }
        }

        /// <summary>
        /// Returns true only when expected starts s, ignoring case, and hands back the rest. For
        /// example, "/N:data" against "/n:" gives the remainder "data"; a match found later in the
        /// string counts as no match.
        /// </summary>
        private static bool Match(string s, string expected, out string remainder)
        {
            remainder = null;
            if (s.IndexOf(expected, StringComparison.InvariantCultureIgnoreCase) != 0)
                return false;

            remainder = s.Substring(expected.Length);
            return true;
        }

        private bool ParseServiceList(string parameters)
        {
            // Both ';' and ',' separate names, and no whitespace is trimmed, so "data,
            // dataprocessing" fails on " dataprocessing". An empty list such as "/s:" yields one
            // empty name, which is reported as unknown.
            string[] args = parameters.Split(new[] {';', ','});

            // if 'All' is specified, then all services are put into the ToStart list
            if (args.Length == 1 && args[0].Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (KeyValuePair<string, HostableService> kv in m_Services)
                {
                    m_ServicesToStart.Add(kv.Key, kv.Value);
                }

                return true;
            }

            return ParseServiceList(args);
        }

        private bool ParseServiceList(IEnumerable<string> parameters)
        {
            foreach (string key in parameters)
            {
                HostableService theService;
                // Names are lowercased with the current culture and stored under that key.
                // Repeating a name, as in "data,data", makes Dictionary.Add throw
                // ArgumentException.
                if (m_Services.TryGetValue(key.ToLower(), out theService))
                {
                    m_ServicesToStart.Add(key.ToLower(), theService);
                }
                else
                {
                    Console.WriteLine(string.Format("Unknown service: {0}", key));
                    // Stops at the first unknown name, and entries added before it stay in
                    // ServicesToStart.
                    return false;
                }
            }

            return true;
        }
    }
}
