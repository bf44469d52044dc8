/*
 * Entry point of the host process. It fills a fixed table of hostable services keyed by lowercase
 * names and lets CommandLineParser pick the mode and the services from the arguments. It then
 * either hands the services to ServiceBase.Run or starts and stops them from the console. In both
 * modes the chosen services first add their registrations through PrepareService, and the
 * ServiceLocatorScope built from them stays open while they run. LogInfo and LogError write to the
 * event log under the source "ServiceHost64", put the process description built in Main in front
 * of each entry, and swallow any failure.
 */
using System;
using System.Diagnostics;
using Brimerel.Chromeleon.ServiceHost64;
using Mivotor.Chromeleon.Common;
using System.ServiceProcess;

namespace Brimerel.Chromeleon.ServiceHost64 
{
    /// <summary>
    /// Entry point for the service host process. Supports "/?" to query command line parameters.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Stays empty until Main builds it, so anything logged before that point has no process
        /// prefix.
        /// </summary>
        private static string s_processInfo = string.Empty;
        private static readonly System.Collections.Generic.Dictionary<string, HostableService> s_Services = 
            new System.Collections.Generic.Dictionary<string, HostableService>();

        internal static System.Collections.Generic.Dictionary<string, HostableService> Services
        {
            get { return s_Services; }
        }

        /// <summary>
        /// The entry point of the ServiceHost64 process.
        /// </summary>
        /// <param name="args">Optional arguments.</param>
        public static void Main(string[] args)
        {
            // Registered before anything else so that exceptions thrown while parsing or starting
            // up are still logged.
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;

            string processArguments = String.Empty;
            if (args.Length > 0)
            {
                processArguments = args[0];
            }
            
            // Only the first argument is recorded. For example, "/n:data" in process 1234 gives
            // "Process: ServiceHost; Arguments: '/n:data'; ProcessID: 1234; " followed by a
            // newline, so each logged message starts on its own line.
            s_processInfo = string.Format("Process: ServiceHost; Arguments: '{0}'; ProcessID: {1}; \n", processArguments, Process.GetCurrentProcess().Id);

            LogInfo("Enter Main");

            // Keys must be lowercase, because the parser lowercases requested names before the
            // lookup. The same keys are the names listed in the help text.
            s_Services.Add("data", new Mivotor.Chromeleon.ServiceHost.DataVaultServerService());
            s_Services.Add("applicationprocessing", new ApplicationProcessingServerService());
            s_Services.Add("dataprocessing", new DataProcessingServerService());

            var parser = new CommandLineParser(s_Services);
            if (!parser.Parse(args))
            {
                LogInfo("No service started.");
                Console.WriteLine("\nNo service started.");
                return;  // don't continue if parsing has failed
            }

            if (parser.StartAsService)
            {
                // With no arguments the parser leaves ServicesToStart empty, so every registered
                // service runs instead.
                RunAsService(args.Length < 1 ? s_Services : parser.ServicesToStart);
            }
            else
            {
                // Reached for /n:, /noservice: and /op:, which leave StartAsService false.
                RunInConsole(parser.ServicesToStart);
            }
        }

