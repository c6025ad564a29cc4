/*
 * Tracks which open Grasshopper documents contain the platform's components, builds a definition
 * view model for each one and shows them as tabs, and relays read and write requests from those
 * view models through its own events. DocumentRegistry and SdDefinitions are kept in step: the
 * registry maps every watched document to its view model, or to null when the document has none of
 * the components, and the collection holds only the non-null view models in tab order. Document
 * object events add or remove tabs as components appear or disappear. The class also owns the
 * login state and the platform and geometry clients. Model publishing runs in three calls made in
 * order: SubmitNewModelRequest, WatchUploadProcess, then FinalizeModelUpload.
 */
using Grasshopper.Kernel;
using MaterialDesignThemes.Wpf;
using ElviDex.Common.Container;
using ElviDex.Public.InstanceInfo;
using ElviDex.Public.Interfaces.Grasshopper.IO;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.Factory;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.Util;
using ElviDexMVVM;
using PrivaDor.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalviRix;
using TalviRix.Enums;
using TalviRix.Pipeline;
using System.Windows.Threading;
using ElviDex.Public.Model;
using Rhino.Geometry;
using Grasshopper;
using SDK = ElviDex.SDK;
using ModelStatusEnum = ElviDex.SDK.PlatformBackend.DTO.ModelStatusEnum;
using Task = System.Threading.Tasks.Task;

namespace LanroVio.ViewModels
{
    /// <summary>
    /// Most properties raise a change notification only when the new value differs from the stored
    /// one, so assigning the same value again produces no event for bindings.
    /// </summary>
    public class EditorInstanceSingleton : BaseViewModel, IEditorInstance
    {
        #region Public Property Declarations

        #region IsWindowVisible
        private bool _IsWindowVisible;
        /// <summary>
        /// Set to true by Show and to false by Hide, which the ShowCommand and HideCommand relay
        /// commands call.
        /// </summary>
        public bool IsWindowVisible
        {
            get { return _IsWindowVisible; }
            set
            {
                if (_IsWindowVisible == value)
                    return;
                _IsWindowVisible = value;
                RaisePropertyChanged("IsWindowVisible");
            }
        }
        #endregion

        #region IsLoggedIn
        private bool _IsLoggedIn;
        /// <summary>
        /// Becomes true only in the LoginAttempted handler after a successful, authenticated login,
        /// and false again in LogOut.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _IsLoggedIn; }
            set
            {
                if (_IsLoggedIn == value)
                    return;
                _IsLoggedIn = value;
                RaisePropertyChanged("IsLoggedIn");
            }
        }
        #endregion

        #region LogoutCommand
        private ICommand _LogOutCommand;
        public ICommand LogOutCommand
        {
            get { return _LogOutCommand; }
            set
            {
                if (Equals(_LogOutCommand, value))
                    return;
                _LogOutCommand = value;
                RaisePropertyChanged("LogOutCommand");
            }
        }
        #endregion

        #region HideCommand
        private ICommand _HideCommand;
        public ICommand HideCommand
        {
            get { return _HideCommand; }
            set
            {
                if (Equals(_HideCommand, value))
                    return;
                _HideCommand = value;
                RaisePropertyChanged("HideCommand");
            }
        }
        #endregion

        #region ShowCommand
        private ICommand _ShowCommand;
        public ICommand ShowCommand
        {
            get { return _ShowCommand; }
            set
            {
                if (Equals(_ShowCommand, value))
                    return;
                _ShowCommand = value;
                RaisePropertyChanged("ShowCommand");
            }
        }
        #endregion

        #region HasOpenDocuments
        private bool _HasOpenDocuments;
        /// <summary>
        /// Recomputed by Definitions_CollectionChanged on every change to the collection hooked in
        /// the constructor, so it is true while at least one tab exists.
        /// </summary>
        public bool HasOpenDocuments
        {
            get { return _HasOpenDocuments; }
            set
            {
                if (_HasOpenDocuments == value)
                    return;
                _HasOpenDocuments = value;
                RaisePropertyChanged("HasOpenDocuments");
            }
        }
        #endregion

