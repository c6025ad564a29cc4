/*
 * Backs a dashboard page for one model. It holds the model's display data, its input and output
 * parameter view models (shown sorted by ParamUiIndex), and four commands: compute, delete, toggle
 * bookmark and view online. The full constructor stores its services and builds the collections
 * and commands through Initialize. It then starts a background load of default saved states for
 * sdtf-family inputs and opens the model in the display pipeline. Compute exports the inputs,
 * uploads and computes them on the geometry backend, downloads the sdtf outputs and matches them
 * to the output view models by guid or name. Errors from every command handler are reported
 * through ClientInstance.
 */
using ElviDex.Common.Container;
using ElviDexMVVM;
using ElviDex.SDK.GeometryBackend;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using ElviDex.Public.SdDtf;
using System.IO;
using System.Threading.Tasks;
using PrivaDor.ViewModels;
using System.Threading;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend;
using ElviDex.Public.SdDtf.Util;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.Model;

namespace TormeTo.ViewModels
{
    /// <summary>
    /// Most setters store the value and raise PropertyChanged only when it differs. Setters whose
    /// value feeds a computed property (IsBookmarked, ContextMenuLogic, PlatformClient, AuthorId)
    /// also raise change notifications for BookmarkText or CanDelete, so bindings re-read those
    /// getters.
    /// </summary>
    public class SdDashboardPageViewModel : BaseViewModel, ISdDashboardPageViewModel
    {


        // View Model Members:
        string _name;
        string _author;
        System.Drawing.Bitmap _image;
        /// <summary>
        /// True while Compute runs; the finally block in Compute clears it, so it is reset on both
        /// success and failure.
        /// </summary>
        bool _isComputeRunning;
        /// <summary>
        /// Null until Compute first assigns it. During a run it climbs through fixed steps between
        /// 0.15 and 1, then drops back to 0 a second after the run ends.
        /// </summary>
        double? _progress;
        IDeleteConfirmationDialogViewModel _deleteConfirmationDialog;
        /// <summary>
        /// The collection object is replaced wholesale in Initialize. InputViewSource is a view
        /// over this exact instance, so assigning Inputs alone, without rerunning Initialize,
        /// leaves the sorted view on the previous collection.
        /// </summary>
        ObservableCollection<IBaseParamViewModel> _inputs;
        ObservableCollection<IBaseParamViewModel> _outputs;

        #region Asynchronous commands
        ICommand _computeCommand;
        ICommand _deleteCommand;
        ICommand _toggleBookmarkCommand;
        ICommand _viewOnlineCommand;
        #endregion

        #region properties representing buttons on this page
        /// <summary>
        /// Drives BookmarkText, which is computed from this flag rather than stored.
        /// </summary>
        bool _isBookmarked = false;
        #endregion

        #region IoC
        IIocContainer _container;
        IContextMenuLogic _contextMenuLogic;
        ITormeToInstance _clientInstance;
        IPlatformClient _platformClient;
        IGeometryBackendClient _geometryBackendClient;
        IGeometryBackendContext _context;
        ISdDtfReader _sdDtfReader;
        ISdtfUtils _sdtfUtils;
        IGeometryBackendUtil _geometryBackendUtil;
        /// <summary>
        /// Assigned only by the full constructor, which calls OpenModelAsync on it. Compute calls
        /// LoadGeometryAsync on it.
        /// </summary>
        IDisplayPipeline DisplayPipeline = null;
        #endregion

        string _platformId;
        string _modelId;
        string _authorId;
        HashSet<string> _tags;
        string _slug;

