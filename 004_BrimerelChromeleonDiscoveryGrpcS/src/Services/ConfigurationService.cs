/*
 * Serves the configuration gRPC calls. Each request is mapped to a Computer entity and passed to
 * the shared configuration data provider, and the result is mapped back to a response message.
 * Only callers authenticated by the custom scheme reach these methods. Version info is built
 * locally from the running assembly and machine identity and never touches the provider.
 */
using System.Diagnostics;
using System.Reflection;
using MapsterMapper;
using Microsoft.AspNetCore.Authorization;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Internals;
using Grpc.Core;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Services;

[Authorize(AuthenticationSchemes = "DiscoveryAuthHandlerScheme")]
internal class ConfigurationService : Common.V1.Configuration.ConfigurationService.ConfigurationServiceBase
{
    private readonly IConfigurationDataProvider _configurationDataProvider;
    private readonly IMapper _mapper;

    public ConfigurationService(IConfigurationDataProvider configurationDataProvider, IMapper mapper)
    {
        _configurationDataProvider = configurationDataProvider;
        _mapper = mapper;
    }

    public override async Task<GetClientConfigurationResponseProto> GetClientConfiguration(GetClientConfigurationRequestProto request, ServerCallContext context)
    {
        var configuration = await _configurationDataProvider.GetClientConfiguration(_mapper.Map<Data.Entities.Computer>(request));
        // When the provider returns null, the caller gets an empty response instead of an error.
        return configuration != null ! ? _mapper.Map<GetClientConfigurationResponseProto>(configuration) : new GetClientConfigurationResponseProto();
    }

    public override async Task<GetMemberConfigurationResponseProto> GetMemberConfiguration(GetMemberConfigurationRequestProto request, ServerCallContext context)
    {
        var configuration = await _configurationDataProvider.GetMemberConfiguration(_mapper.Map<Data.Entities.Computer>(request));
        return configuration != null ! ? _mapper.Map<GetMemberConfigurationResponseProto>(configuration) : new GetMemberConfigurationResponseProto();
    }

    public override Task<GetVersionInfoResponseProto> GetVersionInfo(GetVersionInfoRequestProto request, ServerCallContext context)
    {
        // Reads the file version of this server's own assembly.
        var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        var result = new GetVersionInfoResponseProto
        {
            Version = fileVersionInfo.FileVersion,
            ServerId = IdentificationHelper.GetComputerUniqueId(),
            ServerName = IdentificationHelper.GetComputerName()
        };

        // Enum.GetValues lists every value defined in ServiceTypeProto, so the server advertises
        // all of them.
        result.SupportedServiceTypes.AddRange(new List<ServiceTypeProto>((ServiceTypeProto[])Enum.GetValues(typeof(ServiceTypeProto))));
        return Task.FromResult(result);
    }

    public override async Task<UnregisterComputerResponseProto> UnregisterComputer(UnregisterComputerRequestProto request, ServerCallContext context)
    {
        var response = new UnregisterComputerResponseProto
        {
            WriteOperationResponse = new WriteOperationResponseProto()
        };
        // Failures come back inside the response instead of as a gRPC error. Any exception,
        // whatever its cause, is reported as StorageError with its message.
        try
        {
            await _configurationDataProvider.UnregisterComputer(_mapper.Map<Data.Entities.Computer>(request));
            response.WriteOperationResponse.IsSuccessful = true;
        }
        catch (Exception e)
        {
            response.WriteOperationResponse.IsSuccessful = false;
            response.WriteOperationResponse.Error = e.Message;
            response.WriteOperationResponse.ErrorType = OperationResultErrorTypeProto.StorageError;
        }

        return response;
    }
}