        private static void RunAsService(System.Collections.Generic.Dictionary<string, HostableService> services)
        {
            try
            {
                // ServiceBase.Run takes an array, so the selected services are copied into it in
                // dictionary enumeration order.
                ServiceBase[] servicesToRun = new ServiceBase[services.Count];
                int i = 0;
                foreach (HostableService service in services.Values)
                {
                    servicesToRun[i] = service;
                    i++;
                }

                LogInfo("Service Classes initialized");

                using (new ServiceLocatorScope(PrepareService(services.Values)))
                {
                    // Run blocks until the services stop, so the locator scope stays open for
                    // their whole lifetime and is disposed only afterwards.
                    ServiceBase.Run(servicesToRun);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and Main then returns normally.
                LogError(string.Format("Exception while running in service mode: {0} {1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }
        }

        private static void RunInConsole(System.Collections.Generic.Dictionary<string, HostableService> services)
        {
            using (new ServiceLocatorScope(PrepareService(services.Values)))
            {
                foreach (var service in services)
                {
                    try
                    {
                        // Each start is wrapped on its own, so one failing service does not keep
                        // the following ones from starting. A service that failed to start still
                        // gets StopService later.
                        service.Value.StartService();
                        string msg = service.Value.ServiceName + " has been started successfully in non-service mode";
                        Console.WriteLine(msg);
                        LogInfo(msg);
                    }
                    catch (Exception ex)
                    {
                        string msg = string.Format(
                            "{0} threw an exception during startup in non-service mode. Details: {1}",
                            service.Value.ServiceName, ex.Message);
                        Console.WriteLine(msg);
                        LogError(msg);
                    }
                }

                Console.WriteLine("Press Enter to stop all services");
                // Blocks until Enter is pressed, which keeps the scope and the started services
                // alive.
                Console.ReadLine();

                // stop all services in reverse order
                var serviceDic = new System.Collections.Generic.Dictionary<string, HostableService>();
                // Builds a copy whose insertion order is reversed. For example, data,
                // applicationprocessing, dataprocessing becomes dataprocessing,
                // applicationprocessing, data, so the services stop last-started first.
                GetReverseDictionary(services.GetEnumerator(), ref serviceDic);
                foreach (var service in serviceDic)
                {
                    try
                    {
                        // Each stop is wrapped the same way, so a service that throws does not
                        // keep the remaining ones from stopping.
                        service.Value.StopService();
                    }
                    catch (Exception ex)
                    {
                        string msg = string.Format(
                            "{0} threw an exception during shutdown in non-service mode. Details: {1}",
                            service.Value.ServiceName, ex.Message);
                        Console.WriteLine(msg);
                        LogError(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Registers all services specified by the command line parameters.
        /// </summary>
        /// <param name="services">The services to be register.</param>
        /// <returns>Returns an instance of ServiceSetup which describes the service registrations.</returns>
        private static ServiceSetup PrepareService(System.Collections.Generic.IEnumerable<HostableService> services)
        {
            // The delegate captures the services sequence and reads it only when the setup is
            // invoked. Default services are registered before each hosted service adds its own.
            return new ServiceSetup(delegate(IServiceRegistration reg)
            {
                // on demand load all non-data dependent services which should stay alive over the whole process lifetime
                reg.RegisterDefaultServices();

                // register the ServiceHandler services
                foreach (var service in services)
                {
                    service.RegisterServices(reg);
                }
            });
        }

        /// <summary>
        /// The handler for all unhandled exceptions.
        /// </summary>
        private static void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                var ex = e.ExceptionObject as System.Exception;
                // An exception object that is not a System.Exception is not logged.
                if (ex != null)
                {
                    LogError(string.Format("Unhandled exception: {0} {1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
                }
            }
        }

        /// <summary>
        /// The enumerator is a struct passed by value. Each call advances its own copy and passes
        /// that advanced copy down, so the recursion is as deep as the dictionary has entries.
        /// </summary>
        private static void GetReverseDictionary(System.Collections.Generic.Dictionary<string, HostableService>.Enumerator enumerator, 
            ref System.Collections.Generic.Dictionary<string, HostableService> dict)
        {
            enumerator.MoveNext();
            var current = enumerator.Current;
            // The recursion ends on a null key, the state the code expects once MoveNext has
            // passed the last entry. Each entry is written only after the deeper call returns, so
            // later entries are inserted first, and an empty dictionary leaves dict unchanged.
            if (current.Key != null)
            {
                GetReverseDictionary(enumerator, ref dict);
                dict[current.Key] = current.Value;
            }
        }

        internal static void LogInfo(string msg)
        {
            try
            {
                // The event log could be not accessible because of some firewall settings
                if (!EventLog.SourceExists("ServiceHost64"))
                {
                    // The source is created in the Application log on first use. Any failure here
                    // or in WriteEntry is swallowed, so logging never throws into the caller.
                    EventLog.CreateEventSource("ServiceHost64", "Application");
                }

                EventLog.WriteEntry("ServiceHost64", s_processInfo + msg, EventLogEntryType.Information);
            }
            catch
            {
                // Ignore errors
            }
        }

        internal static void LogError(string msg)
        {
            try
            {
                // The event log could be not accessible because of some firewall settings
                if (!EventLog.SourceExists("ServiceHost64"))
                {
                    EventLog.CreateEventSource("ServiceHost64", "Application");
                }

                // Uses the same source and prefix as LogInfo; only the entry type differs.
                EventLog.WriteEntry("ServiceHost64", s_processInfo + msg, EventLogEntryType.Error);
            }
            catch
            {
                // Ignore errors
            }
        }
    }
}
