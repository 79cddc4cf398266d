// Stand-in for the outside GALREVAN.Metadata packages: metadata filter queries and the SQL condition
// built from them over the JSON object in the [MetadataContent] column.
namespace GALREVAN.Metadata.Models.Query
{
    public interface IListMetadataFilterQuery
    {
        List<MetadataFilterQuery> MetaDataQueries { get; set; }
    }

    public class MetadataFilterQuery
    {
        public string FieldName { get; set; }

        public string FieldValue { get; set; }
    }
}

namespace GALREVAN.Metadata.Common.Extensions
{
    using GALREVAN.Metadata.Models.Query;

    public static class MetadataQueryExtensions
    {
        /// <summary>
        /// One condition per filter, joined with AND; paths and values go into parameters only.
        /// </summary>
        public static string BuildMetadataQuery<T>(this IListMetadataFilterQuery query, Dictionary<string, object> parameters)
        {
            return string.Join(" AND ", query.MetaDataQueries.Select((filter, i) =>
            {
                parameters["@MetadataPath" + i] = "$." + filter.FieldName;
                parameters["@MetadataValue" + i] = filter.FieldValue;
                return $"JSON_VALUE([MetadataContent], @MetadataPath{i}) = @MetadataValue{i}";
            }));
        }
    }
}