        #region SdDefinitions
        private ObservableCollection<IDefinitionViewModel> _SdDefinitions;
        public ObservableCollection<IDefinitionViewModel> SdDefinitions
        {
            get { return _SdDefinitions; }
            // ActiveDefinition is also notified here because it is read from this collection at
            // the current tab index.
            set
            {
                if (Equals(_SdDefinitions, value))
                    return;
                _SdDefinitions = value;
                RaisePropertyChanged("ActiveDefinition");
                RaisePropertyChanged("SdDefinitions");
            }
        }
        public event EventHandler ReadFromDocumentInvoked;
        /// <summary>
        /// Forwards the arguments a definition view model raised; with no subscribers the null
        /// check means nothing happens.
        /// </summary>
        public void OnReadFromDocumentInvoked(ReadWriteEventArgs e)
        {
            if (ReadFromDocumentInvoked != null)
                ReadFromDocumentInvoked(this, e);
        }
        #endregion

        #region ActiveTabIndex

        /// <summary>
        /// Wraps the backing field so that every write from the public ActiveTabIndex setter also
        /// raises notifications for ActiveTabIndex and ActiveDefinition.
        /// </summary>
        private int _activeTabIndex
        {
            get
            {
                return _ActiveTabIndex;
            }
            set
            {
                if (_ActiveTabIndex == value)
                    return;
                _ActiveTabIndex = value;
                RaisePropertyChanged("ActiveTabIndex");
                RaisePropertyChanged("ActiveDefinition");
                RaisePropertyChanged("_activeTabIndex");
            }
        }

        private int _ActiveTabIndex;
        /// <summary>
        /// The getter reads through the private wrapper, so both members always report the same
        /// value.
        /// </summary>
        public int ActiveTabIndex
        {
            get { return _activeTabIndex; }
            set
            {
                if (ActiveTabIndex == value)
                    return;
                _activeTabIndex = value;
                // Set the ActiveDefinition to the Definition at that tab index. 
                // this will update the UI (inputs and outputs)
                if (_activeTabIndex >= 0 && SdDefinitions.Count > _activeTabIndex)
                {
                    IDefinitionViewModel activeDef = SdDefinitions[_activeTabIndex];
                    // Listeners receive the definition's RuntimeGuid and can map it back to its
                    // document with FetchGrasshopperDocument.
                    OnTabSelected(new TabSelectedEventArgs(activeDef.RuntimeGuid));
                    // ActiveDefinition is read from SdDefinitions at the new index, so here it is
                    // the same view model as activeDef. The PropertyChanged handler in this class
                    // also redraws when it sees an ActiveTabIndex notification.
                    ActiveDefinition.RedrawInputs();
                    ActiveDefinition.RedrawOutputs();
                }
                // Raised even when the index is out of range, for example -1 or a value past the
                // last tab, so bindings refresh to a null ActiveDefinition.
                RaisePropertyChanged("ActiveDefinition");
                RaisePropertyChanged("ActiveTabIndex");
            }
        }
        #endregion

        #region LoginPageVM
        private ILoginPageViewModel _LoginPageVM;
        public ILoginPageViewModel LoginPageVM
        {
            get { return _LoginPageVM; }
            set
            {
                if (Equals(_LoginPageVM, value))
                    return;
                _LoginPageVM = value;
                RaisePropertyChanged("LoginPageVM");
            }
        }
        #endregion

        #region MessageQueue
        private SnackbarMessageQueue _MessageQueue;
        public SnackbarMessageQueue MessageQueue
        {
            get { return _MessageQueue; }
            set
            {
                if (Equals(_MessageQueue, value))
                    return;
                _MessageQueue = value;
                RaisePropertyChanged("MessageQueue");
            }
        }
        #endregion

        #region ActiveDefinition
        public IDefinitionViewModel ActiveDefinition
        {
            get
            {
                // Derived only from the tab index: with three definitions, index 1 returns the
                // second one, while index 3 or -1 returns null, as does an empty or null
                // collection.
                if (SdDefinitions != null && ActiveTabIndex < SdDefinitions.Count && SdDefinitions.Count > 0 && ActiveTabIndex >= 0)
                {
                    return SdDefinitions[ActiveTabIndex];
                }
                return null;
            }
            set
            {
                // Test for equality and abort if this is the case
                if (Equals(ActiveDefinition, value))
                    return;
                // Nothing is stored, because the getter always reads from the tab index; to change
                // the active definition, set ActiveTabIndex or call SetTabIndex.
                RaisePropertyChanged("ActiveDefinition");
            }
        }
        #endregion

