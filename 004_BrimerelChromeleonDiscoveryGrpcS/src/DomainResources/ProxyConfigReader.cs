using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Brimerel.Chromeleon.Discovery.DomainResources.Server
{
    /// <summary>
    /// Reads the region configuration of this machine, and where its domain controller is, from a
    /// JSON file (a serialized <see cref="RegionConfigurationExtended"/>), by default
    /// ProxyConfiguration.json in the working directory. No file means no region: this server is
    /// then the domain controller. With watching on, ConfigUpdated is raised when the file
    /// changes.
    /// </summary>
    public sealed class ProxyConfigReader : IDisposable
    {
        public const string DefaultFileName = "ProxyConfiguration.json";

        private readonly ILogger<ProxyConfigReader> _logger;
        private readonly string _filePath;
        private FileSystemWatcher _watcher;

        public ProxyConfigReader(ILogger<ProxyConfigReader> logger, bool watchForChanges, string filePath)
        {
            _logger = logger;
            _filePath = Path.GetFullPath(filePath ?? DefaultFileName);
            if (watchForChanges)
            {
                _watcher = new FileSystemWatcher(Path.GetDirectoryName(_filePath), Path.GetFileName(_filePath));
                _watcher.Changed += OnFileChanged;
                _watcher.Created += OnFileChanged;
                _watcher.Deleted += OnFileChanged;
                _watcher.Renamed += OnFileChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        public event EventHandler ConfigUpdated;

        public async Task<RegionConfigurationExtended> ReadRegionConfiguration(CancellationToken cancellationToken)
        {
            if (!File.Exists(_filePath))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<RegionConfigurationExtended>(await File.ReadAllTextAsync(_filePath, cancellationToken));
            }
            catch (Exception ex) when (ex is IOException || ex is JsonException)
            {
                _logger?.LogWarning(ex, $"Proxy configuration [{_filePath}] cannot be read");
                return null;
            }
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e) => ConfigUpdated?.Invoke(this, EventArgs.Empty);
    }
}
