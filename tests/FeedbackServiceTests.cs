/*
 * Integration tests of IFeedbackService's save, patch, find, count and delete paths. Every call
 * goes through Call, so it gets a fresh DI scope and its own DbContext, and no tracked entity
 * carries over between steps. The tests check that the application id passed in scopes each
 * operation. They also check that creation fields survive later saves, and that earlier Find
 * results do not outlive updates or deletes. Each instance has its own application and user ids,
 * which keeps rows of the shared database apart between tests.
 */
namespace GALREVAN.BaseFeedback.Business.Tests
{
    using GALREVAN.BaseFeedback.Business.Models;
    using GALREVAN.BaseService.Entities;
    using GALREVAN.Framework.Entities.Enums;
    using Xunit;
    using static FeedbackServices;

    /// <summary>
    /// One test per job of IFeedbackService, and the repository faults that the jobs met.
    /// </summary>
    public class FeedbackServiceTests
    {
        private readonly Guid _applicationId = Guid.NewGuid();
        private readonly Guid _userId = Guid.NewGuid();

        [Fact]
        public async Task SavedFeedbackIsFoundByIdWithItsFields()
        {
            // No Id is given, so one must be assigned. Setting StatusObj writes the int Status
            // underneath.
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
            // PENDING is expected to come back through the integer Status column.
            Assert.Equal(("Login", "Button hidden", "anna", StatusEnum.PENDING), (found.Subject, found.Content, found.Username, found.StatusObj));
            // The creating user comes from the save's user argument, not from the entity.
            Assert.Equal(_userId, found.CreatedByUserId);
            Assert.NotNull(found.CreatedOnDate);
        }

        [Fact]
        public async Task BulkCreateKeepsGivenIdAndDatesAndForcesApplication()
        {
            var givenId = Guid.NewGuid();
            var creatorId = Guid.NewGuid();
            // The array overload returns the items in input order, so saved[1] is B.
            var saved = (await Call(s => s.SaveAsync(_applicationId, new[]
            {
                new FeedbackEntity { Subject = "A" },
                new FeedbackEntity { Id = givenId, Subject = "B", ApplicationId = Guid.NewGuid(), CreatedOnDate = new DateTime(2024, 1, 2), CreatedByUserId = creatorId },
            }, _userId))).ToList();

            Assert.Equal(2, saved.Count);
            Assert.Equal(givenId, saved[1].Id);
            // Both rows list under _applicationId, so the other ApplicationId set on B is
            // overwritten.
            Assert.Equal("A,B", await Subjects(_applicationId, new FeedbackQueryModel()));
            var found = await Call(s => s.FindAsync(_applicationId, givenId));
            // On creation, a given CreatedOnDate and CreatedByUserId are kept, while
            // LastModifiedByUserId is the saving user.
            Assert.Equal((new DateTime(2024, 1, 2), creatorId, _userId), (found.CreatedOnDate, found.CreatedByUserId, found.LastModifiedByUserId));
        }

        [Fact]
        public async Task CountCountsTheFilteredRows()
        {
            await Seed(_applicationId, new FeedbackEntity { Category = "a" }, new FeedbackEntity { Category = "a" }, new FeedbackEntity { Category = "b" });
            await Seed(Guid.NewGuid(), new FeedbackEntity { Category = "a" });

            // Of four rows with Category "a" or "b", only the two "a" rows of this application
            // count.
            Assert.Equal(2, await Call(s => s.CountAllAsync(_applicationId, new FeedbackQueryModel { Category = "a" })));
        }

        [Fact]
        public async Task PatchChangesOnlyGivenFieldsAndSkipsUnknownIds()
        {
            // B sets no status, so its Status stays 0.
            var saved = (await Seed(_applicationId,
                new FeedbackEntity { Subject = "A", Category = "c", StatusObj = StatusEnum.PENDING },
                new FeedbackEntity { Subject = "B" })).ToList();

            var patched = await Call(s => s.PatchUpdateAsync(_applicationId, new[]
            {
                new FeedbackPatchUpdateRequestModel { Id = saved[0].Id, Subject = " ", Content = "new", StatusObj = StatusEnum.ARCHIVED, DueDate = new DateTime(2025, 5, 6), FeedbackProcesses = new() { new FeedbackProcess() } },
                new FeedbackPatchUpdateRequestModel { Id = Guid.NewGuid(), Subject = "X" },
                new FeedbackPatchUpdateRequestModel { Id = saved[1].Id, Subject = "B2" },
            }, _userId));

            // The unknown Id is skipped without an exception, so 2 of the 3 requests come back.
            Assert.Equal(2, patched.Count());
            var found = await Call(s => s.FindAsync(_applicationId, saved[0].Id));
            // The blank Subject leaves "A" and the omitted Category keeps "c", while Content and
            // DueDate change.
            Assert.Equal(("A", "new", "c", new DateTime(2025, 5, 6)), (found.Subject, found.Content, found.Category, found.DueDate));
            Assert.Single(found.FeedbackProcesses);
            Assert.Equal("A", await Subjects(_applicationId, new FeedbackQueryModel { StatusObjs = new() { StatusEnum.ARCHIVED } }));
            // No row is PENDING any more: A moved to ARCHIVED and B has status 0.
            Assert.Equal("", await Subjects(_applicationId, new FeedbackQueryModel { StatusObjs = new() { StatusEnum.PENDING } }));
            // The single-request overload with only an Id changes nothing and returns the row with
            // the "B2" set above.
            Assert.Equal("B2", (await Call(s => s.PatchUpdateAsync(_applicationId, new FeedbackPatchUpdateRequestModel { Id = saved[1].Id }, _userId))).Subject);
        }

