// Stand-in for the framework's entity types (GALREVAN.Framework.Entities and its Enums, Interfaces
// and Metadata namespaces). The marker interfaces and MetadataValue are empty: nothing calls a member.
namespace GALREVAN.Framework.Entities
{
    public interface IIdEntity { }

    public interface IImageEntity { }
}

namespace GALREVAN.Framework.Entities.Interfaces
{
    public interface IMetadataContent { }

    public interface IMetadataContentObjs { }
}

namespace GALREVAN.Framework.Entities.Metadata
{
    public class MetadataValue { }
}

namespace GALREVAN.Framework.Entities.Enums
{
    public enum DataStatus
    {
        LIMITED = 1,
        PENDING = 2,
        ARCHIVED = 3,
        CANCELED = 4,
        DELETED = 10,
        PENDING_DELETE = 12,
        ARCHIVED_DELETE = 13,
        CANCELED_DELETE = 14,
    }

    public enum StatusEnum
    {
        LIMITED = 1,
        PENDING = 2,
        ARCHIVED = 3,
        CANCELED = 4,
    }
}
