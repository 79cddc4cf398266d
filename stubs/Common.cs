// Stand-in for the framework's GALREVAN.Framework.Common and GALREVAN.Framework.DB.Extensions:
// paging input and result, paging over an EF Core query, and a parameter dictionary turned into
// MySqlConnector parameters for the MariaDB stand-in.
using Microsoft.EntityFrameworkCore;
using MySqlConnector;

namespace GALREVAN.Framework.Common
{
    public class PaginationRequest
    {
        public int? PageSize { get; set; }

        public int? CurrentPage { get; set; }

        public string Sort { get; set; }

        public string FullTextSearch { get; set; }

        public List<string> ListTextSearch { get; set; }
    }

    public class Pagination<T>
    {
        public IEnumerable<T> Content { get; set; }

        public int CurrentPage { get; set; }

        public int PageSize { get; set; }

        public int TotalRecords { get; set; }
    }
}

namespace GALREVAN.Framework.DB.Extensions
{
    using GALREVAN.Framework.Common;

    public static class QueryableExtensions
    {
        /// <summary>
        /// An empty sort keeps the query's order; "Field" sorts ascending and "-Field" descending.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            if (!string.IsNullOrWhiteSpace(sort))
            {
                var field = sort.TrimStart('-');
                query = sort.StartsWith('-')
                    ? query.OrderByDescending(x => EF.Property<object>(x, field))
                    : query.OrderBy(x => EF.Property<object>(x, field));
            }
            return new Pagination<T>
            {
                TotalRecords = await query.CountAsync(),
                Content = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync(),
                CurrentPage = currentPage,
                PageSize = pageSize,
            };
        }

        public static object[] ConvertToSqlParameters(this Dictionary<string, object> parameters)
        {
            return parameters.Select(x => new MySqlParameter(x.Key, x.Value)).ToArray<object>();
        }
    }
}
