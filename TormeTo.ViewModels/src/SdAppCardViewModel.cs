/*
 * Backs one card in a list of platform models. The full constructor copies the server fields into
 * change-notifying properties, builds a tag set and a comma-joined tooltip, maps the status string
 * and wires four relay commands. Bookmarking, viewing online and the author check go through
 * ContextMenuLogic, and opening the model goes through the client instance. Deleting passes the
 * id, name and MarkAppAsDirty to the confirmation dialog, and the card then reports a finished
 * delete through IsDirty. Neither constructor sets ContextMenuLogic, so it must be assigned before
 * BookmarkText is read or a command that uses it runs.
 */
using ElviDexMVVM;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Input;
using TalviRix.Enums;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;


namespace TormeTo.ViewModels
{
    /// <summary>
    /// Represents a visual presentation for an available Sd App in Platform.
    /// </summary>
    public class SdAppCardViewModel : ElviDexMVVM.BaseViewModel, ISdAppCardViewModel
    {
        private string _name;

        /// <inheritdoc/>
        public string Name
        {
            get => _name;
            set
            {
                // Every string setter in this class compares ordinally. A value that differs only
                // in letter case counts as a change and notifies bindings. An equal value,
                // including null replacing null, returns early and raises nothing.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        private string _author;

        /// <inheritdoc/>
        public string Author
        {
            get => _author;
            set
            {
                if (string.Equals(_author, value, StringComparison.Ordinal))
                {
                    return;
                }

                _author = value;
                RaisePropertyChanged(nameof(Author));
            }
        }

        /// <summary>
        /// The constructor never leaves this null: a missing image is replaced by the bundled
        /// default icon.
        /// </summary>
        private System.Drawing.Bitmap _image;

        /// <inheritdoc/>
        public System.Drawing.Bitmap Image
        {
            get => _image;
            set
            {
                if (Equals(_image, value))
                {
                    return;
                }
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }

        private bool _isLoadingDashboard;

        /// <inheritdoc/>
        public bool IsLoadingDashboard
        {
            get => _isLoadingDashboard;
            set
            {
                if (_isLoadingDashboard == value)
                {
                    return;
                }

                _isLoadingDashboard = value;
                RaisePropertyChanged(nameof(IsLoadingDashboard));
            }
        }

        private HashSet<string> _tags;

        /// <inheritdoc/>
        public HashSet<string> Tags
        {
            get => _tags;
            set
            {
                // Only assigning a different set raises a notification. Adding or removing tags in
                // the current set changes nothing that bindings can see, and the Tooltip is not
                // rebuilt.
                if (Equals(_tags, value))
                {
                    return;
                }
                _tags = value;
                RaisePropertyChanged(nameof(Tags));
            }
        }

        private string _tooltip;

        /// <inheritdoc/>
        public string Tooltip
        {
            get => _tooltip;
            set
            {
                if (string.Equals(_tooltip, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tooltip = value;
                RaisePropertyChanged(nameof(Tooltip));
            }
        }

        private ICommand _goToDashboardCommand;

        /// <inheritdoc/>
        public ICommand GoToDashboardCommand
        {
            get => _goToDashboardCommand;
            set
            {
                if (Equals(_goToDashboardCommand, value))
                {
                    return;
                }
                _goToDashboardCommand = value;
                RaisePropertyChanged(nameof(GoToDashboardCommand));
            }
        }

        private ICommand _viewOnlineCommand;

        /// <inheritdoc/>
        public ICommand ViewOnlineCommand
        {
            get => _viewOnlineCommand;
            set
            {
                if (Equals(_viewOnlineCommand, value))
                {
                    return;
                }
                _viewOnlineCommand = value;
                RaisePropertyChanged(nameof(ViewOnlineCommand));
            }
        }

        private ICommand _toggleBookmarkCommand;

        /// <inheritdoc/>
        public ICommand ToggleBookmarkCommand
        {
            get => _toggleBookmarkCommand;
            set
            {
                if (Equals(_toggleBookmarkCommand, value))
                {
                    return;
                }
                _toggleBookmarkCommand = value;
                RaisePropertyChanged(nameof(ToggleBookmarkCommand));
            }
        }

        private ICommand _deleteCommand;

        /// <inheritdoc/>
        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set
            {
                if (Equals(_deleteCommand, value))
                {
                    return;
                }
                _deleteCommand = value;
                RaisePropertyChanged(nameof(DeleteCommand));
            }
        }

        /// <summary>
        /// Holds the state last returned by ToggleBookmarkAsync, or the value passed to the
        /// constructor before any toggle.
        /// </summary>
        private bool _isBookmarked;

        /// <inheritdoc/>
        public bool IsBookmarked
        {
            get => _isBookmarked;
            set
            {
                if (_isBookmarked == value)
                {
                    return;
                }

                _isBookmarked = value;
                // BookmarkText depends on IsBookmarked, so its change is raised here as well.
                RaisePropertyChanged(nameof(BookmarkText));
                RaisePropertyChanged(nameof(IsBookmarked));
            }
        }

        private IFilterConstants _filterConstants;
        private IFilterConstants FilterConstants
        {
            get => _filterConstants;
            set
            {
                if (Equals(_filterConstants, value))
                {
                    return;
                }
                _filterConstants = value;
                RaisePropertyChanged(nameof(FilterConstants));
            }
        }

        private string _appId;
        
        /// <inheritdoc/>
        public string AppId
        {
            get => _appId;
            set
            {
                if (string.Equals(_appId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _appId = value;
                RaisePropertyChanged(nameof(AppId));
            }
        }

        private string _description;

        /// <inheritdoc/>
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Only Confirmed lets the author open the dashboard. Every other value sends GoToDashboard
        /// to its warning branch.
        /// </summary>
        private SdModelStatus _status;

        /// <inheritdoc/>
        public SdModelStatus Status
        {
            get => _status;
            set
            {
                if (_status == value)
                {
                    return;
                }

                _status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Goes to true only through MarkAppAsDirty, after the dialog reports a successful delete.
        /// Nothing in this class sets it back to false.
        /// </summary>
        private bool _isDirty;

        /// <inheritdoc/>
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty == value)
                {
                    return;
                }

                _isDirty = value;
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Every command's error path calls this instance to show a message, so it has to be set
        /// before any command runs. The full constructor sets it last.
        /// </summary>
        private ITormeToInstance _clientInstance;
        private ITormeToInstance ClientInstance
        {
            get => _clientInstance;
            set
            {
                if (Equals(_clientInstance, value))
                {
                    return;
                }
                _clientInstance = value;
                RaisePropertyChanged(nameof(ClientInstance));
            }
        }

        /// <summary>
        /// Compared with the signed-in user's id in CanDelete and passed to the author check in
        /// GoToDashboard.
        /// </summary>
        private string _authorId;
        private string AuthorId
        {
            get => _authorId;
            set
            {
                if (string.Equals(_authorId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _authorId = value;
                // CanDelete depends on AuthorId, so it is raised here as well.
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(AuthorId));
            }
        }

        /// <summary>
        /// Identifies the model in the online view and is passed along when the dashboard opens. It
        /// is never shown on the card.
        /// </summary>
        private string _slug;
        private string Slug
        {
            get => _slug;
            set
            {
                if (string.Equals(_slug, value, StringComparison.Ordinal))
                {
                    return;
                }
                _slug = value;
                RaisePropertyChanged(nameof(Slug));
            }
        }

        /// <inheritdoc/>
        public string BookmarkText => ContextMenuLogic.GetBookmarkButtonText(IsBookmarked);

        /// <summary>
        /// Only this setter assigns it. BookmarkText, ViewOnline, ToggleBookmark and GoToDashboard
        /// all dereference it without a null check.
        /// </summary>
        private IContextMenuLogic _contextMenuLogic;

        /// <inheritdoc/>
        public IContextMenuLogic ContextMenuLogic
        {
            get => _contextMenuLogic;
            set
            {
                if (Equals(_contextMenuLogic, value))
                {
                    return;
                }
                _contextMenuLogic = value;
         
                // BookmarkText depends on the logic instance, so it is refreshed once the logic
                // arrives.
                RaisePropertyChanged(nameof(BookmarkText));
                RaisePropertyChanged(nameof(ContextMenuLogic));
            }
        }

        /// <summary>
        /// Delete hands this object the id, the name and the MarkAppAsDirty callback. The card
        /// never calls the server to delete anything itself.
        /// </summary>
        private IDeleteConfirmationDialogViewModel _deleteConfirmationDialogViewModel;

        /// <summary>
        /// ViewModel to display the confirmation dialog prior to deleting an app.
        /// </summary>
        private IDeleteConfirmationDialogViewModel DeleteConfirmationDialog
        {
            get => _deleteConfirmationDialogViewModel;
            set
            {
                if (Equals(_deleteConfirmationDialogViewModel, value))
                {
                    return;
                }
                _deleteConfirmationDialogViewModel = value;
                RaisePropertyChanged(nameof(DeleteConfirmationDialog));
            }
        }

        private IPlatformClient _platformClient;
        private IPlatformClient PlatformClient
        {
            get => _platformClient;
            set
            {
                if (Equals(_platformClient, value))
                {
                    return;
                }
                _platformClient = value;
                // CanDelete also depends on the client's user id, so it is raised when the client
                // changes.
                RaisePropertyChanged(nameof(CanDelete));
                RaisePropertyChanged(nameof(PlatformClient));
            }
        }

        /// <inheritdoc/>
        public bool CanDelete
        {
            get
            {
                // The null-conditional chain gives null when the client or its authentication
                // client is missing. Example: user id "u1" with AuthorId "u1" gives true. If both
                // are null, the equality alone would pass, and the two non-null checks turn the
                // result into false.
                string userId = PlatformClient?.AuthenticationClient?.GetUserId();
                return userId == AuthorId && userId != null && AuthorId != null;
            }
        }

        /// <summary>
        /// Initializes a new <see cref="SdAppCardViewModel"/>
        /// </summary>
        public SdAppCardViewModel()
        {
            // Only Tags is initialised here. The commands, the client instance and the dialog stay
            // null, so a card built this way cannot run its commands.
            Tags = new HashSet<string>();
        }
        
        public SdAppCardViewModel(string name, string authorName, string authorId, string appId, List<string> tags, Bitmap image, string status, bool bookmarked, string slug, IPlatformClient platformClient, IDeleteConfirmationDialogViewModel deleteConfirmationDialogViewModel, IFilterConstants filterConstants, ITormeToInstance clientInstance, IViewModelTypedFactory viewModelFactory)
        {
            Initialise(name, authorName, authorId, appId, tags, image, status, bookmarked, slug, platformClient, deleteConfirmationDialogViewModel, filterConstants, clientInstance, viewModelFactory);
        }
        
        private void Initialise(string name, string authorName, string authorId, string appId, List<string> tags, Bitmap image, string status, bool bookmarked, string slug, IPlatformClient platformClient, IDeleteConfirmationDialogViewModel deleteConfirmationDialogViewModel, IFilterConstants filterConstants, ITormeToInstance clientInstance, IViewModelTypedFactory viewModelFactory)
        {
            Name = name;
            Author = authorName;
            // This command needs no other field when it is created, so it is wired early. The
            // other three are wired after the id, author and status are set.
            GoToDashboardCommand = new RelayCommand(GoToDashboard);
            FilterConstants = filterConstants;
            PlatformClient = platformClient;

            // Sanity.
            if (tags == null)
            {
                // A null tag list is treated as empty, so the tooltip becomes "" and Tags becomes
                // an empty set.
                tags = new List<string>();
            }

            if (image != null)
            {
                Image = image;
            } else
            {
                // When no image is given, the bundled resource icon is used, so the card always
                // has something to draw.
                Image = TormeTo.ViewModels.Properties.Resources.DefaultModelIcon;
            }

            // The set drops duplicate tags, but the tooltip below is built from the original list
            // and keeps them.
            Tags = new HashSet<string>(tags);
            Tooltip = String.Empty;
            // Joins the tags with commas. Example: tags a, b give "a,b," and the trim below leaves
            // "a,b".
            foreach (string tag in tags)
            {
                Tooltip += tag + ",";
            }

            // The guard keeps Substring from getting a negative length when there are no tags.
            // Example: a list holding one empty tag gives ",", which the trim turns into "".
            if (Tooltip.Length > 0)
            {
                Tooltip = Tooltip.Substring(0, Tooltip.Length - 1);
            }

            AppId = appId;
            AuthorId = authorId;
            Slug = slug;
            // The platform's "active" is a published, checked model.
            Status = status == "active" ? SdModelStatus.Confirmed : SdModelStatusUtil.FromString(status);

            ToggleBookmarkCommand = new RelayCommand(ToggleBookmark);
            ViewOnlineCommand = new RelayCommand(ViewOnline);
            DeleteCommand = new RelayCommand(Delete);

            // Set after the commands exist. BookmarkText is raised here but reads
            // ContextMenuLogic, which is still unset at this point.
            IsBookmarked = bookmarked;

            // These two are assigned last. No command can run before the constructor returns, so
            // the order does not affect the commands.
            ClientInstance = clientInstance;
            DeleteConfirmationDialog = deleteConfirmationDialogViewModel;
        }

        private void ViewOnline()
        {
            // The frontend base URL comes from the platform client on each call. Together with
            // Slug it goes to the logic object, which decides how the model is shown.
            ContextMenuLogic.ViewOnline(PlatformClient.GetPlatformFrontendUrl(), Slug);
        }

        /// <summary>
        /// async void because commands cannot await. The try/catch keeps exceptions from escaping
        /// onto the UI thread.
        /// </summary>
        private async void ToggleBookmark()
        {
            try
            {
                // The current state goes in and the returned state replaces it. The card therefore
                // shows whatever the logic reports. If the call throws, IsBookmarked keeps its old
                // value.
                IsBookmarked = await ContextMenuLogic.ToggleBookmarkAsync(Name, IsBookmarked, AppId, PlatformClient, ClientInstance);
            } catch (Exception ex)
            { 
                ClientInstance.ShowErrorMessage("Error: " + ex.Message);
            }
        }

        private void Delete()
        {
            try
            {
                // The command can be bound even when deleting is not allowed, so the check is
                // repeated here and the message is shown through the catch below.
                if (!CanDelete)
                {
                    // Throwing here sends the refusal through the same catch that reports dialog
                    // failures, so both reach the user as one error message.
                    throw new Exception("This model can't be deleted.");
                }

                // Opens the confirmation dialog only. The card is flagged dirty later by the
                // callback, once the server confirms the delete.
                DeleteConfirmationDialog.CommenceAppDeletion(AppId, Name, MarkAppAsDirty);
            } catch (Exception ex)
            {
                ClientInstance.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// The dialog calls this back after a successful delete. It raises the IsDirty notification
        /// on whatever thread the callback runs on.
        /// </summary>
        private void MarkAppAsDirty()
        {
            IsDirty = true;
        }

        private async void GoToDashboard()
        {
            // Only the author sees the model's real status. For anyone else it is treated as
            // Confirmed, so the dashboard always opens for them.
            SdModelStatus actualStatus = Status;

            // Example: a signed-in user who did not write the model opens a card whose Status is
            // not Confirmed. The status is overridden to Confirmed, so that user still takes the
            // Confirmed branch.
            if (!ContextMenuLogic.IsAuthenticatedUserAuthor(PlatformClient, AuthorId))
            {
                actualStatus = SdModelStatus.Confirmed;
            }
            
            switch (actualStatus)
            {
                case SdModelStatus.Confirmed:
                    // The flag is raised before the await, so a binding can show progress while
                    // the dashboard loads.
                    IsLoadingDashboard = true;
                    try
                    {
                        // Every detail the dashboard needs is taken from this card, so it opens
                        // without another lookup for the model's name, author or bookmark state.
                        await ClientInstance.GoToDashboard(AppId, Image, Name, Author, AuthorId, Slug, IsBookmarked);
                        // The loading flag is cleared on both success and failure so the spinner
                        // never stays on.
                        IsLoadingDashboard = false;                        
                    } catch (Exception ex)
                    {
                        IsLoadingDashboard = false;
                        ClientInstance.ShowErrorMessage("Unable to open the model: " + ex.Message);
                    }
                    
                    break;
                default:
                    // Only the author can reach this branch, and only while their model's status
                    // is not Confirmed. The loading flag is never set here, so nothing has to be
                    // reset.
                    ClientInstance.ShowWarningMessage("Script checking in progress. Please, try again later");
                    break;
            }
        }
    }
}
