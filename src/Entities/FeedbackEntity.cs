/*
 * A plain row class for the feedback table, with one property per column. Status is the stored
 * integer, and StatusObj is an unmapped enum view of it. The two lists are kept as JSON text
 * through the context's converters.
 */
namespace GALREVAN.BaseService.Entities
{
    using GALREVAN.Framework.Entities.Enums;
    using GALREVAN.Framework.Entities.Metadata;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// One feedback row of table base_Feedback.
    /// </summary>
    [Table("base_Feedback")]
    public class FeedbackEntity
    {
        public Guid Id { get; set; }

        public Guid ApplicationId { get; set; }

        public string FeedbackName { get; set; }

        public string FeedbackType { get; set; }

        public string ObjectId { get; set; }

        public string ObjectCode { get; set; }

        /// <summary>
        /// Comma-separated text. The query tests store "o1,&lt;guid&gt;" here and expect the
        /// ObjectId and ParentId filters to match its entries.
        /// </summary>
        public string ObjectIds { get; set; }

        public string Category { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }

        public string ImageUrl { get; set; }

        public string UserFullname { get; set; }

        public string Username { get; set; }

        /// <summary>
        /// Raw JSON object text that the metadata filters search by JSON path. It is separate from
        /// MetadataContentObjs.
        /// </summary>
        public string MetadataContent { get; set; }

        /// <summary>
        /// Can hold codes with no StatusEnum member: the tests store 10, 12, 13 and 14 directly. It
        /// is 0 when the caller sets nothing.
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// The enum view of Status; the two are one column.
        /// </summary>
        [NotMapped]
        public StatusEnum StatusObj
        {
            // Casting an int without a matching member yields an unnamed enum value rather than an
            // exception. For example, 12 reads back as (StatusEnum)12.
            get => (StatusEnum)Status;
            set => Status = (int)value;
        }

        public DateTime? DueDate { get; set; }

        public DateTime? CreatedOnDate { get; set; }

        public Guid? CreatedByUserId { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }

        public Guid? LastModifiedByUserId { get; set; }

        /// <summary>
        /// Kept as JSON text, as is FeedbackProcesses (see BaseServiceDbContext).
        /// </summary>
        public List<MetadataValue> MetadataContentObjs { get; set; }

        /// <summary>
        /// The tests expect a patch that carries this list to replace it, and the list to keep its
        /// item count through the JSON round trip.
        /// </summary>
        public List<FeedbackProcess> FeedbackProcesses { get; set; }
    }
}
