namespace GALREVAN.BaseFeedback.Example
{
    using GALREVAN.BaseFeedback.Business;
    using GALREVAN.BaseService.DB;
    using GALREVAN.Framework.Cache;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// The host's part: the data context on MariaDB (the SQL Server stand-in), the cache and the
    /// feedback module's own registration.
    /// </summary>
    public static class FeedbackHost
    {
        public static IServiceCollection AddFeedbackHost(this IServiceCollection services, IConfiguration configuration)
        {
            var connectionString = configuration.GetConnectionString("BaseService");
            var serverVersion = ServerVersion.AutoDetect(connectionString);
            services.AddDbContext<BaseServiceDbContext>(options => options.UseMySql(connectionString, serverVersion));
            services.AddMemoryCache();
            services.AddSingleton<ICacheService, MemoryCacheService>();
            return services.RegisterBaseFeedbackServiceComponents(configuration);
        }
    }
}
