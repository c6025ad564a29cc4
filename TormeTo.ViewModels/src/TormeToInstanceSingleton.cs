/*
 * Main view model that switches the UI between a login page, an apps page and a model dashboard,
 * and turns geometry-backend parameter and output descriptions into parameter view models. The
 * constructor hands control to a platform pipeline picker helper. Only InitializeUserInterface
 * resolves services from the IOC container, builds the authentication and platform clients, wires
 * the commands, shows the login page and starts the refresh-token monitor. Login events,
 * refresh-token changes and the apps-page command all lead to GoToAppsPage or LogOut, which
 * replace CurrentPage and clear the display pipeline. Opening a model runs GoToDashboard, then
 * GetAppViewModelById, which fetches a session context, maps each parameter through ParseParameter
 * (falling back to ParseParameterFallback by type) and each output through ParseOutput, then
 * builds the dashboard view model; snackbar messages all pass through one MessageQueue.
 */
using System;
using PrivaDor.ViewModels;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows;

using ElviDex.Common.Container;

using ElviDexMVVM;
using MaterialDesignThemes.Wpf;

using ElviDex.SDK.Authentication;
using ElviDex.SDK.Factory;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.GeometryBackend.DTO;

using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using Rhino.Geometry;
using Newtonsoft.Json;
using TalviRix;
using System.Windows.Input;

using System.Threading.Tasks;
using System.Windows.Threading;
using System.Reflection;
using TalviRix.Pipeline;
using ElviDex.Public.SdDtf.CustomTypes;
using ElviDex.Public.Model;

namespace TormeTo.ViewModels
{
    /// <summary>
    /// This class represents the main view model for this user application.
    /// </summary>
    public partial class TormeToInstanceSingleton : BaseViewModel, ITormeToInstance
    {
        #region Properties

        /// <summary>
        /// Holds the page now shown; it starts as the login page in InitializeUserInterface and is
        /// later replaced by GoToAppsPage, GoToLoginPage and GoToDashboard.
        /// </summary>
        private BaseViewModel _currentPage;
        /// <summary>
        /// The current active page (either App Page or Login Page).
        /// </summary>
        public BaseViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // An equal value returns early, so PropertyChanged is raised only on a real
                // change; the other backed setters in this class use the same guard.
                if (object.Equals(_currentPage, value))
                    return;
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Stays null until InitializeUserInterface wraps GoToWebApp in a RelayCommand; the
        /// apps-page, library and logout command fields are filled in the same place.
        /// </summary>
        private ICommand _goToWebAppCommand;
        /// <summary>
        /// Command for the next page button (go to the web app).
        /// </summary>
        public ICommand GoToWebAppCommand
        {
            get { return _goToWebAppCommand; }
            set
            {
                if (object.Equals(_goToWebAppCommand, value))
                    return;
                _goToWebAppCommand = value;
                RaisePropertyChanged("GoToWebAppCommand");
            }
        }

        private ICommand _goToAppsPageCommand;
        /// <summary>
        /// Command to navigate to apps page.
        /// </summary>
        public ICommand GoToAppsPageCommand
        {
            get { return _goToAppsPageCommand; }
            set
            {
                if (object.Equals(_goToAppsPageCommand, value))
                    return;
                _goToAppsPageCommand = value;
                RaisePropertyChanged("GoToAppsPageCommand");
            }
        }

        private ICommand _viewMyLibraryCommand;
        /// <summary>
        /// Command for the view library button (go to the web library).
        /// </summary>
        public ICommand ViewMyLibraryCommand
        {
            get { return _viewMyLibraryCommand; }
            set
            {
                if (object.Equals(_viewMyLibraryCommand, value))
                    return;
                _viewMyLibraryCommand = value;
                RaisePropertyChanged("ViewMyLibraryCommand");
            }
        }

        /// <summary>
        /// The snackbar message queue for the top bar notificaions.
        /// </summary>
        public SnackbarMessageQueue MessageQueue
        {
            get { return _messageQueue; }
            set
            {
                if (object.Equals(_messageQueue, value))
                    return;
                _messageQueue = value;
                RaisePropertyChanged("MessageQueue");
            }
        }

        private SnackbarMessageQueue _messageQueue;

        private ICommand _logOutCommand;

        /// <summary>
        /// The logout command for in the UI
        /// </summary>
        public ICommand LogOutCommand
        {
            get { return _logOutCommand; }
            set
            {
                if (object.Equals(_logOutCommand, value))
                    return;
                _logOutCommand = value;
                RaisePropertyChanged("LogOutCommand");
            }
        }

        /// <summary>
        /// The ElviDex Icon (small)
        /// </summary>
        public Bitmap SdIcon
        {
            // The getter reads the small icon from the project's resources on each access.
            get { return Properties.Resources.SdIconSmall; }
            set
            {
                if (object.Equals(SdIcon, value))
                    return;
                RaisePropertyChanged("SdIcon");
            }
        }

        /// <summary>
        /// If the recognize (person) icon on the top toolbar is displayed.
        /// </summary>
        public bool ProfileIconEnabled
        {
            get { return _profileIconEnabled; }
            set
            {
                // Set false when a login page is shown (initially and in GoToLoginPage) and true
                // when GoToAppsPage shows the apps page.
                if (_profileIconEnabled == value)
                    return;

                _profileIconEnabled = value;
                RaisePropertyChanged("ProfileIconEnabled");
            }
        }

        private bool _profileIconEnabled;

        /// <summary>
        /// If we are in the process of refreshing the app library content
        /// </summary>
        public bool IsRefreshingApps
        {
            get { return _isRefreshingApps; }
            set
            {
                if (_isRefreshingApps == value)
                    return;

                _isRefreshingApps = value;
                RaisePropertyChanged("IsRefreshingApps");
            }
        }

