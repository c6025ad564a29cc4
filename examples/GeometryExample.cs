using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElviDex.Common.Container;
using ElviDex.SDK.Factory;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;

namespace ElviDex.Examples
{
    /// <summary>
    /// The SDK's geometry back end (e.g. stubs/BackendStandIn): create and upload a model and wait for
    /// its check, open a session, compute with two values, run an export, upload and download an sdTF.
    /// Arguments: [platform URL] user password. A URL given is stored as the SDK's settings first.
    /// </summary>
    static class GeometryExample
    {
        /// <summary>Parameter data that carries an sdTF, as the sdTF inputs hand it to the SDK.</summary>
        class SdtfParameterData : ParameterData, ISdtfUploadData
        {
            public SdtfParameterData(string id, Stream stream) : base(id, null)
            {
                Stream = stream;
            }

            public Stream Stream { get; }
            public string Namespace => "pub";
        }

        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: ElviDex.Examples.exe geometry [https://127.0.0.1:PORT] <user> <password>");
                return 1;
            }
            var container = StartContainer(args);
            RunAsync(container, args[args.Length - 2], args[args.Length - 1]).GetAwaiter().GetResult();
            return 0;
        }

        /// <summary>The container as the hosts start it; a URL argument becomes the SDK's endpoints.</summary>
        internal static IIocContainer StartContainer(string[] args)
        {
            var container = Program.StartContainer("TalvoNor");
            if (args.Length > 2)
                foreach (var key in new[] { "PlatformApiEndPoint", "AuthenticationApiEndPoint" })
                    container.Resolve<ISdkEnvironment>().SetSdkRegistryKeyValue("", key, args[0]);
            return container;
        }

        static async Task RunAsync(IIocContainer container, string user, string password)
        {
            var sdk = container.Resolve<ITalvoNorTypedFactory>();
            var auth = sdk.CreateAuthenticationClient("ElviDexExamples");
            await auth.Authenticate(user, password);
            using (var platform = sdk.CreatePlatformClient(auth))
            {
                var geometry = container.Resolve<IGeometryBackendClient>();
                var util = container.Resolve<IGeometryBackendUtil>();

                var file = Path.Combine(Path.GetTempPath(), "example-bracket.ghx");
                File.WriteAllText(file, "<Archive name=\"bracket\" />");
                var context = await geometry.CreateAndUploadModel(platform, new ModelCreateDto { Title = "Example bracket", Visibility = VisibilityEnum.Private }, file, true);
                Console.WriteLine($"model {context.PlatformModelId} uploaded and {(await geometry.GetModel(context)).Model.Status}; session {context.SessionId}");
                foreach (var parameter in context.ModelData.Parameters.Values)
                    Console.WriteLine($"parameter {parameter.Name} ({parameter.Type}), default {parameter.Defval ?? "none"}");

                var length = context.ModelData.Parameters.Values.First(p => p.Type == ParameterTypeEnum.Float);
                foreach (var value in new[] { "5", "7.5" })
                {
                    var result = await geometry.ComputeOutputs(context, new[] { util.CreateParameterData(length, value) }, 10000);
                    foreach (var asset in geometry.GetAllOutputAssetsForFormat(context, result, "txt"))
                        Console.WriteLine($"computed with {length.Name} = {value}: {(await Read(asset)).Replace("\n", ", ")}");
                }

                var export = context.ModelData.Exports.Values.First();
                var exported = await geometry.ComputeExport(context, export.Id, new[] { util.CreateParameterData(length, "9") }, 10000);
                foreach (var asset in geometry.GetAllExportAssets(context, exported))
                    Console.WriteLine($"export {export.Name} as {asset.Filename}: {(await Read(asset)).Replace("\n", ", ")}");

                var shape = context.ModelData.Parameters.Values.First(p => util.ParameterTypeRequiresSdtf(p.Type));
                var sdtf = Encoding.UTF8.GetBytes("sdTF bytes of a mesh");
                var uploaded = (await geometry.UploadSdtfAsset(context, new IParameterData[] { new SdtfParameterData(shape.Id, new MemoryStream(sdtf)) })).Single();
                var listed = (await geometry.ListSdtf(context, "pub")).List.SdTF.Select(s => s.Id);
                Console.WriteLine($"sdTF for {shape.Name} uploaded as asset {uploaded.AssetId}; namespace pub lists {string.Join(", ", listed)}");
                using (var stream = await geometry.DownloadSdtf(context, uploaded.AssetId))
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    Console.WriteLine($"sdTF downloaded: {copy.Length} bytes, the same as uploaded: {copy.ToArray().SequenceEqual(sdtf)}");
                }
                var withShape = await geometry.ComputeOutputs(context, new[] { uploaded }, 10000);
                Console.WriteLine($"computed with the sdTF: outputs in sdtf format {geometry.GetAllOutputAssetsForFormat(context, withShape, "sdtf").Count()}");

                await geometry.CloseSessionContext(context);
                Console.WriteLine("session closed");
            }
        }

        static async Task<string> Read(IGeometryBackendAsset asset)
        {
            using (var reader = new StreamReader(await asset.GetStream()))
                return reader.ReadToEnd();
        }
    }
}
