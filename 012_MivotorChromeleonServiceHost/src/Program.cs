/*
 * Entry point that registers every hostable service under a lowercase key and parses the command
 * line. It then runs the chosen services either under the Windows service control manager or as a
 * console process. Parse failures, help and diagnostics end the process before any service is
 * started. Both run paths open a service locator scope whose registrations come only from the
 * selected services. The event-log helpers prefix each message with the process id and first
 * argument recorded at startup.
 */
using Mivotor.Chromeleon.AdminServices.LicenseManagement;
using Mivotor.Chromeleon.AdminServices.Scheduler;
using Mivotor.Chromeleon.AdminServices.UserManagement;
using Mivotor.Chromeleon.Common;
using Mivotor.Chromeleon.Common.Scheduler;

namespace Mivotor.Chromeleon.ServiceHost
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceProcess;
    using Brimerel.Chromeleon.FrameworkExtensions.Log;

    public class Program
    {
        /// <summary>
        /// Insertion order is the order in which console mode starts services and, reversed, stops
        /// them. Keys must be lowercase because the parser lowercases names before looking them up.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, HostableService> s_Services = new Dictionary<string, HostableService>();

        /// <summary>
        /// Empty until Main fills it, so any message logged earlier carries no prefix.
        /// </summary>
        private static string s_processInfo = String.Empty;
        private const string SCHEDULER = "scheduler";

        internal static System.Collections.Generic.Dictionary<string, HostableService> Services
        {
            get
            {
                return s_Services;
            }
        }

        #region Methods

        [STAThread]
        public static void Main(string[] args)
        {
            // Outer scope with no setup; each run path opens its own scope inside it with the
            // services' registrations.
            using (new ServiceLocatorScope(null))
            {
                string parameter = String.Empty;

                if (args.Length != 0)
                {
                    parameter = args[0];
                }

                s_processInfo = string.Format("Process: ServiceHost; Arguments: '{0}'; ProcessID: {1}; \r\n", parameter, Process.GetCurrentProcess().Id);

                LogInfo("Enter Main");

                // Every service object is constructed here whichever ones the command line
                // selects, so all constructors run.
                s_Services.Add("licensing", new LicenseService());
                s_Services.Add("users", new UserManagementService());
                s_Services.Add("discovery", new DiscoveryServerService());
                s_Services.Add("discoverylocalcache", new DiscoveryLocalCacheService());
                s_Services.Add("datatransfer", new DataTransferService());
                s_Services.Add(SCHEDULER, new SchedulerService());
                s_Services.Add("instruments", new InstrumentServerService());
                s_Services.Add("print", new PrintService());
                s_Services.Add("updater", new UpdaterService());
                s_Services.Add("hardwaremonitoring", new HardwareMonitoringService());
                s_Services.Add("raw", new Brimerel.Chromeleon.ServiceHost.RawFileServerOutOfProcx86Service());

                CommandLineParser parser = new CommandLineParser(s_Services);

                if (!parser.Parse(args))
                {
                    LogInfo("No service started.");
                    Console.WriteLine("\nNo service started.");
                    return;
                }

                // Applied only after parsing succeeds, and before any service starts.
                InstrumentationConfiguration.Apply();

                if (parser.StartAsService)
                {
                    // Either start a list of services or all services
                    RunAsService(args.Length < 1 ? s_Services : parser.ServicesToStart);
                }
                else
                {
                    // Start a list of services as console applications
                    RunInConsole(parser.ServicesToStart);
                }
            }
        }

        /// <summary>
        /// Hands all selected services to ServiceBase.Run in one call, which blocks until the
        /// control manager stops them. Any exception is logged, not rethrown.
        /// </summary>
        private static void RunAsService(Dictionary<string, HostableService> services)
        {
            try
            {
                ServiceBase[] serviceBase = new ServiceBase[services.Count];

                int j = 0;
                foreach (var service in services.Values)
                {
                    serviceBase[j] = service;
                    j++;
                }

                LogInfo("Service Classes initialized");

                using (new ServiceLocatorScope(PrepareService(services.Values)))
                {
                    ServiceBase.Run(serviceBase);
                }
            }
            catch (System.Exception ex)
            {
                LogError(string.Format("Exception while running in service mode: {0} {1}{2}", ex.Message, System.Environment.NewLine, ex.StackTrace));
            }
        }

        /// <summary>
        /// Starts services in dictionary order, logging each failure and going on. It then waits
        /// for Enter and stops them in reverse order, again logging failures without leaving the
        /// loop.
        /// </summary>
        private static void RunInConsole(Dictionary<string, HostableService> services)
        {
            using (new ServiceLocatorScope(PrepareService(services.Values)))
            {
                foreach (var service in services)
                {
                    try
                    {
                        service.Value.StartService();
                        string info = string.Format("{0} has been started successfully in non-service mode", service.Value.ServiceName);
                        Console.WriteLine(info);
                        LogInfo(info);
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} threw an exception during startup in non-service mode. Details: {1}", service.Value.ServiceName, ex.Message);
                        Console.WriteLine(error);
                        LogError(error);
                    }
                }

                Console.WriteLine("Press Enter to stop all services");
                Console.ReadLine();

                // To ensure services are stopped in reverse order
                Dictionary<string, HostableService> servicesInReverseOrder = new Dictionary<string, HostableService>();
                GetReverseDictionary(services.GetEnumerator(), ref servicesInReverseOrder);

                foreach (var service in servicesInReverseOrder)
                {
                    try
                    {
                        service.Value.StopService();
                    }
                    catch (System.Exception ex)
                    {
                        string error = string.Format("{0} threw an exception during shutdown in non-service mode. Details: {1}", service.Value.ServiceName, ex.Message);
                        Console.WriteLine(error);
                        LogError(error);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the setup that registers the defaults first, then lets each selected service add
        /// its own registrations in the order given.
        /// </summary>
        private static ServiceSetup PrepareService(IEnumerable<HostableService> services)
        {
            return new ServiceSetup(reg =>
            {
                reg.RegisterDefaultServices();
                foreach (var service in services)
                {
                    service.RegisterServices(reg);
                }
            });
        }

        /// <summary>
        /// Recurses once per entry and inserts on the way back out, so the last entry goes in
        /// first: given a, b, c, the new dictionary receives c, b, a. Recursion ends when MoveNext
        /// runs past the end and Current is the default pair with a null key. The enumerator struct
        /// is passed by value, and each call advances its own copy one step further.
        /// </summary>
        private static void GetReverseDictionary(Dictionary<string, HostableService>.Enumerator enumerator, ref Dictionary<string, HostableService> dict)
        {
            enumerator.MoveNext();
            var item = enumerator.Current;
            if (item.Key != null)
            {
                GetReverseDictionary(enumerator, ref dict);
                dict[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// Creates the "ServiceHost" source in the Application log if it is missing. Every
        /// exception is swallowed, including a lack of rights to create the source, so logging
        /// never breaks the caller.
        /// </summary>
        internal static void LogInfo(string msg)
        {
            try
            {
                if (!EventLog.SourceExists("ServiceHost"))
                {
                    EventLog.CreateEventSource("ServiceHost", "Application");
                }

                EventLog.WriteEntry("ServiceHost", s_processInfo + msg, EventLogEntryType.Information);
            }
            catch
            {
            }
        }

        internal static void LogError(string msg)
        {
            try
            {
                if (!EventLog.SourceExists("ServiceHost"))
                {
                    EventLog.CreateEventSource("ServiceHost", "Application");
                }

                EventLog.WriteEntry("ServiceHost", s_processInfo + msg, EventLogEntryType.Error);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Matches the AppDomain.AssemblyLoad handler signature and logs the full name of each
        /// loaded assembly.
        /// </summary>
        private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            string an = args.LoadedAssembly.FullName;
            LogInfo(string.Format("Load Assembly {0}", args.LoadedAssembly.FullName));
        }

        #endregion // End Of Methods
    }
}
