using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Xunit;

namespace ElviDex.Tests.Sdk
{
    /// <summary>
    /// Belongs to the "SdkSettings" collection, and xUnit passes the StandInFixture to the
    /// constructor.
    /// </summary>
    [Collection("SdkSettings")]
    public class PlatformTests
    {
        private readonly StandInFixture standIn;

        public PlatformTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Every model made here gets the same file name, file type and the single tag "t1". Later
        /// assertions rely on these: the stored "ftype" and the embedded tag's name.
        /// </summary>
        private static Task<CreateResponseDto<ModelDto>> CreateModel(IPlatformClient platform, string title)
        {
            return platform.ModelApi.Create(new ModelCreateDto { Title = title, Filename = "a.ghx", FileType = ModelFileTypeEnum.GhAnyCode, Tags = new List<string> { "t1" } });
        }

        [Fact]
        public async Task AFailedResponseIsNotParsedAsAResult()
        {
            // The body would parse as valid data, but the status is 404, so TryParseJson must
            // throw HttpRequestException instead of returning a result.
            var failed = new HttpResponse(new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("{\"data\":{\"title\":\"x\"}}") });
            await Assert.ThrowsAsync<HttpRequestException>(() => failed.TryParseJson<GetResponseDto<ModelDto>, PlatformBackendError>());
        }

        [Fact]
        public async Task ModelIsCreatedPatchedReadAndDeleted()
        {
            var platform = standIn.SignedInPlatformClient();
            // A freshly created model starts INACTIVE, which the next assertion pins down.
            var model = (await CreateModel(platform, "Wall Panel")).Data;
            Assert.Equal(ModelStatusEnum.INACTIVE, model.Status);
            // Reads the server's raw record to see fields the DTO does not echo: the owner is set
            // from the signed-in user's id.
            var stored = standIn.Server.Platform.Find("models", model.Id);
            Assert.Equal(platform.AuthenticationClient.GetUserId(), (string)stored["user_id"]);
            // enums go out as their strings
            Assert.Equal("ghx", (string)stored["ftype"]);

            var patched = await platform.ModelApi.Patch(model.Id, new ModelPatchDto { Status = ModelStatusEnum.ACTIVE, Backendaccess = true });
            // PatchedProperties names only the fields that were set, in lower case. Sorting makes
            // the check independent of the order the response lists them.
            Assert.Equal(new[] { "backendaccess", "status" }, patched.PatchedProperties.OrderBy(p => p));
            // A patch with no body changes nothing and reports no properties.
            Assert.Empty((await platform.ModelApi.Patch(model.Id)).PatchedProperties);

            var read = (await platform.ModelApi.Get<ModelDto>(model.Slug, ModelGetEmbeddableFields.Tags, ModelGetEmbeddableFields.Backend_Ticket)).Data;
            Assert.Equal(ModelStatusEnum.ACTIVE, read.Status);
            Assert.Equal("t1", read.Tags.Single().Name);
            Assert.NotEmpty(read.BackendTicket.Ticket);
            Assert.Null((await platform.ModelApi.Get(model.Id)).Data.Tags);

            Assert.True((await platform.ModelApi.Delete(model.Id)).Success);
            // After deletion the same Get fails with the not-found exception, whose error body
            // carries code 404.
            var error = await Assert.ThrowsAsync<PlatformBackendClientErrorNotFound>(() => platform.ModelApi.Get(model.Id));
            Assert.Equal(404, error.ErrorResponse.Error.Code);
        }

        [Fact]
        public async Task ModelsAreQueriedWithFiltersSortersAndPages()
        {
            var platform = standIn.SignedInPlatformClient();
            // Collects the created ids so the InArray filter keeps out models that other tests
            // left in the shared store.
            var ids = new List<string>();
            foreach (var title in new[] { "Query Alpha", "Query Beta", "Other Gamma" })
                ids.Add((await CreateModel(platform, title)).Data.Id);

            var body = platform.ModelApi.CreateQueryBody(limit: 1, embeddable_fields: new[] { ModelQueryEmbeddableFields.User, ModelQueryEmbeddableFields.Bookmark });
            // The lower-case pattern "query%" matches "Query Alpha" and "Query Beta" but not
            // "Other Gamma", so Like ignores case here.
            body.AddFilter(q => q.Property(m => m.Title).Like("query%").And().Property(m => m.Id).InArray(ids).And().Property(m => m.DeletedAt).IsNull());
            // two sorters on one property merge into the first
            body.AddSorter(SorterType.Created_At, SortOrder.Desc);
            body.AddSorter("created_at", SortOrder.Asc);
            body.AddSorter("title", SortOrder.Desc);
            var first = await platform.ModelApi.Query<ModelDto>(body);
            // With limit 1, each page holds one model. The first page's NextOffset is fed back as
            // the offset, and the second page's null NextOffset marks the end of the two matches.
            body.Offset = first.Data.Pagination.NextOffset;
            var second = await platform.ModelApi.Query<ModelDto>(body);

            // Beta comes before Alpha: it was created later, and created_at is kept descending.
            // The title-descending sorter would order them the same way.
            Assert.Equal(new[] { "Query Beta", "Query Alpha" }, first.Data.Result.Concat(second.Data.Result).Select(m => m.Title));
            Assert.Null(second.Data.Pagination.NextOffset);
            // The User embed gives the author's username, and the Bookmark embed reports false
            // because nothing was bookmarked.
            Assert.Equal(StandInFixture.User, first.Data.Result[0].User.Username);
            Assert.False(first.Data.Result[0].Bookmark.Bookmarked);
        }

