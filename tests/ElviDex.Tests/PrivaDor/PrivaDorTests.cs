/*
 * Drives the dashboard's view models against the SDK, with a fresh container for each test. The
 * login test listens to the login page's events through blocking collections and waits up to ten
 * seconds for each one. The parameter tests build view models with the typed factory, set values
 * and Export them. Plain parameters export as string values keyed by the model's parameter ids.
 * sdTF parameters export as streams that are read back into chunk wrappers and Absorbed by fresh
 * view models matched by id or name. One test runs a full upload, compute and output download
 * against the back end, and one checks that a check list takes its checked states from a chunk.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElviDex.Common.Attributes;
using ElviDex.Common.Container;
using ElviDex.Public.Model;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Util;
using ElviDex.SDK.Factory;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.Tests.Container;
using ElviDex.Tests.Sdk;
using PrivaDor.ViewModels;
using Rhino.Geometry;
using TalviRix;
using Xunit;

namespace ElviDex.Tests.PrivaDor
{
    /// <summary>
    /// Tests in the SdkSettings collection share the StandInFixture, and xUnit does not run them in
    /// parallel with one another.
    /// </summary>
    [Collection("SdkSettings")]
    public class PrivaDorTests
    {
        private readonly StandInFixture standIn;

        /// <summary>
        /// xUnit passes in the collection's fixture; its server supplies the user id that
        /// successful sign-ins must report.
        /// </summary>
        public PrivaDorTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Each call starts a new container, so tests share no resolved services.
        /// </summary>
        static IIocContainer Start() => ContainerTests.Start("SdCommonLib", "TalvoNor", "SdTfLib", "SdPublicLib", "TalviRix", "PrivaDor.ViewModels");

        /// <summary>
        /// Shorthands for the display mode and structure that most view models below take.
        /// </summary>
        const SdParamDisplayMode Always = SdParamDisplayMode.Always;
        const SdStructure Item = SdStructure.Item;

        [Fact]
        public void LoginPageSignsInRefusesAndSignsInFromTheStoredTokenAtStart()
        {
            var container = Start();
            var clients = container.Resolve<ITalvoNorTypedFactory>();
            var pages = container.Resolve<ISharedPageViewModelTypedFactory>();
            // Events may be raised off the test thread; blocking collections let the test wait for
            // each one with a timeout.
            var attempts = new BlockingCollection<LoginAttemptedEventArgs>();
            var errors = new BlockingCollection<AuthErrorThrownEventArgs>();
            // Builds a login page on a new authentication client and forwards its two events into
            // the collections.
            ILoginPageViewModel Page(bool attemptAutoLogin)
            {
                var page = pages.CreateLoginPageViewModel(clients.CreateAuthenticationClient("ElviDexTests"), attemptAutoLogin);
                page.LoginAttempted += (s, e) => attempts.Add((LoginAttemptedEventArgs)e);
                page.AuthErrorThrown += (s, e) => errors.Add((AuthErrorThrownEventArgs)e);
                return page;
            }

            // Without auto-login the page does nothing until its login command runs.
            var login = (LoginPageViewModel)Page(false);
            login.Username = StandInFixture.User;
            login.Password = "guess";
            // A wrong password raises both an auth error with a message and a login attempt with
            // Failure.
            login.LoginCommand.Execute(null);
            Assert.True(errors.TryTake(out var error, 10000));
            Assert.False(string.IsNullOrEmpty(error.Message));
            Assert.True(attempts.TryTake(out var refused, 10000));
            Assert.Equal(LoginResult.Failure, refused.Result);

            login.Password = StandInFixture.Password;
            // The right password gives Success with the fixture server's user id.
            login.LoginCommand.Execute(null);
            Assert.True(attempts.TryTake(out var accepted, 10000));
            Assert.Equal(LoginResult.Success, accepted.Result);
            Assert.Equal(standIn.Server.SignIn.UserId, accepted.UserId);

            // a page built at start-up signs in from the refresh token the first sign-in stored
            var start = Page(true);
            // The start-up page raises its own attempt without any command, reporting the same
            // user id.
            Assert.True(attempts.TryTake(out var restored, 10000));
            Assert.Equal(LoginResult.Success, restored.Result);
            Assert.Equal(standIn.Server.SignIn.UserId, restored.UserId);

            // after log-out there is no stored token, so a new start-up page does nothing
            start.Deauth();
            Page(true);
            // One second without an attempt shows that nothing was tried.
            Assert.False(attempts.TryTake(out _, 1000));
            // The wrong-password error was already taken above, so no other error arrived.
            Assert.Empty(errors);
        }

        [Fact]
        public void PlainParametersExportTheirValuesAsTheModelsParameterTypesTake()
        {
            var container = Start();
            var factory = container.Resolve<IParamViewModelTypedFactory>();
            // Three choices with values 0, 1 and 2; the check list wraps the same choices, all
            // unchecked.
            var choices = new List<SdValueListItem> { new SdValueListItem("a", 0), new SdValueListItem("b", 1), new SdValueListItem("c", 2) };
            var checks = choices.Select(c => new SdCheckListItem(c, false)).ToList();
            // The Param family exports plain string values rather than sdTF.
            var fam = ParamTypeFamily.Param;
            var time = new DateTime(2024, 5, 6, 7, 8, 9);

            var integer = factory.CreateIntegerInputParam(Guid.NewGuid(), default(Guid), "Count", "", Always, 0, Item, fam, 0);
            var number = factory.CreateNumberInputParam(Guid.NewGuid(), default(Guid), "Width", "", Always, 1, Item, fam, 0d, double.PositiveInfinity, 4, 0d, "");
            // A slider from 0 to 90 at 45, which it exports unchanged.
            var slider = factory.CreateSliderParam(Guid.NewGuid(), default(Guid), "Angle", "", Always, 2, fam, 0, 90, 1, 45);
            var boolean = factory.CreateBooleanParam(Guid.NewGuid(), default(Guid), "Open", "", Always, 3, Item, fam, false);
            var text = factory.CreateTextInputParam(Guid.NewGuid(), default(Guid), "Label", "", Always, 4, Item, fam, 140, null);
            var valueList = factory.CreateValueListParam(Guid.NewGuid(), default(Guid), "Shape", "", Always, choices, 5, fam, 0);
            var checkList = factory.CreateCheckListParam(Guid.NewGuid(), default(Guid), "Holes", "", Always, checks, 6, fam);
            var colour = factory.CreateColorInputParam(Guid.NewGuid(), default(Guid), "Tint", "", Always, 7, Item, fam, Color.Black);
            var date = factory.CreateTimeInputParam(Guid.NewGuid(), default(Guid), "Due", "", Always, 8, Item, fam, DateTime.MinValue);
            // The domain's value is read back, but it has no entry in types and is not exported.
            var domain = factory.CreateDomainInputParam(Guid.NewGuid(), default(Guid), "Span", "", Always, 9, Item, fam, 0, 10, 1, new Interval(2, 5));
            Assert.Equal(new Interval(2, 5), ((DomainInputParamViewModel)domain).Value);
            // Each view model is paired with the type the model declares for its guid; a view
            // model whose guid is missing there exports null, as the last assert shows.
            var types = new Dictionary<IBaseParamViewModel, ParameterTypeEnum>
            {
                { integer, ParameterTypeEnum.Int }, { number, ParameterTypeEnum.Float }, { slider, ParameterTypeEnum.Even },
                { boolean, ParameterTypeEnum.Bool }, { text, ParameterTypeEnum.String }, { valueList, ParameterTypeEnum.StringList },
                { checkList, ParameterTypeEnum.StringList }, { colour, ParameterTypeEnum.Color }, { date, ParameterTypeEnum.Time },
            };
            // Model data holding only these nine parameters, keyed by guid string.
            var modelData = new GeometryBackendResultDto
            {
                Parameters = types.ToDictionary(t => t.Key.Guid.ToString(), t => new GeometryBackendParameterDto { Id = t.Key.Guid.ToString(), Type = t.Value })
            };
            // A context carrying only the geometry client and the model data.
            var context = new GeometryBackendContext(null, container.Resolve<IGeometryBackendClient>(), null, null, null, null, null, null, modelData, null);
            var util = container.Resolve<IGeometryBackendUtil>();

            // a text without a value leaves the model's default
            Assert.Null(text.Export(util, context));

            var changed = new List<string>();
            // Setting the integer raises PropertyChanged exactly once, for Value.
            integer.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            ((IntegerInputParamViewModel)integer).Value = 7;
            Assert.Equal(new[] { "Value" }, changed);
            ((NumberInputParamViewModel)number).Value = 12;
            ((BooleanParamViewModel)boolean).Value = true;
            ((TextInputParamViewModel)text).Value = "A1";
            ((ValueListParamViewModel)valueList).SelectedItem = choices[2];
            // Checks items 0 and 2, which export below as 0,2.
            checks[0].IsChecked = checks[2].IsChecked = true;
            ((ColorInputParamViewModel)colour).Value = Color.FromArgb(0x80, 255, 0, 0);
            ((TimeInputParamViewModel)date).Value = time;

            // Exports keep the ids and the order of types.
            var exported = types.Keys.Select(vm => vm.Export(util, context)).ToList();
            Assert.Equal(types.Keys.Select(vm => vm.Guid.ToString()), exported.Select(d => d.Id));
            // The colour with alpha 0x80 and red 255 is written as red, green, blue, then alpha,
            // giving 0xff000080; the value list gives the selected item's value 2.
            Assert.Equal(new[] { "7", "12", "45", "True", "A1", "2", "0,2", "0xff000080", time.ToString() }, exported.Select(d => d.StringValue));

            // a parameter the model does not have is not sent
            var other = factory.CreateIntegerInputParam(Guid.NewGuid(), default(Guid), "Other", "", Always, 10, Item, fam, 1);
            // A parameter that the model does not declare exports null.
            Assert.Null(other.Export(util, context));
        }

        [Fact]
        public void SdtfParametersExportAnSdtfAssetThatFreshViewModelsAbsorb()
        {
            var container = Start();
            var factory = container.Resolve<IParamViewModelTypedFactory>();
            // The SdtfParam family sends values as sdTF streams.
            var fam = ParamTypeFamily.SdtfParam;
            // Fixed ids, so the fresh view models can match the exported chunks by guid.
            var ids = Enumerable.Range(0, 8).Select(_ => Guid.NewGuid()).ToArray();
            // An Interval2 of 0 to 1 and 2 to 3, built by the custom type factory.
            var interval = container.Resolve<ISdTfCustomTypeFactory>().CreateInterval2(0, 1, 2, 3);
            var picture = new Bitmap(2, 1);
            // One red pixel at (1, 0) checks that the picture survives the round trip.
            picture.SetPixel(1, 0, Color.Red);
            // Two objects with values 1.5 and 2.5 and no attributes.
            var hyperObjects = new IHyperObject[] { new HyperObject(1.5, null), new HyperObject(2.5, null) };
            // the dashboard's view models of an sdTF parameter: once with a value, once fresh
            IBaseParamViewModel[] Create(bool withValues) => new IBaseParamViewModel[]
            {
                factory.CreateIntegerInputParam(ids[0], default(Guid), "Count", "", Always, 0, Item, fam, int.MinValue, int.MaxValue, withValues ? 7 : 0, "asset"),
                factory.CreateNumberInputParam(ids[1], default(Guid), "Width", "", Always, 1, Item, fam, withValues ? 2.5 : 0),
                factory.CreateBooleanParam(ids[2], default(Guid), "Open", "", Always, 2, Item, fam, withValues),
                factory.CreateTextInputParam(ids[3], default(Guid), "Label", "", Always, 3, Item, fam, 140, withValues ? "A1" : "", "asset"),
                factory.CreateColorInputParam(ids[4], default(Guid), "Tint", "", Always, 4, Item, fam, withValues ? Color.FromArgb(0x80, 255, 0, 0) : Color.Empty),
                factory.CreateDomain2DInputParam(ids[5], default(Guid), "Range", "", Always, 5, Item, fam, 0, 10, 0, 10, 1, withValues ? interval : null),
                factory.CreateGeometryInputParam(ParamTypeCodes.Point, ids[6], default(Guid), "Points", "", Always, 6, SdStructure.List, fam, null, withValues ? hyperObjects : null, "asset"),
                factory.CreateImageInputParam(ids[7], default(Guid), "Picture", "", Always, () => picture, 7, Item, fam, "*.png", int.MaxValue, null, "asset"),
            };

            // The image view model only receives a picture getter; its load command is run before
            // export.
            var withValues = Create(true);
            ((ImageInputParamViewModel)withValues[7]).LoadImageCommand.Execute(null);
            // sdTF exports need no util or context; each one is SdtfParameterData in namespace
            // pub, with the value in Stream and StringValue left null.
            var exported = withValues.Select(vm => vm.Export(null, null)).Cast<SdtfParameterData>().ToList();
            Assert.All(exported, d => Assert.Equal("pub", d.Namespace));
            Assert.All(exported, d => Assert.Null(d.StringValue));
            var assets = exported.Select(d => container.Resolve<ISdDtfReader>().ReadFromStream(d.Stream));
            // One chunk wrapper for each chunk across all the read assets.
            var chunks = container.Resolve<ISdtfUtils>().CreateChunkWrappers(assets).ToList();

            var fresh = Create(false);
            // a value given as null stays null until absorbed
            Assert.Null(((Domain2DInputParamViewModel)fresh[5]).Value);
            // Each fresh view model absorbs the one chunk whose id or name matches its own.
            foreach (var vm in fresh)
                vm.Absorb(chunks.Single(c => c.MatchesIdOrName(vm.Guid.ToString(), vm.Name)));
            Assert.Equal(7, ((IntegerInputParamViewModel)fresh[0]).Value);
            Assert.Equal(2.5, ((NumberInputParamViewModel)fresh[1]).Value);
            Assert.True(((BooleanParamViewModel)fresh[2]).Value);
            Assert.Equal("A1", ((TextInputParamViewModel)fresh[3]).Value);
            // Compared by ARGB, since Color equality also compares other state such as the name.
            Assert.Equal(Color.FromArgb(0x80, 255, 0, 0).ToArgb(), ((ColorInputParamViewModel)fresh[4]).Value.ToArgb());
            Assert.Equal(interval, ((Domain2DInputParamViewModel)fresh[5]).Value);
            // The geometry list comes back with its objects in order.
            Assert.Equal(new object[] { 1.5, 2.5 }, ((GeometryInputParamViewModel)fresh[6]).Value.Select(h => h.Object));
            Assert.Equal(Color.Red.ToArgb(), ((ImageInputParamViewModel)fresh[7]).Value.GetPixel(1, 0).ToArgb());
            // DefaultAssetUrl is the one given at creation.
            Assert.Equal("asset", fresh[0].DefaultAssetUrl);
        }

        [Fact]
        public async Task ExportedValuesComputeOnTheGeometryBackEndAndTheSdtfOutputIsAbsorbed()
        {
            var container = Start();
            var sdk = container.Resolve<ITalvoNorTypedFactory>();
            var auth = sdk.CreateAuthenticationClient("ElviDexTests");
            // Signs in as the fixture's user before any back-end call.
            await auth.Authenticate(StandInFixture.User, StandInFixture.Password);
            var geometry = container.Resolve<IGeometryBackendClient>();
            var util = container.Resolve<IGeometryBackendUtil>();
            // A fixed name in the temp folder, rewritten on every run with a minimal archive to
            // upload.
            var file = Path.Combine(Path.GetTempPath(), "privador-bracket.ghx");
            File.WriteAllText(file, "<Archive name=\"bracket\" />");
            var platform = sdk.CreatePlatformClient(auth);
            var model = await geometry.CreateAndUploadModel(platform, new ModelCreateDto { Title = "Bracket", Visibility = VisibilityEnum.Private }, file, true);
            // the dashboard's session
            var context = await geometry.GetSessionContext(model.PlatformModelId, platform, null);
            // The model must have exactly one Float and one sMesh parameter, or Single throws.
            var parameters = context.ModelData.Parameters.Values;
            var length = parameters.Single(p => p.Type == ParameterTypeEnum.Float);
            var shape = parameters.Single(p => p.Type == ParameterTypeEnum.sMesh);

            // the dashboard's inputs for the model's parameters, as its parser builds them
            var factory = container.Resolve<IParamViewModelTypedFactory>();
            // The length is sent as the plain value 7, and the shape as sdTF holding one object,
            // the string mesh, with the parameter's default value or an empty asset url.
            var inputs = new IBaseParamViewModel[]
            {
                factory.CreateNumberInputParam(Guid.Parse(length.Id), default(Guid), length.Name, "", Always, 0, Item, ParamTypeFamily.Param, 7),
                factory.CreateGeometryInputParam(ParamTypeCodes.Mesh, Guid.Parse(shape.Id), default(Guid), shape.Name, "", Always, 1, Item, ParamTypeFamily.SdtfParam, null, new[] { new HyperObject("mesh", null) }, shape.Defval ?? ""),
            };
            // Exports all inputs, uploads them, and converts the upload result into the parameters
            // ComputeOutputs takes.
            var uploaded = await context.GeometryBackendClient.UploadSdtfAsset(context, inputs.Select(vm => vm.Export(util, context)).ToList());
            var result = await geometry.ComputeOutputs(context, geometry.ConvertParameterData(uploaded), 100000);
            // The single txt output must start with Length=7, the plain value that was sent.
            var text = geometry.GetAllOutputAssetsForFormat(context, result, "txt").Single();
            using (var reader = new StreamReader(await text.GetStream()))
                Assert.StartsWith("Length=7\n", reader.ReadToEnd());

            // the back end gives the shape's sdTF back as an output; a view model of that chunk takes its value
            var streams = await Task.WhenAll(geometry.GetAllOutputAssetsForFormat(context, result, "sdtf").Select(a => a.GetStream()));
            // A disabled view model named Result for the shape's id and with no value; matching by
            // id or name lets the id find the output chunk.
            var output = factory.CreateGeometryInputParam(ParamTypeCodes.Mesh, Guid.Parse(shape.Id), default(Guid), "Result", "", SdParamDisplayMode.Disabled, 0, Item, ParamTypeFamily.SdtfParam, null, null, "");
            output.Absorb(container.Resolve<ISdtfUtils>().CreateChunkWrappers(streams).Single(c => c.MatchesIdOrName(output.Guid.ToString(), output.Name)));
            // The back end returns the mesh object that was sent in.
            Assert.Equal("mesh", ((GeometryInputParamViewModel)output).Value.Single().Object);
        }

        [Fact]
        public void CheckListTakesItsCheckedItemsFromAnSdtfChunk()
        {
            var container = Start();
            var factory = container.Resolve<IParamViewModelTypedFactory>();
            var fam = ParamTypeFamily.SdtfParam;
            var id = Guid.NewGuid();
            // Builds items c0, c1 and so on, with values 0, 1 and so on and the given checked
            // states.
            List<SdCheckListItem> Items(params bool[] isChecked) => isChecked.Select((c, i) => new SdCheckListItem(new SdValueListItem("c" + i, i), c)).ToList();

            // Exports the checked states true, false, true as an sdTF stream.
            var data = (SdtfParameterData)factory.CreateCheckListParam(id, default(Guid), "Holes", "", Always, Items(true, false, true), 0, fam).Export(null, null);
            var chunk = container.Resolve<ISdtfUtils>().CreateChunkWrappers(new[] { data.Stream }).Single();
            var items = Items(false, true, false);
            // Absorbing sets the states on the items list itself, because the view model was built
            // on those objects.
            factory.CreateCheckListParam(id, default(Guid), "Holes", "", Always, items, 0, fam).Absorb(chunk);
            Assert.Equal(new[] { true, false, true }, items.Select(i => i.IsChecked));
        }
    }
}
