/*
 * Hosts a gRPC server with gRPC-Web support. It registers logging, a custom authentication scheme,
 * configuration and domain resource providers, object mapping and optional notifications, then
 * builds the app and maps three gRPC services. The "ServerSettings" section is bound before any
 * provider is created, because the database path and the notifications flag decide what gets
 * registered. Several providers are built by hand and registered as ready instances. The domain
 * resources provider is started with, and disposed on, the application's stopping token. Any
 * exception during startup or run is logged and rethrown.
 */
using MapsterMapper;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider;
using Brimerel.Chromeleon.Discovery.DomainResources.Server;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Internals;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Services;
using Brimerel.Chromeleon.Discovery.Notifications.Server;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server;

internal class Program
{
    public static async Task Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        builder.Services.AddGrpc(options =>
        {
            // Every gRPC call passes through the logging interceptor, and detailed errors put
            // exception messages into the status that clients receive.
            options.Interceptors.Add<GrpcServerLoggerInterceptor>();
            options.EnableDetailedErrors = true;
        });

        builder.Services.Configure<IISServerOptions>(options =>
        {
            // Turns off IIS automatic authentication, so under IIS the app's own scheme below
            // handles callers.
            options.AutomaticAuthentication = false;
        });

        var workingDirectory = Path.GetDirectoryName(Path.GetFullPath(System.Reflection.Assembly.GetExecutingAssembly().Location));
        // The factory is created from the builder before the container exists, so startup itself
        // can be logged; it and the logger are then registered as singletons for injection.
        var loggerFactory = new global::Microsoft.Extensions.Logging.LoggerFactory().AddLog4NetWithCustomOptions(builder, workingDirectory);
        var logger = loggerFactory.CreateLogger<Program>();
        
        logger.LogInformation("Discovery gRPC Server starting");
        builder.Services.AddSingleton(logger);
        builder.Services.AddSingleton(loggerFactory);
        
        try
        {
            // This scheme is the default for every request, and its name must match the one in the
            // services' [Authorize] attributes.
            builder.Services.AddAuthentication(options => { options.DefaultScheme = "DiscoveryAuthHandlerScheme"; })
                .AddScheme<DiscoveryAuthSchemeOptions, DiscoveryAuthHandler>("DiscoveryAuthHandlerScheme", options =>
                {
                });

            builder.Services.AddAuthorization();

            var serverSettings = new ServerSettings();
            builder.Configuration.GetSection("ServerSettings").Bind(serverSettings);
            builder.Services.AddSingleton(serverSettings);

            // A value containing a backslash is taken as a full path. Anything else is a file name
            // under a fixed subfolder of the common application data folder, so "Config.db"
            // resolves inside that subfolder. If the section gives no value, IndexOf throws and
            // startup fails through the catch below.
            var rootDirectory = serverSettings.ConfigurationDbFilePath.IndexOf("\\", StringComparison.OrdinalIgnoreCase) >= 0
                                    ? serverSettings.ConfigurationDbFilePath : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @$"Mivotor\Chromeleon\{serverSettings.ConfigurationDbFilePath}");
            var configDataProvider = new RegionalProxyDataProvider(rootDirectory, loggerFactory.CreateLogger<RegionalProxyDataProvider>(), false);
            
            // One instance sits behind both interfaces, so the configuration and regional proxy
            // services share the same provider state.
            builder.Services.AddSingleton<IConfigurationDataProvider>(configDataProvider);
            builder.Services.AddSingleton<IRegionalProxyDataProvider>(configDataProvider);
            builder.Services.AddSingleton(new ProxyConfigReader(loggerFactory.CreateLogger<ProxyConfigReader>(), true, null));
            // Notifications are registered here and mapped further down only under this same flag,
            // so both steps stay in step.
            if (serverSettings.UseNotifications)
            {
                builder.Services.AddNotificationsServices(configDataProvider,loggerFactory);
            }

            // ServiceMapper is resolved through IMapper and receives this configuration from the
            // container.
            builder.Services.AddSingleton(MapperProfile.GetMapperConfiguration());
            builder.Services.AddSingleton<IMapper, ServiceMapper>();

            builder.Services.AddSingleton<ConfigurationService>();
            builder.Services.AddSingleton<RegionalProxyService>();

            var resourcesProviderSettings = new DomainResourcesDataProviderSettings();
            resourcesProviderSettings.ResourcesConnectionString = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mivotor\Chromeleon\DiscoveryResources.sqlite");
            resourcesProviderSettings.ResourcesDatFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mivotor\Chromeleon\DiscoveryResources.dat");
            resourcesProviderSettings.SubscriberFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Mivotor\Chromeleon\DiscoverySubscriberInfo.dat");


            var domainResourcesStorage = new DomainResourcesDataProvider(resourcesProviderSettings, loggerFactory.CreateLogger<DomainResourcesDataProvider>(), false, false);
            // Wraps the SQLite-backed storage and tags it with the local computer name.
            var domainResourcesProvider = new DiscoveryServerProvider(loggerFactory.CreateLogger<DiscoveryServerProvider>(),domainResourcesStorage, IdentificationHelper.GetComputerName());
            builder.Services.AddSingleton<IDomainResourcesDataProvider>(domainResourcesProvider);
            builder.Services.AddSingleton<DomainResourcesService>();
            builder.Services.AddHostedService<ProxyServerService>();

            

            var app = builder.Build();

            app.UseErrorLogging();
            
            var appLifetime = app.Services.GetService<IHostApplicationLifetime>()!;
            // Must run after Build, because the lifetime service only exists in the built
            // container; Init receives the stopping token so it can end its work on shutdown.
            domainResourcesProvider.Init(appLifetime.ApplicationStopping);
            // The container does not dispose instances it was handed ready-made, so the provider
            // is disposed here when shutdown begins.
            appLifetime.ApplicationStopping.Register(() =>
            {
                logger.LogInformation("Stopping Discovery gRPC Server");
                domainResourcesProvider.Dispose();
            });

            // gRPC-Web must be in the pipeline before the endpoints below call EnableGrpcWeb, and
            // authentication must run before authorization.
            app.UseGrpcWeb();
            app.UseAuthentication();
            app.UseAuthorization();
            
            app.MapGrpcService<ConfigurationService>().EnableGrpcWeb();
            app.MapGrpcService<RegionalProxyService>().EnableGrpcWeb();
            app.MapGrpcService<DomainResourcesService>().EnableGrpcWeb();
            // A plain GET on the root returns a hint text instead of a gRPC response.
            app.MapGet("/", () => "Communication with gRPC endpoints must be made through a gRPC client. To learn how to create a client, visit: https://go.microsoft.com/fwlink/?linkid=2086909");

            if (serverSettings.UseNotifications)
            {
                app.MappNotificationsHub();
            }

            // Blocks until the host shuts down, so the "stopped" message below is written only
            // after a normal stop.
            await app.RunAsync();
        }
        catch (Exception e)
        {
            logger.LogError(e,"Failed to start Discovery gRPC Server");
            // Rethrowing makes the process end with the failure instead of exiting quietly.
            throw;
        }
        logger.LogInformation("Discovery gRPC Server stopped");
    }
}