        private bool _isRefreshingApps;

        // Platform Pipeline Picker ...........

        /// <summary>
        /// If we want to show the platform pipeline picker dialog
        /// </summary>
        public bool ShowPlatformPipelinePicker
        {
            get { return _showPlatformPipelinePicker; }
            set
            {
                if (_showPlatformPipelinePicker == value)
                    return;

                _showPlatformPipelinePicker = value;
                RaisePropertyChanged("ShowPlatformPipelinePicker");
            }
        }

        private bool _showPlatformPipelinePicker;

        /// <summary>
        /// The platform pipeline picker view model
        /// </summary>
        public IPlatformPipelinePickerViewModel PlatformPipelinePicker
        {
            get { return _platformPipelinePicker; }
            set
            {
                if (object.Equals(_platformPipelinePicker, value))
                    return;
                _platformPipelinePicker = value;
                RaisePropertyChanged("PlatformPipelinePicker");
            }
        }

        private IPlatformPipelinePickerViewModel _platformPipelinePicker;

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        public string Version
        {
            get
            {
                try
                {
                    var v = GetType().Assembly.GetName().Version;
                    return string.Format("{0}.{1}.{2}.{3}", v.Major, v.Minor, v.Build, v.Revision);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        #region Services

        /// <summary>
        /// Private singleton instance of platform client.
        /// </summary>
        private IPlatformClient PlatformClient
        {
            // Created in InitializeUserInterface from AuthenticationClient; used for model
            // deletion, session contexts, the frontend URL and the apps and dashboard pages.
            get { return _platformClient; }
            set
            {
                if (object.Equals(_platformClient, value))
                    return;
                _platformClient = value;
                RaisePropertyChanged("PlatformClient");
            }
        }
        private IPlatformClient _platformClient;

        /// <summary>
        /// Private singleton instance of geometry backend client.
        /// </summary>
        private IGeometryBackendClient GeometryBackendClient
        {
            // Resolved from the container; it fetches session contexts in GetAppViewModelById and
            // is handed on to each dashboard view model.
            get { return _geometryBackendClient; }
            set
            {
                if (object.Equals(_geometryBackendClient, value))
                    return;
                _geometryBackendClient = value;
                RaisePropertyChanged("GeometryBackendClient");
            }
        }
        private IGeometryBackendClient _geometryBackendClient;

        /// <summary>
        /// Private singleton instance of authentication client.
        /// </summary>
        private IAuthenticationClient AuthenticationClient
        {
            // Built from PlatformPipeline.ClientId; its own ClientId selects the refresh-token
            // monitor, and GoToLoginPage deauthenticates it before it shows a new login page.
            get { return _authenticationClient; }
            set
            {
                if (object.Equals(_authenticationClient, value))
                    return;
                _authenticationClient = value;
                RaisePropertyChanged("AuthenticationClient");
            }
        }
        private IAuthenticationClient _authenticationClient;

        /// <summary>
        /// Private singleton instance of authentication client environment.
        /// </summary>
        private IAuthenticationClientEnvironment AuthenticationClientEnvironment
        {
            // In this class it is used only to obtain the refresh-token monitor for the
            // authentication client's id.
            get { return _authenticationClientEnvironment; }
            set
            {
                if (object.Equals(_authenticationClientEnvironment, value))
                    return;
                _authenticationClientEnvironment = value;
                RaisePropertyChanged("AuthenticationClientEnvironment");
            }
        }
        private IAuthenticationClientEnvironment _authenticationClientEnvironment;

        /// <summary>
        /// Private singleton instance of session view models constants.
        /// </summary>
        private IFilterConstants FilterConstants
        {
            // Supplies the AuthoredKeyword that GetAppViewModelById places in the dashboard's
            // keyword set.
            get { return _filterConstants; }
            set
            {
                if (object.Equals(_filterConstants, value))
                    return;
                _filterConstants = value;
                RaisePropertyChanged("FilterConstants");
            }
        }
        private IFilterConstants _filterConstants;

        /// <summary>
        /// Private singleton instance of geometry backend util.
        /// </summary>
        public IGeometryBackendUtil GeometryBackendUtil
        {
            // Both parsing methods ask it whether a parameter type needs sdtf.
            // InitializeUserInterface does not resolve it, so it must be set through this public
            // setter before any parameter is parsed.
            get { return _geometryBackendUtil; }
            set
            {
                if (object.Equals(_geometryBackendUtil, value))
                    return;
                _geometryBackendUtil = value;
                RaisePropertyChanged("GeometryBackendUtil");
            }
        }
        private IGeometryBackendUtil _geometryBackendUtil;

        /// <summary>
        /// Private singleton instance of IOC container.
        /// </summary>
        private IIocContainer Container
        {
            // Kept so that the apps page and dashboard view models can be given the same
            // container.
            get { return _container; }
            set
            {
                if (object.Equals(_container, value))
                    return;
                _container = value;
                RaisePropertyChanged("Container");
            }
        }
        private IIocContainer _container;

        /// <summary>
        /// Private singleton instance of common view model factory.
        /// </summary>
        private IViewModelTypedFactory ViewModelFactory
        {
            // Creates the apps page and the dashboard page view models.
            get { return _viewModelFactory; }
            set
            {
                if (object.Equals(_viewModelFactory, value))
                    return;
                _viewModelFactory = value;
                RaisePropertyChanged("ViewModelFactory");
            }
        }
        private IViewModelTypedFactory _viewModelFactory;

        /// <summary>
        /// Private singleton instance of parameter view model factory.
        /// </summary>
        private IParamViewModelTypedFactory ParamViewModelFactory
        {
            // Every parameter view model built by ParseParameter and ParseParameterFallback comes
            // from this factory.
            get { return _paramViewModelFactory; }
            set
            {
                if (object.Equals(_paramViewModelFactory, value))
                    return;
                _paramViewModelFactory = value;
                RaisePropertyChanged("ParamViewModelFactory");
            }
        }
        private IParamViewModelTypedFactory _paramViewModelFactory;

        /// <summary>
        /// Private singleton instance of platform pipeline.
        /// </summary>
        private IPlatformPipeline PlatformPipeline
        {
            // Supplies the client id used to build the authentication client and the bitmap used
            // by image parameters.
            get { return _platformPipeline; }
            set
            {
                if (object.Equals(_platformPipeline, value))
                    return;
                _platformPipeline = value;
                RaisePropertyChanged("PlatformPipeline");
            }
        }
        private IPlatformPipeline _platformPipeline;

        /// <summary>
        /// Private singleton instance of display pipeline.
        /// </summary>
        private IDisplayPipeline DisplayPipeline
        {
            // Cleared each time the app goes to the apps page or the login page.
            get { return _displayPipeline; }
            set
            {
                if (object.Equals(_displayPipeline, value))
                    return;
                _displayPipeline = value;
                RaisePropertyChanged("DisplayPipeline");
            }
        }
        private IDisplayPipeline _displayPipeline;

        /// <summary>
        /// Private singleton instance of custom type factory
        /// </summary>
        private ISdTfCustomTypeFactory CustomTypeFactory
        {
            get { return _customTypeFactory; }
            set
            {
                if (object.Equals(_customTypeFactory, value))
                    return;
                _customTypeFactory = value;
                RaisePropertyChanged("CustomTypeFactory");
            }
        }
        private ISdTfCustomTypeFactory _customTypeFactory;

        /// <summary>
        /// Private singleton instance of registry monitor.
        /// </summary>
        private ElviDex.SDK.Util.IRegistryMonitor _monitor;

        /// <summary>
        /// Platform pipeline picker helper
        /// </summary>
        private IPlatformPipelinePickerHelper _platformPickerHelper;

        #endregion

        #region Public interface

        /// <summary>
        /// The constructor.
        /// </summary>
        public TormeToInstanceSingleton(IIocContainer container)
        {
            // The container is stored before the picker check, so the Container property is set
            // even when InitializeUserInterface runs later.
            Container = container;

            // Let the user select a platform pipeline, if needed. If so, call InitializeUserInterface once the user selected a platform pipeline.
            _platformPickerHelper = container.Resolve<IPlatformPipelinePickerHelper>();
            // The helper gets this instance and the container. When it returns true the UI is
            // built at once; otherwise every service, command, page and the message queue stay
            // null until InitializeUserInterface runs.
            if (_platformPickerHelper.PlatformPipelineLoaded(this, container))
                InitializeUserInterface(container);
        }

        /// <summary>
        /// Initializes the user interface. Can only be called after a platform pipeline has been
        /// loaded or after the platform pipeline has been selected with the picker.
        /// </summary>
        public void InitializeUserInterface(IIocContainer container)
        {
            // Resolve objects from container
            FilterConstants = container.Resolve<IFilterConstants>();
            ViewModelFactory = container.Resolve<IViewModelTypedFactory>();
            ParamViewModelFactory = container.Resolve<IParamViewModelTypedFactory>();
            // Must be resolved before the authentication client below, which is created from this
            // pipeline's ClientId.
            PlatformPipeline = container.Resolve<IPlatformPipeline>();
            DisplayPipeline = container.Resolve<IDisplayPipeline>();
            CustomTypeFactory = container.Resolve<ISdTfCustomTypeFactory>();

            // Build clients
            var talvoNorTypedFactory = container.Resolve<ITalvoNorTypedFactory>();
            // This factory is used only for the first login page; GoToLoginPage later builds
            // LoginPageViewModel directly.
            var sharedPageViewModelTypedFactory = container.Resolve<ISharedPageViewModelTypedFactory>();
            AuthenticationClientEnvironment = container.Resolve<IAuthenticationClientEnvironment>();
            AuthenticationClient = talvoNorTypedFactory.CreateAuthenticationClient(PlatformPipeline.ClientId);
            // Depends on the authentication client created on the line above, so these two lines
            // cannot swap.
            PlatformClient = talvoNorTypedFactory.CreatePlatformClient(AuthenticationClient);
            GeometryBackendClient = container.Resolve<IGeometryBackendClient>();

            // Commands
            GoToAppsPageCommand = new RelayCommand(GoToAppsPage);
            // The commands are created only here, so buttons bound before initialization have no
            // command.
            GoToWebAppCommand = new RelayCommand(GoToWebApp);
            ViewMyLibraryCommand = new RelayCommand(ViewMyLibrary);
            LogOutCommand = new RelayCommand(LogOut);

            // Set login page as first page
            ILoginPageViewModel lpVm = sharedPageViewModelTypedFactory.CreateLoginPageViewModel(AuthenticationClient, true);
            // The first page comes from the shared factory with true as its second argument, while
            // GoToLoginPage passes false; both pages are wired to the same two handlers.
            lpVm.LoginAttempted += LoginPage_LoginAttempted;
            lpVm.AuthErrorThrown += LoginPage_AuthErrorThrown;

            // The as cast yields null if the factory's view model does not derive from
            // BaseViewModel, and then no page is set.
            CurrentPage = lpVm as BaseViewModel;

            ProfileIconEnabled = false;

            // Each snackbar message is shown for three seconds. Every Show*Message method needs
            // this queue, so they can be used only after initialization.
            MessageQueue = new SnackbarMessageQueue(TimeSpan.FromSeconds(3));

            // Setup monitor for detecting changes to authentication
            var clientId = AuthenticationClient.ClientId;
            // RegChanged is handled by RefreshTokenMonitor_RegChanged, which may refresh the token
            // and navigate whenever the monitor fires.
            _monitor = AuthenticationClientEnvironment.GetRefreshTokenMonitor(clientId);
            _monitor.RegChanged += RefreshTokenMonitor_RegChanged;
        }

        /// <summary>
        /// Displays a success message on the snack bar. Use this function if this method is called on the UI Thread already! Otherwise use the async version!.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowSuccessMessage(string msg)
        {
            // The content is built by SnackBarContentCreator and added to the shared queue, which
            // shows queued messages one after another.
            MessageQueue.Enqueue(SnackBarContentCreator.CreateSuccessMessage(msg));
        }

        /// <summary>
        /// Displays a warning message on the snack bar. Use this function if this method is called on the UI Thread already! Otherwise use the async version!.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowWarningMessage(string msg)
        {
            MessageQueue.Enqueue(SnackBarContentCreator.CreateWarningMessage(msg));
        }

        /// <summary>
        /// Displays a error message on the snack bar. Use this function if this method is called on the UI Thread already! Otherwise use the async version!.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowErrorMessage(string msg)
        {
            MessageQueue.Enqueue(SnackBarContentCreator.CreateErrorMessage(msg));
        }

        /// <summary>
        /// Displays a success message on the snack bar. This is safe for all contexts.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowSuccessMessageAsync(string msg)
        {
            // Dispatcher.Invoke runs the delegate on the application's UI thread at ContextIdle
            // priority and blocks the caller until it has run, so worker threads can call these
            // methods.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowSuccessMessage(msg);
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Displays a warning message on the snack bar. This is safe for all contexts.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowWarningMessageAsync(string msg)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowWarningMessage(msg);
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Displays a error message on the snack bar. This is safe for all contexts.
        /// </summary>
        /// <param name="msg">The message.</param>
        public void ShowErrorMessageAsync(string msg)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ShowErrorMessage(msg);
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Navigates to the model session dashboard page.
        /// </summary>
        public async Task GoToDashboard(string id, Bitmap icon, string title, string author, string authorId, string slug, bool isBookmarked)
        {
            // GetAppViewModelById returns null on authentication or loading errors. The pattern
            // match then fails and the page is not changed here; after a token error LogOut has
            // already shown the login page.
            if ((await GetAppViewModelById(id, icon, title, author, authorId, slug, isBookmarked)) is BaseViewModel appVm)
                CurrentPage = appVm;
        }

        /// <summary>
        /// Deletes a model.
        /// </summary>
        public async Task<DeleteResponseDto> DeleteModel(string modelId)
        {
            // Awaits the platform model API directly; any exception from the call reaches the
            // caller unchanged.
            return await PlatformClient.ModelApi.Delete(modelId);
        }

        #endregion

        #region Parsing parameter utils

        /// <summary>
        /// Returns the value of the first Bitmap entry the platform pipeline holds, or null when it
        /// has none.
        /// </summary>
        private Bitmap GetBitmap()
        {
            return PlatformPipeline.Get<Bitmap>().FirstOrDefault()?.Value;
        }

        /// <summary>
        /// Maps a parameter to a view model by its Type alone; ParseParameter calls it for any
        /// Visualization it does not handle. Each result has display mode Always, a null Tooltip
        /// becomes "" and a null Order becomes 0.
        /// </summary>
        public IBaseParamViewModel ParseParameterFallback(GeometryBackendParameterDto param)
        {
            // Build generic properties
            SdParamDisplayMode displayMode = SdParamDisplayMode.Always;
            // Guid.Parse throws FormatException for an Id that is not a GUID. This propagates out
            // of GetAppViewModelById, whose parameter loop sits outside its try block.
            Guid idPerm = Guid.Parse(param.Id);
            // The temporary id is the empty GUID for every parameter built here, just as
            // ParseParameter passes default(Guid).
            Guid idTemp = default(Guid);
            string name = param.Name;
            string tooltip = param.Tooltip == null ? "" : param.Tooltip;
            int uiOrder = param.Order ?? 0;
            ParamTypeFamily typeFamily = ParamTypeFamily.Param;

            // Types that the geometry backend util marks as needing sdtf are tagged SdtfParam; the
            // initial assignment above is always replaced here.
            if (GeometryBackendUtil.ParameterTypeRequiresSdtf(param.Type))
                typeFamily = ParamTypeFamily.SdtfParam;
            else
                typeFamily = ParamTypeFamily.Param;

            SdStructure structure = SdStructure.Item;
            // Only Item, List and Tree are mapped; any other value keeps Item. The slider and
            // value-list factories below take no structure argument at all.
            switch (param.Structure)
            {
                case ParameterStructureEnum.Item:
                    {
                        structure = SdStructure.Item;
                        break;
                    }
                case ParameterStructureEnum.List:
                    {
                        structure = SdStructure.List;
                        break;
                    }
                case ParameterStructureEnum.Tree:
                    {
                        structure = SdStructure.Tree;
                        break;
                    }
            }

            // The raw default text, empty instead of null, is passed as an extra argument to the
            // Custom, sNumber, sInteger, sBitmap and geometry factories, next to any parsed
            // default.
            string rh_defval = param.Defval ?? string.Empty;

            // return
            switch (param.Type)
            {
                case ParameterTypeEnum.Int:
                    int defInt = 0;
                    // TryParse leaves 0 when Defval is null or not an integer, e.g. "12" gives 12
                    // but "12.5" gives 0.
                    int.TryParse(param.Defval, out defInt);
                    return ParamViewModelFactory.CreateIntegerInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defInt);

                case ParameterTypeEnum.Float:
                    double defDouble = 0;
                    // double.TryParse(string, out) uses the current culture, so the decimal
                    // separator in Defval must match it; a failed parse leaves 0.
                    double.TryParse(param.Defval, out defDouble);
                    return ParamViewModelFactory.CreateNumberInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defDouble);

                case ParameterTypeEnum.Odd:
                    defDouble = 0;
                    double.TryParse(param.Defval, out defDouble);
                    // ODD and EVEN step by 2, as on the SLIDER path, so values keep their parity;
                    // they need Min and Max to be non-null.
                    return ParamViewModelFactory.CreateSliderParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, typeFamily, (double)param.Min, (double)param.Max, 2, defDouble);

                case ParameterTypeEnum.Even:
                    defDouble = 0;
                    double.TryParse(param.Defval, out defDouble);
                    return ParamViewModelFactory.CreateSliderParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, typeFamily, (double)param.Min, (double)param.Max, 2, defDouble);

                case ParameterTypeEnum.Bool:
                    bool defBool = false;
                    // bool.TryParse accepts "true" or "false" in any letter case; anything else,
                    // including null, gives false.
                    bool.TryParse(param.Defval, out defBool);
                    return ParamViewModelFactory.CreateBooleanParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defBool);

                case ParameterTypeEnum.String:
                    // The raw Defval is passed as is and may be null here, unlike rh_defval; 140
                    // is handed to the factory unchanged.
                    return ParamViewModelFactory.CreateTextInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 140, param.Defval);

