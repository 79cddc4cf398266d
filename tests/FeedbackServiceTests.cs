namespace GALREVAN.BaseFeedback.Business.Tests
{
    using GALREVAN.BaseFeedback.Business.Models;
    using GALREVAN.BaseService.Entities;
    using GALREVAN.Framework.Entities.Enums;
    using Xunit;
    using static FeedbackServices;

    public class FeedbackServiceTests
    {
        private readonly Guid _applicationId = Guid.NewGuid();
        private readonly Guid _userId = Guid.NewGuid();

        [Fact]
        public async Task SavedFeedbackIsFoundByIdWithItsFields()
        {
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity
            {
                Subject = "Login",
                Content = "Button hidden",
                Username = "anna",
                StatusObj = StatusEnum.PENDING,
            }, _userId));

            var found = await Call(s => s.FindAsync(_applicationId, saved.Id));

            Assert.NotEqual(Guid.Empty, saved.Id);
            Assert.Equal(_applicationId, found.ApplicationId);
            Assert.Equal(("Login", "Button hidden", "anna", StatusEnum.PENDING), (found.Subject, found.Content, found.Username, found.StatusObj));
            Assert.Equal(_userId, found.CreatedByUserId);
            Assert.NotNull(found.CreatedOnDate);
        }

        [Fact]
        public async Task FindIsCachedPerApplication()
        {
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Own" }, _userId));

            Assert.Null(await Call(s => s.FindAsync(Guid.NewGuid(), saved.Id)));
            Assert.Equal("Own", (await Call(s => s.FindAsync(_applicationId, saved.Id)))?.Subject);
            Assert.Null(await Call(s => s.FindAsync(Guid.NewGuid(), saved.Id)));
        }

        [Fact]
        public async Task UpdateKeepsApplicationAndCreationFields()
        {
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Old", Content = "Kept?" }, _userId));
            var stored = await Call(s => s.FindAsync(_applicationId, saved.Id));

            await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Id = saved.Id, Subject = "New" }, Guid.NewGuid()));

            var found = await Call(s => s.FindAsync(_applicationId, saved.Id));
            Assert.Equal(("New", null), (found?.Subject, found?.Content));
            Assert.Equal((stored.CreatedOnDate, _userId), (found.CreatedOnDate, found.CreatedByUserId));
            Assert.Single(await Call(s => s.ListAllAsync(_applicationId, new FeedbackQueryModel())));
        }

        [Fact]
        public async Task DeleteManyReturnsOnlyDeletedIdsAndClearsTheirCache()
        {
            var own = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Own" }, _userId));
            var otherApplicationId = Guid.NewGuid();
            var other = await Call(s => s.SaveAsync(otherApplicationId, new FeedbackEntity { Subject = "Other" }, _userId));
            await Call(s => s.FindAsync(_applicationId, own.Id));

            var deleted = await Call(s => s.DeleteManyAsync(_applicationId, new[] { own.Id, other.Id, Guid.NewGuid() }));

            Assert.Equal(new[] { own.Id }, deleted);
            Assert.Null(await Call(s => s.FindAsync(_applicationId, own.Id)));
            Assert.NotNull(await Call(s => s.FindAsync(otherApplicationId, other.Id)));
        }
    }
}
