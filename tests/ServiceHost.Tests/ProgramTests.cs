/*
 * Drives the service host through Program.Main via Host.Run with chosen arguments and console
 * input, then checks the console text and the log4net messages the hosted servers wrote.
 * Program.Services and the captured log are static and shared, so each test relies on Host.Run
 * clearing both before Main runs. Tests read Program.Services only after a run has filled it.
 * Servers that start on other threads are awaited by EnterAfter, which holds back Enter until
 * their messages appear or polling gives up. Some tests bypass Main and call the parser, the
 * private PrepareService or OnStart and OnStop directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Mivotor.Chromeleon.Common;
using Mivotor.Chromeleon.Common.Scheduler;
using Mivotor.Chromeleon.AdminServices.Scheduler;
using Mivotor.Chromeleon.Instruments.Server;
using Mivotor.Common.Utilities;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Endpoint the licence server names in its start and shut-down messages.
    /// </summary>
    private const string Licence = "net.tcp://localhost:1325/Chromeleon/Licensing/V2";

    /// <summary>
    /// Order matters: the help text and Program.Services.Keys are both compared against this
    /// sequence.
    /// </summary>
    private static readonly string[] Keys =
    {
        "licensing", "users", "discovery", "discoverylocalcache", "datatransfer", "scheduler",
        "instruments", "print", "updater", "hardwaremonitoring", "raw",
    };

    [Fact]
    public void HelpListsEveryServiceKey()
    {
        foreach (var option in new[] { "/?", "/HELP" })
        {
            string output = Host.Run("", option);

            // Each key is printed on its own line indented by six spaces, followed by the line
            // starting "   Use 'All'".
            Assert.Contains("Valid servers are:" + Environment.NewLine + string.Concat(Keys.Select(k => "      " + k + Environment.NewLine)) + "   Use 'All'", output);
            Assert.Contains("No service started.", output);
        }
    }

    [Fact]
    public void AnUnknownSwitchOrServiceStartsNothing()
    {
        string output = Host.Run("", "/x:licensing");
        Assert.Contains("Unknown command line parameter: /x:licensing", output);
        Assert.Contains("No service started.", output);

        // One unknown name rejects the whole list, so nothing starts and nothing is logged.
        output = Host.Run("", "/n:licensing,Bogus");
        Assert.Contains("Unknown service: Bogus", output);
        Assert.Contains("No service started.", output);
        Assert.DoesNotContain("started successfully", output);
        Assert.Empty(Host.Logged());
    }

    [Fact]
    public void ConsoleRunStartsInListOrderAndStopsInReverse()
    {
        // Enter is held back until the scheduler has logged its start; the started lines follow
        // the list order, Scheduler then licensing.
        string output = Host.Run(new EnterAfter("Scheduler server started"), "/n:Scheduler;licensing");

        Assert.Contains(
            "ChromeleonSchedulerServer has been started successfully in non-service mode" + Environment.NewLine
            + "ChromeleonLicenseServer has been started successfully in non-service mode" + Environment.NewLine
            + "Press Enter to stop all services", output);
        // The scheduler starts on the thread pool; the stop runs in reverse list order.
        Assert.Equal(
            new[] { "Licence server started at " + Licence, "Licence server at " + Licence + " shut down", "Scheduler server closed" },
            Host.Logged().Where(m => m != "Scheduler server started"));
        // Its place in the log depends on thread timing, so it is only checked for presence.
        Assert.Contains("Scheduler server started", Host.Logged());
    }

    [Fact]
    public void RegistrationPutsTheDefaultsFirstThenEachService()
    {
        // An unknown service fills Program.Services without starting anything, so the service
        // objects can be taken from it.
        Host.Run("", "/n:bogus");
        var services = new[] { Program.Services["scheduler"], Program.Services["instruments"], Program.Services["licensing"] };
        // PrepareService is private and static, so it is invoked by reflection; of the three
        // services, scheduler and instruments each register one entry after the defaults and
        // licensing registers none.
        var setup = (ServiceSetup)typeof(Program).GetMethod("PrepareService", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { services });

        var registration = new RecordingRegistration();
        setup.Apply(registration);
        Assert.Equal(
            new[] { "defaults", typeof(IInstrumentTaskScheduleEngine).Name + "=" + typeof(TaskEngine).Name, typeof(InstrumentServerServiceWorker).Name + "=" + typeof(InstrumentServerServiceWorker).Name },
            registration.Calls);

        // The scope resolves a TaskEngine and the same instance on each call, as the singleton
        // registration requires.
        using (var scope = new ServiceLocatorScope(setup))
        {
            Assert.IsType<TaskEngine>(scope.GetService<IInstrumentTaskScheduleEngine>());
            Assert.Same(scope.GetService<IInstrumentTaskScheduleEngine>(), scope.GetService<IInstrumentTaskScheduleEngine>());
        }
    }

    [Fact]
    public void EveryServiceStartsAndStops()
    {
        // These servers log their start on another thread, so Enter waits for each of them.
        string[] queued = { "Scheduler server started", "Print service started", "Updater service started", "Raw file server (x86 core) started" };
        string output = Host.Run(new EnterAfter(queued), "/n:ALL");

        foreach (var service in Program.Services.Values)
        {
            Assert.Contains(service.ServiceName + " has been started successfully in non-service mode", output);
        }

        string[] logged = Host.Logged();
        // Subset ignores order and extra messages; only the data transfer messages below are
        // checked in sequence.
        Assert.Subset(new HashSet<string>(logged), new HashSet<string>(queued.Concat(new[]
        {
            "Licence server started at " + Licence, "Licence server at " + Licence + " shut down",
            "User server started with the default user module", "User server shut down",
            "Discovery server started", "Discovery server stopped", "Discovery local cache started", "Discovery local cache stopped",
            "Scheduler server closed", "Instrument server started (as service: False)", "Instrument server stopped",
            "Print service stopped", "Updater service stopped", "Hardware monitoring started (as service: False)", "Hardware monitoring stopped",
            "Raw file server (x86 core) shut down",
        })));
        Assert.Equal(
            new[] { "Data transfer server started", "Data transfer server stopped", "Data transfer server disposed" },
            logged.Where(m => m.StartsWith("Data transfer")));
        Assert.Equal("HardwareMonitoring", GlobalContext.Properties["ServiceName"]);
    }

    [Fact]
    public void TheShippedInstrumentationFileIsAppliedAfterASuccessfulParse()
    {
        // The static option is reset first; a failed parse leaves it null, and a successful one
        // loads the shipped file with instrumentation disabled.
        UriHelper.UriInstrumentationOptions = null;
        Host.Run("", "/n:nothing");
        Assert.Null(UriHelper.UriInstrumentationOptions);

        Host.Run("", "/n:discovery");
        Assert.NotNull(UriHelper.UriInstrumentationOptions);
        Assert.False(UriHelper.UriInstrumentationOptions.Enabled);
    }

    [Fact]
    public void WithoutArgumentsEveryServiceRunsInServiceMode()
    {
        // A run without arguments fills Program.Services with every key in Keys order; each
        // service is then started and stopped through Host.Call, which rethrows the inner
        // exception of a failed call.
        Host.Run("");
        Assert.Equal(Keys, Program.Services.Keys);

        foreach (var service in Program.Services.Values)
        {
            Host.Call(service, "OnStart", new object[] { new string[0] });
        }

        // The raw file server starts on another thread, and WaitLogged polls up to 100 times at 50
        // ms before giving up.
        Assert.True(Host.WaitLogged("Raw file server (x86 core) started"));
        foreach (var service in Program.Services.Values)
        {
            Host.Call(service, "OnStop");
        }

        string[] logged = Host.Logged();
        Assert.Contains("Instrument server started (as service: True)", logged);
        Assert.Contains("Hardware monitoring stopped", logged);
        Assert.Contains("Raw file server (x86 core) shut down", logged);
    }

    [Fact]
    public void ServiceListsSplitOnCommaOrSemicolonInAnyCase()
    {
        // The parser only needs the keys, so each maps to a fresh HostableService.
        var services = Keys.ToDictionary(k => k, k => new HostableService());

        var parser = new CommandLineParser(services);
        // /SPECIFIC selects service mode and keeps the named services in the given order as
        // lower-case keys, whatever the case or separator.
        Assert.True(parser.Parse(new[] { "/SPECIFIC:Raw;users,LICENSING" }));
        Assert.True(parser.StartAsService);
        Assert.Equal(new[] { "raw", "users", "licensing" }, parser.ServicesToStart.Keys);

        parser = new CommandLineParser(services);
        // /noservice:all runs outside service mode with every key in Keys order.
        Assert.True(parser.Parse(new[] { "/noservice:all" }));
        Assert.False(parser.StartAsService);
        Assert.Equal(Keys, parser.ServicesToStart.Keys);

        parser = new CommandLineParser(services);
        // /op sets OwnProcessStarted without service mode.
        Assert.True(parser.Parse(new[] { "/op:print" }));
        Assert.True(parser.OwnProcessStarted);
        Assert.False(parser.StartAsService);

        // "All" only counts alone; an empty or trailing entry is an unknown service.
        Assert.False(new CommandLineParser(services).Parse(new[] { "/n:all,raw" }));
        Assert.False(new CommandLineParser(services).Parse(new[] { "/s:" }));
        Assert.False(new CommandLineParser(services).Parse(new[] { "/n:raw," }));
    }

    [Fact]
    public void LoadedAssembliesAreListedAndNothingStarts()
    {
        // This switch makes Main print the loaded assemblies and start nothing.
        string output = Host.Run("", "/loadedAssemblies");

        Assert.Contains("Loaded: ServiceHost, Version=", output);
        Assert.Contains("No service started.", output);
    }

    [Fact]
    public void StoppingARawFileServerThatNeverStartedBuildsNoHost()
    {
        var raw = new Brimerel.Chromeleon.ServiceHost.RawFileServerOutOfProcx86Service();
        Host.Run("", "/n:nothing");

        raw.StopService();

        // The host is created lazily in the private m_ServiceHost field; IsValueCreated stays
        // false, so stopping a service that never started does not build it.
        var host = (Lazy<Mivotor.Chromeleon.Data.RawFileServer.Server.RawFileServerHost>)raw.GetType()
            .GetField("m_ServiceHost", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(raw);
        Assert.False(host.IsValueCreated);
    }
}
