namespace GALREVAN.BaseFeedback.Business.Tests
{
    using GALREVAN.BaseFeedback.Business.Models;
    using GALREVAN.BaseFeedback.Example;
    using GALREVAN.BaseService.DB;
    using GALREVAN.BaseService.Entities;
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

        public static Task<IEnumerable<FeedbackEntity>> Seed(Guid applicationId, params FeedbackEntity[] feedbacks)
        {
            return Call(s => s.SaveAsync(applicationId, feedbacks, Guid.NewGuid()));
        }

        /// <summary>
        /// The subjects that ListAllAsync returns, in ordinal order, joined with commas.
        /// </summary>
        public static async Task<string> Subjects(Guid applicationId, FeedbackQueryModel query)
        {
            var feedbacks = await Call(s => s.ListAllAsync(applicationId, query));
            return string.Join(",", feedbacks.Select(x => x.Subject).Order(StringComparer.Ordinal));
        }
    }
}
