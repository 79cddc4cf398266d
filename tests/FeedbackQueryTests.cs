/*
 * Integration tests of the query filters, run against the database named in the example's
 * settings. Each test seeds rows under its own application id, runs a FeedbackQueryModel through
 * ListAllAsync or GetAllAsync, and compares the subjects that come back. Subjects sorts ordinally
 * and joins with commas, so "12,2" means exactly those rows, whatever order the service returns
 * them in. All rows stay in one shared database, so only the application id keeps one test's rows
 * apart from another's.
 */
namespace GALREVAN.BaseFeedback.Business.Tests
{
    using GALREVAN.BaseFeedback.Business.Models;
    using GALREVAN.BaseService.Entities;
    using GALREVAN.Framework.Entities.Enums;
    using GALREVAN.Metadata.Models.Query;
    using Xunit;
    using static FeedbackServices;

    /// <summary>
    /// The filters of ListAllAsync (BuildQuery), the metadata path and paging.
    /// </summary>
    public class FeedbackQueryTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test method, so every test gets a fresh id and
        /// sees only the rows it seeded.
        /// </summary>
        private readonly Guid _applicationId = Guid.NewGuid();

        /// <summary>
        /// Each seeded row's Subject is its Status, so the expected string names the statuses
        /// returned. A single StatusEnum value expects itself plus its *_DELETE code: PENDING gives
        /// 2 and 12. LIMITED expects all four live statuses. Raw codes such as 10 and 12 match only
        /// themselves. Status alone acts like the same single value. With both given, rows of each
        /// are expected: 12 with [10] gives "10,12".
        /// </summary>
        [Theory]
        [InlineData(null, new[] { 1 }, "1,2,3,4")]
        [InlineData(null, new[] { 2 }, "12,2")]
        [InlineData(null, new[] { 3 }, "13,3")]
        [InlineData(null, new[] { 4 }, "14,4")]
        [InlineData(null, new[] { 10, 12 }, "10,12")]
        [InlineData(12, new[] { 10 }, "10,12")]
        [InlineData(2, null, "12,2")]
        public async Task StatusChain(int? status, int[] statusObjs, string expected)
        {
            await Seed(_applicationId, new[] { 1, 2, 3, 4, 10, 12, 13, 14 }
                .Select(x => new FeedbackEntity { Subject = x.ToString(), Status = x }).ToArray());

            // 10 and 12 have no StatusEnum member; the cast still carries the raw number into the
            // query.
            var query = new FeedbackQueryModel { Status = status, StatusObjs = statusObjs?.Select(x => (StatusEnum)x).ToList() };
            Assert.Equal(expected, await Subjects(_applicationId, query));
        }

        [Fact]
        public async Task DateRangeTakesTheWholeToDateDay()
        {
            await Seed(_applicationId,
                new FeedbackEntity { Subject = "A", CreatedOnDate = new DateTime(2024, 3, 9, 12, 0, 0) },
                new FeedbackEntity { Subject = "B", CreatedOnDate = new DateTime(2024, 3, 10, 23, 59, 59) },
                new FeedbackEntity { Subject = "C", CreatedOnDate = new DateTime(2024, 3, 11) });

            // A ToDate of 10 March at midnight still expects B at 23:59:59 that day, so the bound
            // covers the whole day. C, at midnight on the 11th, falls outside.
            Assert.Equal("A,B", await Subjects(_applicationId, new FeedbackQueryModel { ToDate = new DateTime(2024, 3, 10) }));
            // FromDate is inclusive: B and C from the 10th on are kept, and A on the 9th is not.
            Assert.Equal("B,C", await Subjects(_applicationId, new FeedbackQueryModel { FromDate = new DateTime(2024, 3, 10) }));
        }

        [Fact]
        public async Task ObjectCategoryAndNullFlags()
        {
            var parentId = Guid.NewGuid();
            // B's ObjectIds holds "o1" and the parent id. E and B hold the literal text "NULL"
            // rather than null.
            await Seed(_applicationId,
                new FeedbackEntity { Subject = "A", ObjectId = "o1", Category = "bugs" },
                new FeedbackEntity { Subject = "B", ObjectId = "o2", ObjectIds = "o1," + parentId, Category = "NULL" },
                new FeedbackEntity { Subject = "C", ObjectId = "o3" },
                new FeedbackEntity { Subject = "D", Category = "ideas" },
                new FeedbackEntity { Subject = "E", ObjectId = "NULL", Category = "bug report" });

            // With both given, the ObjectIds list decides and ObjectId is expected to be ignored.
            Assert.Equal("C", await Subjects(_applicationId, new FeedbackQueryModel { ObjectIds = new() { "o3" }, ObjectId = "o1" }));
            // A matches by its ObjectId, and B matches because "o1" is an entry of its ObjectIds.
            Assert.Equal("A,B", await Subjects(_applicationId, new FeedbackQueryModel { ObjectId = "o1" }));
            // ParentId is expected to match B through the guid in its ObjectIds.
            Assert.Equal("B", await Subjects(_applicationId, new FeedbackQueryModel { ParentId = parentId }));
            // The text "NULL" counts as missing: E's "NULL" is expected alongside D's real null.
            Assert.Equal("D,E", await Subjects(_applicationId, new FeedbackQueryModel { IsObjectIdNull = true }));
            Assert.Equal("B,C", await Subjects(_applicationId, new FeedbackQueryModel { IsCategoryNull = true }));
            // Setting both flags expects every row, A included, although A matches neither flag
            // alone.
            Assert.Equal("A,B,C,D,E", await Subjects(_applicationId, new FeedbackQueryModel { IsObjectIdNull = true, IsCategoryNull = true }));
            // Category matches on part of the text: "bug" finds "bugs" and "bug report" but not
            // "ideas" or "NULL".
            Assert.Equal("A,E", await Subjects(_applicationId, new FeedbackQueryModel { Category = "bug" }));
        }

