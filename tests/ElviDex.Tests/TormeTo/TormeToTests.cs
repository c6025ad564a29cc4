using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElviDex.Common.Container;
using ElviDex.Public.Model;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ModelStatusEnum = ElviDex.SDK.PlatformBackend.DTO.ModelStatusEnum;
using ModelFileTypeEnum = ElviDex.SDK.PlatformBackend.DTO.ModelFileTypeEnum;
using ElviDex.Tests.Container;
using ElviDex.Tests.Sdk;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrivaDor.ViewModels;
using Rhino;
using Rhino.Geometry;
using Rhino.Input;
using TalviRix;
using TalviRix.Enums;
using TormeTo.ViewModels;
using Xunit;

namespace ElviDex.Tests.TormeTo
{
    [Collection("SdkSettings")]
    public class TormeToTests
    {
        private readonly StandInFixture standIn;

        public TormeToTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>The container as the Rhino plug-in starts it, with its pipelines; the app client's instance resolves from it.</summary>
        private IIocContainer Start()
        {
            // nothing stored, so the first login page does not sign in by itself
            standIn.Settings.ClearSdkRegistryKeyValue("", "RefreshToken");
            // The libraries are loaded in this order, ending with the Rhino plug-in's own
            // pipelines.
            return ContainerTests.Start("SdCommonLib", "SdPublicLib", "SdTfLib", "SdRhTfLib", "TalviRix", "PrivaDor.ViewModels", "TormeTo.ViewModels", "TalvoNor", "SdGhPublicLib", "SdRhinoClient");
        }

        /// <summary>
        /// Creates a model tagged "client", then patches its status (ACTIVE by default) and any
        /// visibility. The returned DTO is the one from creation, so it does not show the patch.
        /// </summary>
        private static async Task<ModelDto> Model(IPlatformClient platform, string title, ModelStatusEnum status = ModelStatusEnum.ACTIVE, VisibilityEnum? visibility = null)
        {
            var model = (await platform.ModelApi.Create(new ModelCreateDto { Title = title, Filename = "a.ghx", FileType = ModelFileTypeEnum.GhAnyCode, Tags = new List<string> { "client" } })).Data;
            // a new model is inactive
            if (status != ModelStatusEnum.INACTIVE || visibility != null)
                await platform.ModelApi.Patch(model.Id, new ModelPatchDto { Status = status, Visibility = visibility });
            return model;
        }

        /// <summary>
        /// Polls up to 200 times, 50 ms apart, which is about ten seconds. It then checks once
        /// more, so a condition met after the last sleep still passes.
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        /// <summary>
        /// The instance's message queue collects the user-facing messages that commands report.
        /// </summary>
        private static IEnumerable<string> Messages(IIocContainer container) => container.Resolve<ITormeToInstance>().MessageQueue.Messages.Select(m => m.ToString());

