/*
 * Exposes gRPC calls for managing regions, their members and the computers they can draw on,
 * passing each call to the regional proxy data provider. Write calls run their work through the
 * non-generic ExecuteOperation, which catches any exception and records success, message and error
 * type inside the response, so the call itself still completes normally. Read calls use the
 * generic ExecuteOperation, which logs a failure and rethrows it as an Internal RpcException. The
 * two streaming reads fetch one page from the provider and then send its items in chunks of the
 * configured stream page size.
 */
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Exceptions;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Grpc.Core;
using MapsterMapper;
using Microsoft.AspNetCore.Authorization;
using Brimerel.Chromeleon.Discovery.Common;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Services
{
    /// <summary>
    /// Every call on this service must first authenticate under this named scheme.
    /// </summary>
    [Authorize(AuthenticationSchemes = "DiscoveryAuthHandlerScheme")]
    internal class RegionalProxyService : Common.V1.RegionalProxy.RegionalProxyService.RegionalProxyServiceBase
    {
        private readonly Microsoft.Extensions.Logging.ILogger<RegionalProxyService> _logger;
        private readonly IMapper _mapper;
        /// <summary>
        /// Only its StreamPageSize is read here, as the chunk size for the streaming reads.
        /// </summary>
        private readonly ServerSettings _settings;
        private readonly IRegionalProxyDataProvider _regionalProxyDataProvider;

        public RegionalProxyService(Microsoft.Extensions.Logging.ILogger<RegionalProxyService> logger,
                                   IRegionalProxyDataProvider regionalProxyDataProvider,
                                   IMapper mapper,
                                   ServerSettings settings

            )
        {
            _logger = logger;
            _regionalProxyDataProvider = regionalProxyDataProvider;
            _mapper = mapper;
            _settings = settings;
        }
        /// <summary>
        /// All request members go to the provider in one bulk add, each tagged with the request's
        /// region id; member names are passed through unchanged.
        /// </summary>
        public override async Task<AddOrUpdateRegionMembersResponseProto> AddOrUpdateRegionMembers(AddOrUpdateRegionMembersRequestProto request, ServerCallContext context)
        {
            AddOrUpdateRegionMembersResponseProto result = new()
            {
                OperationResult = new()
            };

            await ExecuteOperation(result.OperationResult, async () =>
            {
                // Raising InvalidDataOperationException rather than a plain exception lets
                // ExecuteOperation copy the provider's ErrorType into the response instead of
                // falling back to DataProviderError.
                void CheckOperationResult(BulkWriteOperationResult<RegionMember> operationResult)
                {
                    // A failure is either non-empty error text or at least one failed entity; the
                    // message is the error text followed directly by the failed entities joined
                    // with ", ".
                    if (!string.IsNullOrEmpty(operationResult.Error) || operationResult.FailedEntities?.Any() == true)
                        throw new InvalidDataOperationException(operationResult.Error + string.Join(", ", operationResult.FailedEntities), operationResult.ErrorType);
                }

                var memberAddOperationResult = await _regionalProxyDataProvider.AddRegionMembers(request.Members.Select(m => new RegionMember()
                {
                    Name = m.Name,
                    IsProxy = m.IsProxy,
                    RegionId = request.RegionId,

                }).ToArray());

                CheckOperationResult(memberAddOperationResult);
            },
            "Error occurred - AddOrUpdateRegionMember"
            );

            return result;

        }
        /// <summary>
        /// The whole request is mapped to a RegionInfo and stored against this machine's unique id;
        /// the response Id is set only if the provider call returns without throwing.
        /// </summary>
        public override async Task<CreateOrUpdateRegionResponseProto> CreateOrUpdateRegion(CreateOrUpdateRegionRequestProto request, ServerCallContext context)
        {
            CreateOrUpdateRegionResponseProto result = new()
            {
                OperationResult = new()
            };

            await ExecuteOperation(result.OperationResult, async () =>
            {
                var addedRegion = await _regionalProxyDataProvider.AddOrUpdateRegion(
                    _mapper.Map<RegionInfo>(request), IdentificationHelper.GetComputerUniqueId());

                result.Id = addedRegion.Id;

            },
            $"Error occurred - CreateOrUpdateRegion [{request?.Region?.RegionConfiguration?.Name}]"
            );

            return result;
        }
        public override async Task<DeleteRegionMembersResponseProto> DeleteRegionMembers(DeleteRegionMembersRequestProto request, ServerCallContext context)
        {
            DeleteRegionMembersResponseProto result = new()
            {
                OperationResult = new()
            };

            await ExecuteOperation(result.OperationResult, async () =>
            {
                // Names are lowercased with the invariant culture before matching, and a null name
                // stays null instead of throwing.
                BulkWriteOperationResult<RegionMember> deleteResult = await _regionalProxyDataProvider.DeleteRegionMembers(request.MembersNames.Select(m => new RegionMember()
                {
                    Name = m?.ToLowerInvariant(),
                    RegionId = request.RegionId,
                }).ToArray(), false);

                // A plain Exception is raised here, so ExecuteOperation reports this failure as
                // DataProviderError rather than any provider-specific type.
                if (!string.IsNullOrEmpty(deleteResult.Error) || deleteResult.FailedEntities?.Any() == true)
                    throw new Exception(deleteResult.Error + string.Join(", ", deleteResult.FailedEntities));

            },
            "Error occurred - DeleteRegionMembers"
                );

            return result;
        }
        /// <summary>
        /// Each region id is deleted on its own with its own result, so a failure on one id is
        /// recorded and the loop moves on to the next; results keep the request's order.
        /// </summary>
        public override async Task<DeleteRegionsResponseProto> DeleteRegions(DeleteRegionsRequestProto request, ServerCallContext context)
        {
            DeleteRegionsResponseProto result = new();

            foreach (string regionId in request?.Ids)
            {
                DeleteRegionResponseProto deleteResult = new()
                {
                    Id = regionId,
                    OperationResult = new()
                };

                await ExecuteOperation(deleteResult.OperationResult, async () =>
                        {
                            // ForceDelete is forwarded as given; a null or empty collection of
                            // removed members leaves DeletedMembers empty.
                            ICollection<RegionMember>? deleteRegionResult = await _regionalProxyDataProvider.DeleteRegion(regionId, request.ForceDelete);

                            if (deleteRegionResult != null && deleteRegionResult.Any())
                            {
                                deleteResult.DeletedMembers.AddRange(deleteRegionResult.Select(m => _mapper.Map<RegionMemberProto>(m)));
                            }
                        },
                        $"Error occurred - DeleteRegion [{regionId}]");

                result.OperationResult.Add(deleteResult);

            }
            return result;
        }
        /// <summary>
        /// Streams computers from one provider page, filtered by the local machine id and the
        /// NotAssignedAsProxy flag from the request.
        /// </summary>
        public override async Task GetComputers(GetComputersRequestProto request, IServerStreamWriter<GetComputersResponseProto> responseStream, ServerCallContext context)
        {
            await ExecuteOperation(async () =>
            {
                var response = await _regionalProxyDataProvider.GetComputers(
                    _mapper.Map<FetchPagingRequest<FetchFilterParameter>>(request),
                    IdentificationHelper.GetComputerUniqueId(),
                    request.NotAssignedAsProxy
                );

                // A null provider result ends the stream without writing any message.
                if (response is not null)
                {
                    // splitting result into small pages
                    int index = 0;
                    // For example, with StreamPageSize 50 and 120 items, messages carry 50, 50 and
                    // 20 computers; the next chunk, Skip(150), is empty and stops the loop. A page
                    // size of 0 or no items writes nothing.
                    IEnumerable<Computer> page = response.Items.Take(_settings.StreamPageSize);
                    while (page.Any())
                    {
                        // Every chunk repeats the provider page's paging info, so CurrentPage and
                        // HasNextPage describe the fetched page, not the chunk.
                        GetComputersResponseProto pageResponse = new()
                        {
                            PageInfo = new PagingResponseProto
                            {
                                CurrentPage = response.CurrentPage,
                                HasNextPage = response.HasNextPage,
                                TotalRecordsCount = response.TotalRecordsCount
                            },
                        };
                        pageResponse.Computers.AddRange(page.Select(m => _mapper.Map<ComputerProto>(m)));
                        // A failed write is caught by ExecuteOperation as well and reaches the
                        // client as an Internal error.
                        await responseStream.WriteAsync(pageResponse);
                        page = response.Items.Skip(++index * _settings.StreamPageSize).Take(_settings.StreamPageSize);
                    }
                }

                // The value is returned only to satisfy the class-constrained generic
                // ExecuteOperation; the caller ignores it.
                return response;
            },
            "GetComputers failed"
            );
        }
        /// <summary>
        /// Works the same way as GetComputers, but the mapped request is the only input to the
        /// provider.
        /// </summary>
        public override async Task GetMembers(GetMembersRequestProto request, IServerStreamWriter<GetMembersResponseProto> responseStream, ServerCallContext context)
        {
            await ExecuteOperation(async () =>
            {
                var response = await _regionalProxyDataProvider.GetRegionMembers(
                    _mapper.Map<FetchPagingRequest<FetchFilterParameter>>(request));

                if (response is not null)
                {
                    // splitting result into small pages
                    int index = 0;
                    IEnumerable<RegionMember> page = response.Items.Take(_settings.StreamPageSize);
                    while (page.Any())
                    {
                        GetMembersResponseProto pageResponse = new()
                        {
                            PageInfo = new PagingResponseProto
                            {
                                CurrentPage = response.CurrentPage,
                                HasNextPage = response.HasNextPage,
                                TotalRecordsCount = response.TotalRecordsCount
                            },
                        };
                        pageResponse.Members.AddRange(page.Select(m => _mapper.Map<RegionMemberProto>(m)));
                        await responseStream.WriteAsync(pageResponse);
                        page = response.Items.Skip(++index * _settings.StreamPageSize).Take(_settings.StreamPageSize);
                    }
                }

                return response;
            },
            "GetMembers failed"
            );
        }
        /// <summary>
        /// Unary read: a null provider result still yields a response, with default paging values
        /// and no regions.
        /// </summary>
        public override async Task<GetRegionsResponseProto> GetRegions(GetRegionsRequestProto request, ServerCallContext context)
        {
            return await ExecuteOperation(async () =>
            {
                GetRegionsResponseProto result = new()
                {
                    PageInfo = new PagingResponseProto()
                };

                var regionResult = await _regionalProxyDataProvider.GetRegions(
                    _mapper.Map<FetchPagingRequest<FetchFilterParameter>>(request));

                if (regionResult is not null)
                {
                    result.PageInfo.CurrentPage = regionResult.CurrentPage;
                    result.PageInfo.HasNextPage = regionResult.HasNextPage;
                    result.PageInfo.TotalRecordsCount = regionResult.TotalRecordsCount;
                    result.Regions.AddRange(regionResult.Items.Select(r => _mapper.Map<RegionInfoProto>(r)).ToArray());
                }

                return result;
            },
            "GetRegions failed"
            );
        }

        /// <summary>
        /// Lets a write call report failure inside its response instead of failing the RPC;
        /// responseObject must be the instance that goes back to the client.
        /// </summary>
        private async Task ExecuteOperation(WriteOperationResponseProto responseObject, Func<Task> crudAction, string? customeErrorMessage = null)
        {
            try
            {
                await crudAction();
                responseObject.IsSuccessful = true;
            }
            catch (Exception ex)
            {
                // The custom message, when given, replaces the exception text only in the log; the
                // client still receives ex.Message.
                _logger.LogError(ex, customeErrorMessage ?? ex.Message);
                responseObject.Error = ex.Message;
                responseObject.IsSuccessful = false;
                // The provider error type is cast to the proto enum by numeric value; every other
                // exception is reported as DataProviderError.
                responseObject.ErrorType = ex is InvalidDataOperationException invalidDataException
                    ? (OperationResultErrorTypeProto)invalidDataException.ErrorType
                    : OperationResultErrorTypeProto.DataProviderError;
            }
        }

        /// <summary>
        /// Any exception, including an RpcException, is logged and replaced by an Internal status
        /// whose detail is only the custom message, so the exception's own text stays in the log.
        /// </summary>
        private async Task<T> ExecuteOperation<T>(Func<Task<T>> action, string? customeErrorMessage = null) where T : class
        {
            try
            {
                return await action();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, customeErrorMessage ?? ex.Message);
                throw new RpcException(new Status(StatusCode.Internal, customeErrorMessage));
            }
        }
    }
}
