/*
 * Turns the first command-line argument into a run mode and a set of services taken from the
 * registry passed in. Parse checks the argument against case-insensitive prefixes and sets
 * StartAsService or OwnProcessStarted. It fills ServicesToStart from the comma- or
 * semicolon-separated list after the colon. Help, the assembly listing and any unknown switch
 * print output and return false, so the caller starts nothing. Only args[0] is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class CommandLineParser
    {
        private bool m_StartAsService;
        private bool m_OwnProcessStarted;
        /// <summary>
        /// Registry of selectable services keyed by lowercase name; lookups lowercase the user's
        /// entry before searching it.
        /// </summary>
        private readonly IDictionary<string, HostableService> m_Services;
        /// <summary>
        /// Filled by ParseServiceList. A name given twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private readonly Dictionary<string, HostableService> m_ServicesToStart = new Dictionary<string, HostableService>();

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
        /// Returns true when services should start. With no arguments it sets service mode and
        /// leaves ServicesToStart empty, so the caller must fall back to the full registry.
        /// </summary>
        internal bool Parse(string[] args)
        {
            // Defaut parameters
            if (args.Length < 1)
            {
                // Start as a service. Start all services.
                m_StartAsService = true;
                return true;
            }

            // Parameters with value
            string parameters;
            if (Match(args[0], "/s:", out parameters))
            {
                // Start a list of services as a service
                m_StartAsService = true;
                return ParseServiceList(parameters);
            }

            if (Match(args[0], "/specific:", out parameters))
            {
                // Start a list of services as a service
                m_StartAsService = true;
                return ParseServiceList(parameters);
            }

            // Private 
            if (Match(args[0], "/op:", out parameters))
            {
                // Only OwnProcessStarted is set and StartAsService stays false, so Program runs
                // the listed services in console mode.
                m_OwnProcessStarted = true;
                return ParseServiceList(parameters);
            }

            if (Match(args[0], "/n:", out parameters))
            {
                // Start a list of services in console
                return ParseServiceList(parameters);
            }

            if (Match(args[0], "/noservice:", out parameters))
            {
                // Start a list of services in console
                return ParseServiceList(parameters);
            }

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

            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Unknown command line parameter: {0}", args[0]));
            return false;
        }

        /// <summary>
        /// Lists the valid names from Program.Services rather than from this parser's registry, so
        /// it shows whatever Main registered.
        /// </summary>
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
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "      {0}", service));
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
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var asm in assemblies)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Loaded: {0}", asm.FullName));
            }
        }

        /// <summary>
        /// Succeeds only when expected is a prefix of s at position 0, ignoring case, and remainder
        /// gets the rest: "/N:print" with "/n:" gives "print". Because this is a prefix test,
        /// "/helpme" also matches "/help".
        /// </summary>
        private static bool Match(
            string s,
            string expected,
            out string remainder)
        {
            remainder = null;

            if (s.IndexOf(expected, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return false;
            }

            remainder = s.Substring(expected.Length);

            return true;
        }

        private bool ParseServiceList(string parameters)
        {
            // "print;users" splits into two names. An empty list such as "/n:" yields one empty
            // string, which later fails lookup as an unknown service.
            var strings = parameters.Split(';', ',');

            // Check that only one string which is 'All'
            if (strings.Length == 1 && strings[0].Equals("All", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (var service in m_Services)
                {
                    m_ServicesToStart.Add(service.Key, service.Value);
                }

                return true;
            }

            return ParseServiceList(strings);
        }

        /// <summary>
        /// Stops at the first unknown name and returns false, though names before it stay in
        /// ServicesToStart. Program then starts nothing because Parse returned false.
        /// </summary>
        private bool ParseServiceList(IEnumerable<string> parameters)
        {
            foreach (var s in parameters)
            {
                HostableService service;
                if (m_Services.TryGetValue(s.ToLower(), out service))
                {
                    m_ServicesToStart.Add(s.ToLower(), service);
                }
                else
                {
                    Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "Unknown service: {0}", s));
                    return false;
                }
            }

            return true;
        }
    }
}