        [Fact]
        public async Task TabsLoadTheirAppsIntoCardsPageByPage()
        {
            var container = Start();
            var platform = standIn.SignedInPlatformClient();
            var store = standIn.Server.Platform;
            var mine = new List<ModelDto>();
            // Eleven own models: 0 is INACTIVE, 1 is REVOKED and the rest are ACTIVE. Overwriting
            // created_at with the index makes "newest first" mean the highest index first.
            for (int i = 0; i < 11; i++)
            {
                mine.Add(await Model(platform, "Tab Mine " + i, i == 0 ? ModelStatusEnum.INACTIVE : i == 1 ? ModelStatusEnum.REVOKED : ModelStatusEnum.ACTIVE));
                store.Find("models", mine[i].Id)["created_at"] = i;
            }
            // A relative thumbnail URL downloads as nothing, so this card falls back to the
            // default icon.
            store.Find("models", mine[10].Id)["thumbnail_url"] = "thumbnails/none.png";
            // Model 0 is inactive and model 5 is active, so the bookmarked tab shows only whether
            // inactive apps are filtered out.
            await platform.BookmarkApi.CreateBookmarkForModel(mine[0].Id);
            await platform.BookmarkApi.CreateBookmarkForModel(mine[5].Id);
            var shared = await Model(platform, "Tab Shared");
            // A model owned by another user and shared with the signed-in one, for the shared tab.
            store.Records("users").Add(new JObject { ["id"] = "bob-id", ["username"] = "bob" });
            store.Find("models", shared.Id)["user_id"] = "bob-id";
            store.Records("model_sharing").Add(new JObject { ["model_id"] = shared.Id, ["user_id"] = platform.AuthenticationClient.GetUserId() });
            await Model(platform, "Tab Team", visibility: VisibilityEnum.Organization);
            await Model(platform, "Tab Private");

            var builder = container.Resolve<IAppCardBuilder>();
            var dialog = container.Resolve<IDeleteConfirmationDialogViewModel>();
            // the author's tab: own apps of every status, newest first, ten a page
            var first = await builder.LoadAuthoredApps(platform, null, dialog, "Tab Mine");
            // Ten per page, newest first: models 10 down to 1, including the revoked one. Model 0
            // moves to the next page, which has no further offset.
            Assert.Equal(Enumerable.Range(1, 10).Reverse().Select(i => "Tab Mine " + i), first.Apps.Select(c => c.Name));
            var rest = await builder.LoadAuthoredApps(platform, first.NextOffset, dialog, "Tab Mine");
            Assert.Equal(new[] { "Tab Mine 0" }, rest.Apps.Select(c => c.Name));
            Assert.Null(rest.NextOffset);

            var card = first.Apps.Single(c => c.Name == "Tab Mine 5");
            // An ACTIVE model shows as Confirmed, and its thumbnail from the server is 2 pixels
            // wide.
            Assert.Equal((StandInFixture.User, SdModelStatus.Confirmed, true, 2), (card.Author, card.Status, card.IsBookmarked, card.Image.Width));
            Assert.Equal(new[] { "client" }, card.Tags);
            // no thumbnail to download: the default icon
            Assert.Equal(1, first.Apps.First().Image.Width);

            // the other tabs list active apps only
            Assert.Equal(new[] { "Tab Mine 5" }, (await builder.LoadBookmarkedApps(platform, null, dialog, "Tab")).Apps.Select(c => c.Name));
            Assert.Equal(new[] { "Tab Shared bob" }, (await builder.LoadSharedApps(platform, null, dialog, "Tab")).Apps.Select(c => c.Name + " " + c.Author));
            Assert.Equal(new[] { "Tab Team" }, (await builder.LoadTeamApps(platform, null, dialog, "Tab")).Apps.Select(c => c.Name));
        }

        [Fact]
        public async Task AuthorsOpenTheirActiveAppsOnly()
        {
            var container = Start();
            var platform = standIn.SignedInPlatformClient();
            var builder = container.Resolve<IAppCardBuilder>();
            var dialog = container.Resolve<IDeleteConfirmationDialogViewModel>();
            var active = await Model(platform, "Open Active");
            await Model(platform, "Open Inactive", ModelStatusEnum.INACTIVE);
            var cards = (await builder.LoadAuthoredApps(platform, null, dialog, "Open ")).Apps.Cast<SdAppCardViewModel>().ToList();

            // An inactive app only reports a message and opens nothing.
            cards.Single(c => c.Name == "Open Inactive").GoToDashboardCommand.Execute(null);
            Assert.Equal(new[] { "Script checking in progress. Please, try again later" }, Messages(container));

            // the active one goes on to open a session with a model token for viewing and export
            var guid = standIn.Server.Platform.Find("models", active.Id)["guid"];
            cards.Single(c => c.Name == "Open Active").GoToDashboardCommand.Execute(null);
            WaitFor(() => standIn.Server.Platform.Records("tokens").Any(t => JToken.DeepEquals(t["guid"], guid)));
            var token = standIn.Server.Platform.Records("tokens").Last(t => JToken.DeepEquals(t["guid"], guid));
            // Opening from the dashboard asks for both export and view scopes, unlike the
            // view-only token in the SDK tests.
            Assert.Equal(new[] { "group.export", "group.view" }, token["scope"].ToObject<string[]>());
        }

