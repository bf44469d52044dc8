/*
 * These tests run the service host program through Host.Run with command-line arguments and
 * console input. They then check its console output, the messages returned by Host.Logged, and the
 * event log text from Host.EventLog. Program.Services is read only after a run, so those tests
 * call Host.Run first, even with arguments that start nothing. Reflection reaches private parts
 * the console cannot drive: PrepareService, the unhandled-exception handler, private fields, and
 * the service lifecycle methods called through Host.Call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Brimerel.Chromeleon.Data.ApplicationProcessingServer;
using Brimerel.Chromeleon.Data.DataProcessingServer;
using log4net;
using Mivotor.Chromeleon.Common;
using Mivotor.Chromeleon.Data.Server;
using Mivotor.Chromeleon.Discovery.Client;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// The order matters because several tests compare ordered sequences against it: the help
    /// listing, the /NOSERVICE:All selection and Program.Services.Keys.
    /// </summary>
    private static readonly string[] Keys = { "data", "applicationprocessing", "dataprocessing" };

    [Fact]
    public void HelpListsEveryServer()
    {
        string output = Host.Run("", "/?");

        // The expected block puts each key on its own line, indented six spaces, between the
        // heading and "   Use 'All'", for example "Valid servers are:", then "      data", "
        // applicationprocessing" and so on.
        Assert.Contains("Valid servers are:" + Environment.NewLine + string.Concat(Keys.Select(k => "      " + k + Environment.NewLine)) + "   Use 'All'", output);
        Assert.Contains("No service started.", output);
    }

    [Fact]
    public void AnUnknownSwitchOrServerStartsNothing()
    {
        // The dash form is reported as an unknown parameter even though the server name is valid.
        string output = Host.Run("", "-s:data");
        Assert.Contains("Unknown command line parameter: -s:data", output);
        Assert.Contains("No service started.", output);

        output = Host.Run("", "/s:data,Nope");
        Assert.Contains("Unknown service: Nope", output);
        Assert.Contains("No service started.", output);
        // Neither rejected command line got far enough to log anything.
        Assert.Empty(Host.Logged());
    }

    [Fact]
    public void ServiceListsSplitOnCommaOrSemicolonInAnyCase()
    {
        // The parser only needs the keys, so each one maps to a fresh HostableService.
        var services = Keys.ToDictionary(k => k, k => new HostableService());

        var parser = new CommandLineParser(services);
        Assert.True(parser.Parse(new[] { "/Specific:DataProcessing;data" }));
        Assert.True(parser.StartAsService);
        // Names match in any case and keep the order given: "DataProcessing;data" yields
        // dataprocessing, then data. The /Specific switch selects service mode.
        Assert.Equal(new[] { "dataprocessing", "data" }, parser.ServicesToStart.Keys);

        parser = new CommandLineParser(services);
        Assert.True(parser.Parse(new[] { "/NOSERVICE:All" }));
        Assert.False(parser.StartAsService);
        // "All" expands to every key, in Keys order.
        Assert.Equal(Keys, parser.ServicesToStart.Keys);

        // An empty list fails, and so does mixing "all" with a named server.
        Assert.False(new CommandLineParser(services).Parse(new[] { "/n:" }));
        Assert.False(new CommandLineParser(services).Parse(new[] { "/n:data;all" }));
    }

    [Fact]
    public void ConsoleRunStartsInListOrderAndStopsInReverse()
    {
        string output = Host.Run(new EnterAfter("Application processing server started"), "/n:applicationprocessing,DATA");

        Assert.Contains(
            "ChromeleonApplicationProcessingServer has been started successfully in non-service mode" + Environment.NewLine
            + "ChromeleonDataVaultServer has been started successfully in non-service mode" + Environment.NewLine
            + "Press Enter to stop all services", output);
        Assert.Equal(
            new[] { "Data vault server stopped", "Application processing server shut down" },
            Host.Logged().Where(m => m.EndsWith("stopped") || m.EndsWith("shut down")));
    }

    [Fact]
    public void DataVaultStartsAndStopsWithItsDiscoveryTrigger()
    {
        Host.Run(new EnterAfter(), "/n:data");

        // "arguments: 0" comes from a console run. The service-mode test expects "arguments: 1"
        // because OnStart receives one argument there.
        Assert.Equal(new[] { "Data vault server started (as service: False, arguments: 0)", "Data vault server stopped" },
            Host.Logged().Where(m => m.StartsWith("Data vault")));
        // The run sets the log4net global ServiceName property to the data vault's name.
        Assert.Equal("DataVaultServer", GlobalContext.Properties["ServiceName"]);
        string eventLog = Host.EventLog();
        Assert.Contains("Initialize and trigger Discovery Access Persistent Thread of Data Vault Server took", eventLog);
        Assert.Contains("Startup of Data Vault Server Service Host took", eventLog);
        Assert.Contains("Shutdown TriggerDiscoveryPersistThreadStartup() of Data Vault Server Service Host took", eventLog);
        // Only an updater that holds its scope gets the discovery access and logs it.
        Assert.Contains("Getting instance of IDiscoveryAccess took", eventLog);

        // The stop disposed the updater's scope: a later trigger finds none.
        object updater = Field(Program.Services["data"], "m_DataVaultServerDiscoveryPersistThreadUpdater");
        Assert.Null(Field(updater, "m_ServiceScope"));
    }

    [Fact]
    public void DataVaultShutdownShutsTheWorkerDownAndStopsIt()
    {
        // "nothing" is not a server key, so no service starts, but Program.Services is still
        // filled for direct calls.
        Host.Run("", "/n:nothing");
        var data = Program.Services["data"];
        Host.Call(data, "StartService");

        // OnShutdown must log "shut down" before "stopped".
        Host.Call(data, "OnShutdown");

        Assert.Equal(new[] { "Data vault server shut down", "Data vault server stopped" },
            Host.Logged().Where(m => m.StartsWith("Data vault") && !m.Contains("started")));
    }

    [Fact]
    public void RegistrationInitializesDiscoveryAccessBeforeTheModules()
    {
        Host.Run("", "/n:nothing");
        // PrepareService is private and static, so it is invoked by reflection with the services
        // collection. It yields the ServiceSetup to inspect.
        var setup = (ServiceSetup)typeof(Program).GetMethod("PrepareService", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, new object[] { Program.Services.Values });

        var registration = new RecordingRegistration();
        // The registration records every call in order: defaults first, then discovery access,
        // then one worker or host per server in Keys order.
        setup.Apply(registration);
        Assert.Equal(new[]
        {
            "defaults",
            nameof(IDiscoveryAccess) + "=" + nameof(DiscoveryAccess),
            nameof(DataVaultServerServiceWorker) + "=" + nameof(DataVaultServerServiceWorker),
            nameof(ApplicationProcessingServiceHost) + "=" + nameof(ApplicationProcessingServiceHost),
            nameof(DataProcessingServiceHost) + "=" + nameof(DataProcessingServiceHost),
        }, registration.Calls);

        using (var scope = new ServiceLocatorScope(setup))
        {
            // A scope built from the same setup resolves IDiscoveryAccess to the shared
            // DiscoveryAccess.Instance.
            Assert.Same(DiscoveryAccess.Instance, scope.GetService<IDiscoveryAccess>());
        }
    }

    [Fact]
    public void ProcessingServersStartInTheBackgroundAndStop()
    {
        Host.Run(new EnterAfter("Application processing server started", "Data processing server started"), "/n:dataprocessing,applicationprocessing");

        Assert.Contains("Application processing server shut down", Host.Logged());
        Assert.Contains("Data processing server shut down", Host.Logged());
    }

    [Fact]
    public void AProcessingServerThatNeverStartedIsNotShutDown()
    {
        Host.Run("", "/n:nothing");

        // Stop and shutdown on servers that never started must leave the log empty.
        Host.Call(Program.Services["applicationprocessing"], "StopService");
        Host.Call(Program.Services["dataprocessing"], "OnShutdown");

        Assert.Empty(Host.Logged());
    }

    [Fact]
    public void WithoutArgumentsEveryServerRunsInServiceMode()
    {
        // With no arguments, every key is registered and no console start happens.
        Host.Run("");
        Assert.Equal(Keys, Program.Services.Keys);

        foreach (var service in Program.Services.Values)
        {
            Host.Call(service, "OnStart", new object[] { new[] { "ServiceHost64.log" } });
        }

        // Both processing servers start in the background, so the test waits for their start
        // messages before stopping them.
        Assert.True(Host.WaitLogged("Data processing server started"));
        Assert.True(Host.WaitLogged("Application processing server started"));
        foreach (var service in Program.Services.Values)
        {
            Host.Call(service, "OnStop");
        }

        Assert.Contains("Data vault server started (as service: True, arguments: 1)", Host.Logged());
        Assert.Contains("Data vault server stopped", Host.Logged());
        Assert.Contains("Data processing server shut down", Host.Logged());
        Assert.Contains("ChromeleonApplicationProcessingServer started", Host.EventLog());
    }

    [Fact]
    public void UnhandledExceptionsAreLogged()
    {
        Host.Run("", "/?");

        // The handler is called directly with a null sender and a terminating
        // InvalidOperationException. Its message must reach the event log.
        typeof(Program).GetMethod("OnCurrentDomainUnhandledException", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, new object[] { null, new UnhandledExceptionEventArgs(new InvalidOperationException("disk gone"), true) });

        Assert.Contains("Unhandled exception: disk gone", Host.EventLog());
    }

    private static object Field(object target, string name)
    {
        // GetField on the runtime type finds private fields declared by that type only, not
        // private fields inherited from base classes.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
