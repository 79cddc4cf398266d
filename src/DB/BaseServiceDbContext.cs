/*
 * The EF Core context for the feedback table. The host chooses the database provider through the
 * options it registers. The two list properties of FeedbackEntity are stored as JSON text by a
 * converter built once per property.
 */
namespace GALREVAN.BaseService.DB
{
    using GALREVAN.BaseService.Entities;
    using GALREVAN.Framework.Entities.Metadata;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    using System.Text.Json;

    /// <summary>
    /// The data context of the base services; the host picks the provider.
    /// </summary>
    public class BaseServiceDbContext : DbContext
    {
        public BaseServiceDbContext(DbContextOptions<BaseServiceDbContext> options) : base(options)
        {
        }

        public DbSet<FeedbackEntity> Feedbacks { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            var feedback = modelBuilder.Entity<FeedbackEntity>();
            feedback.Property(x => x.MetadataContentObjs).HasConversion(JsonConverter<List<MetadataValue>>());
            feedback.Property(x => x.FeedbackProcesses).HasConversion(JsonConverter<List<FeedbackProcess>>());
        }

        /// <summary>
        /// Uses System.Text.Json with default options, so property names keep their C# casing and
        /// reading them back is case-sensitive. EF Core does not pass null to a converter by
        /// default, so a null list stays a NULL column.
        /// </summary>
        private static ValueConverter<T, string> JsonConverter<T>()
        {
            return new ValueConverter<T, string>(
                v => JsonSerializer.Serialize(v, (JsonSerializerOptions)null),
                v => JsonSerializer.Deserialize<T>(v, (JsonSerializerOptions)null));
        }
    }
}