        [Fact]
        public async Task TextUserAndTypeFilters()
        {
            var creatorId = Guid.NewGuid();
            await Seed(_applicationId,
                new FeedbackEntity { Subject = "A tea", Username = "anna", UserFullname = "Anna Berg", FeedbackType = "bug", CreatedByUserId = creatorId },
                new FeedbackEntity { Subject = "B", Content = "more tea", Username = "ben", UserFullname = "Ben Cole", FeedbackType = "idea" },
                new FeedbackEntity { Subject = "C", Username = "carl", UserFullname = "Tea Lover" },
                new FeedbackEntity { Subject = "D", Username = "teabag", UserFullname = "anna" },
                new FeedbackEntity { Subject = "E coffee", Username = "eve", UserFullname = "Eve" });

            // "tea" is expected to match Subject (A), Content (B), UserFullname in another case
            // (C) and part of Username (D), but nothing in E.
            Assert.Equal("A tea,B,C,D", await Subjects(_applicationId, new FeedbackQueryModel { FullTextSearch = "tea" }));
            // Any one term is enough: "coffee" finds E by its Subject and "Cole" finds B by its
            // full name.
            Assert.Equal("B,E coffee", await Subjects(_applicationId, new FeedbackQueryModel { ListTextSearch = new() { "coffee", "Cole" } }));
            // Only Username is compared: D, whose full name is "anna", is not expected.
            Assert.Equal("A tea", await Subjects(_applicationId, new FeedbackQueryModel { Username = "anna" }));
            Assert.Equal("B", await Subjects(_applicationId, new FeedbackQueryModel { UserFullname = "Ben Cole" }));
            Assert.Equal("B", await Subjects(_applicationId, new FeedbackQueryModel { FeedbackType = "idea" }));
            // The CreatedByUserId given at seeding is kept, although Seed saves as a random user.
            Assert.Equal("A tea", await Subjects(_applicationId, new FeedbackQueryModel { CreatedByUserId = creatorId }));
        }

        [Fact]
        public async Task MetadataFilters()
        {
            await Seed(_applicationId,
                new FeedbackEntity { Subject = "A", MetadataContent = "{\"color\":\"red\",\"size\":\"L\"}" },
                new FeedbackEntity { Subject = "B", MetadataContent = "{\"color\":\"blue\"}" },
                new FeedbackEntity { Subject = "C" },
                new FeedbackEntity { Subject = "D", MetadataContent = "{\"size\":\"L\"}", Username = "dan" });
            // Z has the same metadata under another application and must stay out of the results.
            await Seed(Guid.NewGuid(), new FeedbackEntity { Subject = "Z", MetadataContent = "{\"size\":\"L\"}" });

            // Each "name=value" pair is split at '=' into one MetadataFilterQuery.
            static FeedbackQueryModel Filter(params string[] pairs) => new FeedbackQueryModel
            {
                MetaDataQueries = pairs.Select(x => x.Split('=')).Select(x => new MetadataFilterQuery { FieldName = x[0], FieldValue = x[1] }).ToList(),
            };
            Assert.Equal("A", await Subjects(_applicationId, Filter("color=red")));
            Assert.Equal("A,D", await Subjects(_applicationId, Filter("size=L")));
            // Several metadata filters must all hold: only A has both size L and color red.
            Assert.Equal("A", await Subjects(_applicationId, Filter("size=L", "color=red")));
            var query = Filter("size=L");
            query.Username = "dan";
            // A metadata filter combines with the other fields: size L and user dan leave only D.
            Assert.Equal("D", await Subjects(_applicationId, query));
        }

        [Fact]
        public async Task PageDefaultsSortAndTotal()
        {
            await Seed(_applicationId, new FeedbackEntity { Subject = "b" }, new FeedbackEntity { Subject = "a" }, new FeedbackEntity { Subject = "c" });

            var query = new FeedbackQueryModel();
            var page = await Call(s => s.GetAllAsync(_applicationId, query));
            // GetAllAsync is expected to write the defaults of page 1 and size 20 back into the
            // query object as well as into the page. TotalRecords is 3.
            Assert.Equal((1, 20, 1, 20, 3), (query.CurrentPage, query.PageSize, page.CurrentPage, page.PageSize, page.TotalRecords));
            // With no Sort, the expected order is c, a, b, the reverse of the seeding order.
            Assert.Equal(new[] { "c", "a", "b" }, page.Content.Select(x => x.Subject));

            page = await Call(s => s.GetAllAsync(_applicationId, new FeedbackQueryModel { Sort = "Subject", PageSize = 2, CurrentPage = 2 }));
            // Sorted a, b, c. Page 2 with size 2 skips (2 - 1) × 2 = 2 rows, leaving only c.
            // TotalRecords still counts all 3 matching rows.
            Assert.Equal((3, "c"), (page.TotalRecords, Assert.Single(page.Content).Subject));
            page = await Call(s => s.GetAllAsync(_applicationId, new FeedbackQueryModel { Sort = "-Subject", PageSize = 2 }));
            // A leading "-" sorts descending, and CurrentPage defaults to 1, giving c then b.
            Assert.Equal(new[] { "c", "b" }, page.Content.Select(x => x.Subject));
        }
    }
}
