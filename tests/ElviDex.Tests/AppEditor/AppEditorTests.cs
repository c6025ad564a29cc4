using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using ElviDex.Common.Container;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.SDK.Util;
using ElviDex.Tests.Container;
using ElviDex.Tests.Sdk;
using ElviDex.Tests.TormeTo;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using LanroVio.UI;
using LanroVio.ViewModels;
using PrivaDor.ViewModels;
using Rhino;
using TalviRix;
using TalviRix.Enums;
using TalviRix.Models;
using TalviRix.Pipeline;
using Xunit;

namespace ElviDex.Tests.AppEditor
{
    /// <summary>
    /// The App Editor's jobs that run without WPF, in the container its start builds. The
    /// per-document view model (tabs, vetting, the upload's default values) holds WPF fields and
    /// does not load under Mono.
    /// </summary>
    [Collection("SdkSettings")]
    public class AppEditorTests : IDisposable
    {
        private readonly StandInFixture standIn;
        /// <summary>
        /// Holds each editor resolved through Editor so Dispose can stop its monitor; editors
        /// resolved straight from the container are not tracked.
        /// </summary>
        private readonly List<IEditorInstance> editors = new List<IEditorInstance>();

        public AppEditorTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        private IIocContainer Start()
        {
            // nothing stored, so the login page does not sign in by itself
            standIn.Settings.ClearSdkRegistryKeyValue("", "RefreshToken");
            return ContainerTests.Start(AppEditorLoader.Assemblies);
        }

        private IEditorInstance Editor(IIocContainer container)
        {
            var editor = container.Resolve<IEditorInstance>();
            editors.Add(editor);
            return editor;
        }

