using System.Collections.Generic;

namespace Brimerel.Chromeleon.Discovery.Data.Shared
{
    /// <summary>
    /// Marks the entities that fetch results and failed-entity lists hold.
    /// </summary>
    public interface IEntity
    {
    }

    public class FetchFilterParameter
    {
        public FilterType FilterType { get; set; }

        public string PropertyName { get; set; }

        public string PropertyValue { get; set; }
    }

    public class SortingParameter
    {
        public bool IsDescending { get; set; }

        /// <summary>
        /// Lower values sort first.
        /// </summary>
        public int Priority { get; set; }

        public string PropertyName { get; set; }
    }

    /// <summary>
    /// Filters (all must hold), sorting and a zero-based page; without PageIndex and PageSize all
    /// matching rows are returned.
    /// </summary>
    public class FetchPagingRequest<T>
    {
        public ICollection<T> FilterParameters { get; set; }

        public ICollection<SortingParameter> SortParameters { get; set; }

        public int? PageIndex { get; set; }

        public int? PageSize { get; set; }
    }

    public class FetchPagedResult<T>
    {
        public ICollection<T> Items { get; set; }

        public int TotalRecordsCount { get; set; }

        public int CurrentPage { get; set; }

        public bool HasNextPage { get; set; }
    }

    /// <summary>
    /// Result of a write over several entities: the ones that failed and why.
    /// </summary>
    public class BulkWriteOperationResult<T>
    {
        public bool IsSuccessful { get; set; }

        public string Error { get; set; }

        public OperationResultErrorType ErrorType { get; set; }

        public ICollection<IEntity> FailedEntities { get; set; }
    }
}