        [Fact]
        public async Task SessionParametersAndOutputsBecomeParameterViewModels()
        {
            var container = Start();
            var instance = (TormeToInstanceSingleton)container.Resolve<ITormeToInstance>();
            var platform = standIn.SignedInPlatformClient();
            var model = await Model(platform, "Parsed");
            // The session's model data holds the parameters Length, Label, Shape and Attachment
            // and a single output.
            var context = await container.Resolve<IGeometryBackendClient>().GetSessionContext(model.Id, platform);

            var inputs = context.ModelData.Parameters.Values.ToDictionary(p => p.Name, instance.ParseParameter);
            var length = Assert.IsType<SliderParamViewModel>(inputs["Length"]);
            // Length becomes a slider from 0 to 100, with step 0.01 and value 10.
            Assert.Equal((0d, 100d, 0.01, 10d), (length.Min, length.Max, length.Step, length.Value));
            var label = Assert.IsAssignableFrom<ITextInputParamViewModel>(inputs["Label"]);
            Assert.Equal(("A0", ParamTypeFamily.Param), (((TextInputParamViewModel)label).Value, label.TypeFamily));
            var shape = Assert.IsType<GeometryInputParamViewModel>(inputs["Shape"]);
            Assert.Equal((ParamTypeCodes.Mesh, ParamTypeFamily.SdtfParam), (shape.TypeCode, shape.TypeFamily));
            // a file parameter gets no control
            Assert.Null(inputs["Attachment"]);

            var output = context.ModelData.Outputs.Values.Single();
            var result = Assert.IsAssignableFrom<ITextInputParamViewModel>(instance.ParseOutput(output).First());
            // An output becomes a read-only control: its Guid is the chunk's id and its TempGuid
            // is the output's id.
            Assert.Equal((Guid.Parse(output.Chunks[0].Id), Guid.Parse(output.Id), "Result"), (result.Guid, ((BaseParamViewModel)result).TempGuid, result.Name));
            Assert.Equal((SdParamDisplayMode.Disabled, ParamTypeFamily.SdtfParam), (((BaseParamViewModel)result).DisplayMode, result.TypeFamily));
        }

        [Fact]
        public async Task AMeshGivenToTheMeshParameterIsComputedAndItsOutputDrawn()
        {
            var container = Start();
            var instance = (TormeToInstanceSingleton)container.Resolve<ITormeToInstance>();
            var platform = standIn.SignedInPlatformClient();
            var client = container.Resolve<IGeometryBackendClient>();
            var context = await client.GetSessionContext((await Model(platform, "Meshed")).Id, platform);
            // The document is set as the active one for the whole process; the mesh picker and the
            // display pipeline both draw on it.
            var doc = RhinoDoc.ActiveDoc = RhinoDoc.CreateHeadless(null);
            // The only object in the document is a mesh of a 1x2x3 box, so the picker has a single
            // candidate.
            doc.Objects.AddMesh(Mesh.CreateFromBrep(new Box(new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 2, 3))).ToBrep(), null)[0], null);
            var shape = (GeometryInputParamViewModel)instance.ParseParameter(context.ModelData.Parameters.Values.Single(p => p.Name == "Shape"));
            // The scripted answer queue is process-wide, so it is cleared before the picked object
            // is queued for SelectCommand.
            RhinoGet.ScriptedAnswers.Clear();
            RhinoGet.ScriptedAnswers.Enqueue(doc.Objects.Single());
            shape.SelectCommand.Execute(null);