        /// <summary>
        /// An editor watches the stored refresh token and refreshes with it; one left running would
        /// spend the tokens of the tests after it.
        /// </summary>
        public void Dispose()
        {
            // The monitor is reached by reflection through the private field _monitor. GetField
            // returns null when no such field exists, and the GetValue call then throws. A null
            // value, or one that is not an IRegistryMonitor, is skipped by the as and ?. pair.
            foreach (var editor in editors)
                (editor.GetType().GetField("_monitor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor) as IRegistryMonitor)?.Stop();
        }

        private static void LogIn(IEditorInstance editor)
        {
            // The cast ties LogIn to LoginPageViewModel. After the command runs with the fixture's
            // credentials, WaitFor polls IsLoggedIn, so the caller goes on only once the editor
            // counts as signed in.
            var page = (LoginPageViewModel)editor.LoginPageVM;
            page.Username = StandInFixture.User;
            page.Password = StandInFixture.Password;
            page.LoginCommand.Execute(null);
            TormeToTests.WaitFor(() => editor.IsLoggedIn);
        }

        [Fact]
        public void EditorSignsInWithThePipelinesClientAndLogsOut()
        {
            var container = Start();
            var editor = Editor(container);
            // The editor's authentication client must carry the pipeline's client id. IsLoggedIn
            // starts false because Start cleared the refresh token.
            Assert.Equal(container.Resolve<IPlatformPipeline>().ClientId, editor.PlatformClient.AuthenticationClient.ClientId);
            Assert.False(editor.IsLoggedIn);

            LogIn(editor);
            Assert.True(editor.PlatformClient.AuthenticationClient.IsAuthenticated);

            var page = editor.LoginPageVM;
            editor.LogOutCommand.Execute(null);
            Assert.False(editor.IsLoggedIn);
            Assert.False(editor.PlatformClient.AuthenticationClient.IsAuthenticated);
            // Logging out replaces the login page view model, so the page held from before is no
            // longer the editor's.
            Assert.NotSame(page, editor.LoginPageVM);
        }

        [Fact]
        public async Task UploadCreatesUploadsAndChecksTheModel()
        {
            var container = Start();
            var editor = Editor(container);
            LogIn(editor);
            // The arguments are absolute, relative and angle tolerance, then units, as the round
            // trip below shows with 0.001, 0.01 and 0.5. An empty Grasshopper document saved to a
            // unique temp file is the uploaded model.
            var dataframe = container.Resolve<IAppEditorViewModelTypedFactory>().CreateSdDefinitionDataframeViewModel(0.01, 0.1, 1, UnitSystem.Millimeters);
            dataframe.AppName = "Upload chair";
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gh");
            Assert.True(new GH_DocumentIO(new GH_Document()).SaveQuiet(path));

            var context = await editor.SubmitNewModelRequest(dataframe.ToSdCreateModelRequest("Upload chair.gh"), path);
            var model = standIn.Server.Platform.Find("models", context.PlatformModelId);
            Assert.Equal("Upload chair", (string)model["title"]);
            Assert.Equal("gh", (string)model["ftype"]);
            Assert.Equal("unlisted", (string)model["visibility"]);

            var checkedModel = await editor.WatchUploadProcess(context);
            var status = SdModelStatusUtil.FromModelStatusEnum(checkedModel.Model.Status);
            // a checked model is the one ContinueUpload has activated (FinalizeModelUpload awaits the
            // WPF dispatcher, which Mono lacks)
            Assert.Equal(SdModelStatus.Confirmed, status);
            File.Delete(path);
        }

        [Fact]
        public void MetadataIsWrittenIntoTheSelectedTabsDocument()
        {
            var parsing = Start().Resolve<IGhInputParsing>();
            var (one, other) = (new GH_Document(), new GH_Document());
            var canvas = Instances.ActiveCanvas;
            // The canvas shows the other document while WriteToDocument runs, and finally puts the
            // previous canvas back for later tests.
            Instances.ActiveCanvas = new GH_Canvas { Document = other };
            try
            {
                var dataframe = new SdDefinitionDataframe { AppName = "Stool", DocumentName = one.DisplayName };
                // WriteToDocument is private and static, so it is reached by reflection. The
                // dataframe names the first document, yet the asserts expect the metadata in the
                // canvas's document and none in the named one.
                typeof(AppEditorLoader).GetMethod("WriteToDocument", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { dataframe });
            }
            finally
            {
                Instances.ActiveCanvas = canvas;
            }
            Assert.Equal("Stool", parsing.ReadGrasshopperDocumentMetadata(other).AppName);
            Assert.Null(parsing.ReadGrasshopperDocumentMetadata(one).AppName);
        }

        [Fact]
        public void DataframeKeepsItsMetadataThroughADataframe()
        {
            var factory = Start().Resolve<IAppEditorViewModelTypedFactory>();
            var dataframe = factory.CreateSdDefinitionDataframeViewModel(0.001, 0.01, 0.5, UnitSystem.Feet);
            Assert.Equal(UnitSystem.Feet, dataframe.SelectedUnitSystem.UnitSystem);
            Assert.Equal((int)UnitSystem.Feet, dataframe.UnitSystem);
            dataframe.AppName = "Stool";
            dataframe.AppDescription = "Three legs";
            var group = Guid.NewGuid();
            dataframe.InputGroups = new Dictionary<Guid, SdIoGroupInfo> { [group] = new SdIoGroupInfo { Guid = group, Name = "Legs" } };
            dataframe.OutputGroups = new Dictionary<Guid, SdIoGroupInfo>();

            // The copy starts from different values (1, 1, 1, metres), so the asserts pass only if
            // FromDataframe overwrote each one.
            var copy = factory.CreateSdDefinitionDataframeViewModel(1, 1, 1, UnitSystem.Meters);
            copy.FromDataframe(dataframe.ToDataframe());
            Assert.Equal(("Stool", "Three legs"), (copy.AppName, copy.AppDescription));
            Assert.Equal((0.001, 0.01, 0.5), (copy.AbsoluteTolerance, copy.RelativeTolerance, copy.AngleTolerance));
            Assert.Equal(UnitSystem.Feet, copy.SelectedUnitSystem.UnitSystem);
            Assert.Equal(dataframe.SelectedUnitIndex, copy.SelectedUnitIndex);
            Assert.Equal("Legs", copy.InputGroups[group].Name);
        }
    }
}
