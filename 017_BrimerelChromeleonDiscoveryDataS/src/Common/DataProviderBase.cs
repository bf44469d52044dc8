/*
 * Opens a SQLite database, runs an embedded creation script against it, and answers filtered,
 * sorted and paged queries over sqlite-net tables, mapping the rows to entities with Mapster. The
 * constructor runs Initialize, which executes the script through CreateDb, then either keeps that
 * connection or replaces it with a lazily created one. It then builds the mapper and runs the
 * AfterInit hook synchronously. FetchItems drives the query path: GetFilterQuery chains a Where
 * for each filter built by GetFilter, orders by expressions from GetSortExpression, counts and
 * then pages. Subclasses raise the DataChanged event through NotifyAboutDataChange, which invokes
 * the handlers on a thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MapsterMapper;
using Microsoft.Extensions.Logging;
using SQLite;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common
{
    public class DataProviderBase : IDisposable, IDataChangeEventProvider
    {
        protected readonly ILogger<object> _logger;
        protected readonly IMapper _mapper;
        private readonly string _connectionString;
        private Lazy<SQLiteAsyncConnection> _connection;
        /// <summary>
        /// Placeholders replaced in the creation script's text before it is split into statements,
        /// so every "$MultiValueMarker$" becomes "|" and every "$ClientMarker$" becomes "client".
        /// </summary>
        private readonly IDictionary<string, string> _scriptReplacementMap = new Dictionary<string, string>
        {
            {"$MultiValueMarker$", "|"},
            { "$ClientMarker$", "client" }
        };

        public DataProviderBase(string connectionString, ILogger<object> logger, bool reuseConnection = false, string scriptsSubfolderName = null, IMapperProfile mapperProfile = null)
        {
            _connectionString = connectionString;
            _logger = logger;
            // The creation script always runs here, on a fresh connection, before the reuse
            // decision is made.
            var connection = Initialize(scriptsSubfolderName);
            if (reuseConnection)
            {
                _connection = new Lazy<SQLiteAsyncConnection>(() => connection);
            }
            else
            {
                // When the script connection is not kept, _connection is still null at this point,
                // so ResetConnection closes nothing and only installs a lazy connection built from
                // _connectionString; the constructor blocks until that finishes.
                Task.WaitAll(ResetConnection());
            }

            if (mapperProfile != null)
            {
                _mapper = new Mapper(mapperProfile.GetMapperConfig());
            }

            // Runs after the connection and the mapper are set, so an AfterInit override can use
            // Connection and _mapper; the constructor blocks until the override completes.
            ExecAfterInit().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// When the connection is not reused, the first read of this property opens the connection.
        /// </summary>
        protected SQLiteAsyncConnection Connection => _connection.Value;

        /// <summary>
        /// Returns null when either the parameter or the property is missing, so the caller skips
        /// that filter; Equals and Like go to one builder and every other filter type goes to the
        /// comparison builder.
        /// </summary>
        protected internal Expression<Func<T, bool>> GetFilter<T>(FetchFilterParameter filterParameter, PropertyInfo propertyInfo) where T : DbTableBase, new()
        {
            Expression<Func<T, bool>> filter = null;

            if (propertyInfo != null && filterParameter != null)
            {
                if (filterParameter.FilterType == FilterType.Equals || filterParameter.FilterType == FilterType.Like)
                {
                    filter = GetEqualsOrLikeFilter<T>(filterParameter, propertyInfo);
                }
                else
                {
                    filter = GetNotEqualFilter<T>(filterParameter, propertyInfo);
                }
            }
            return filter;
        }

        protected internal async Task<(AsyncTableQuery<T>, int)> GetFilterQuery<T>(FetchPagingRequest<FetchFilterParameter> fetchRequest, Expression<Func<T, bool>> outerQuery = null) where T : DbTableBase, new()
        {
            // The query starts as the whole table, and each filter adds its own Where, so all
            // filters must hold together.
            var table = _connection.Value.Table<T>();

            PropertyInfo[] props = null;
            if (fetchRequest?.FilterParameters != null)
            {
                props = typeof(T).GetProperties();
                foreach (var filterParam in fetchRequest.FilterParameters)
                {
                    // Property names match case-insensitively; an unknown name gives a null
                    // property and thus no filter.
                    var filter = GetFilter<T>(filterParam, props.FirstOrDefault(p => p.Name.Equals(filterParam?.PropertyName, StringComparison.OrdinalIgnoreCase)));

                    table = filter != null ? table.Where(filter) : table;
                }
            }

            if (outerQuery != null)
            {
                table = table.Where(outerQuery);
            }

            if (fetchRequest?.SortParameters != null && fetchRequest.SortParameters.Any())
            {
                props = props ?? typeof(T).GetProperties();
                var first = true;
                // Sort parameters are applied in ascending Priority order, so the lowest Priority
                // becomes the primary key and later ones break ties.
                foreach (var sortParam in fetchRequest.SortParameters.OrderBy(p => p.Priority))
                {
                    var property = props.FirstOrDefault(p => p.Name.Equals(sortParam?.PropertyName, StringComparison.OrdinalIgnoreCase));
                    var propertyType = property?.PropertyType;
                    (dynamic sortExpression, bool isDescending) sortExpressionTuple;
                    // DateTimeOffset and TimeSpan properties get a key of their own type; every
                    // other property is converted to object.
                    if (propertyType == typeof(DateTimeOffset))
                    {
                        var expression = GetSortExpression<T, DateTimeOffset>(sortParam, property);
                        sortExpressionTuple = (expression.Item1, expression.Item2);
                    }
                    else if (propertyType == typeof(TimeSpan))
                    {
                        var expression = GetSortExpression<T, TimeSpan>(sortParam, property);
                        sortExpressionTuple = (expression.Item1, expression.Item2);
                    }
                    else
                    {
                        var expression = GetSortExpression<T, object>(sortParam, property);
                        sortExpressionTuple = (expression.Item1, expression.Item2);
                    }

                    // An entry whose property was not found yields a null expression and false, so
                    // it is skipped and does not use up the OrderBy slot.
                    if (sortExpressionTuple.sortExpression != null || sortExpressionTuple.isDescending)
                    {
                        if (first)
                        {
                            table = sortExpressionTuple.isDescending ? table.OrderByDescending(sortExpressionTuple.sortExpression) : table.OrderBy(sortExpressionTuple.sortExpression);
                            first = false;
                        }
                        else
                        {
                            table = sortExpressionTuple.isDescending ? table.ThenByDescending(sortExpressionTuple.sortExpression) : table.ThenBy(sortExpressionTuple.sortExpression);
                        }
                    }
                }
            }

            // Counted before Skip and Take, so the total covers every matching row rather than the
            // current page.
            var totalCount = await table.CountAsync();
            if (fetchRequest?.PageIndex != null)
            {
                if (fetchRequest?.PageSize != null)
                {
                    // Paging applies only when both values are set, and the index is zero-based:
                    // PageSize 20 with PageIndex 2 skips 40 rows and takes the next 20.
                    table = table.Skip(fetchRequest.PageSize.Value * fetchRequest.PageIndex.Value).Take(fetchRequest.PageSize.Value);
                }
            }

            return (table, totalCount);
        }

        /// <summary>
        /// Builds a lambda x =&gt; (U)x.Property and pairs it with the descending flag; when either
        /// argument is null it returns (null, false).
        /// </summary>
        protected internal (Expression<Func<T, U>>, bool) GetSortExpression<T, U>(SortingParameter sortParameter, PropertyInfo propertyInfo) where T : DbTableBase, new()
        {
            (Expression<Func<T, U>>, bool) orderExpr = (null, false);
            if (propertyInfo != null && sortParameter != null)
            {
                var p0 = Expression.Parameter(typeof(T));
                var propertyHelperExpression = Expression.Property(p0, propertyInfo);
                orderExpr.Item1 = Expression.Lambda<Func<T, U>>(Expression.Convert(propertyHelperExpression, typeof(U)), p0);
                orderExpr.Item2 = sortParameter.IsDescending;
            }
            return orderExpr;
        }

        public event EventHandler<DataChangeEventArgs> DataChanged;

        public void Dispose()
        {
            // Reading Value on a lazy connection that was never used creates it just before it is
            // closed.
            if (_connection?.Value != null)
            {
                Task.WaitAll(_connection.Value.CloseAsync());
            }
        }

        /// <summary>
        /// Extension point for subclasses, called once from the constructor; the base version does
        /// nothing.
        /// </summary>
        protected virtual async Task AfterInit()
        {
            await Task.CompletedTask;
        }

        protected async Task ExecAfterInit()
        {
            await AfterInit().ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches one page, maps each row to TEntity with _mapper and fills the paging data;
        /// CurrentPage is 0 when the request has no PageIndex.
        /// </summary>
        protected async Task<FetchPagedResult<TEntity>> FetchItems<TEntity, TTable>(FetchPagingRequest<FetchFilterParameter> fetchRequest, Expression<Func<TTable, bool>> outerQuery = null, CancellationToken cancellationToken = default) where TEntity : IEntity where TTable : DbTableBase, new()
        {
            var result = new FetchPagedResult<TEntity>();
            var regionsQuery = await GetFilterQuery(fetchRequest, outerQuery);
            var resultQuery = await regionsQuery.Item1.ToListAsync();
            result.Items = resultQuery.Select(m => _mapper.Map<TEntity>(m)).ToList();
            result.TotalRecordsCount = regionsQuery.Item2;
            result.CurrentPage = fetchRequest.PageIndex.GetValueOrDefault();
            result.HasNextPage = HasNextPage(fetchRequest, regionsQuery.Item2);
            return result;
        }

        /// <summary>
        /// True only when paging is requested and rows remain past the current page: PageSize 20,
        /// PageIndex 1 and 45 rows gives 45 &gt; 40, so true; with exactly 40 rows it is false.
        /// </summary>
        protected bool HasNextPage(FetchPagingRequest<FetchFilterParameter> fetchRequest, int totalCount) => fetchRequest.PageIndex != null && fetchRequest.PageSize != null && totalCount > fetchRequest.PageSize * (fetchRequest.PageIndex + 1);

        /// <summary>
        /// The creation script runs synchronously on the new connection before it is returned.
        /// </summary>
        protected SQLiteAsyncConnection Initialize(string subfolder = null)
        {
            var connection = new SQLiteAsyncConnection(_connectionString);
            CreateDb(connection, subfolder);
            return connection;
        }

        protected async Task NotifyAboutDataChange(DataChangeRecord record, CancellationToken cancellationToken)
        {
            // run task in a separate context to prevent shortcutting calling thread if something unexpected regarding sender/receiver behavior is done
            await Task.Run(() =>
            {
                try
                {
                    // Exceptions thrown by handlers are logged and not passed back to the caller;
                    // the token only affects whether the task starts.
                    DataChanged?.Invoke(this, new DataChangeEventArgs { DataChangeRecord = record, Sender = "SQLiteBackend" });
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Sending data changed notification failed");
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Closes the current connection, creating it first if the lazy value was never read, then
        /// installs a lazy one for the given string. _connectionString is not changed, so a later
        /// call without an argument goes back to the original database.
        /// </summary>
        protected async Task ResetConnection(string connectionString = null)
        {
            if (_connection != null)
                await _connection.Value.CloseAsync();

            _connection = new Lazy<SQLiteAsyncConnection>(() => new SQLiteAsyncConnection(connectionString ?? _connectionString));
        }

        private void CreateDb(SQLiteAsyncConnection connection, string subfolder = null)
        {
            var a = GetType().Assembly;

            var resourceNames = a.GetManifestResourceNames();
            if (!String.IsNullOrEmpty(subfolder))
            {
                // A subfolder keeps only resource names containing ".subfolder."
                // (case-insensitive), which matches how embedded resources from that folder are
                // named.
                resourceNames = resourceNames.Where(r => r.IndexOf("." + subfolder + ".", StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
            }

            // The first matching name ending in "create.txt" is used, so with several candidates
            // the order returned by the assembly decides.
            var resourceName = resourceNames.FirstOrDefault(r => r.EndsWith("create.txt", StringComparison.OrdinalIgnoreCase));
            using (Stream resStream = a.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(resStream))
                {
                    var extensionsStringBuilder = new StringBuilder();
                    do
                    {
                        // Each line is trimmed and joined with a single space, so the script
                        // becomes one line and statements are delimited only by semicolons.
                        extensionsStringBuilder.Append(reader.ReadLine().Trim() + " ");
                    }
                    while (!reader.EndOfStream);

                    var q = extensionsStringBuilder.ToString();
                    foreach (var replKey in _scriptReplacementMap)
                    {
                        q = q.Replace(replKey.Key, replKey.Value);
                    }

                    // Every semicolon ends a statement, including one inside a string literal;
                    // blank pieces are dropped, and the rest run one by one in script order, each
                    // waiting for the previous one.
                    var queries = q.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).Where(t => !string.IsNullOrEmpty(t));
                    foreach (var query in queries)
                    {
                        connection.ExecuteAsync(query).GetAwaiter().GetResult();
                    }
                }
            }
        }

        /// <summary>
        /// Equals on any type, or Like on a non-string property, becomes an equality test against
        /// the converted value, and a value that converts to null gives no filter. Like with an
        /// empty string matches rows where the property is null. Otherwise Like is a
        /// case-insensitive substring test: "abc" matches "xABCy" because both sides are
        /// lower-cased before Contains.
        /// </summary>
        private Expression<Func<T, bool>> GetEqualsOrLikeFilter<T>(FetchFilterParameter filterParameter, PropertyInfo propertyInfo)
        {
            Expression<Func<T, bool>> filter = null;

            if (filterParameter.FilterType != FilterType.Like || propertyInfo.PropertyType != typeof(string))
            {
                var convertedValue = ConvertHelper.GetConvertedValue(filterParameter.PropertyValue, propertyInfo.PropertyType);
                if (convertedValue != null)
                {
                    var p0 = Expression.Parameter(typeof(T));
                    var propertyHelperExpression = Expression.Property(p0, propertyInfo);
                    filter = Expression.Lambda<Func<T, bool>>(Expression.Equal(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                }
            }
            else if (filterParameter.PropertyValue == string.Empty)
            {
                var p0 = Expression.Parameter(typeof(T));
                var propertyHelperExpression = Expression.Property(p0, propertyInfo);
                filter = Expression.Lambda<Func<T, bool>>(Expression.Equal(propertyHelperExpression, Expression.Constant(null, typeof(object))), p0);
            }
            else
            {
                var containsMethod = typeof(string).GetMethod("Contains", new[] { typeof(string) });
                var p0 = Expression.Parameter(typeof(T));
                var propertyHelperExpression = Expression.Property(p0, propertyInfo);
                var toLowerMethod = typeof(string).GetMethod("ToLower", Type.EmptyTypes);
                var containsExpression = Expression.Call(Expression.Call(propertyHelperExpression, toLowerMethod), containsMethod, Expression.Constant(filterParameter.PropertyValue?.ToLower()));
                filter = Expression.Lambda<Func<T, bool>>(Expression.Equal(containsExpression, Expression.Constant(true)), p0);
            }

            return filter;
        }

        /// <summary>
        /// Maps GreaterThan, GreaterThanEqual, LessThan, LessThanEqual and NotEqual to the matching
        /// comparison with the converted value; any other filter type, or a value that converts to
        /// null, gives null and so no filter.
        /// </summary>
        private Expression<Func<T, bool>> GetNotEqualFilter<T>(FetchFilterParameter filterParameter, PropertyInfo propertyInfo)
        {
            Expression<Func<T, bool>> filter = null;

            var convertedValue = ConvertHelper.GetConvertedValue(filterParameter.PropertyValue, propertyInfo.PropertyType);
            if (convertedValue != null)
            {
                var p0 = Expression.Parameter(typeof(T));
                var propertyHelperExpression = Expression.Property(p0, propertyInfo);
                switch (filterParameter.FilterType)
                {
                    case FilterType.GreaterThan:
                        filter = Expression.Lambda<Func<T, bool>>(Expression.GreaterThan(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                        break;
                    case FilterType.GreaterThanEqual:
                        filter = Expression.Lambda<Func<T, bool>>(Expression.GreaterThanOrEqual(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                        break;
                    case FilterType.LessThan:
                        filter = Expression.Lambda<Func<T, bool>>(Expression.LessThan(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                        break;
                    case FilterType.LessThanEqual:
                        filter = Expression.Lambda<Func<T, bool>>(Expression.LessThanOrEqual(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                        break;
                    case FilterType.NotEqual:
                        filter = Expression.Lambda<Func<T, bool>>(Expression.NotEqual(propertyHelperExpression, Expression.Constant(convertedValue)), p0);
                        break;
                }
            }

            return filter;
        }
    }
}
