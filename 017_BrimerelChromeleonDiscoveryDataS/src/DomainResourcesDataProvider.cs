/*
 * Persists lists of discovered services per service type in a SQLite database and keeps a separate
 * subscriber list as a DataContract-serialized file. LoadServices reads a legacy XML dat file when
 * the newest schema-info row has no status and that file exists; otherwise it restores a leftover
 * .bak copy and reads the database view in pages. SaveServices copies the database to a
 * timestamped .tmp file and calls ResetConnection with that path. It then rewrites every service
 * row in 50-item transactions, with retries, and on success copies the working file back over the
 * database file. A single-slot semaphore makes saves, subscriber writes and backup restores run
 * one at a time.
 */
using Mapster;
using Microsoft.Extensions.Logging;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Mappers;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider
{
    public sealed class DomainResourcesDataProvider : DataProviderBase, IDomainResourcesStorage
    {
        /// <summary>
        /// Suffix of the safety copy that BackupOrCleanDb makes of the database file before
        /// overwriting it; RestoreFromBackup searches for files with this suffix.
        /// </summary>
        private const string BakFileExtension = ".bak";
        /// <summary>
        /// Suffix of the timestamped working copy made at the start of every SaveServices;
        /// RestoreFromBackup deletes leftovers with this suffix and their -journal files.
        /// </summary>
        private const string TmpFileExtension = ".tmp";
        /// <summary>
        /// Number of services written per transaction; 120 services go in as 50, 50 and 20.
        /// </summary>
        private const int WritePageSize = 50;

        private readonly bool _inMemoryOperationsEnabled;
        private readonly DomainResourcesDataProviderSettings _settings;
        /// <summary>
        /// Held by SaveServices, SaveSubscriberData and RestoreFromBackup. It allows one holder and
        /// is not reentrant, so none of these may call another while holding it.
        /// </summary>
        private readonly SemaphoreSlim _writeLocker = new SemaphoreSlim(1, 1);

        public DomainResourcesDataProvider(DomainResourcesDataProviderSettings settings,
            ILogger<DomainResourcesDataProvider> logger,
            bool reuseConnection = false,
            bool inMemoryOperationsEnabled = false) :
            base(settings.ResourcesConnectionString, logger, reuseConnection, "DomainResources", new DomainResourcesMapperProfile())
        {
            _settings = settings;
            _inMemoryOperationsEnabled = inMemoryOperationsEnabled;
        }

        public async Task<ICollection<ServiceConnectionInfo>> LoadServices()
        {
            // IsInit is true when no schema-info row exists or the newest one has an empty status.
            // Since SaveServices sets it to "Updated", the dat file is read only until the first
            // successful save.
            if (await IsInit() && File.Exists(_settings.ResourcesDatFilePath))
            {
                return LoadServicesOld(_settings.ResourcesDatFilePath);
            }
            else
            {
                return await LoadDomainResources();
            }
        }

        public async Task<ICollection<ServiceInfo>> LoadSubscriberData()
        {
            List<ServiceInfo> result = new List<ServiceInfo>();
            // Stays true when the file is missing or reading throws, so a default file is written
            // then. An existing file that reads cleanly, even an empty one, leaves it untouched.
            bool createDefaultSubscriberFile = true;
            try
            {
                if (File.Exists(_settings.SubscriberFilePath))
                {
                    _logger.LogInformation("Loading subscriber data.");
                    using (FileStream stream = File.OpenRead(_settings.SubscriberFilePath))
                    {
                        // A zero-length file yields no subscribers and counts as loaded.
                        if (stream.Length > 0)
                        {
                            var serializer = new DataContractSerializer(typeof(ServiceConnectionInfo));
                            var subscriberData = serializer.ReadObject(stream) as ServiceConnectionInfo;
                            if (subscriberData != null)
                            {
                                // Services are added before logging, so a failure after this point
                                // still returns them, and it also triggers the default file.
                                result.AddRange(subscriberData.Services);

                                _logger.LogInformation("Subscribers initialized: {0}", string.Join(", ", result.Select(item => item.Name)));
                            }
                        }
                    }
                    createDefaultSubscriberFile = false;
                }
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to load subscriber file");
            }
            if (createDefaultSubscriberFile)
            {
                _logger.LogWarning("Creating default subscriber file as it failed to load previously.");
                // Called outside any lock; SaveSubscriberData takes the write semaphore itself,
                // and the empty list replaces the unreadable or missing file.
                await SaveSubscriberData(new List<ServiceInfo>());
            }
            return result;
        }

        public async Task SaveServices(ICollection<ServiceConnectionInfo> services)
        {
            await _writeLocker.WaitAsync();

            // Always makes the .tmp copy, even in in-memory mode. The returned path is later
            // passed back to BackupOrCleanDb to copy the work over the database file.
            string backupLocation = await BackupOrCleanDb();
            bool saved = false;
            try
            {
                if (!_inMemoryOperationsEnabled)
                {
                    // Passes the .tmp path to ResetConnection before any rows are written.
                    await ResetConnection(backupLocation);
                }
                for (int index = 0; index < _settings.PersistentActionMaxRetries; index++)
                {
                    try
                    {
                        // Each attempt starts by clearing every service row, so pages committed by
                        // an earlier failed attempt do not survive into the retry.
                        await DeleteServiceRecords();

                        foreach (ServiceConnectionInfo serviceConnectionInfo in services)
                        {
                            int index2 = 0;
                            // Lazily evaluated. Any() and the foreach each enumerate the page, and
                            // the page is rebuilt with Skip after each transaction.
                            var itemsToWrite = serviceConnectionInfo.Services.Take(WritePageSize);
                            int typeId = (int)serviceConnectionInfo.ServiceType;

                            while (itemsToWrite.Any())
                            {
                                await Connection.RunInTransactionAsync((transactionConnection) =>
                                {
                                    foreach (ServiceInfo serviceInfo in itemsToWrite)
                                    {
                                        // Returns null when the computer lookup or insert fails,
                                        // and such a service is skipped rather than failing the
                                        // page.
                                        ComputerTable computer = CreateOrUpdateComputer(serviceInfo.MachineId, serviceInfo.Host, serviceInfo.UriHost, transactionConnection);

                                        if (computer != null)
                                        {
                                            string serviceName = GetServiceName(serviceInfo, serviceConnectionInfo.ServiceType);

                                            // Service rows are matched by computer, type and
                                            // invariant name. After the clear above, a match can
                                            // only come from an earlier duplicate in the same
                                            // save, which this entry then updates.
                                            ServiceInfoTable serviceInfoEntity = transactionConnection.Table<ServiceInfoTable>().
                                                FirstOrDefault(si => si.ComputerId == computer.Id && si.ServiceTypeId == typeId && si.Name == serviceName);

                                            if (serviceInfoEntity == null)
                                            {
                                                serviceInfoEntity = new ServiceInfoTable()
                                                {
                                                    ComputerId = computer.Id,
                                                    Name = serviceName,
                                                    CaseSensitiveName = serviceInfo.Name,
                                                    ServiceTypeId = typeId,
                                                    IsDeleted = serviceInfo.IsDeleted,
                                                };
                                            }

                                            serviceInfoEntity.LastUpdate = serviceInfo.LastUpdated;
                                            serviceInfoEntity.IsDeleted = serviceInfo.IsDeleted;

                                            // An Id of zero marks an entity not yet stored. The
                                            // address and data rows below use the Id after Insert,
                                            // so they depend on Insert having assigned it.
                                            if (serviceInfoEntity.Id == 0)
                                            {
                                                transactionConnection.Insert(serviceInfoEntity);
                                            }
                                            else
                                            {
                                                transactionConnection.Update(serviceInfoEntity);
                                            }

                                            transactionConnection.InsertOrReplace(new ServiceAddressTable
                                            {
                                                Address = serviceInfo.Address,
                                                ServiceInfoId = serviceInfoEntity.Id
                                            });

                                            // The data row shares the service's Id, so
                                            // InsertOrReplace keeps exactly one data row per
                                            // service.
                                            transactionConnection.InsertOrReplace(new ServiceDataTable
                                            {
                                                Id = serviceInfoEntity.Id,
                                                ServiceInfoId = serviceInfoEntity.Id,
                                                Data = serviceInfo.ServiceData
                                            });
                                        }
                                    }
                                });

                                var allItems = serviceConnectionInfo.Services;
                                // Advances to the next page. With 120 services, Skip(50),
                                // Skip(100) and then Skip(150) give 50, 20 and no items, and the
                                // empty page ends the loop.
                                itemsToWrite = allItems.Skip(++index2 * WritePageSize).Take(WritePageSize);
                            }
                        }
                        // Marks the schema as saved, which makes later LoadServices calls stop
                        // reading the legacy dat file.
                        await UpdateSchemaInfoStatus("Updated");
                        saved = true;
                        break;
                    }
                    catch (Exception e)
                    {
                        // An exception from any page, from the schema update, or from an address
                        // Uri that cannot be parsed lands here, and the whole attempt is redone
                        // from the delete.
                        _logger.LogWarning(e, $"SaveServices services failed. Retry count: {index + 1}");
                        // The delay grows with the attempt: 500 ms, then 1500 ms, then 2500 ms.
                        // The delay also follows the last attempt.
                        await Task.Delay((index * 1000) + 500);
                    }
                }

                // Copies back only after a successful save. If every attempt failed, the .tmp file
                // stays behind and the next RestoreFromBackup deletes it.
                if (saved && !_inMemoryOperationsEnabled)
                {
                    // The connection is closed so the database file can be truncated and rewritten
                    // by BackupOrCleanDb.
                    await Connection.CloseAsync();
                    await BackupOrCleanDb(backupLocation);
                }

                if (!_inMemoryOperationsEnabled)
                {
                    await ResetConnection(null);
                }
            }
            finally
            {
                _writeLocker.Release();
            }
        }

        public async Task SaveSubscriberData(ICollection<ServiceInfo> subscriberServices)
        {
            await _writeLocker.WaitAsync();
            try
            {
                // FileMode.Create truncates any existing file, so the list written replaces the
                // previous subscribers entirely.
                using (var stream = File.Open(_settings.SubscriberFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Wraps the services as a DbSubscriber connection info, the same shape
                    // LoadSubscriberData deserializes and unwraps.
                    var writeData = new ServiceConnectionInfo(ServiceType.DbSubscriber, subscriberServices);
                    var serializer = new DataContractSerializer(typeof(ServiceConnectionInfo));
                    serializer.WriteObject(stream, writeData);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Error saving subscriber list.");
            }
            // Reached after both success and a caught write failure, so the semaphore is released
            // in either case.
            _writeLocker.Release();
        }

        /// <summary>
        /// Runs in two modes. Without a path it copies the database to a new timestamped .tmp file
        /// and returns that path. With a path it copies that file's contents over the database and
        /// deletes the file.
        /// </summary>
        private async Task<string> BackupOrCleanDb(string backupLocation = default)
        {
            string result = backupLocation;
            try
            {
                if (!string.IsNullOrEmpty(result))
                {
                    // Before the database is overwritten, its current contents go to "<tmp
                    // path>.bak". If the process stops mid-copy, RestoreFromBackup finds this file
                    // and puts it back.
                    string operationBackupPath = backupLocation + BakFileExtension;
                    File.Copy(_settings.ResourcesConnectionString, operationBackupPath);
                    // Truncates and rewrites the existing database file in place rather than
                    // replacing it, opening it with shared read/write access.
                    using (FileStream fs = new FileStream(_settings.ResourcesConnectionString, FileMode.Truncate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    using (FileStream reader = new FileStream(backupLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        await reader.CopyToAsync(fs);
                    }

                    File.Delete(result);
                    // The .bak copy is removed only after the copy-back has finished and the .tmp
                    // file is deleted.
                    File.Delete(operationBackupPath);
                }
                else
                {
                    // The name has second resolution, for example "<db
                    // path>-05-03-24_14-30-07.tmp". If the copy fails, the warning is logged and
                    // the path is still returned.
                    result = $"{_settings.ResourcesConnectionString}-{DateTime.UtcNow.ToString("dd-MM-yy_HH-mm-ss")}{TmpFileExtension}";
                    File.Copy(_settings.ResourcesConnectionString, result);
                }
            }
            catch (Exception ex)
            {
                // The message reads "Failed to backup file" in the copy mode and "Failed to delete
                // backup file" in the copy-back mode.
                _logger.LogWarning(ex, $"Failed to {(string.IsNullOrEmpty(backupLocation) ? "" : "delete ")}backup file [{result}]");
            }
            return result;
        }

        /// <summary>
        /// Finds or inserts the computer by invariant machine id, falling back to the host when the
        /// id is empty, and records any new name as an alias. Exceptions are logged and swallowed;
        /// the caller gets whatever computer was found or inserted before the failure.
        /// </summary>
        private ComputerTable CreateOrUpdateComputer(string machineId, string host, string computerName, SQLiteConnection connection)
        {
            ComputerTable computer = null;

            try
            {
                string processedMachineId = string.IsNullOrEmpty(machineId) ? host.GetInvariantValue() : machineId.GetInvariantValue();

                string machineName = computerName.GetInvariantValue();
                computer = connection.Table<ComputerTable>().FirstOrDefault(c => c.MachineId == processedMachineId);
                if (computer == null)
                {
                    // A new computer gets only its id and the current UTC time here; its names
                    // live in the alias table.
                    computer = new ComputerTable { MachineId = processedMachineId, LastUpdate = DateTimeOffset.UtcNow };
                    connection.Insert(computer);
                }

                // Not allowing empty aliases.
                if (!string.IsNullOrEmpty(machineName))
                {
                    var existingComputerAlias = connection.Table<ComputerAliasTable>().
                            FirstOrDefault(c => c.ComputerId == computer.Id && c.Name == machineName);

                    // The MachineName of the computer has changed and it is unknown yet.
                    // Creating and adding the alias to the storage.
                    if (existingComputerAlias == null)
                    {
                        // Name holds the invariant form used for matching, and CaseSensitiveName
                        // keeps the name as received.
                        connection.Insert(new ComputerAliasTable
                        {
                            CaseSensitiveName = computerName,
                            ComputerId = computer.Id,
                            Name = machineName
                        });
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, $"Unable to CreateOrUpdateComputer: [{computerName} - {machineId}]");
            }
            return computer;
        }

        /// <summary>
        /// Clears all service data, address and info rows. The predicates match every row with a
        /// positive id or a non-null address, and dependent tables are cleared before service info.
        /// </summary>
        private async Task DeleteServiceRecords()
        {
            await Connection.Table<ServiceDataTable>().DeleteAsync(s => s.Id > 0);
            await Connection.Table<ServiceAddressTable>().DeleteAsync(s => s.Address != null);
            await Connection.Table<ServiceInfoTable>().DeleteAsync(s => s.Id > 0);
        }

        private string GetServiceName(ServiceInfo serviceInfo, ServiceType serviceType)
        {
            string serviceName = serviceInfo.Name.GetInvariantValue();

            // Web API requires unique resource name among computers, all others need unique within computer
            if (serviceType == ServiceType.WebApi)
            {
                // Throws for an address that is not an absolute URI, which fails the current save
                // attempt.
                Uri apiAddress = new Uri(serviceInfo.Address);
                // We need to make it unique by adding its local path
                serviceName = serviceName + "-" + apiAddress.LocalPath.Trim('/', '\\');
            }

            return serviceName;
        }

        /// <summary>
        /// True when the schema-info table has no rows or its most recent row's status is null or
        /// empty.
        /// </summary>
        private async Task<bool> IsInit() =>
            string.IsNullOrEmpty((await Connection.Table<SchemaInfoTable>()
                .OrderByDescending(s => s.LastUpdate)
                .FirstOrDefaultAsync())?.Status);

        private async Task<ICollection<ServiceConnectionInfo>> LoadDomainResources()
        {
            // Puts back any leftover .bak copy and deletes stray .tmp files before reading, so an
            // interrupted copy-back is undone first.
            await RestoreFromBackup();

            List<ServiceConnectionInfo> result = new List<ServiceConnectionInfo>();
            try
            {
                int index = 0;
                // Reads the view in pages of 100. With 250 rows, pages of 100, 100 and 50 are
                // read, and Skip(300) returns nothing, ending the loop.
                ServiceInfoView[] records = await Connection.Table<ServiceInfoView>().Take(100).ToArrayAsync();

                var allServices = new List<(ServiceType, ServiceInfo)>();

                while (records.Any())
                {
                    allServices.AddRange(records.Select(r => ((ServiceType)r.ServiceTypeId, _mapper.Map<ServiceInfo>(r))));

                    records = await Connection.Table<ServiceInfoView>().
                        Skip((++index) * 100).
                        Take(100).
                        ToArrayAsync();
                }

                // Groups by service type into one connection info per type. Because the list is
                // added only here, an exception on any page returns an empty result.
                result.AddRange(allServices.
                    GroupBy(s => s.Item1).
                    Select(g => new ServiceConnectionInfo
                    {
                        ServiceType = g.Key,
                        Services = new List<ServiceInfo>(g.Select(s => s.Item2)),
                        InvalidationTag = -1,
                        OldestRecordTime = DateTimeOffset.MinValue
                    }));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error loading domain resources");
            }

            return result;
        }

        /// <summary>
        /// Parses the legacy XML file. Any element whose "type" attribute equals
        /// ServiceConnectionInfo becomes one connection info, and each descendant typed ServiceInfo
        /// becomes one service in it.
        /// </summary>
        private ICollection<ServiceConnectionInfo> LoadServicesOld(string filePath)
        {
            var result = new List<ServiceConnectionInfo>();
            try
            {
                using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (XmlReader xmlReader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    XElement rootElement = XDocument.Load(xmlReader, LoadOptions.None).Root;

                    var connectionElements = rootElement?.Descendants().Where(e => e.Attributes().Any(a => a.Name.LocalName.Equals("type") && a.Value.Equals("ServiceConnectionInfo")));

                    foreach (var connectionElement in connectionElements)
                    {
                        // Enum.Parse throws when the ServiceType element or its value attribute is
                        // missing or unknown; the catch then returns the connection infos
                        // completed so far.
                        object serviceTypeObject = Enum.Parse(typeof(ServiceType), connectionElement.Descendants()?.FirstOrDefault(d => d.Name.LocalName.Equals("ServiceType"))?.
                                    Attribute("value").Value);
                        var serviceType = (ServiceType)serviceTypeObject;

                        var sci = new ServiceConnectionInfo(serviceType);

                        connectionElement.Descendants().Where(e => e.Attributes().Any(a => a.Name.LocalName.Equals("type") && a.Value.Equals("ServiceInfo"))).ToList().ForEach(service =>
                        {
                            // Takes the first attribute-less ServiceData element; the data stored
                            // is its nested ServiceData element as XML text if there is one,
                            // otherwise the element itself.
                            var serviceInfoElement = service.Descendants().FirstOrDefault(d => d.Name.LocalName.Equals("ServiceData") && d.HasAttributes == false);
                            using (var reader = service.CreateReader())
                            {
                                var serviceData = serviceInfoElement.Descendants().FirstOrDefault(d => d.Name.LocalName.Equals("ServiceData"));
                                reader.MoveToContent();

                                ServiceInfo serviceInfo = new ServiceInfo()
                                {
                                    Name = service.Descendants().FirstOrDefault(d => d.Name.LocalName.Equals("Name")).FirstAttribute.Value,
                                    Address = service.Descendants().FirstOrDefault(d => d.Name.LocalName.Equals("Address")).FirstAttribute.Value,
                                    ServiceData = serviceData?.ToString() ?? serviceInfoElement.ToString()
                                };
                                sci.Services.Add(serviceInfo);
                            }
                        });

                        result.Add(sci);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Unable to load publisher list.");
            }
            return result;
        }

        /// <summary>
        /// Runs under the write semaphore. It restores the database from a .bak copy left by an
        /// interrupted copy-back, then deletes .tmp working copies and their journals.
        /// </summary>
        private async Task RestoreFromBackup()
        {
            await _writeLocker.WaitAsync();
            try
            {
                FileInfo dbFile = new FileInfo(_settings.ResourcesConnectionString);
                string backupDir = Path.GetDirectoryName(dbFile.FullName);

                // Matches files named like the database followed by any text and .bak, which is
                // the form BackupOrCleanDb creates.
                IEnumerable<string> backupFiles = Directory.EnumerateFiles(backupDir, dbFile.Name + "*" + BakFileExtension);

                if (backupFiles.Any())
                {
                    // Closes the connection before the database file is deleted and replaced.
                    await Connection.CloseAsync();

                    // Picks the last name in descending string order.
                    string latestBackup = backupFiles.OrderByDescending(bf => bf).FirstOrDefault();

                    File.Delete(dbFile.FullName);
                    File.Copy(latestBackup, dbFile.FullName);

                    // The backup is deleted once copied, so each .bak is restored at most once.
                    File.Delete(latestBackup);
                }

                string[] tmpFiles = new string[] { $"{dbFile.Name}*{TmpFileExtension}", $"{dbFile.Name}*{TmpFileExtension}-journal" };
                foreach (string tmpFilePattern in tmpFiles)
                {
                    // Cleaning up temporary files in case of any failure left them.
                    IEnumerable<string> tmpFilesInDir = Directory.EnumerateFiles(backupDir, tmpFilePattern);

                    if (tmpFilesInDir.Any())
                    {
                        foreach (string file in tmpFilesInDir)
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Unable to restore DB file from backup");
            }
            finally
            {
                _writeLocker.Release();
            }
        }

        /// <summary>
        /// Changes the newest schema-info row in place. It needs such a row; with none, the null
        /// access throws, and SaveServices counts that as a failed attempt.
        /// </summary>
        private async Task UpdateSchemaInfoStatus(string status)
        {
            SchemaInfoTable schemaInfo = await Connection.Table<SchemaInfoTable>().OrderByDescending(s => s.LastUpdate).FirstOrDefaultAsync();
            schemaInfo.Status = status;
            await Connection.InsertOrReplaceAsync(schemaInfo);
        }
    }
}
