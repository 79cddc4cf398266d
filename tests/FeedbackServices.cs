namespace GALREVAN.BaseFeedback.Business.Tests
{
    using GALREVAN.BaseFeedback.Example;
    using GALREVAN.BaseService.DB;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;

    /// <summary>
    /// The services joined as the example joins them, against the database of its appsettings.json;
    /// each call runs in its own scope, as a web request does.
    /// </summary>
    public static class FeedbackServices
    {
        private static readonly ServiceProvider Provider = Create();

        private static ServiceProvider Create()
        {
            var configuration = new ConfigurationBuilder().AddJsonFile("appsettings.json").Build();
            var provider = new ServiceCollection().AddFeedbackHost(configuration).BuildServiceProvider();
            using var scope = provider.CreateScope();
            scope.ServiceProvider.GetRequiredService<BaseServiceDbContext>().Database.EnsureCreated();
            return provider;
        }

        public static async Task<T> Call<T>(Func<IFeedbackService, Task<T>> call)
        {
            using var scope = Provider.CreateScope();
            return await call(scope.ServiceProvider.GetRequiredService<IFeedbackService>());
        }
    }
}
