/*
 * Runs a sign-in and model round trip against the platform through the SDK's typed factory. Run
 * checks the argument count, starts the container through StartContainer (which stores a given URL
 * as both endpoints), prints the stored platform endpoint and then blocks on RunAsync with the
 * last two arguments as user and password. RunAsync tries a wrong password first, signs in,
 * creates, queries, patches, reads, bookmarks and deletes one model, then refreshes the token and
 * logs out. The authentication client is handed to the platform client, so every platform call
 * depends on the sign-in that comes before it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.Common.Container;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Factory;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.Examples
{
    /// <summary>
    /// The SDK against the platform (e.g. stubs/BackendStandIn): sign in, model create / query /
    /// patch / get / bookmark / delete, refresh and log out.
    /// Arguments: [platform URL] user password. A URL given is stored as the SDK's settings first.
    /// </summary>
    static class SdkExample
    {
        public static int Run(string[] args)
        {
            // User and password are always taken from the end, so both "user password" and "URL
            // user password" work; fewer than two arguments cannot be served.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: ElviDex.Examples.exe sdk [https://127.0.0.1:PORT] <user> <password>");
                return 1;
            }
            var container = StartContainer(args);
            var settings = container.Resolve<ISdkEnvironment>();
            // Reads the endpoint setting back, which shows whether a URL argument was stored by
            // StartContainer.
            Console.WriteLine("platform (from the settings): " + settings.GetSdkRegistryKeyValueAsString("", "PlatformApiEndPoint"));
            RunAsync(container.Resolve<ITalvoNorTypedFactory>(), args[args.Length - 2], args[args.Length - 1]).GetAwaiter().GetResult();
            return 0;
        }

        /// <summary>The container as the hosts start it; a URL argument becomes the SDK's endpoints.</summary>
        internal static IIocContainer StartContainer(string[] args)
        {
            var container = Program.StartContainer("TalvoNor");
            // Only a third argument makes args[0] a URL; the platform and the authentication
            // endpoint both get that same value.
            if (args.Length > 2)
                foreach (var key in new[] { "PlatformApiEndPoint", "AuthenticationApiEndPoint" })
                    container.Resolve<ISdkEnvironment>().SetSdkRegistryKeyValue("", key, args[0]);
            return container;
        }

        static async Task RunAsync(ITalvoNorTypedFactory sdk, string user, string password)
        {
            var auth = sdk.CreateAuthenticationClient("ElviDexExamples");
            using (var platform = sdk.CreatePlatformClient(auth))
            {
                try
                {
                    // The suffix makes the password certainly wrong, and the expected credential
                    // error is caught and printed so the run goes on.
                    await auth.Authenticate(user, password + "-wrong");
                }
                catch (AuthenticationInvalidCredentialsError e)
                {
                    Console.WriteLine("wrong password refused: " + e.ErrorResponse.ErrorDescription);
                }

                await auth.Authenticate(user, password);
                Console.WriteLine($"signed in as user {auth.GetUserId()}, refresh token stored: {auth.HasPersistedRefreshToken}");

                var created = await platform.ModelApi.Create(new ModelCreateDto
                {
                    Title = "Example bracket",
                    Filename = "bracket.gh",
                    FileType = ModelFileTypeEnum.Gh,
                    Tags = new[] { "example", "bracket" }.ToList(),
                    Visibility = VisibilityEnum.Private,
                });
                // Data of the created model carries the Id and Slug that every later call uses.
                var model = created.Data;
                Console.WriteLine($"created model {model.Id} slug {model.Slug} status {model.Status}");

                // Embedding Tags and User is what fills m.User and m.Tags, which the loop below
                // reads; without them those would not be filled.
                var query = platform.ModelApi.CreateQueryBody(embeddable_fields: new[] { ModelQueryEmbeddableFields.Tags, ModelQueryEmbeddableFields.User });
                // Keeps models whose title is like "bracket" and which have no deletion time; the
                // sorter puts the newest first.
                query.AddFilter(q => q.Property(m => m.Title).Like("bracket").And().Property(m => m.DeletedAt).IsNull());
                query.AddSorter(SorterType.Created_At, SortOrder.Desc);
                var found = await platform.ModelApi.Query<ModelDto>(query);
                foreach (var m in found.Data.Result)
                    Console.WriteLine($"query title like 'bracket': {m.Title} by {m.User.Username}, tags {string.Join(", ", m.Tags.Select(t => t.Name))}");

                var patched = await platform.ModelApi.Patch(model.Id, new ModelPatchDto { Status = ModelStatusEnum.ACTIVE, Description = "A bracket" });
                Console.WriteLine("patched: " + string.Join(", ", patched.PatchedProperties));
                // Fetched by Slug here and by Id below, so both identifiers are used; Bookmark is
                // embedded to print the state before bookmarking.
                var got = await platform.ModelApi.Get<ModelDto>(model.Slug, ModelGetEmbeddableFields.Bookmark);
                Console.WriteLine($"got {got.Data.Title}: status {got.Data.Status}, description '{got.Data.Description}', bookmarked {got.Data.Bookmark.Bookmarked}");

                Console.WriteLine("bookmarked: " + await platform.BookmarkApi.CreateBookmarkForModel(model.Id));
                got = await platform.ModelApi.Get<ModelDto>(model.Id, ModelGetEmbeddableFields.Bookmark);
                Console.WriteLine("bookmark read back: " + got.Data.Bookmark.Bookmarked);

                Console.WriteLine("deleted: " + (await platform.ModelApi.Delete(model.Id)).Success);
                try
                {
                    // After the delete this Get is expected to throw the not-found error; any
                    // other exception leaves RunAsync and ends Run.
                    await platform.ModelApi.Get(model.Id);
                }
                catch (PlatformBackendClientErrorNotFound e)
                {
                    Console.WriteLine("get after delete: " + e.ErrorResponse.Error.Message);
                }

                // Comparing the access token before and after the refresh shows whether a new one
                // was issued.
                var before = auth.LatestSuccessResponse.AccessToken;
                await auth.RefreshToken();
                Console.WriteLine("token refreshed: " + (auth.LatestSuccessResponse.AccessToken != before));
                auth.Deauthenticate();
                Console.WriteLine($"logged out: signed in {auth.IsAuthenticated}, refresh token stored {auth.HasPersistedRefreshToken}");
            }
        }
    }
}