                case ParameterTypeEnum.StringList:
                    // Each choice gets its zero-based position as its index, and Defval is read as
                    // the index of the default choice, e.g. choices [a, b, c] with Defval "1"
                    // select b; a non-numeric Defval selects index 0.
                    var valueListItems = new List<SdValueListItem>();
                    int valueListIndex = 0;
                    foreach (var item in param.Choices)
                        valueListItems.Add(new SdValueListItem(item, valueListIndex++));
                    int defValueList = 0;
                    int.TryParse(param.Defval, out defValueList);
                    return ParamViewModelFactory.CreateValueListParam(idPerm, idTemp, name, tooltip, displayMode, valueListItems, uiOrder, typeFamily, defValueList);

                case ParameterTypeEnum.Color:
                    var defColor = default(System.Drawing.Color);
                    if (!string.IsNullOrEmpty(param.Defval))
                    {
                        // Fewer than eight hex digits or a non-hex character make Substring or
                        // int.Parse throw; the empty catch then keeps the default color.
                        try
                        {
                            // After "0x" is removed, the first three byte pairs are red, green and
                            // blue and the fourth is alpha. For example, "0xFF000080" gives A=128,
                            // R=255, G=0, B=0.
                            var hexColor = (param.Defval.Replace("0x", "") ?? "").ToUpper();
                            var i0 = int.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            var i1 = int.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            var i2 = int.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            var i3 = int.Parse(hexColor.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                            defColor = System.Drawing.Color.FromArgb(i3, i0, i1, i2);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    return ParamViewModelFactory.CreateColorInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defColor);

                case ParameterTypeEnum.File:
                    // File parameters produce no view model; GetAppViewModelById skips null
                    // results.
                    return null;

                case ParameterTypeEnum.Time:
                    var defTime = DateTime.Now;
                    DateTime.TryParse(param.Defval, out defTime);
                    return ParamViewModelFactory.CreateTimeInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defTime);

                case ParameterTypeEnum.Event:
                    // Event parameters become a boolean view model built the same way as Bool.
                    defBool = false;
                    bool.TryParse(param.Defval, out defBool);
                    return ParamViewModelFactory.CreateBooleanParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defBool);