        [Fact]
        public async Task DeleteRemovesTheFeedback()
        {
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "A" }, _userId));
            // This Find happens before the delete, so the null expected below also shows that no
            // earlier result is served after the delete.
            await Call(s => s.FindAsync(_applicationId, saved.Id));

            // Delete returns the entity it removed.
            Assert.Equal(saved.Id, (await Call(s => s.DeleteAsync(_applicationId, saved.Id))).Id);
            Assert.Null(await Call(s => s.FindAsync(_applicationId, saved.Id)));
        }

        [Fact]
        public async Task DeleteOfMissingOrOtherApplicationsFeedbackThrows()
        {
            var other = await Call(s => s.SaveAsync(Guid.NewGuid(), new FeedbackEntity { Subject = "A" }, _userId));

            // Both an unknown id and another application's id must count as not found.
            foreach (var id in new[] { Guid.NewGuid(), other.Id })
            {
                var error = await Assert.ThrowsAsync<ArgumentException>(() => Call(s => s.DeleteAsync(_applicationId, id)));
                // The message is compared exactly with the interface's constant.
                Assert.Equal(IFeedbackService.Message_FeedbackNotFound, error.Message);
            }
        }

        [Fact]
        public async Task FindIsCachedPerApplication()
        {
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Own" }, _userId));

            // Each Guid.NewGuid() is a different application. A miss under one must not block the
            // owner's lookup.
            Assert.Null(await Call(s => s.FindAsync(Guid.NewGuid(), saved.Id)));
            Assert.Equal("Own", (await Call(s => s.FindAsync(_applicationId, saved.Id)))?.Subject);
            // After the owner's lookup has run, yet another application still gets null, so a
            // result is kept per application.
            Assert.Null(await Call(s => s.FindAsync(Guid.NewGuid(), saved.Id)));
        }

        [Fact]
        public async Task UpdateKeepsApplicationAndCreationFields()
        {
            // The saving user here becomes CreatedByUserId. A different user does the later
            // update.
            var saved = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Old", Content = "Kept?" }, _userId));
            var stored = await Call(s => s.FindAsync(_applicationId, saved.Id));

            // A save with an existing Id replaces the row: Content is not passed and is expected
            // to become null, unlike a patch.
            await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Id = saved.Id, Subject = "New" }, Guid.NewGuid()));

            var found = await Call(s => s.FindAsync(_applicationId, saved.Id));
            Assert.Equal(("New", null), (found?.Subject, found?.Content));
            // The creation date and creator survive the replacing save.
            Assert.Equal((stored.CreatedOnDate, _userId), (found.CreatedOnDate, found.CreatedByUserId));
            // One row remains, so the save updated the row instead of adding one.
            Assert.Single(await Call(s => s.ListAllAsync(_applicationId, new FeedbackQueryModel())));
        }

        [Fact]
        public async Task DeleteManyReturnsOnlyDeletedIdsAndClearsTheirCache()
        {
            var own = await Call(s => s.SaveAsync(_applicationId, new FeedbackEntity { Subject = "Own" }, _userId));
            var otherApplicationId = Guid.NewGuid();
            var other = await Call(s => s.SaveAsync(otherApplicationId, new FeedbackEntity { Subject = "Other" }, _userId));
            // This Find happens before the delete, so the null below also shows that no earlier
            // result is served after the delete.
            await Call(s => s.FindAsync(_applicationId, own.Id));

            var deleted = await Call(s => s.DeleteManyAsync(_applicationId, new[] { own.Id, other.Id, Guid.NewGuid() }));

            // Of three ids, only the own application's existing one is deleted and returned. The
            // other application's id and the unknown id are dropped silently.
            Assert.Equal(new[] { own.Id }, deleted);
            Assert.Null(await Call(s => s.FindAsync(_applicationId, own.Id)));
            // The other application's row is untouched.
            Assert.NotNull(await Call(s => s.FindAsync(otherApplicationId, other.Id)));
        }
    }
}