        [Fact]
        public void QueryBuilderCompilesChainsIntoOneFilter()
        {
            // Compile folds the chain into one key/value pair. Properties are named in snake case
            // with their operators in brackets; Or joins operators on one property with "|" and
            // And joins properties with "&". The values follow in order, and IsNull contributes
            // null. This chain gives "title[=|%]&deleted_at[?]" with values "a", "b%", null.
            var filter = Queriable<ModelQuery>.Start.Property(m => m.Title).EqualTo("a").Or().Like("b%")
                .And().Property(m => m.DeletedAt).IsNull().Compile();
            Assert.Equal("title[=|%]&deleted_at[?]", filter.Key);
            Assert.Equal(new object[] { "a", "b%", null }, (List<object>)filter.Value);
            // A single InArray clause compiles to its array as the value, with "[,]" as the
            // operator.
            Assert.Equal(new KeyValuePair<string, object>("status[,]", new[] { "active" }),
                Queriable<ModelQuery>.Start.Property(m => m.Status).InArray(new[] { "active" }).Compile());
        }

        [Fact]
        public async Task ExpiredAccessTokenIsRefreshedAndTheRequestRepeated()
        {
            var platform = standIn.SignedInPlatformClient();
            var before = platform.AuthenticationClient.LatestSuccessResponse.AccessToken;
            // Makes the server reject the client's current access token, so the next request first
            // fails authentication.
            standIn.Server.SignIn.ExpireAccessTokens();
            var model = (await CreateModel(platform, "After Expiry")).Data;
            Assert.NotNull(standIn.Server.Platform.Find("models", model.Id));
            // The create still succeeded and the token changed, so the client refreshed it and
            // sent the request again.
            Assert.NotEqual(before, platform.AuthenticationClient.LatestSuccessResponse.AccessToken);
        }

        [Fact]
        public async Task BookmarksAndModelTokens()
        {
            var platform = standIn.SignedInPlatformClient();
            var model = (await CreateModel(platform, "Marked")).Data;
            // Bookmark create and delete return booleans, and the Bookmark embed on Get reflects
            // each change.
            Assert.True(await platform.BookmarkApi.CreateBookmarkForModel(model.Id));
            Assert.True((await platform.ModelApi.Get<ModelDto>(model.Id, ModelGetEmbeddableFields.Bookmark)).Data.Bookmark.Bookmarked);
            Assert.True(await platform.BookmarkApi.DeleteBookmarkForModel(model.Id));
            Assert.False((await platform.ModelApi.Get<ModelDto>(model.Id, ModelGetEmbeddableFields.Bookmark)).Data.Bookmark.Bookmarked);

            // Tokens are created by slug. The server stores the scope as its string form,
            // "group.view", and the view URL is the server's base URL.
            var token = (await platform.TokenApi.Create(model.Slug, new[] { ModelTokenScopeEnum.GroupView })).Data;
            Assert.Equal(model.GeometryBackendId, token.GeometryBackendId);
            Assert.Equal(standIn.Server.BaseUrl, token.ModelViewUrl);
            Assert.NotEmpty(token.AccessToken);
            Assert.Equal(new[] { "group.view" }, standIn.Server.Platform.Records("tokens").Last()["scope"].ToObject<string[]>());
            // An unknown slug fails with the not-found exception instead of creating a token.
            await Assert.ThrowsAsync<PlatformBackendClientErrorNotFound>(() => platform.TokenApi.Create("no-such-model", new[] { ModelTokenScopeEnum.GroupView }));
        }

        [Fact]
        public async Task OtherResourcesUseTheGenericActions()
        {
            var platform = standIn.SignedInPlatformClient();
            // Organizations and users go through the same create and get calls as models.
            var organization = await platform.OrganizationApi.Create(new OrganizationCreateDto { Name = "Works" });
            Assert.Equal("Works", organization.Data.Name);
            var user = await platform.UserApi.Get(platform.AuthenticationClient.GetUserId());
            Assert.Equal(StandInFixture.User, user.Data.Username);
        }

        [Fact]
        public async Task ThumbnailsAreDownloadedFromAbsoluteUrlsOnly()
        {
            var platform = standIn.SignedInPlatformClient();
            var model = (await CreateModel(platform, "Pictured")).Data;
            // The model's thumbnail URL is absolute and downloads as an image. A relative path
            // gives null instead of an error.
            using (var image = await platform.DownloadImage(model.ThumbnailUrl))
                Assert.True(image.Width > 0);
            Assert.Null(await platform.DownloadImage("thumbnails/x.png"));
        }
    }
}
