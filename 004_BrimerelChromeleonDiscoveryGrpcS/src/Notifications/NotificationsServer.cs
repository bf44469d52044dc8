/*
 * Wires SignalR change notifications into the web app. AddNotificationsServices registers SignalR
 * and a hosted NotificationsPublisher built from the given change provider, and
 * MappNotificationsHub exposes the hub at its path. The publisher attaches to the provider's
 * DataChanged event on start and detaches on stop. It pushes through the hub context rather than a
 * hub instance, so no client call is needed to send.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Notifications.Server;

/// <summary>
/// SignalR hub that tells connected clients of changes to regions and members: each change of
/// the data provider is sent to all clients as a "DataChanged" message with its record.
/// </summary>
[Authorize(AuthenticationSchemes = "DiscoveryAuthHandlerScheme")]
public class NotificationsHub : Hub
{
    /// <summary>
    /// Clients connect at this path and listen for the method named by DataChangedMethod, so both
    /// values must match what the clients use.
    /// </summary>
    public const string Path = "/notifications";
    public const string DataChangedMethod = "DataChanged";
}

public static class NotificationsServerExtensions
{
    public static IServiceCollection AddNotificationsServices(this IServiceCollection services, IDataChangeEventProvider dataChangeEventProvider, ILoggerFactory loggerFactory)
    {
        services.AddSignalR();
        // The change provider and logger factory are captured from the caller; only the hub
        // context is resolved from the container.
        services.AddHostedService(sp => new NotificationsPublisher(dataChangeEventProvider, sp.GetRequiredService<IHubContext<NotificationsHub>>(), loggerFactory.CreateLogger<NotificationsPublisher>()));
        return services;
    }

    public static WebApplication MappNotificationsHub(this WebApplication app)
    {
        app.MapHub<NotificationsHub>(NotificationsHub.Path);
        return app;
    }
}

/// <summary>
/// Forwards the data provider's change events to the hub's clients while the server runs.
/// </summary>
internal sealed class NotificationsPublisher : IHostedService
{
    private readonly IDataChangeEventProvider _dataChangeEventProvider;
    private readonly IHubContext<NotificationsHub> _hubContext;
    private readonly ILogger<NotificationsPublisher> _logger;

    public NotificationsPublisher(IDataChangeEventProvider dataChangeEventProvider, IHubContext<NotificationsHub> hubContext, ILogger<NotificationsPublisher> logger)
    {
        _dataChangeEventProvider = dataChangeEventProvider;
        _hubContext = hubContext;
        _logger = logger;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        // The handler is attached only between StartAsync and StopAsync, so changes raised outside
        // that window are not sent.
        _dataChangeEventProvider.DataChanged += OnDataChanged;
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _dataChangeEventProvider.DataChanged -= OnDataChanged;
        return Task.CompletedTask;
    }

    /// <summary>
    /// This is async void because it is an event handler: whoever raises the event does not wait
    /// for the send, and an exception would otherwise go unobserved, hence the catch.
    /// </summary>
    private async void OnDataChanged(object? sender, DataChangeEventArgs e)
    {
        try
        {
            await _hubContext.Clients.All.SendAsync(NotificationsHub.DataChangedMethod, e.DataChangeRecord);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Sending a data change notification failed");
        }
    }
}