            // the dashboard's compute: the inputs exported as sdTF and uploaded, the outputs computed and shown
            var display = container.Resolve<IDisplayPipeline>();
            await display.OpenModelAsync(context);
            // The picked mesh is exported as sdTF and uploaded. The parameter data that comes back
            // is converted and loaded as the computed geometry.
            var uploaded = await context.GeometryBackendClient.UploadSdtfAsset(context, new[] { shape.Export(container.Resolve<IGeometryBackendUtil>(), context) });
            Assert.True(await display.LoadGeometryAsync(client.ConvertParameterData(uploaded)));
            // LastFrame records the view's draw calls, and only the shaded mesh draws are taken.
            var drawn = doc.Views.ActiveView.LastFrame.Calls.Where(c => c.Item1 == "DrawMeshShaded").Select(c => (Mesh)c.Item2[0]).ToList();
            // the picked mesh as input, then the output's mesh read from the computed sdTF
            Assert.Equal(2, drawn.Count);
            // The output is a separate mesh object with the same vertices as the input, so the
            // computed output reproduces the picked mesh.
            Assert.NotSame(drawn[0], drawn[1]);
            Assert.Equal(drawn[0].Vertices.ToFloatArray(), drawn[1].Vertices.ToFloatArray());
            display.Clear();
        }

        /// <summary>
        /// Labels a view model for comparison: null gives "none", geometry inputs give "Geometry "
        /// plus their type code, and the rest give their type name without the "ParamViewModel"
        /// suffix.
        /// </summary>
        private static string Control(IBaseParamViewModel viewModel)
        {
            return viewModel == null ? "none" : viewModel is GeometryInputParamViewModel geometry ? "Geometry " + geometry.TypeCode : viewModel.GetType().Name.Replace("ParamViewModel", "");
        }

        [Fact]
        public void EachParameterTypeAndOutputHintGetsItsControl()
        {
            var instance = (TormeToInstanceSingleton)Start().Resolve<ITormeToInstance>();
            // Builds the parameter DTO from lenient JSON with a fresh id, a fixed range of 0 to 10
            // and two choices, so only type, visualization and default vary.
            string Parameter(string type, string visualization, string defval = "1") => Control(instance.ParseParameter(JsonConvert.DeserializeObject<GeometryBackendParameterDto>(
                $"{{id:'{Guid.NewGuid()}', name:'p', type:'{type}', visualization:'{visualization}', defval:'{defval}', min:0, max:10, decimalplaces:1, choices:['a','b'], structure:'list'}}")));
            var byVisualization = new Dictionary<string, string>
            {
                ["slider"] = "Slider", ["dropdown"] = "ValueList", ["checklist"] = "CheckList", ["radioboxlist"] = "ValueList", ["listpicker"] = "ValueList", ["xypad"] = "Slider",
            };
            // For an Int parameter, each of these visualizations chooses the control regardless of
            // the type.
            Assert.Equal(byVisualization, byVisualization.ToDictionary(p => p.Key, p => Parameter("Int", p.Key)));
            var byType = new Dictionary<string, string>
            {
                ["Int"] = "IntegerInput", ["Float"] = "NumberInput", ["Odd"] = "Slider", ["Even"] = "Slider", ["Bool"] = "Boolean", ["String"] = "TextInput",
                ["StringList"] = "ValueList", ["Color"] = "ColorInput", ["File"] = "none", ["Time"] = "TimeInput", ["Event"] = "Boolean", ["Custom"] = "TextInput",
                ["sNumber"] = "NumberInput", ["sInteger"] = "IntegerInput", ["sColor"] = "ColorInput", ["sDomain"] = "DomainInput", ["sDomain2D"] = "Domain2DInput",
                ["sTime"] = "TimeInput", ["sBitmap"] = "ImageInput", ["sGeometry"] = "Geometry Geometry", ["sReport"] = "Geometry Report", ["sCurve"] = "Geometry Curve",
                ["sPoint"] = "Geometry Point", ["sBrep"] = "Geometry Brep", ["sSurface"] = "Geometry Surface", ["sCircle"] = "Geometry Circle", ["sPlane"] = "Geometry Plane",
                ["sLine"] = "Geometry Line", ["sMesh"] = "Geometry Mesh", ["sInstanceReference"] = "Geometry InstanceReference", ["sVector"] = "Geometry Vector", ["sBox"] = "none",
            };
            // With visualization "text" and an empty default, the type alone chooses the control;
            // File and sBox get none.
            Assert.Equal(byType, byType.ToDictionary(p => p.Key, p => Parameter(p.Key, "text", "")));

            // An output with one chunk of the given hint. SingleOrDefault yields null when no
            // control is made, which Control turns into "none".
            string Chunk(string hint) => Control(instance.ParseOutput(JsonConvert.DeserializeObject<GeometryBackendOutputDto>(
                $"{{id:'{Guid.NewGuid()}', chunks:[{{id:'{Guid.NewGuid()}', name:'c', typeHint:'{hint}'}}]}}")).SingleOrDefault());
            var byHint = new Dictionary<string, string>
            {
                ["string"] = "TextInput", ["boolean"] = "Boolean", ["int32"] = "IntegerInput", ["double"] = "NumberInput", ["datetime"] = "TimeInput", ["color"] = "ColorInput",
                ["geometry.interval"] = "DomainInput", ["geometry.interval2"] = "Domain2DInput", ["image"] = "ImageInput", ["geometry.point3d"] = "Geometry Point",
                ["geometry.vector3d"] = "Geometry Vector", ["geometry.line"] = "Geometry Line", ["rhino.curve"] = "Geometry Curve", ["geometry.circle"] = "Geometry Circle",
                ["geometry.plane"] = "Geometry Plane", ["geometry.rectangle"] = "Geometry Rectangle", ["geometry.box"] = "Geometry Box", ["rhino.surface"] = "Geometry Surface",
                ["rhino.brep"] = "Geometry Brep", ["rhino.mesh"] = "Geometry Mesh", ["rhino.subd"] = "Geometry Subdiv",
            };
            Assert.Equal(byHint, byHint.ToDictionary(p => p.Key, p => Chunk(p.Key)));
        }

        [Fact]
        public void ParameterDefaultsAndStepsReachTheirControls()
        {
            var instance = (TormeToInstanceSingleton)Start().Resolve<ITormeToInstance>();
            // The default is inserted as raw JSON, so callers pass it quoted, or as null.
            IBaseParamViewModel Parse(string type, string visualization, string defval) => instance.ParseParameter(JsonConvert.DeserializeObject<GeometryBackendParameterDto>(
                $"{{id:'{Guid.NewGuid()}', name:'p', type:'{type}', visualization:'{visualization}', defval:{defval}, min:1, max:9, decimalplaces:0, choices:['a','b']}}"));
            // An sInteger's quoted default "7" becomes the integer 7.
            Assert.Equal(7, ((IntegerInputParamViewModel)Parse("sInteger", "text", "'7'")).Value);
            // odd and even values step by two on every path, others by their decimal places
            Assert.Equal(2, ((SliderParamViewModel)Parse("Odd", "text", "'3'")).Step);
            Assert.Equal(2, ((SliderParamViewModel)Parse("Even", "slider", "'4'")).Step);
            Assert.Equal(2, ((SliderParamViewModel)Parse("Odd", "xypad", "'3'")).Step);
            // Float with zero decimal places steps by 1.
            Assert.Equal(1, ((SliderParamViewModel)Parse("Float", "xypad", "'3'")).Step);
            // a checklist without a default checks nothing
            foreach (var none in new[] { "''", "null" })
                Assert.DoesNotContain(((CheckListParamViewModel)Parse("StringList", "checklist", none)).Items, i => i.IsChecked);
            // The default "1" checks the second choice, so the default is read as an index into
            // the choices.
            Assert.Equal(new[] { false, true }, ((CheckListParamViewModel)Parse("StringList", "checklist", "'1'")).Items.Select(i => i.IsChecked));
        }

        [Fact]
        public async Task CardsBookmarkAndUnbookmark()
        {
            var container = Start();
            var platform = standIn.SignedInPlatformClient();
            var model = await Model(platform, "Marked Card");
            var card = (SdAppCardViewModel)(await container.Resolve<IAppCardBuilder>().LoadAuthoredApps(platform, null, container.Resolve<IDeleteConfirmationDialogViewModel>(), "Marked Card")).Apps.Single();
            Assert.Equal("Bookmark", card.BookmarkText);

            // The toggle runs in the background, so WaitFor waits for IsBookmarked before the text
            // and the server's records are checked.
            card.ToggleBookmarkCommand.Execute(null);
            WaitFor(() => card.IsBookmarked);
            Assert.Equal("Remove bookmark", card.BookmarkText);
            Assert.Contains(standIn.Server.Platform.Records("bookmarks"), b => (string)b["model_id"] == model.Id);

            card.ToggleBookmarkCommand.Execute(null);
            WaitFor(() => !card.IsBookmarked);
            Assert.DoesNotContain(standIn.Server.Platform.Records("bookmarks"), b => (string)b["model_id"] == model.Id);
            // Each toggle adds one message to the queue, in order.
            Assert.Equal(new[] { "Successfully bookmarked 'Marked Card'.", "Successfully removed bookmark from 'Marked Card.'" }, Messages(container));
        }

        [Fact]
        public async Task AppsAreDeletedOnlyAfterConfirmation()
        {
            var container = Start();
            var platform = standIn.SignedInPlatformClient();
            var model = await Model(platform, "Doomed Card");
            var dialog = (DeleteConfirmationDialogViewModelSingleton)container.Resolve<IDeleteConfirmationDialogViewModel>();
            var card = (SdAppCardViewModel)(await container.Resolve<IAppCardBuilder>().LoadAuthoredApps(platform, null, dialog, "Doomed Card")).Apps.Single();

            // Delete only opens the confirmation dialog. Cancelling closes it and leaves the model
            // on the server.
            card.DeleteCommand.Execute(null);
            Assert.True(dialog.ConfirmDeleteDialogVisible);
            dialog.CancelAppDeletionCommand.Execute(null);
            Assert.False(dialog.ConfirmDeleteDialogVisible);
            Assert.NotNull(standIn.Server.Platform.Find("models", model.Id));

            card.DeleteCommand.Execute(null);
            // Confirming deletes the model on the server.
            dialog.ConfirmAppDeletionCommand.Execute(null);
            // the card leaves the apps page by turning dirty
            WaitFor(() => card.IsDirty);
            Assert.Null(standIn.Server.Platform.Find("models", model.Id));
            Assert.Equal(new[] { "Successfully deleted 'Doomed Card.'" }, Messages(container));

            // only the author may delete
            var store = standIn.Server.Platform;
            // A model owned by another user and shared with the signed-in one; its card comes from
            // the shared tab.
            var other = await Model(platform, "Foreign Card");
            store.Records("users").Add(new JObject { ["id"] = "carl-id", ["username"] = "carl" });
            store.Find("models", other.Id)["user_id"] = "carl-id";
            store.Records("model_sharing").Add(new JObject { ["model_id"] = other.Id, ["user_id"] = platform.AuthenticationClient.GetUserId() });
            var foreign = (SdAppCardViewModel)(await container.Resolve<IAppCardBuilder>().LoadSharedApps(platform, null, dialog, "Foreign Card")).Apps.Single();
            // For a card whose app belongs to someone else, Delete opens no dialog and only
            // reports a message.
            foreign.DeleteCommand.Execute(null);
            Assert.False(dialog.ConfirmDeleteDialogVisible);
            Assert.Equal("This model can't be deleted.", Messages(container).Last());
        }
    }
}