        #region InputParsingService

        private IGhInputParsing _InputParsingService;
        private IGhInputParsing InputParsingService
        {
            get { return _InputParsingService; }
            set
            {
                if (Equals(_InputParsingService, value))
                    return;
                _InputParsingService = value;
                RaisePropertyChanged("InputParsingService");
            }
        }
        #endregion

        #region InstanceInfoPublic

        private IInstanceInfoPublic _InstanceInfoPublic;
        public IInstanceInfoPublic InstanceInfoPublic
        {
            get { return _InstanceInfoPublic; }
            set
            {
                if (Equals(_InstanceInfoPublic, value))
                    return;
                _InstanceInfoPublic = value;
                RaisePropertyChanged("InstanceInfoPublic");
            }
        }
        #endregion

        #region DocumentRegistry

        /// <summary>
        /// A document is a key here once AddDefinition has seen it and its object events are
        /// attached. The value is its view model, or null while the document has none of the
        /// platform's components.
        /// </summary>
        private Dictionary<GH_Document, IDefinitionViewModel> _DocumentRegistry;
        public Dictionary<GH_Document, IDefinitionViewModel> DocumentRegistry
        {
            get { return _DocumentRegistry; }
            set
            {
                if (Equals(_DocumentRegistry, value))
                    return;
                _DocumentRegistry = value;
                RaisePropertyChanged("DocumentRegistry");
            }
        }


        #endregion

        private IViewModelTypedFactory _Factory;
        private IViewModelTypedFactory Factory
        {
            get { return _Factory; }
            set
            {
                if (Equals(_Factory, value))
                    return;
                _Factory = value;
                RaisePropertyChanged("Factory");
            }
        }

        private ISharedPageViewModelTypedFactory _SharedPageViewModelTypedFactory;
        private ISharedPageViewModelTypedFactory SharedPageViewModelTypedFactory
        {
            get { return _SharedPageViewModelTypedFactory; }
            set
            {
                if (Equals(_SharedPageViewModelTypedFactory, value))
                    return;
                _SharedPageViewModelTypedFactory = value;
                RaisePropertyChanged("SharedPageViewModelTypedFactory");
            }
        }

        private IAuthenticationClient _AuthenticationClient;
        private IAuthenticationClient AuthenticationClient
        {
            get { return _AuthenticationClient; }
            set
            {
                if (Equals(_AuthenticationClient, value))
                    return;
                _AuthenticationClient = value;
                RaisePropertyChanged("AuthenticationClient");
            }
        }

        private ISdkEnvironment _SdkEnvironment;
        private ISdkEnvironment SdkEnvironment
        {
            get { return _SdkEnvironment; }
            set
            {
                if (Equals(_SdkEnvironment, value))
                    return;
                _SdkEnvironment = value;
                RaisePropertyChanged("SdkEnvironment");
            }
        }

        private IAuthenticationClientEnvironment _AuthenticationClientEnvironment;
        private IAuthenticationClientEnvironment AuthenticationClientEnvironment
        {
            get { return _AuthenticationClientEnvironment; }
            set
            {
                if (Equals(_AuthenticationClientEnvironment, value))
                    return;
                _AuthenticationClientEnvironment = value;
                RaisePropertyChanged("AuthenticationClientEnvironment");
            }
        }

        private IGeometryBackendClient _GeometryBackendClient;
        public IGeometryBackendClient GeometryBackendClient
        {
            get { return _GeometryBackendClient; }
            set
            {
                if (Equals(_GeometryBackendClient, value))
                    return;
                _GeometryBackendClient = value;
                RaisePropertyChanged("GeometryBackendClient");
            }
        }

