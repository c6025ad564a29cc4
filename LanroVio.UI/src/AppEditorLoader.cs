namespace LanroVio.UI
{
    using System.Linq;

    using Castle.Windsor;
    using Castle.Windsor.Installer;

    using ElviDex.Common.Container;
    using ElviDex.Public.Grasshopper;
    using ElviDex.Public.InstanceInfo;

    using Grasshopper;
    using Grasshopper.Kernel;

    using LanroVio.ViewModels;

    using TalviRix;

    /// <summary>
    /// The App Editor's start: Grasshopper runs PriorityLoad when it loads this assembly. It builds
    /// the editor's container, resolves the editor window and hands it every Grasshopper document.
    /// </summary>
    public class AppEditorLoader : GH_AssemblyPriority
    {
        /// <summary>
        /// The assemblies the editor resolves from, installed by name in this order.
        /// </summary>
        public static readonly string[] Assemblies =
        {
            "SdCommonLib", "SdPublicLib", "SdTfLib", "SdRhTfLib", "SdGhPublicLib", "TalviRix", "TalvoNor",
            "PrivaDor.ViewModels", "SdRhinoClient", "LanroVio.ViewModels", "LanroVio.UI"
        };

        private static IIocContainer Container_;

        public override GH_LoadingInstruction PriorityLoad()
        {
            var windsorContainer = new WindsorContainer();
            // The installer assembly goes in first: it registers the IIocContainer resolved next.
            windsorContainer.Install(FromAssembly.Named("SdContainerCastleWindsor"));
            Container_ = windsorContainer.Resolve<IIocContainer>();
            Container_.SetContainer(windsorContainer);
            foreach (var name in Assemblies)
                Container_.InstallFromAssembly(name);
            Container_.RegisterTypedFactories();
            Container_.ResolveLateDependencies();

            // A headless worker has no editor: the editor instance leaves its collections and
            // clients unset there.
            if (Container_.Resolve<IInstanceInfoPublic>().RunningInHeadlessElviDexWorkerMode)
                return GH_LoadingInstruction.Proceed;

            var editor = Container_.Resolve<IAppEditor>().EditorInstance;
            editor.WriteToDocumentInvoked += (sender, e) => WriteToDocument(((ReadWriteEventArgs)e).Dataframe);
            editor.TabSelected += (sender, e) =>
                Instances.ActiveCanvas.Document = editor.FetchGrasshopperDocument(((TabSelectedEventArgs)e).TabGuid);

            foreach (var doc in Instances.DocumentServer)
                editor.AddDefinition(doc);
            Instances.DocumentServer.DocumentAdded += (server, doc) => editor.AddDefinition(doc);
            Instances.DocumentServer.DocumentRemoved += (server, doc) => editor.RemoveDefinition(doc);

            editor.Show();
            return GH_LoadingInstruction.Proceed;
        }

        /// <summary>
        /// Stores the metadata in the hidden dataframe parameter of the selected tab's document (put
        /// on the canvas when the tab is selected), where reading the document finds it again.
        /// </summary>
        private static void WriteToDocument(SdDefinitionDataframe dataframe)
        {
            var doc = Instances.ActiveCanvas?.Document;
            if (doc == null)
                return;

            var param = doc.Objects.OfType<ElviDexDataframeParam>().FirstOrDefault();
            if (param == null)
            {
                param = new ElviDexDataframeParam();
                doc.AddObject(param, false, int.MaxValue);
            }

            var stored = param.PersistentData.FirstOrDefault();
            if (stored == null)
                param.PersistentData.Append(new GH_SdDataframe(dataframe));
            else
                stored.Value = dataframe;
        }
    }
}
