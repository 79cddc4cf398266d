namespace GALREVAN.BaseFeedback.Business.Tests
{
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
    }
}