        private IPlatformClient _PlatformClient;
        public IPlatformClient PlatformClient
        {
            get { return _PlatformClient; }
            private set
            {
                if (Equals(_PlatformClient, value))
                    return;
                _PlatformClient = value;
                RaisePropertyChanged("PlatformClient");
            }
        }

        private IPlatformPipeline _PlatformPipeline;
        private IPlatformPipeline PlatformPipeline
        {
            get { return _PlatformPipeline; }
            set
            {
                if (Equals(_PlatformPipeline, value))
                    return;
                _PlatformPipeline = value;
                RaisePropertyChanged("PlatformPipeline");
            }
        }

        /// <summary>
        /// Scope groups passed to every GeometryBackendClient.GetContext call in this class.
        /// </summary>
        private List<ModelTokenScopeEnum> _Scopes;
        private List<ModelTokenScopeEnum> Scopes
        {
            get { return _Scopes; }
            set
            {
                if (Equals(_Scopes, value))
                    return;
                _Scopes = value;
                RaisePropertyChanged("Scopes");
            }
        }

        /// <summary>
        /// Raises RegChanged, which is handled by RefreshTokenMonitor_RegChanged to refresh the
        /// access token when needed.
        /// </summary>
        private IRegistryMonitor _monitor;

        private IIocContainer _Container;
        private IIocContainer Container
        {
            get { return _Container; }
            set
            {
                if (Equals(_Container, value))
                    return;
                _Container = value;
                RaisePropertyChanged("Container");
            }
        }
        #endregion

        #region Public Events/Handlers

        public event EventHandler TabSelected;
        public void OnTabSelected(TabSelectedEventArgs e)
        {
            if (TabSelected != null)
                TabSelected(this, e);
        }