        public string Name
        {
            get { return _name; }
            set
            {
                if (String.Equals(_name, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string Author
        {
            get { return _author; }
            set
            {
                if (String.Equals(_author, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _author = value;
                RaisePropertyChanged(nameof(Author));
            }
        }

        public System.Drawing.Bitmap Image
        {
            get { return _image; }
            set
            {
                if (Object.Equals(_image,value))
                    return; // new value same as old value - do nothing
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        public bool IsComputeRunning
        {
            get { return _isComputeRunning; }
            set
            {
                if (_isComputeRunning == value)
                    return; // new value same as old value - do nothing
                _isComputeRunning = value;
                RaisePropertyChanged(nameof(IsComputeRunning));
            }
        }

        public double? Progress
        {
            get { return _progress; }
            set
            {
                if (Nullable.Equals(_progress, value))
                    return; // new value same as old value - do nothing
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public IDeleteConfirmationDialogViewModel DeleteConfirmationDialog
        {
            get { return _deleteConfirmationDialog; }
            set
            {
                if (Object.Equals(_deleteConfirmationDialog, value))
                    return; // new value same as old value - do nothing
                _deleteConfirmationDialog = value;
                RaisePropertyChanged(nameof(DeleteConfirmationDialog));
            }
        }

        public ObservableCollection<IBaseParamViewModel> Inputs
        {
            get { return _inputs; }
            set
            {
                if (Object.Equals(_inputs, value))
                    return; // new value same as old value - do nothing
                _inputs = value;
                RaisePropertyChanged(nameof(Inputs));
            }
        }

        public ObservableCollection<IBaseParamViewModel> Outputs
        {
            get { return _outputs; }
            set
            {
                if (Object.Equals(_outputs, value))
                    return; // new value same as old value - do nothing
                _outputs = value;
                RaisePropertyChanged(nameof(Outputs));
            }
        }

        /// <summary>
        /// Nothing is stored here. The getter asks ContextMenuLogic for the text for the current
        /// IsBookmarked value. The setter only raises a notification when the given text differs
        /// from the computed one, which forces bindings to refresh.
        /// </summary>
        public string BookmarkText
        {
            get { return ContextMenuLogic.GetBookmarkButtonText(IsBookmarked); }
            set
            {
                if (String.Equals(BookmarkText, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                RaisePropertyChanged(nameof(BookmarkText));
            }
        }
        /// <summary>
        /// Computed on every read from PlatformClient and AuthorId; both of their setters raise
        /// CanDelete. Delete reads this again when it runs. The setter stores nothing and only
        /// raises a notification when the value differs.
        /// </summary>
        public bool CanDelete
        {
            get { return ContextMenuLogic.IsAuthenticatedUserAuthor(PlatformClient, AuthorId); }
            set
            {
                if (CanDelete == value)
                    return; // new value same as old value - do nothing
                RaisePropertyChanged(nameof(CanDelete));
            }
        }

        #region Asynchronous commands

        /// <summary>
        /// Asynchronous command for the compute action.
        /// </summary>
        public ICommand ComputeCommand
        {
            get { return _computeCommand; }
            set
            {
                if (Object.Equals(_computeCommand, value))
                    return; // new value same as old value - do nothing
                _computeCommand = value;
                RaisePropertyChanged(nameof(ComputeCommand));
            }
        }

        /// <summary>
        /// Asynchronous command for the delete model action. 
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return _deleteCommand; }
            set
            {
                if (Object.Equals(_deleteCommand, value))
                    return; // new value same as old value - do nothing
                _deleteCommand = value;
                RaisePropertyChanged(nameof(DeleteCommand));
            }
        }
        /// <summary>
        /// Asynchronous command for the toggle bookmark action. 
        /// </summary>
        public ICommand ToggleBookmarkCommand
        {
            get { return _toggleBookmarkCommand; }
            set
            {
                if (Object.Equals(_toggleBookmarkCommand, value))
                    return; // new value same as old value - do nothing
                _toggleBookmarkCommand = value;
                RaisePropertyChanged(nameof(ToggleBookmarkCommand));
            }
        }

        /// <summary>
        /// Asynchronous command for the view model online action. 
        /// </summary>
        public ICommand ViewOnlineCommand
        {
            get { return _viewOnlineCommand; }
            set
            {
                if (Object.Equals(_viewOnlineCommand, value))
                    return; // new value same as old value - do nothing
                _viewOnlineCommand = value;
                RaisePropertyChanged(nameof(ViewOnlineCommand));
            }
        }


        /// <summary>
        /// BookmarkText is raised before IsBookmarked so that bound text follows the new state. A
        /// successful ToggleBookmark writes the returned state here.
        /// </summary>
        public bool IsBookmarked
        {
            get { return _isBookmarked; }
            set
            {
                if (_isBookmarked == value)
                    return; // new value same as old value - do nothing
                _isBookmarked = value;
                RaisePropertyChanged(nameof(BookmarkText));
                RaisePropertyChanged(nameof(IsBookmarked));
            }
        }
        #endregion

        /// <summary>
        /// Read only by Initialize to resolve ClientInstance. It must therefore be set before
        /// Initialize runs, which is why the full constructor assigns it first.
        /// </summary>
        public IIocContainer Container
        {
            private get { return _container; }
            set
            {
                if (Object.Equals(_container, value))
                    return; // new value same as old value - do nothing
                _container = value;
                RaisePropertyChanged(nameof(Container));
            }
        }


        /// <summary>
        /// Neither constructor assigns this, so it must be set before BookmarkText, CanDelete,
        /// ViewOnline, ToggleBookmark or Delete are used.
        /// </summary>
        public IContextMenuLogic ContextMenuLogic
        {
            get { return _contextMenuLogic; }
            set
            {
                if (object.Equals(_contextMenuLogic, value))
                    return;
                _contextMenuLogic = value;
                RaisePropertyChanged(nameof(BookmarkText));
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(ContextMenuLogic));
            }
        }


        /// <summary>
        /// Resolved from Container in Initialize. Every error path and the navigation after a
        /// deletion go through it.
        /// </summary>
        public ITormeToInstance ClientInstance
        {
            private get { return _clientInstance; }
            set
            {
                if (Object.Equals(_clientInstance, value))
                    return; // new value same as old value - do nothing
                _clientInstance = value;
                RaisePropertyChanged(nameof(ClientInstance));
            }
        }

        IPlatformClient PlatformClient
        {
            get { return _platformClient; }
            set
            {
                if (Object.Equals(_platformClient, value))
                    return; // new value same as old value - do nothing
                _platformClient = value;
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(PlatformClient));
            }
        }

        IGeometryBackendClient GeometryBackendClient
        {
            get { return _geometryBackendClient; }
            set
            {
                if (Object.Equals(_geometryBackendClient, value))
                    return; // new value same as old value - do nothing
                _geometryBackendClient = value;
                RaisePropertyChanged(nameof(GeometryBackendClient));
            }
        }


        /// <summary>
        /// The session context passed to each backend call in Compute. The full constructor also
        /// gives it to the saved-state load and to the display pipeline.
        /// </summary>
        IGeometryBackendContext Context
        {
            get { return _context; }
            set
            {
                if (Object.Equals(_context, value))
                    return; // new value same as old value - do nothing
                _context = value;
                RaisePropertyChanged(nameof(Context));
            }
        }
        /// <summary>
        /// Used only by CreateAssetFromStream to parse downloaded sdtf streams.
        /// </summary>
        public ISdDtfReader SdDtfReader
        {
            private get { return _sdDtfReader; }
            set
            {
                if (object.Equals(_sdDtfReader, value))
                    return;
                _sdDtfReader = value;
                RaisePropertyChanged(nameof(SdDtfReader));
            }
        }

        public ISdtfUtils SdtfUtils
        {
            private get { return _sdtfUtils; }
            set
            {
                if (object.Equals(_sdtfUtils, value))
                    return;
                _sdtfUtils = value;
                RaisePropertyChanged(nameof(SdtfUtils));
            }
        }

        /// <summary>
        /// Passed to each input's Export during Compute. Neither constructor sets it, so callers
        /// must assign it before computing.
        /// </summary>
        public IGeometryBackendUtil GeometryBackendUtil
        {
            private get { return _geometryBackendUtil; }
            set
            {
                if (object.Equals(_geometryBackendUtil, value))
                    return;
                _geometryBackendUtil = value;
                RaisePropertyChanged(nameof(GeometryBackendUtil));
            }
        }

        public string PlatformId
        {
            get { return _platformId; }
            set
            {
                if (String.Equals(_platformId, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _platformId = value;
                RaisePropertyChanged(nameof(PlatformId));
            }
        }

        public string ModelId
        {
            get { return _modelId; }
            set
            {
                if (String.Equals(_modelId, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _modelId = value;
                RaisePropertyChanged(nameof(ModelId));
            }
        }

        /// <summary>
        /// Feeds CanDelete, and the setter raises CanDelete so that delete availability follows the
        /// model's author.
        /// </summary>
        string AuthorId
        {
            get { return _authorId; }
            set
            {
                if (String.Equals(_authorId, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _authorId = value;
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(AuthorId));
            }
        }

        public HashSet<string> Tags
        {
            get => _tags;
            set { 
                if (Object.Equals(_tags, value))
                    return; // new value same as old value - do nothing
                _tags = value;
                RaisePropertyChanged(nameof(Tags));
            }
        }


        /// <summary>
        /// Passed to ContextMenuLogic.ViewOnline together with the platform frontend URL.
        /// </summary>
        string Slug
        {
            get { return _slug; }
            set
            {
                if (String.Equals(_slug, value, StringComparison.Ordinal))
                    return; // new value same as old value - do nothing
                _slug = value;
                RaisePropertyChanged(nameof(Slug));
            }
        }

        CollectionView _inputViewSource;
        /// <summary>
        /// The default WPF view over Inputs, sorted ascending by ParamUiIndex. For example, inputs
        /// held in the order 3, 1, 2 are displayed as 1, 2, 3, while Inputs itself keeps its
        /// original order.
        /// </summary>
        public CollectionView InputViewSource
        {
            get => _inputViewSource;
            set
            {
                if (Object.Equals(_inputViewSource, value))
                    return; // new value same as old value - do nothing
                _inputViewSource = value;
                RaisePropertyChanged(nameof(InputViewSource));
            }
        }
        CollectionView _outputViewSource;
        public CollectionView OutputViewSource
        {
            get => _outputViewSource;
            set
            {
                if (Object.Equals(_outputViewSource, value))
                    return; // new value same as old value - do nothing
                _outputViewSource = value;
                RaisePropertyChanged(nameof(OutputViewSource));
            }
        }


        /// <summary>
        /// The order of steps matters. Container is set before Initialize so that ClientInstance
        /// resolves. SdDtfReader and SdtfUtils are set before the saved-state load, because that
        /// load uses both of them.
        /// </summary>
        public SdDashboardPageViewModel(
            string name,
            string author,
            System.Drawing.Bitmap image,
            string modelId,
            string authorId,
            string slug,
            bool isBookmarked,
            IEnumerable<IBaseParamViewModel> inputs,
            IEnumerable<IBaseParamViewModel> outputs,
            HashSet<string> tags,
            IIocContainer container,
            IGeometryBackendContext sessionContext,
            IGeometryBackendClient geometryBackendClient,
            IPlatformClient platformClient,
            IDisplayPipeline displayPipeline,
            IDeleteConfirmationDialogViewModel deleteAppDialog,
            ISdDtfReader sdDtfReader,
            ISdtfUtils sdtfUtils)
        {
            DisplayPipeline = displayPipeline;
            Container = container;
            Name = name;
            Author = author;
            Image = image;
            Tags = tags;
            ModelId = modelId;
            Context = sessionContext;
            GeometryBackendClient = geometryBackendClient;
            PlatformClient = platformClient;
            SdDtfReader = sdDtfReader;
            SdtfUtils = sdtfUtils;
            // Must precede the load below. The load writes the fetched states into the Inputs
            // collection built here, not into the raw inputs argument, although both hold the same
            // view model objects.
            Initialize(inputs, outputs);
            // Async void: the constructor does not wait for it. The call returns at its first
            // await, and the downloads finish after construction, updating the input view models
            // in place.
            LoadDefaultSavedStatesOfSTypeParametersWithExceptionHandling(inputs, geometryBackendClient,sessionContext);
            DeleteConfirmationDialog = deleteAppDialog;
            Slug = slug;
            IsBookmarked = isBookmarked;
            AuthorId = authorId;
            // Opens the model in the display pipeline using the same session context that later
            // compute calls use.
            DisplayPipeline.OpenModelAsync(sessionContext);
        }
        /// <summary>
        /// Gives empty input and output collections and an empty tag set, but sets no services.
        /// With Container unset, ClientInstance stays unset too.
        /// </summary>
        public SdDashboardPageViewModel()
        {
            Initialize(
                new List<PrivaDor.ViewModels.IBaseParamViewModel>(),
                new List<PrivaDor.ViewModels.IBaseParamViewModel>()
            );
            Tags = new HashSet<string>();
        }

        /// <summary>
        /// Builds both collections from the given sequences, wraps each in a sorted default view
        /// and creates the four commands. Calling it again replaces all of these with new
        /// instances.
        /// </summary>
        public void Initialize(IEnumerable<IBaseParamViewModel> inputs, IEnumerable<IBaseParamViewModel> outputs)
        {

            Inputs = new ObservableCollection<IBaseParamViewModel>(inputs);
            Outputs = new ObservableCollection<IBaseParamViewModel>(outputs);
            // CollectionViewSource.GetDefaultView returns an ICollectionView. The cast relies on
            // the view for an ObservableCollection being a CollectionView subclass.
            InputViewSource = (CollectionView)CollectionViewSource.GetDefaultView(Inputs);
            OutputViewSource = (CollectionView)CollectionViewSource.GetDefaultView(Outputs);
            InputViewSource.SortDescriptions.Add(new SortDescription(nameof(IBaseParamViewModel.ParamUiIndex), ListSortDirection.Ascending));
            OutputViewSource.SortDescriptions.Add(new SortDescription(nameof(IBaseParamViewModel.ParamUiIndex), ListSortDirection.Ascending));

            ComputeCommand = new RelayCommand(Compute);
            DeleteCommand = new RelayCommand(Delete);
            ViewOnlineCommand = new RelayCommand(ViewOnline);
            ToggleBookmarkCommand = new RelayCommand(ToggleBookmark);

            // Left unset when Container is null, as with the parameterless constructor, which
            // never sets one.
            ClientInstance = Container?.Resolve<ITormeToInstance>();
        }

        /// <summary>
        /// Async void wrapper, so the constructor can start loading without awaiting. The try/catch
        /// keeps any download or parse failure from escaping the async void method and shows it as
        /// a message instead.
        /// </summary>
        public async void LoadDefaultSavedStatesOfSTypeParametersWithExceptionHandling(IEnumerable<IBaseParamViewModel> inputs, IGeometryBackendClient geometryBackendClient, IGeometryBackendContext sessionContext)
        {
            try
            {
                await LoadDefaultSavedStatesOfSTypeParameters(inputs, geometryBackendClient,sessionContext);
            }
            catch (Exception ex)
            {
                ClientInstance.ShowErrorMessage($"Failed to populate default saved states: {ex.Message}");
            }
        }

        /// <summary>
        /// Loads the default saved states of S-type parameters.
        /// </summary>
        /// <param name="inputs">Inputs</param>
        /// <param name="geometryBackendClient">The geometry backend client.</param>
        /// <param name="sessionContext">The session context.</param>
        /// <returns>
        ///     A task representing the asynchronous operation.
        /// </returns>
        public async Task LoadDefaultSavedStatesOfSTypeParameters(IEnumerable<IBaseParamViewModel> inputs, IGeometryBackendClient geometryBackendClient, IGeometryBackendContext sessionContext)
        {
            // A set removes duplicate URLs. If two sdtf inputs share one default asset URL, it is
            // downloaded once, and its chunks are matched to both inputs below.
            var defaultSavedStateAssetUrls = new HashSet<string>();
            foreach (var input in inputs)
            {
                // Only inputs of the sdtf parameter family count, and null or empty URLs are
                // skipped.
                if (input.TypeFamily == ParamTypeFamily.SdtfParam)
                {
                    var sdtfURL = input.DefaultAssetUrl;
                    if (!string.IsNullOrEmpty(sdtfURL))
                        defaultSavedStateAssetUrls.Add(sdtfURL);
                }
            }
            var assets = new List<ISdDtfAsset>();
            // Downloads run one after another, each awaited before the next starts. A single
            // failing download abandons the whole load, and no input absorbs anything.
            foreach (var url in defaultSavedStateAssetUrls)
            {
                var backendAssetStream = await geometryBackendClient.DownloadSdtf(sessionContext, url);
                var sdtfAsset = CreateAssetFromStream(backendAssetStream);
                assets.Add(sdtfAsset);
            }
            // The chunks from all assets are merged into one set of wrappers. Each input then
            // takes the first wrapper that matches its guid or name.
            var chunkWrappers = SdtfUtils.CreateChunkWrappers(assets);
            ConsumeSdtfToParamViewModels(chunkWrappers, Inputs);
        }

        /// <summary>
        /// Linear scan in which the first matching wrapper wins. The guid is passed in
        /// Guid.ToString() default format (lowercase, hyphenated) together with the name, and
        /// MatchesIdOrName decides the match. With no match, foundParamData stays null and the
        /// method returns false.
        /// </summary>
        bool TryFindParamData(Guid guid, string name, IEnumerable<IChunkWrapper> outputCollection, out IChunkWrapper foundParamData)
        {
            foundParamData = null;
            foreach (var paramData in outputCollection)
            {
                if (paramData.MatchesIdOrName(guid.ToString(), name))
                {
                    foundParamData = paramData;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each view model, finds a matching chunk and lets the view model absorb it. View
        /// models with no match keep their current state. outputParamData is enumerated once per
        /// view model. The result is true in every case.
        /// </summary>
        bool ConsumeSdtfToParamViewModels(IEnumerable<IChunkWrapper> outputParamData, IEnumerable<IBaseParamViewModel> ioViewModels)
        {
            foreach (var viewModel in ioViewModels)
            {
                var guid = viewModel.Guid;
                var name = viewModel.Name;
                var found = TryFindParamData(guid, name, outputParamData, out var foundParamData);
                if (found)
                    viewModel.Absorb(foundParamData);
            }
            return true;
        }

        /// <summary>
        /// Walks Inputs in collection order, not in the sorted view order. Inputs whose Export
        /// returns null are left out, so the upload may carry fewer entries than there are inputs.
        /// </summary>
        IEnumerable<IParameterData> ExportParameterDataFromViewModels(IGeometryBackendContext context)
        {
            var parameterDataCollection = new List<IParameterData>();
            foreach (var inputViewModel in Inputs)
            {
                var parameterData = inputViewModel.Export(GeometryBackendUtil, context);
                if (parameterData != null)
                    parameterDataCollection.Add(parameterData);
            }
            return parameterDataCollection;
        }

        /// <summary>
        /// Rewinds to the start before parsing, so the read does not depend on where the stream's
        /// position was left. The stream must support seeking, or Seek throws
        /// NotSupportedException.
        /// </summary>
        public ISdDtfAsset CreateAssetFromStream(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            return SdDtfReader.ReadFromStream(stream);
        }

        /// <summary>
        /// Handler for the compute command.
        /// </summary>
        public async void Compute()
        {
            try
            {
                IsComputeRunning = true;
                Progress = 0.15;
                var parameterDataCollection = ExportParameterDataFromViewModels(Context);
                Progress = 0.2;
                // The upload goes through the context's own backend client. Conversion and compute
                // below use this view model's GeometryBackendClient.
                var uploadedSdtfs = await Context.GeometryBackendClient.UploadSdtfAsset(Context, parameterDataCollection);

                Progress = 0.4;
                var computeParameters = GeometryBackendClient.ConvertParameterData(uploadedSdtfs);
                var computationResult = await GeometryBackendClient.ComputeOutputs(Context, computeParameters, 100000);
                // A failed result becomes an exception carrying the backend message, or "Compute
                // failed" when that message is null or empty. The general catch below then shows
                // it.
                if (computationResult.HasFailed)
                {
                    throw new Exception(string.IsNullOrEmpty(computationResult.Message) ? "Compute failed" : computationResult.Message);
                }
                Progress = 0.6;
                // Requests every sdtf output asset and fetches all their streams concurrently.
                // Task.WhenAll returns the streams in the same order as the assets.
                var assetResult = await Task.WhenAll(GeometryBackendClient.GetAllOutputAssetsForFormat(Context, computationResult, "sdtf").Select(async (asset) => await asset.GetStream()));
                var sdtfWrappers = SdtfUtils.CreateChunkWrappers(assetResult);
                Progress = 0.8;
                // Geometry is loaded into the display before outputs absorb their data, so a
                // failure here leaves the output view models unchanged.
                await DisplayPipeline.LoadGeometryAsync(computeParameters);
                ConsumeSdtfToParamViewModels(sdtfWrappers, Outputs);
            }
            catch (GeometryBackendClientError geoBackEx)
            {
                var err = geoBackEx.ErrorResponse;
                ClientInstance.ShowErrorMessage(err.Message);
            }
            catch (Exception ex)
            {
                ClientInstance.ShowErrorMessage(ex.Message);
            }
            finally
            {
                Progress = 1;
                IsComputeRunning = false;
                _ = Task.Run(() =>
                {
                    Thread.Sleep(1000);
                    Progress = 0;
                });
            }
        }

        /// <summary>
        /// Handler for the view online command.
        /// </summary>
        void ViewOnline()
        {
            // Passes the platform frontend URL and this model's Slug, and leaves the opening of
            // the page to ContextMenuLogic.
            ContextMenuLogic.ViewOnline(PlatformClient.GetPlatformFrontendUrl(), Slug);
        }

        /// <summary>
        /// Handler for the toggle bookmark command.
        /// </summary>
        private async void ToggleBookmark()
        {
            try
            {
                // The current state is passed in, and the returned state is stored. If the call
                // throws, IsBookmarked keeps its old value.
                IsBookmarked = await ContextMenuLogic.ToggleBookmarkAsync(Name, IsBookmarked, ModelId, PlatformClient, ClientInstance);
            }
            catch (Exception ex)
            {
                ClientInstance.ShowErrorMessage($"Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Handler for the delete command.
        /// </summary>
        private void Delete()
        {
            try
            {
                // CanDelete is checked again when the command runs. Refusal goes through the same
                // error display as any other failure.
                if (!CanDelete) throw new Exception("This model can't be deleted.");
                // GoToAppsPage is handed over as the callback to run after deletion.
                DeleteConfirmationDialog.CommenceAppDeletion(ModelId, Name, GoToAppsPage);
            }
            catch (Exception ex)
            {
                ClientInstance.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Runs the navigation on the application dispatcher at ContextIdle priority, so it works
        /// whichever thread calls it. Invoke blocks the caller until the navigation has run.
        /// </summary>
        void GoToAppsPage()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(
              () =>
              {
                  ClientInstance.GoToAppsPage();
              },
              System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