                case ParameterTypeEnum.Custom:
                    // Custom types reuse the text input and pass both the possibly null Defval and
                    // the empty-for-null raw default.
                    return ParamViewModelFactory.CreateTextInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, 140, param.Defval, rh_defval);

                case ParameterTypeEnum.sNumber:
                    defDouble = 0;
                    double.TryParse(param.Defval, out defDouble);
                    // The parsed default, positive infinity, 4 and 0 are passed to the number
                    // input factory together with the raw default text; a failed parse leaves the
                    // default at 0.
                    return ParamViewModelFactory.CreateNumberInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defDouble, double.PositiveInfinity, 4, 0d, rh_defval);

                case ParameterTypeEnum.sInteger:
                    defInt = 0;
                    int.TryParse(param.Defval, out defInt);
                    // The control is created with the parsed default and the full int range.
                    return ParamViewModelFactory.CreateIntegerInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, int.MinValue, int.MaxValue, defInt, rh_defval);

                case ParameterTypeEnum.sColor:
                    defColor = default(System.Drawing.Color);
                    if (!string.IsNullOrEmpty(param.Defval))
                    {
                        try
                        {
                            // The sColor default is read by Json.NET as a serialized
                            // System.Drawing.Color; any deserialization error is swallowed and the
                            // default color is kept.
                            defColor = JsonConvert.DeserializeObject<System.Drawing.Color>(param.Defval);
                        }
                        catch
                        {
                        }
                    }

                    return ParamViewModelFactory.CreateColorInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defColor);

                case ParameterTypeEnum.sDomain: // Create a domain param view model
                    // Missing Min, Max and Interval fall back to 0, 100 and 1, so a parameter with
                    // only Max 10 gets 0 to 10 with interval 1. The default value passed is
                    // default(Interval), which spans 0 to 0.
                    return ParamViewModelFactory.CreateDomainInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily,
                        param.Min ?? 0,
                        param.Max ?? 100,
                        param.Interval ?? 1,
                        default(Interval));

                case ParameterTypeEnum.sDomain2D: // Create a 2D domain param view model
                    // Each axis gets the same fallbacks: U and V each default to 0 to 100, the
                    // interval to 1, and null is passed as the default value.
                    return ParamViewModelFactory.CreateDomain2DInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily,
                        param.UMin ?? 0,
                        param.UMax ?? 100,
                        param.VMin ?? 0,
                        param.VMax ?? 100,
                        param.Interval ?? 1,
                        null);

                case ParameterTypeEnum.sTime:
                    defTime = DateTime.Now;
                    DateTime.TryParse(param.Defval, out defTime);
                    return ParamViewModelFactory.CreateTimeInputParam(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, defTime);

                case ParameterTypeEnum.sBitmap:
                    // GetBitmap is passed as a delegate and not called here, so the pipeline is
                    // queried only if the view model calls it; "*.png" and int.MaxValue are passed
                    // on unchanged.
                    return ParamViewModelFactory.CreateImageInputParam(idPerm, idTemp, name, tooltip, displayMode, GetBitmap, uiOrder, structure, typeFamily, "*.png", int.MaxValue, null, rh_defval);

                // Create a typed geometry param view model
                case ParameterTypeEnum.sGeometry:
                    // The geometry-like cases differ only in their ParamTypeCodes value. Only
                    // sPoint passes param.Hint; all the others pass null in that position.
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Geometry, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sReport:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Report, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sCurve:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Curve, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sPoint:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Point, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, param.Hint, null, rh_defval);

                case ParameterTypeEnum.sBrep:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Brep, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sSurface:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Surface, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sCircle:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Circle, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sPlane:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Plane, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sLine:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Line, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sMesh:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Mesh, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sInstanceReference:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.InstanceReference, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                case ParameterTypeEnum.sVector:
                    return ParamViewModelFactory.CreateGeometryInputParam(ParamTypeCodes.Vector, idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, null, rh_defval);

                default: // not supported or discarded
                    // Unlisted types yield null and are dropped by GetAppViewModelById.
                    return null;
            }
        }

        /// <summary>
        /// Picks a view model by Visualization first; any visualization not listed here goes to
        /// ParseParameterFallback, which decides by Type. Ids are built with new Guid(param.Id),
        /// which also throws on a non-GUID id.
        /// </summary>
        public IBaseParamViewModel ParseParameter(GeometryBackendParameterDto param)
        {
            // Build generic properties
            SdParamDisplayMode displayMode = SdParamDisplayMode.Always;
            string tooltip = param.Tooltip == null ? "" : param.Tooltip;
            int uiOrder = param.Order ?? 0;
            ParamTypeFamily typeFamily = ParamTypeFamily.Param;

            if (GeometryBackendUtil.ParameterTypeRequiresSdtf(param.Type))
                typeFamily = ParamTypeFamily.SdtfParam;
            else
                typeFamily = ParamTypeFamily.Param;

            // return
            switch (param.Visualization)
            {
                case ParameterVisualisationEnum.Slider:
                    double defSlider = 0;
                    double.TryParse(param.Defval, out defSlider);
                    double defaultSnap = 10;
                    // The step is 10 to the power of minus DecimalPaces, e.g. 2 decimal places
                    // give 0.01 and 0 give 1. DecimalPaces.Value throws when DecimalPaces is null,
                    // even for Even and Odd, whose step is then set to 2.
                    double propSnap = Math.Pow(defaultSnap, -param.DecimalPaces.Value);
                    if(param.Type == ParameterTypeEnum.Even || param.Type == ParameterTypeEnum.Odd)
                        propSnap = 2;

                    // Min and Max are cast from nullable values, so a slider without both throws
                    // InvalidOperationException; the parsed Defval becomes the starting value.
                    return ParamViewModelFactory.CreateSliderParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, uiOrder, typeFamily,
                        (double)param.Min, (double)param.Max, propSnap, defSlider);

                case ParameterVisualisationEnum.Dropdown:
                    var dropdownlistItems = new List<SdValueListItem>();
                    var dropdownlistIndex = 0;
                    // Dropdown, RadioBoxList and ListPicker all produce the same value-list view
                    // model: choices are indexed from 0 in their given order, and Defval is read
                    // as the selected index.
                    foreach (var item in param.Choices)
                    {
                        dropdownlistItems.Add(new SdValueListItem(item, dropdownlistIndex++));
                    }
                    var defDropDown = 0;
                    int.TryParse(param.Defval, out defDropDown);
                    return ParamViewModelFactory.CreateValueListParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, dropdownlistItems, uiOrder, typeFamily, defDropDown);

                case ParameterVisualisationEnum.Checklist:
                    var checkboxlistItems = new List<PrivaDor.ViewModels.SdCheckListItem>();
                    // Defval is a comma-separated list of integer indices such as "0,2"; an empty
                    // or null Defval checks nothing, and int.Parse throws on a non-numeric entry.
                    var idxarray = (param.Defval ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(str => int.Parse(str));
                    int checkboxlistIndex = 0;
                    foreach (var item in param.Choices)
                    {
                        // idxarray is a deferred LINQ query, so Defval is split and parsed again
                        // for each choice. With choices [a, b, c] and Defval "0,2", a and c start
                        // checked; with no choices the query never runs, so a bad Defval cannot
                        // throw.
                        checkboxlistItems.Add(new PrivaDor.ViewModels.SdCheckListItem(new SdValueListItem(item, checkboxlistIndex), idxarray.Contains(checkboxlistIndex)));
                        checkboxlistIndex++;
                    }

                    return ParamViewModelFactory.CreateCheckListParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, checkboxlistItems, uiOrder, typeFamily);

                case ParameterVisualisationEnum.RadioBoxList:
                    var radioboxlistItems = new List<SdValueListItem>();
                    int radioboxlistIndex = 0;
                    foreach (var item in param.Choices)
                        radioboxlistItems.Add(new SdValueListItem(item, radioboxlistIndex++));
                    defDropDown = 0;
                    int.TryParse(param.Defval, out defDropDown);
                    return ParamViewModelFactory.CreateValueListParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, radioboxlistItems, uiOrder, typeFamily, defDropDown);

                case ParameterVisualisationEnum.ListPicker:
                    var listpickerItems = new List<SdValueListItem>();
                    int listpickerIndex = 0;
                    foreach (var item in param.Choices)
                        listpickerItems.Add(new SdValueListItem(item, listpickerIndex++));
                    defDropDown = 0;
                    int.TryParse(param.Defval, out defDropDown);
                    return ParamViewModelFactory.CreateValueListParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, listpickerItems, uiOrder, typeFamily, defDropDown);

                case ParameterVisualisationEnum.XyPad:
                    double defXyPad = 0;
                    double.TryParse(param.Defval, out defXyPad);
                    // The XY pad goes through the slider factory with the step SLIDER computes.
                    return ParamViewModelFactory.CreateSliderParam(new Guid(param.Id), default(Guid), param.Name, tooltip, displayMode, uiOrder, typeFamily,
                        (double)param.Min, (double)param.Max, param.Type == ParameterTypeEnum.Even || param.Type == ParameterTypeEnum.Odd ? 2 : Math.Pow(10, -param.DecimalPaces.Value), defXyPad);

                default:
                    return ParseParameterFallback(param);
            }
        }

        #endregion

        #region Parsing outputs

        private void SavePanelData(object o)
        {
        }

        /// <summary>
        /// Produces one view model per chunk of the output, in chunk order; an output with null
        /// Chunks gives an empty list rather than null.
        /// </summary>
        public List<IBaseParamViewModel> ParseOutput(GeometryBackendOutputDto outp)
        {
            // Init params
            List<IBaseParamViewModel> newOutputViewModels = new List<IBaseParamViewModel>();

            // If no chunks
            if (outp.Chunks == null) return newOutputViewModels;

            // Bind each chunk
            foreach (var outputChunkDto in outp.Chunks)
            {
                // Each chunk is parsed together with the owning output's id, and chunks that yield
                // null are left out.
                IBaseParamViewModel chunkViewModel = ParseOutputChunkFallback(outputChunkDto, outp.Id);
                if (chunkViewModel != null)
                {
                    newOutputViewModels.Add(chunkViewModel);
                }
            }

            return newOutputViewModels;
        }
        #endregion

        #region Utils

        /// <summary>
        /// Loads a model session and builds the dashboard view model from its parameters and
        /// outputs; returns null when the session cannot be obtained.
        /// </summary>
        public async Task<ISdDashboardPageViewModel> GetAppViewModelById(string id, Bitmap icon, string title, string author, string authorId, string slug, bool isBookmarked)
        {
            IGeometryBackendContext sessionContext = null;

            try
            {
                var scopes = new List<ModelTokenScopeEnum>()
                    {
                        ModelTokenScopeEnum.GroupExport,
                        ModelTokenScopeEnum.GroupView
                    };
                // The session context is requested with the group export and group view scopes
                // only.
                sessionContext = await GeometryBackendClient.GetSessionContext(id, PlatformClient, scopes);
            }
            catch (ElviDex.SDK.Authentication.AuthenticationRefreshTokenMissingError)
            {
                // A missing or expired refresh token means the user must log in again, so LogOut
                // shows the login page and null is returned.
                LogOut();
                return null;
            }
            catch (ElviDex.SDK.Authentication.AuthenticationRefreshTokenExpiredError)
            {
                LogOut();
                return null;
            }
            catch (Exception e)
            {
                // Any other failure goes to the snackbar through the UI-thread variant
                // ShowErrorMessage and also yields null.
                ShowErrorMessage(e.Message);
                return null;
            }

            // The same session context is also handed to the dashboard view model built at the
            // end.
            GeometryBackendResultDto modelData = sessionContext.ModelData;

            var paramViewModels = new List<IBaseParamViewModel>();
            // Null Parameters count as none. Only the dictionary values are parsed, in the
            // dictionary's enumeration order, and null view models are dropped.
            foreach (var p in modelData.Parameters ?? new Dictionary<string, GeometryBackendParameterDto>())
            {
                var vm = ParseParameter(p.Value);
                if (vm != null)
                    paramViewModels.Add(vm);
            }

            // Sort outputs after order
            var outputs = modelData.Outputs.Values.ToList();
            // Outputs are sorted by Order, with a missing Order counted as 0. For example, orders
            // null, 2, 1 come out as null, 1, 2.
            outputs.Sort((GeometryBackendOutputDto p, GeometryBackendOutputDto q) =>
                {
                    return (p.Order ?? 0).CompareTo(q.Order ?? 0);
                }
            );

            // Parse outputs
            var outputViewModels = new List<IBaseParamViewModel>();
            foreach (var outp in outputs)
            {
                var chunkViewModels = ParseOutput(outp);
                outputViewModels.AddRange(chunkViewModels);
            }

            // Set ui indices for outputs
            int oIndex = 0;
            // Chunk view models are numbered one after another across all sorted outputs. For
            // example, an output with Order 0 and one chunk gets 0, and the next output's two
            // chunks get 1 and 2; parameter view models get no index here.
            foreach (var ovm in outputViewModels)
                ovm.ParamUiIndex = oIndex++;

            // Return model session vm
            return ViewModelFactory.CreateDashboardPageViewModel(title, author, icon, id, authorId, slug, isBookmarked, paramViewModels,
                outputViewModels, new HashSet<string> { FilterConstants.AuthoredKeyword }, Container, sessionContext, GeometryBackendClient, PlatformClient);

        }

        #endregion

        #region Commands

        /// <summary>
        /// An async void command handler. It clears the display pipeline first; then it either
        /// tries a token refresh when the client is not authenticated or, when it is, shows a new
        /// apps page.
        /// </summary>
        public async void GoToAppsPage()
        {
            DisplayPipeline.Clear();
            if (!AuthenticationClient.IsAuthenticated)
            {
                try
                {
                    // Only the two refresh-token errors are handled here, and both lead to LogOut.
                    await AuthenticationClient.RefreshToken();
                }
                catch (Exception ex) when (ex is ElviDex.SDK.Authentication.AuthenticationRefreshTokenExpiredError || ex is ElviDex.SDK.Authentication.AuthenticationRefreshTokenMissingError)
                {
                    LogOut();
                }
            }
            else
            {
                // The page change runs on the UI thread because this method is also reached from
                // the login and refresh-token handlers; a new apps page view model is created on
                // each call.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ProfileIconEnabled = true;
                    CurrentPage = ViewModelFactory.CreateAppsPageViewModel(Container, AuthenticationClient, PlatformClient) as BaseViewModel;
                });
            }
        }

        /// <summary>
        /// GoToLoginPage deauthenticates and shows a fresh login page; the display pipeline is then
        /// cleared once more on the calling thread.
        /// </summary>
        public void LogOut()
        {
            GoToLoginPage();
            DisplayPipeline.Clear();
        }

        public void GoToLoginPage()
        {
            // Dispatcher.CurrentDispatcher belongs to the calling thread, unlike the
            // Application.Current.Dispatcher used elsewhere; Invoke blocks until the delegate has
            // run.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // Deauthenticate runs before the new page is built, so the page starts with a
                // client that is already signed out.
                AuthenticationClient.Deauthenticate();
                LoginPageViewModel logPage = new LoginPageViewModel(AuthenticationClient, false);
                // The new page is wired to the same handlers as the first one, so a later
                // successful login again leads to GoToAppsPage.
                logPage.LoginAttempted += LoginPage_LoginAttempted;
                logPage.AuthErrorThrown += LoginPage_AuthErrorThrown;
                ProfileIconEnabled = false;
                CurrentPage = logPage;
                // The display pipeline is cleared here inside the dispatcher call, and LogOut
                // clears it again afterwards.
                DisplayPipeline.Clear();
            },
            DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Navigates to web library page.
        /// </summary>
        public void ViewMyLibrary()
        {
            // Process.Start passes the frontend base URL plus "/app/library" to the operating
            // system, which opens it with its default handler for that URL.
            System.Diagnostics.Process.Start(PlatformClient.GetPlatformFrontendUrl() + "/app/library");
        }

        /// <summary>
        /// Navigates to the url for going to the web studio.
        /// </summary>
        public void GoToWebApp()
        {
            // Opens the frontend base URL the same way as ViewMyLibrary, without any path added.
            System.Diagnostics.Process.Start(PlatformClient.GetPlatformFrontendUrl());
        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// Defines the event handler for indicating that the client pressed the close button.
        /// </summary>
        public event EventHandler ClosePressed;

        /// <summary>
        /// This method is called after the client pressed the close button.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnClosePressed(EventArgs e)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a call on null.
            var handler = ClosePressed;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Event that is triggered if the login registry is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshTokenMonitor_RegChanged(object sender, EventArgs e)
        {
            // Runs on the UI thread at ContextIdle priority. Because the lambda is async, Invoke
            // returns once the lambda reaches its first await rather than when the refresh
            // finishes.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    // The token is refreshed only when the latest successful response has expired
                    // and a refresh token is persisted. In every other case control goes straight
                    // to GoToAppsPage, which refreshes or logs out itself if the client is not
                    // authenticated.
                    if (AuthenticationClient.IsLatestSuccessResponseExpired() && AuthenticationClient.HasPersistedRefreshToken)
                        await AuthenticationClient.RefreshToken();

                    // GoToAppsPage is async void and is not awaited, so its own refresh-token
                    // errors are handled inside it, not by the catch blocks below.
                    GoToAppsPage();
                }
                catch (Exception ex) when (ex is ElviDex.SDK.Authentication.AuthenticationRefreshTokenExpiredError || ex is ElviDex.SDK.Authentication.AuthenticationRefreshTokenMissingError)
                {
                    // Token errors from the refresh above lead to the login page; any other
                    // exception is only shown on the snackbar, and the current page stays.
                    LogOut();
                }
                catch (Exception ex)
                {
                    ShowErrorMessage(ex.Message);
                }
            }, DispatcherPriority.ContextIdle);
        }

        private void LoginPage_AuthErrorThrown(object sender, EventArgs e)
        {
            // Expects AuthErrorThrownEventArgs; the message is shown through the UI-thread variant
            // of ShowErrorMessage.
            var args = e as AuthErrorThrownEventArgs;
            ShowErrorMessage(args.Message); //shows the error message
        }

        private void LoginPage_LoginAttempted(object sender, EventArgs e)
        {
            //if the login is successful, goes to the apps page
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Navigation happens only when the event reports success and the client also
                // reports that it is authenticated; a failed attempt leaves the login page in
                // place.
                var args = e as LoginAttemptedEventArgs;
                if (args.Result == LoginResult.Success && AuthenticationClient.IsAuthenticated)
                    GoToAppsPage();
            }, DispatcherPriority.ContextIdle);
        }

        #endregion
    }
}