        public event EventHandler WriteToDocumentInvoked;
        public void OnWriteToDocumentInvoked(ReadWriteEventArgs e)
        {
            if (WriteToDocumentInvoked != null)
                WriteToDocumentInvoked(this, e);
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// InstanceInfoPublic must be resolved before the mode check. In headless worker mode
        /// nothing else is created, so the collections, commands, clients and login page stay null
        /// and members that use them must not be called.
        /// </summary>
        public EditorInstanceSingleton(IIocContainer container)
        {
            Container = container;
            Factory = Container.Resolve<IViewModelTypedFactory>();
            SharedPageViewModelTypedFactory = Container.Resolve<ISharedPageViewModelTypedFactory>();
            InstanceInfoPublic = Container.Resolve<IInstanceInfoPublic>();
            if (!InstanceInfoPublic.RunningInHeadlessElviDexWorkerMode)
            {
                SdDefinitions = new ObservableCollection<IDefinitionViewModel>();
                // Keeps HasOpenDocuments current. Only this collection instance is hooked, not any
                // collection assigned later through the setter.
                SdDefinitions.CollectionChanged += Definitions_CollectionChanged;
                DocumentRegistry = new Dictionary<GH_Document, IDefinitionViewModel>();
                HideCommand = new RelayCommand(Hide);
                ShowCommand = new RelayCommand(Show);
                LogOutCommand = new RelayCommand(LogOut);
                // Each snackbar message stays visible for three seconds.
                MessageQueue = new SnackbarMessageQueue(new TimeSpan(0, 0, 3));

                var sdkFactory = container.Resolve<ITalvoNorTypedFactory>();
                SdkEnvironment = container.Resolve<ISdkEnvironment>();
                AuthenticationClientEnvironment = container.Resolve<IAuthenticationClientEnvironment>();
                PlatformPipeline = container.Resolve<IPlatformPipeline>();
                InputParsingService = container.Resolve<IGhInputParsing>();

                // The order matters: the authentication client needs the pipeline's client id, and
                // the platform client is built on top of the authentication client.
                AuthenticationClient = sdkFactory.CreateAuthenticationClient(PlatformPipeline.ClientId);
                PlatformClient = sdkFactory.CreatePlatformClient(AuthenticationClient);
                GeometryBackendClient = container.Resolve<IGeometryBackendClient>();

                Scopes = new List<ModelTokenScopeEnum>() {
                    ModelTokenScopeEnum.GroupView,
                    ModelTokenScopeEnum.GroupOwner,
                    ModelTokenScopeEnum.GroupExport,
                };
                // Only LoginAttempted is hooked on this first login page; login pages created in
                // LogOut also get the AuthErrorThrown handler.
                LoginPageVM = SharedPageViewModelTypedFactory.CreateLoginPageViewModel(AuthenticationClient, true);
                LoginPageVM.LoginAttempted += LoginPageVM_LoginAttempted;
                // Listens to this object's own notifications so that tab changes trigger a redraw
                // of the active definition.
                PropertyChanged += EditorInstanceSingleton_PropertyChanged;

                var clientId = AuthenticationClient.ClientId;
                // The monitor is bound to the same client id as the authentication client whose
                // token it watches.
                _monitor = AuthenticationClientEnvironment.GetRefreshTokenMonitor(clientId);
                _monitor.RegChanged += RefreshTokenMonitor_RegChanged;
            }
        }

        #endregion

        #region Implementation
        public void Show()
        {
            IsWindowVisible = true;
        }

        public void Hide()
        {
            IsWindowVisible = false;
        }

        /// <summary>
        /// Registers a document and, if it holds the platform's components, creates its view model,
        /// adds it as a tab and relays its read and write events. A document without the components
        /// is still registered, with a null value, so the object event handlers can add it later.
        /// </summary>
        public void AddDefinition(GH_Document doc)
        {
            // Object event handlers are attached only the first time a document is seen, so
            // calling this again does not subscribe them twice.
            if (!DocumentRegistry.ContainsKey(doc))
            {
                doc.ObjectsAdded += Doc_ObjectsAdded;
                doc.ObjectsDeleted += Doc_ObjectsDeleted;
            }
            if (HasElviDexComponents(doc))
            {
                var newDef = GetDefinitionViewModel(doc);
                if (!DocumentRegistry.ContainsKey(doc))
                {
                    DocumentRegistry.Add(doc, newDef);
                }
                else
                {
                    DocumentRegistry[doc] = newDef;
                }
                // The tab is added without checking for duplicates; callers such as
                // Doc_ObjectsAdded first use AlreadyAdded to avoid a second tab for the same
                // document.
                SdDefinitions.Add(newDef);

                newDef.ReadFromDocumentInvoked += Def_ReadFromDocumentInvoked;
                newDef.WriteToDocumentInvoked += Def_WriteToDocumentInvoked;
            }
            else
            {
                // The null entry keeps the document watched without showing a tab.
                if (!DocumentRegistry.ContainsKey(doc))
                {
                    DocumentRegistry.Add(doc, null);
                }
                else
                {
                    DocumentRegistry[doc] = null;
                }
            }
        }

        

        /// <summary>
        /// Removes the document's tab but keeps its key with a null value, so the object event
        /// handlers still see the document and can add a new tab if components are added back.
        /// </summary>
        public void RemoveDefinition(GH_Document doc)
        {
            if (DocumentRegistry.ContainsKey(doc))
            {
                SdDefinitions.Remove(DocumentRegistry[doc]);
                DocumentRegistry[doc] = null;
            }
        }

        public void RemoveDefinition(IDefinitionViewModel def)
        {
            // A null def is not in the collection, so Remove does nothing, and the guard below
            // skips the unsubscribing.
            SdDefinitions.Remove(def);

            if (def != null)
            {
                def.ReadFromDocumentInvoked -= Def_ReadFromDocumentInvoked;
                def.WriteToDocumentInvoked -= Def_WriteToDocumentInvoked;
            }

        }

        /// <summary>
        /// Returns null for a null document, for a document that was never registered, and for one
        /// registered without components.
        /// </summary>
        public IDefinitionViewModel FetchDefinition(GH_Document doc)
        {
            if (doc != null)
            {
                if (DocumentRegistry.ContainsKey(doc))
                {
                    return DocumentRegistry[doc];
                }
            }
            return null;
        }

        public void ShowSuccessMessage(string msg)
        {
            // The snackbar content builders only set the style; messages are queued and shown one
            // after another by the MaterialDesign queue.
            MessageQueue.Enqueue(SnackBarContentCreator.CreateSuccessMessage(msg));
        }

        public void ShowWarningMessage(string msg)
        {
            MessageQueue.Enqueue(SnackBarContentCreator.CreateWarningMessage(msg));
        }

        public void ShowErrorMessage(string msg)
        {
            MessageQueue.Enqueue(SnackBarContentCreator.CreateErrorMessage(msg));
        }

        /// <summary>
        /// First publishing step: creates the platform model, gets a geometry backend context for
        /// it and uploads the file at filepath. It returns null when creation or upload fails, and
        /// the caller passes the returned context to WatchUploadProcess.
        /// </summary>
        public async Task<IGeometryBackendContext> SubmitNewModelRequest(ModelCreateDto req, string filepath, bool view=true, bool owner=true, bool export=true)
        {
            try
            {
                var createModelResponse = await PlatformClient.ModelApi.Create(req);
                // The exception sends control to the catch block below, which shows its message
                // and returns null.
                if (!createModelResponse.Success)
                    throw new Exception("failed to create model");

                // The context is built from the newly created platform model id, using the view,
                // owner and export scope groups set in the constructor.
                var context = await GeometryBackendClient.GetContext(createModelResponse.Data.Id, PlatformClient, Scopes);
                // UploadModel reports success as a bool; false ends the call with null and no
                // message.
                var uploadResponse = await GeometryBackendClient.UploadModel(context, filepath); // Upload a file directly

                if (!uploadResponse)
                    return null;

                return context;
            }
            catch(Exception e)
            {
                // An expired or missing refresh token logs the user out instead of showing an
                // error, so the login page is shown again.
                if(e is AuthenticationRefreshTokenExpiredError || e is AuthenticationRefreshTokenMissingError)
                {
                    LogOut();
                    return null;
                }
                ShowErrorMessage(e.Message);
                return null;
            }

        }

        /// <summary>
        /// Second publishing step: polls the geometry backend until the model is Confirmed or
        /// Denied, or until the time budget runs out, then returns the latest model result. The
        /// caller reads the status from it and passes it to FinalizeModelUpload.
        /// </summary>
        public async Task<GeometryBackendResultDto> WatchUploadProcess(IGeometryBackendContext res)
        {
            try
            {
                // The context is fetched again from the platform model id, so the model settings
                // used below are current.
                var context = await GeometryBackendClient.GetContext(res.PlatformModelId, PlatformClient, Scopes);

                // A missing setting or computation block makes this null; comparing a double with
                // null is always false, so the loop below is skipped and only the final GetModel
                // runs.
                var maxCompTime = context.ModelData.Setting?.Computation?.MaxCompTime;
                var modelStatus = SdModelStatus.Unknown;
                DateTime start = DateTime.Now;
                DateTime checkTime = DateTime.Now;
                

                // The budget is three and a half times the maximum computation time, in
                // milliseconds. For example, with a MaxCompTime of 10000 polling stops after about
                // 35000 ms, which is about 35 checks one second apart.
                while ((checkTime - start).TotalMilliseconds <= (maxCompTime * 3.5))
                {
                    var response = await GeometryBackendClient.GetModel(context);
                    modelStatus = SdModelStatusUtil.FromModelStatusEnum(response.Model.Status);
                    // Only Confirmed and Denied end polling early. Any other status keeps the loop
                    // going until the time budget runs out.
                    if (modelStatus == SdModelStatus.Confirmed || modelStatus == SdModelStatus.Denied)
                    {
                        break;
                    }
                    // This waits one second between checks without holding the calling thread.
                    await Task.Delay(1000);
                    checkTime = DateTime.Now;
                }

                // Fetched once more after the loop, so the result reflects the final state whether
                // polling ended early or timed out.
                return await GeometryBackendClient.GetModel(context);
            }
            catch (Exception e)
            {
                ShowErrorMessage(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Final publishing step: a Confirmed model is patched to ACTIVE with backend access; any
        /// other status sends a patch with no body. It returns null if the patch throws.
        /// </summary>
        public async Task<PatchResponseDto<ModelDto>> FinalizeModelUpload(string id, SdModelStatus modelStatus)
        {
            try
            {
                PatchResponseDto<ModelDto> finalizeComputation;
                if (modelStatus == SdModelStatus.Confirmed)
                {
                    var patch = new ModelPatchDto() { Status = ModelStatusEnum.ACTIVE, Backendaccess = true };
                    finalizeComputation = await PlatformClient.ModelApi.Patch(id, patch);
                }
                else
                {
                    finalizeComputation = await PlatformClient.ModelApi.Patch(id);
                }

                return finalizeComputation;
            }
            catch (Exception e)
            {
                // The error message is queued through the dispatcher of the current thread at
                // ContextIdle priority, and the call waits until that queued action has run.
                await Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
                    ShowErrorMessage(e.ToString());
                }), DispatcherPriority.ContextIdle);
                return null;
            }
        }

        public IDefinitionViewModel FetchDefinition(Guid viewModelGuid)
        {
            // The null-conditional skips the null entries of documents without components, so only
            // real view models can match.
            return DocumentRegistry.Values
                .Where(o => o?.RuntimeGuid == viewModelGuid)
                .FirstOrDefault();
        }

        public GH_Document FetchGrasshopperDocument(Guid viewModelGuid)
        {
            // Reverse lookup of the registry; with no matching view model it returns null.
            foreach (var target in DocumentRegistry)
            {
                var o = target.Value;
                if (o?.RuntimeGuid == viewModelGuid)
                {
                    return target.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls Deauth on the current login page and then replaces it with a new one, whose
        /// LoginAttempted and AuthErrorThrown events are hooked. The IsLoggedIn change lets
        /// bindings switch back to the login view.
        /// </summary>
        public void LogOut()
        {
            LoginPageVM.Deauth();
            // This second login page is created with false where the constructor passes true.
            LoginPageVM = SharedPageViewModelTypedFactory.CreateLoginPageViewModel(AuthenticationClient, false);
            LoginPageVM.LoginAttempted += LoginPageVM_LoginAttempted;
            LoginPageVM.AuthErrorThrown += LoginPageVM_AuthErrorThrown;
            IsLoggedIn = false;
        }

        public IDefinitionViewModel GetDefinitionViewModel(GH_Document doc)
        {
            // The view model is created through the factory with the container and the document,
            // and is then filled from the document's stored metadata.
            var defVM = Factory.CreateDefinitionViewModel(Container, doc);
            var payload = InputParsingService.ReadGrasshopperDocumentMetadata(doc);
            // A document without stored metadata takes its display name, without asterisks, as the
            // app name, while the document name keeps the display name unchanged.
            payload.AppName = payload.AppName ?? doc.DisplayName.Replace("*", "");
            payload.DocumentName = doc.DisplayName;
            // The payload must be complete before it is loaded, because the name fields are set
            // above.
            defVM.LoadDocumentPayload(payload);
            return defVM;
        }

        public bool AlreadyAdded(GH_Document doc)
        {
            // True only when the document is registered and has a view model; a registered
            // document without components counts as not added.
            if (DocumentRegistry.ContainsKey(doc) && DocumentRegistry[doc] != null)
            {
                return true;
            }
            return false;
        }

        public bool HasElviDexComponents(GH_Document doc)
        {
            // Stops at the first matching object, so the cost depends on where the first platform
            // component sits in the object list.
            foreach (var obj in doc.Objects)
            {
                // Guid.ToString() without a format gives lowercase digits with hyphens, which is
                // the same form as these literals.
                if (obj.ComponentGuid.ToString() == "32ab561d-7b81-4fdd-a266-84f0b23fee9b" ||
                    obj.ComponentGuid.ToString() == "e6558047-4526-406d-ab7e-08e05f7c789d" ||
                    obj.ComponentGuid.ToString() == "d3a9efdf-5afe-4555-bcc5-78cd78ef0dd6")
                    return true;
            }
            return false;
        }

        public void SetTabIndex(int index)
        {
            // Goes through the ActiveTabIndex setter, so the TabSelected event and the redraws
            // happen just as they do for a tab click.
            ActiveTabIndex = index;
        }

        public int GetTabIndex(GH_Document doc)
        {
            var def = FetchDefinition(doc);
            // Returns -1 when the document has no tab, either because it is unknown or because it
            // has no components.
            return SdDefinitions.IndexOf(def);
        }
        #endregion

        #region Private Event Handlers

        private void LoginPageVM_AuthErrorThrown(object sender, EventArgs e)
        {
            // The cast assumes the login page raises this event with AuthErrorThrownEventArgs.
            var evt = e as AuthErrorThrownEventArgs;
            ShowErrorMessage(evt.Message);
        }

        /// <summary>
        /// The handler is async void, so every exception is caught here to keep it from escaping
        /// the event call.
        /// </summary>
        private async void RefreshTokenMonitor_RegChanged(object sender, EventArgs e)
        {
            try
            {
                // A refresh happens only when the last token response has expired and a persisted
                // refresh token exists; otherwise the change is ignored.
                if (AuthenticationClient.IsLatestSuccessResponseExpired() && AuthenticationClient.HasPersistedRefreshToken)
                {
                    await AuthenticationClient.RefreshToken();
                }
            }
            catch(Exception ex) when (ex is AuthenticationRefreshTokenExpiredError || ex is AuthenticationRefreshTokenMissingError)
            {
                LogOut();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }

        }

        private void LoginPageVM_LoginAttempted(object sender, EventArgs e)
        {
            var evt = e as LoginAttemptedEventArgs;
            // A failed attempt leaves IsLoggedIn unchanged, and success also requires the client
            // to report itself authenticated.
            if (evt.Result == LoginResult.Success && AuthenticationClient.IsAuthenticated)
            {
                IsLoggedIn = true;
            }

        }

        private void Definitions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Recomputed from the count on every kind of change, including Reset.
            HasOpenDocuments = (SdDefinitions.Count > 0);
        }

        private void Doc_ObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            // Only registered documents are handled: deleting objects can remove the tab when the
            // last platform component goes, or add one when components remain but no view model
            // exists.
            GH_Document doc = sender as GH_Document;
            var hasShapes = HasElviDexComponents(doc);
            if (DocumentRegistry.ContainsKey(doc))
            {
                if (hasShapes && !AlreadyAdded(doc))
                {
                    AddDefinition(doc);
                }
                else if(!hasShapes)
                {
                    RemoveDefinition(doc);
                }
            }
        }

        private void Doc_ObjectsAdded(object sender, GH_DocObjectEventArgs e)
        {
            GH_Document doc = sender as GH_Document;
            var hasShapes = HasElviDexComponents(doc);
            // A document with components but no tab gets a new definition, which is then selected.
            // A document whose last components are gone loses its tab, and one that already has a
            // tab is left unchanged.
            if (DocumentRegistry.ContainsKey(doc))
            {
                if (hasShapes && !AlreadyAdded(doc))
                {
                    AddDefinition(doc);
                    if (DocumentRegistry.ContainsKey(doc))
                    {
                        // Selects the newly created tab, which raises TabSelected and redraws its
                        // inputs and outputs.
                        SetTabIndex(SdDefinitions.IndexOf(DocumentRegistry[doc]));
                    }
                }
                else if (!hasShapes)
                {
                    RemoveDefinition(doc);
                }
            }
        }

        private void Def_WriteToDocumentInvoked(object sender, EventArgs e)
        {
            // Relays the definition's write request to subscribers of this class unchanged, so
            // they do not need to track each definition.
            var evt = e as ReadWriteEventArgs;
            OnWriteToDocumentInvoked(evt);
        }


        private void Def_ReadFromDocumentInvoked(object sender, EventArgs e)
        {
            // Relays the definition's read request to subscribers of this class in the same way.
            var evt = e as ReadWriteEventArgs;
            OnReadFromDocumentInvoked(evt);
        }

        private void EditorInstanceSingleton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to the ActiveTabIndex notification, which the tab index setters raise after
            // every change, including one to an out-of-range index that leaves ActiveDefinition
            // null and so skips the redraw.
            if (e.PropertyName == "ActiveTabIndex")
            {
                if (ActiveDefinition != null)
                {
                    ActiveDefinition.RedrawInputs();
                    ActiveDefinition.RedrawOutputs();
                }
            }
        }
        #endregion
    }
}
