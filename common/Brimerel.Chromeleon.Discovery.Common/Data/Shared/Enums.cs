namespace Brimerel.Chromeleon.Discovery.Data.Shared
{
    /// <summary>
    /// Kind of a published service.
    /// </summary>
    public enum ServiceType
    {
        Unknown = 0,
        WebApi = 1,
        DbSubscriber = 2
    }

    /// <summary>
    /// Comparison of a FetchFilterParameter. Equal, EqualKeyValue, GreaterOrEqual and
    /// LessOrEqual are other names of Equals, GreaterThanEqual and LessThanEqual.
    /// </summary>
    public enum FilterType
    {
        Equals = 0,
        Like = 1,
        NotEqual = 2,
        GreaterThan = 3,
        GreaterThanEqual = 4,
        LessThan = 5,
        LessThanEqual = 6,
        Equal = Equals,
        EqualKeyValue = Equals,
        GreaterOrEqual = GreaterThanEqual,
        LessOrEqual = LessThanEqual
    }

    /// <summary>
    /// Why a write failed. The gRPC contract casts these numbers to its own enum, so they must not
    /// change.
    /// </summary>
    public enum OperationResultErrorType
    {
        None = 0,
        UnknowError = 1,
        DataNotFound = 2,
        DataProviderError = 3,
        StorageError = 4,
        RegionAlreadyExists = 5,
        CannotMakeProxy = 6,
        CannotMakeDomainControllerProxyComputer = 7,
        CannotDeleteRegionWithMembers = 8
    }

    public enum DataChangeType
    {
        Unknown = 0,
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
