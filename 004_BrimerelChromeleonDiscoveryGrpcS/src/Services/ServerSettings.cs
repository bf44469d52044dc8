/*
 * Holds values bound from the "ServerSettings" configuration section. Program registers the bound
 * instance as a singleton and reads the database path and notifications flag from it.
 */
namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Services;

internal class ServerSettings
{
    public const string SectionName = "ServerSettings";

    public bool RequireAuthentication { get; set; } = true;
    public string? ClientAuthKey { get; set; } = null;
    public string? ClientCertificatePassword { get; set; }
    public string? ClientCertificatePath { get; set; }
    public string ConfigurationDbFilePath { get; set; }
    public int StreamPageSize { get; set; } = 500;
    public bool UseNotifications { get; set; }
}
