/*
 * Runs the geometry backend client against the server provided by StandInFixture, using a platform
 * client that is already signed in. Most tests create a new model through the platform API, open a
 * session for it, and look up parameters by name in the session's model data. Values are built
 * with IGeometryBackendUtil, then computed or uploaded, and the results are read back as UTF-8
 * text or bytes. The tests cover caching and waiting, sdTF and file uploads, default values, model
 * upload, token renewal, session reopening, rate limits and validation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.Tests.Sdk;
using PrivaDor.ViewModels;
using Xunit;
using ModelFileTypeEnum = ElviDex.SDK.PlatformBackend.DTO.ModelFileTypeEnum;
using ModelStatusEnum = ElviDex.SDK.GeometryBackend.DTO.ModelStatusEnum;

namespace ElviDex.Tests.Geometry
{
    /// <summary>
    /// Tests in the "SdkSettings" collection do not run in parallel with each other, and the
    /// StandInFixture passed to the constructor is shared through that collection.
    /// </summary>
    [Collection("SdkSettings")]
    public class GeometryBackendTests
    {
        /// <summary>Parameter data that carries an sdTF, as the sdTF inputs hand it to the SDK.</summary>
        private static SdtfParameterData SdtfData(string id, byte[] bytes)
        {
            // The stream starts at position 0. The "pub" namespace is what ListSdtf filters on at
            // 199.
            return new SdtfParameterData(id, new MemoryStream(bytes), "pub");
        }

        private readonly StandInFixture standIn;
        private readonly IPlatformClient platform;
        private readonly IGeometryBackendClient client;
        private readonly IGeometryBackendUtil util;

        public GeometryBackendTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            platform = standIn.SignedInPlatformClient();
            client = standIn.Container.Resolve<IGeometryBackendClient>();
            util = standIn.Container.Resolve<IGeometryBackendUtil>();
        }

        private async Task<IGeometryBackendContext> OpenSession(int? lifetime = null)
        {
            // A new model per session keeps one test's defaults, files and cache from reaching
            // another.
            var model = (await platform.ModelApi.Create(new ModelCreateDto { Title = "Geometry", Filename = "g.gh", FileType = ModelFileTypeEnum.Gh, Visibility = VisibilityEnum.Private })).Data;
            // A null lifetime leaves the token lifetime to the client; the token-renewal test
            // passes 1 so the token runs out during the test.
            return await client.GetSessionContext(model.Id, platform, null, lifetime);
        }

        private static GeometryBackendParameterDto Parameter(IGeometryBackendContext context, string name)
        {
            // Single throws when no parameter, or more than one, carries the name, so a missing
            // parameter fails the test here.
            return context.ModelData.Parameters.Values.Single(p => p.Name == name);
        }

        private IParameterData[] Length(IGeometryBackendContext context, string value)
        {
            return new[] { util.CreateParameterData(Parameter(context, "Length"), value) };
        }

        private static async Task<byte[]> Bytes(Task<Stream> download)
        {
            // Both streams are disposed. CopyTo reads from the download's current position.
            using (var stream = await download)
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        private async Task<string> OutputText(IGeometryBackendContext context, IComputationResult result)
        {
            // Single requires exactly one txt asset in the result.
            return Encoding.UTF8.GetString(await Bytes(client.GetAllOutputAssetsForFormat(context, result, "txt").Single().GetStream()));
        }

        [Fact]
        public async Task OutputsAreComputedFromTheValuesThroughTheCache()
        {
            var context = await OpenSession();
            Assert.NotNull(context.SessionId);
            // A timeout of 0 returns at once with a pending result: a positive Delay and no assets
            // yet. WaitForCachedOutputs then waits up to 10000 for the cached outputs.
            var pending = await client.ComputeOutputs(context, Length(context, "5"), 0);
            Assert.True(pending.Delay > 0);
            Assert.Empty(client.GetAllOutputAssetsForFormat(context, pending, "txt"));
            var done = await client.WaitForCachedOutputs(context, pending, 10000);
            Assert.Contains("Length=5\n", await OutputText(context, done));

            // numbers go in the invariant culture, whatever the user's
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE, 12.25 would be written as "12,25"; the assertion at 172 expects
            // "12.25".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            IParameterData length;
            // The previous culture is restored in finally, so a failing CreateParameterData does
            // not leave de-DE on the test thread.
            try { length = util.CreateParameterData(Parameter(context, "Length"), 12.25); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            var other = await client.ComputeOutputs(context, new[] { length }, 10000);
            Assert.False(other.HasFailed);
            Assert.Contains("Length=12.25\n", await OutputText(context, other));
        }

        [Fact]
        public async Task ExportIsComputedAndDownloaded()
        {
            var context = await OpenSession();
            var export = context.ModelData.Exports.Values.Single();
            var result = await client.ComputeExport(context, export.Id, Length(context, "9"), 10000);
            var asset = client.GetAllExportAssets(context, result).Single();
            Assert.Equal("Report.txt", asset.Filename);
            Assert.StartsWith("Length=9\nLabel=A0", Encoding.UTF8.GetString(await Bytes(asset.GetStream())));
        }

        [Fact]
        public async Task SdtfDataIsUploadedOnceAndComputedWithItsAssetId()
        {
            var context = await OpenSession();
            var sdtf = Encoding.UTF8.GetBytes("an sdTF");
            int enumerated = 0;
            var given = new IParameterData[] { SdtfData(Parameter(context, "Shape").Id, sdtf), Length(context, "3")[0] };
            // The counting Select shows how often the input sequence is enumerated; 2 for two
            // items means it is walked once.
            var data = (await client.UploadSdtfAsset(context, given.Select(d => { enumerated++; return d; }))).ToList();

            Assert.Equal(2, enumerated);
            // Non-sdTF data passes through as the same object. The sdTF item is replaced by data
            // with the same Id plus an AssetId, which is then used to download, list and compute.
            Assert.Same(given[1], data[1]);
            Assert.Equal(given[0].Id, data[0].Id);
            Assert.Equal(sdtf, await Bytes(client.DownloadSdtf(context, data[0].AssetId)));
            Assert.Contains(data[0].AssetId, (await client.ListSdtf(context, "pub")).List.SdTF.Select(s => s.Id));
            var result = await client.ComputeOutputs(context, data, 10000);
            Assert.Equal(sdtf, await Bytes(client.GetAllOutputAssetsForFormat(context, result, "sdtf").Single().GetStream()));

            // a stream is sent from where it stands, so less than its announced length arrives
            var unwound = SdtfData(Parameter(context, "Shape").Id, sdtf);
            // "an sdTF" is 7 bytes, so from position 3 only 4 bytes are sent against an announced
            // length of 7, and the upload fails.
            unwound.Stream.Position = 3;
            var error = await Assert.ThrowsAsync<GeometryBackendError>(() => client.UploadSdtfAsset(context, new[] { unwound }));
            Assert.Equal("sdTF upload failed for parameter " + unwound.Id, error.Message);
        }

        [Fact]
        public async Task FilesAreUploadedListedAndDownloaded()
        {
            var context = await OpenSession();
            var attachment = Parameter(context, "Attachment").Id;
            var bytes = Encoding.UTF8.GetBytes("a file");
            // One FileUploadData gives one result; Success and FileId come from it.
            var uploaded = (await client.UploadFiles(context, new[] { new FileUploadData { Id = attachment, Stream = new MemoryStream(bytes), ContentType = "text/plain" } })).Single();
            Assert.True(uploaded.Success);
            Assert.Equal(uploaded.FileId, (await client.ListFiles(context, attachment)).List.File.Single().Id);
            Assert.Equal(bytes, await Bytes(client.DownloadFile(context, attachment, uploaded.FileId)));
        }

        [Fact]
        public async Task DefaultValuesAreSavedForLaterSessions()
        {
            var context = await OpenSession();
            await client.SaveParameterDefaultValues(context, Length(context, "42"));
            // Saving an empty set afterwards still leaves the refreshed default at "42", so an
            // empty save does not clear earlier defaults.
            await client.SaveParameterDefaultValues(context, new IParameterData[0]);
            var later = await client.RefreshSession(context);
            Assert.Equal("42", later.Parameters[Parameter(context, "Length").Id].Defval);
        }

        [Fact]
        public async Task ModelIsUploadedCheckedAndPublished()
        {
            // A GUID in the name keeps parallel or repeated runs from sharing a temp file.
            var file = Path.Combine(Path.GetTempPath(), "geometry-test-" + Guid.NewGuid() + ".ghx");
            File.WriteAllText(file, "<Archive />");
            var context = await client.CreateAndUploadModel(platform, new ModelCreateDto { Title = "Uploaded", Visibility = VisibilityEnum.Private }, file, true);
            // The file is deleted right after the upload, so the download at 246 has to come from
            // the backend.
            File.Delete(file);

            Assert.NotNull(context.SessionId);
            Assert.Equal(ModelStatusEnum.Confirmed, (await client.GetModel(context)).Model.Status);
            Assert.Equal(ModelStatusEnum.Confirmed, (await client.CreateLowLevelApi(context).Model.Get(context.GeometryBackendModelId)).Model.Status);
            // The platform record of the model reads "active" once the upload has been checked and
            // published.
            Assert.Equal("active", (string)standIn.Server.Platform.Find("models", context.PlatformModelId)["status"]);
            // A context opened with the GroupOwner scope has no session id but can still download
            // the model.
            var owner = await client.GetContext(context.PlatformModelId, platform, new[] { ModelTokenScopeEnum.GroupOwner });
            Assert.Null(owner.SessionId);
            Assert.Equal("<Archive />", Encoding.UTF8.GetString(await Bytes(client.DownloadModel(owner))));
        }

        [Fact]
        public async Task ExpiredModelTokenIsRenewedAndTheRequestRepeated()
        {
            var context = await OpenSession(1);
            var token = context.Token;
            // Sleeps 2.1 s so that a lifetime of 1 has run out; the compute must still succeed,
            // and the token on the same context object is expected to be replaced.
            Thread.Sleep(2100);
            var result = await client.ComputeOutputs(context, Length(context, "6"), 10000);
            Assert.Contains("Length=6\n", await OutputText(context, result));
            Assert.NotEqual(token, context.Token);
        }

        [Fact]
        public async Task GoneSessionIsReopenedAndTheRequestRepeated()
        {
            var context = await OpenSession();
            var session = context.SessionId;
            // After the session is closed, the compute on the same context succeeds and the
            // context carries a new SessionId.
            await client.CloseSessionContext(context);
            var result = await client.ComputeOutputs(context, Length(context, "4"), 10000);
            Assert.Contains("Length=4\n", await OutputText(context, result));
            Assert.NotEqual(session, context.SessionId);
        }

        [Fact]
        public async Task RateLimitIsRetriedOnlyWithinTheDeadline()
        {
            var context = await OpenSession();
            // Three requests with a deadline of 0 use up the limit, so a fourth with deadline 0
            // throws the rate-limit error. The same request with 10000 is retried until it goes
            // through.
            for (int i = 0; i < 3; i++)
                await client.ComputeOutputs(context, Length(context, i.ToString()), 0);
            await Assert.ThrowsAsync<GeometryBackendRateLimitExceededError>(() => client.ComputeOutputs(context, Length(context, "3"), 0));
            var result = await client.ComputeOutputs(context, Length(context, "3"), 10000);
            Assert.Contains("Length=3\n", await OutputText(context, result));
        }

        [Fact]
        public async Task InvalidValuesAreRefused()
        {
            var context = await OpenSession();
            // The server refuses 1000 for Length.
            await Assert.ThrowsAsync<GeometryBackendSdParameterValidationError>(() => client.ComputeOutputs(context, Length(context, "1000"), 10000));
            // Two values for the same parameter in one request are refused by the client with
            // ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => client.ComputeOutputs(context, Length(context, "1").Concat(Length(context, "2")), 10000));
            // sdTF parameters have no string builder: their data comes as ISdtfUploadData
            Assert.Null(util.CreateParameterData(Parameter(context, "Shape"), "x"));
            // sdTF data that has not been uploaded, so it has no asset id yet, is refused as well.
            await Assert.ThrowsAsync<ArgumentException>(() => client.ComputeOutputs(context, new[] { SdtfData(Parameter(context, "Shape").Id, new byte[1]) }, 10000));
        }

        [Fact]
        public void PlatformUserIdIsReadFromTheTokensPayload()
        {
            // Part Base64-encodes the JSON and drops the padding. The token is three dot-separated
            // parts, and the user id comes from "sd_user_id" in the middle part.
            string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=');
            Assert.Equal("u-1", client.GetPlatformUserId(Part("{\"alg\":\"none\"}") + "." + Part("{\"sd_user_id\":\"u-1\"}") + ".sig"));
        }
    }
}
