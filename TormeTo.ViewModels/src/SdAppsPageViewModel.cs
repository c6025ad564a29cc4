/*
 * Holds the state for a page that lists app cards on four category tabs (authored, bookmarked,
 * shared with me, team) and reloads them as the search text changes. Each Show method resets the
 * paging offset and starts a first-page load through the app-card builder. Scroll appends the next
 * page using the offset returned by the previous load. A change to SearchString restarts a
 * one-shot timer whose callback reloads the active tab on the UI dispatcher. A generation counter
 * lets a newer first-page load make any older, still-pending load drop its result, and cards that
 * report IsDirty are removed from the list.
 */
namespace TormeTo.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Input;
  using System.Windows.Threading;
  using ElviDex.Common.Container;
  using ElviDex.SDK.Authentication;
  using ElviDex.SDK.PlatformBackend;
  using ElviDexMVVM;

  public class SdAppsPageViewModel: BaseViewModel, ISdAppsPageViewModel
  {
    private AppCategoryTab m_activeTab;
    private bool           m_showComingSoonText;
    private CollectionViewSource m_appsViewSource;

    private ICommand m_ShowAuthoredAppsCommand;
    private ICommand m_ShowBookmarkedAppsCommand;
    private ICommand m_ShowSharedWithMeCommand;
    private ICommand m_ShowTeamCommand;

    private ICommand m_ClearSearchCommand;
    private string m_searchString;

    private IDeleteConfirmationDialogViewModel m_deleteAppDialog;

    private Action m_ScrollToHome;

    private ObservableCollection<ISdAppCardViewModel> m_loadedApps;

    private IIocContainer      m_container;

    private ITormeToInstance  m_clientInstance;

    private Timer m_searchTimer;
    /// <summary>
    /// Debounce delay in milliseconds, used as the timer's due time whenever SearchString changes.
    /// </summary>
    private int Timeout { get => 1000; }

    private IAppCardBuilder m_appCardBuilder;

    /// <summary>
    /// Paging cursor returned by the last successful load. Null means either that no further page
    /// exists or that a first-page load is still pending, and in both cases Scroll does nothing.
    /// </summary>
    private string m_lastOffset;

    /// <summary>
    /// Only first-page (non-append) loads increment this. Each load captures the value before
    /// awaiting, so any load that started before the latest first-page load discards its result.
    /// </summary>
    private int m_loadGeneration;

    /// <summary>
    /// Set to true at the start of each load and back to false when that load finishes, whether it
    /// succeeds or fails.
    /// </summary>
    private bool m_scrollFreeze;

    private IAuthenticationClient m_authenticationClient;

    private IPlatformClient m_platformClient;

    public AppCategoryTab ActiveTab
    {
      get => m_activeTab;
      set
      {
        if( m_activeTab == value ) return;
        m_activeTab = value;
        RaisePropertyChanged(nameof(ActiveTab));
      }
    }

    public bool ShowComingSoonText
    {
      get => m_showComingSoonText;
      set
      {
        if (m_showComingSoonText == value) return;
        m_showComingSoonText = value;
        RaisePropertyChanged(nameof(ShowComingSoonText));
      }
    }

    public System.Windows.Data.CollectionViewSource AppsViewSource
    {
      get => m_appsViewSource;
      set
      {
        if( object.Equals(m_appsViewSource, value ) )return;
        m_appsViewSource = value;
        RaisePropertyChanged(nameof(AppsViewSource));
      }
    }

    /// <summary>
    /// Command to show authored apps
    /// </summary>
    public ICommand ShowAuthoredAppsCommand
    {
      get => m_ShowAuthoredAppsCommand;
      set
      {
        if (object.Equals(m_ShowAuthoredAppsCommand, value)) return;
        m_ShowAuthoredAppsCommand = value;
        RaisePropertyChanged(nameof(ShowAuthoredAppsCommand));
      }
    }

    /// <summary>
    /// Command to show bookmarked apps
    /// </summary>
    public ICommand ShowBookmarkedAppsCommand
    {
      get => m_ShowBookmarkedAppsCommand;
      set
      {
        if (object.Equals(m_ShowBookmarkedAppsCommand, value)) return;
        m_ShowBookmarkedAppsCommand = value;
        RaisePropertyChanged(nameof(ShowBookmarkedAppsCommand));
      }
    }

    /// <summary>
    /// Command to show apps shared with the user 
    /// </summary>
    public ICommand ShowSharedWithMeCommand
    {
      get => m_ShowSharedWithMeCommand;
      set
      {
        if (object.Equals(m_ShowSharedWithMeCommand, value)) return;
        m_ShowSharedWithMeCommand = value;
        RaisePropertyChanged(nameof(ShowSharedWithMeCommand));
      }
    }

    /// <summary>
    /// Command to show apps shared in the user's team
    /// </summary>
    public ICommand ShowTeamCommand
    {
      get => m_ShowTeamCommand;
      set
      {
        if (object.Equals(m_ShowTeamCommand, value)) return;
        m_ShowTeamCommand = value;
        RaisePropertyChanged(nameof(ShowTeamCommand));
      }
    }

    public ICommand ClearSearchCommand
    {
      get => m_ClearSearchCommand;
      set
      {
        if (object.Equals(m_ClearSearchCommand, value )) return;
        m_ClearSearchCommand = value;
        RaisePropertyChanged(nameof(ClearSearchCommand));
      }
    }

    public string SearchString
    {
      get => m_searchString;
      set
      {
        if( String.Equals( m_searchString, value ) ) return;
        m_searchString = value;
        RaisePropertyChanged(nameof(SearchString));
      }
    }

    public IDeleteConfirmationDialogViewModel DeleteAppDialog
    {
      get => m_deleteAppDialog;
      set
      {
        if (object.Equals(m_deleteAppDialog, value)) return;
        m_deleteAppDialog = value;
        RaisePropertyChanged(nameof(DeleteAppDialog));
      }
    }

    public Action ScrollToHome
    {
      get => m_ScrollToHome;
      set
      {
        if (object.Equals(m_ScrollToHome, value)) return;
        m_ScrollToHome = value;
        RaisePropertyChanged(nameof(ScrollToHome));
      }
    }

    public ObservableCollection<ISdAppCardViewModel> LoadedApps
    {
      get => m_loadedApps;
      set
      {
        if( object.Equals( m_loadedApps, value ) ) return;
        m_loadedApps = value;
        RaisePropertyChanged(nameof(LoadedApps));
      }
    }

    /// <summary>
    /// The private dependency properties below also raise PropertyChanged, but
    /// SdAppsPageViewModel_PropertyChanged reacts only to SearchString.
    /// </summary>
    private IIocContainer Container
    {
      get => m_container;
      set
      {
        if (object.Equals(m_container, value)) return;
        m_container = value;
        RaisePropertyChanged(nameof(Container));
      }
    }

    private ITormeToInstance ClientInstance
    {
      get => m_clientInstance;
      set
      {
        if (object.Equals(m_clientInstance, value)) return;
        m_clientInstance = value;
        RaisePropertyChanged(nameof(ClientInstance));
      }
    }

    private Timer SearchTimer
    {
      get => m_searchTimer;
      set
      {
        if( object.Equals( m_searchTimer, value ) ) return;
        m_searchTimer = value;
        RaisePropertyChanged(nameof(SearchTimer));
      }
    }

    private IAppCardBuilder AppCardBuilder
    {
      get => m_appCardBuilder;
      set
      {
        if( object.Equals( m_appCardBuilder, value ) ) return;
        m_appCardBuilder = value;
        RaisePropertyChanged(nameof(AppCardBuilder));
      }
    }

    private string LastOffset
    {
      get => m_lastOffset;
      set 
      {
        if( String.Equals( m_lastOffset, value ) ) return;
        m_lastOffset = value;
        RaisePropertyChanged(nameof(LastOffset));
      }
    }

    public bool ScrollFreeze 
    {
      get => m_scrollFreeze;
      set 
      {
        if( m_scrollFreeze == value ) return;
        m_scrollFreeze = value;
        RaisePropertyChanged(nameof(ScrollFreeze));
      }
    }

    private IAuthenticationClient AuthenticationClient
    {
      get => m_authenticationClient;
      set
      {
        if (object.Equals(m_authenticationClient, value)) return;
        m_authenticationClient = value;
        RaisePropertyChanged(nameof(AuthenticationClient));
      }
    }

    private IPlatformClient PlatformClient
    {
      get => m_platformClient;
      set
      {
        if (object.Equals(m_platformClient, value)) return;
        m_platformClient = value;
        RaisePropertyChanged(nameof(PlatformClient));
      }
    }

    /// <summary>
    /// The client instance and card builder are resolved from the container, while the other
    /// dependencies are passed in. LoadedApps must exist before it is assigned as the view source,
    /// and the PropertyChanged handler is attached only after SearchTimer exists, because that
    /// handler calls Change on the timer.
    /// </summary>
    public SdAppsPageViewModel(
        IIocContainer container,
        IAuthenticationClient authenticationClient,
        IPlatformClient platformClient,
        IDeleteConfirmationDialogViewModel deleteAppDialog)
    {
      this.Container = container;
      this.ClientInstance = container.Resolve<ITormeToInstance>();
      this.AppCardBuilder = container.Resolve<IAppCardBuilder>();
      this.AuthenticationClient = authenticationClient;
      this.PlatformClient = platformClient;

      this.DeleteAppDialog = deleteAppDialog;

      this.ShowAuthoredAppsCommand = new RelayCommand(ShowAuthoredApps);
      this.ShowBookmarkedAppsCommand = new RelayCommand(ShowBookmarkedApps);
      this.ShowSharedWithMeCommand = new RelayCommand(ShowSharedWithMe);
      this.ShowTeamCommand = new RelayCommand(ShowTeam);

      this.ClearSearchCommand = new RelayCommand(ClearSearch);

      this.LoadedApps = new ObservableCollection<ISdAppCardViewModel>();
      this.LastOffset = null;
      this.ScrollFreeze = false;

      // A Timer built with only a callback has an infinite due time and period, so it stays idle
      // until Change is called. Its callback runs on a thread-pool thread, which is why
      // ScheduleSearchTask switches to the dispatcher.
      this.SearchTimer = new Timer( (p) => {
        ScheduleSearchTask();
      });

      this.AppsViewSource = new CollectionViewSource();
      this.AppsViewSource.Source = this.LoadedApps;
      this.AppsViewSource.Filter += AppsViewSource_Filter;

      this.ShowComingSoonText = false;

      this.PropertyChanged += SdAppsPageViewModel_PropertyChanged;

      // Starts the initial authored-tab load. ScrollToHome has not been assigned yet, so its
      // null-conditional call does nothing here.
      this.ShowAuthoredApps();
    }

    /// <summary>
    /// Awaits a load task that the caller has already started, then adds the returned cards and
    /// stores the next offset. It returns the result, or null if an exception was caught. Example:
    /// switching to Bookmarked (generation 1) and then to Authored (generation 2) means that when
    /// the Bookmarked result arrives, 1 != 2 and its cards are never added. A Scroll append that is
    /// still pending across a tab switch is dropped in the same way.
    /// </summary>
    private async Task<ILoadAppsOutput> LoadAppsWithException(Task<ILoadAppsOutput> appsTask, bool append)
    {
      ScrollFreeze = true;
      ClientInstance.IsRefreshingApps = true;
      // Clearing happens before the await, so the old cards disappear as soon as a new tab or
      // search load begins.
      if (!append ) { m_loadGeneration++; this.LoadedApps.Clear(); }
      var generation = m_loadGeneration;
      try 
      {
        var res = await appsTask;
        // A newer first-page load has started since this one; its result is no longer shown.
        if ( generation != m_loadGeneration ) return res;
        foreach ( var card in res.Apps )
        {
          // Subscribing here lets a card remove itself from LoadedApps once it reports IsDirty.
          card.PropertyChanged += SdAppCardViewModel_PropertyChanged;
          this.LoadedApps.Add(card);
        }
        // Null from the service stops further Scroll calls on this tab.
        LastOffset = res.NextOffset;
        return res;
      }
      catch( ElviDex.SDK.Authentication.AuthenticationRefreshTokenMissingError )
      {
        // A missing or expired refresh token logs the user out instead of showing an error. Any
        // other exception only displays its message, and the method then returns null.
        ClientInstance.LogOut();
      }
      catch( ElviDex.SDK.Authentication.AuthenticationRefreshTokenExpiredError )
      {
        ClientInstance.LogOut();
      }
      catch( Exception exc )
      {
        ClientInstance.ShowErrorMessage( exc.Message );
      }
      finally
      {
        // This runs on every exit path, including the early return for a stale generation.
        ClientInstance.IsRefreshingApps = false;
        this.ScrollFreeze = false;
      }
      return null;
    }

    public void ScheduleSearchTask()
    {
      // Invoke blocks the timer thread until the reload has been started. ContextIdle priority
      // lets pending higher-priority dispatcher work run first.
      Application.Current.Dispatcher.Invoke(() =>
      {
        this.RefreshView(ActiveTab);
      }, DispatcherPriority.ContextIdle);
    }

    public async void Scroll()
    {
      // Show methods set LastOffset to null before their first load, so scrolling during that load
      // does nothing.
      if ( this.LastOffset == null ) return;
      switch ( this.ActiveTab ) 
      {
        case AppCategoryTab.Authored:
          await LoadAppsWithException( m_appCardBuilder.LoadAuthoredApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), true );
          break;
        case AppCategoryTab.Bookmarked:
          await LoadAppsWithException( m_appCardBuilder.LoadBookmarkedApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), true );
          break;
        case AppCategoryTab.SharedWithMe:
          await LoadAppsWithException( m_appCardBuilder.LoadSharedApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), true );
          break;
        // The Team tab has no paging, so scrolling there loads nothing more.
        case AppCategoryTab.Team:
          break;
      }
    }

    /// <summary>
    /// Reloads the first page of the given tab using the current SearchString. The search timer
    /// calls this for the active tab.
    /// </summary>
    public void RefreshView( AppCategoryTab tab )
    {
      switch (tab )
      {
        case AppCategoryTab.Authored :
          this.ShowAuthoredApps();
          break;
        case AppCategoryTab.Bookmarked :
          this.ShowBookmarkedApps();
          break;
        case AppCategoryTab.SharedWithMe :
          this.ShowSharedWithMe();
          break;
        case AppCategoryTab.Team :
          this.ShowTeam();
          break;
      }
    }

    public async void ShowAuthoredApps()
    {
      // This is invoked only when the view has assigned a callback.
      ScrollToHome?.Invoke();
      this.ActiveTab = AppCategoryTab.Authored;
      this.ShowComingSoonText = false;
      // The offset must be null so the builder fetches the first page. Until the load completes,
      // it also makes Scroll do nothing.
      LastOffset = null;
      await LoadAppsWithException( m_appCardBuilder.LoadAuthoredApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), append: false);
    }

    public async void ShowBookmarkedApps()
    {
      ScrollToHome?.Invoke();
      this.ActiveTab = AppCategoryTab.Bookmarked;
      this.ShowComingSoonText = false;
      LastOffset = null;
      await LoadAppsWithException( m_appCardBuilder.LoadBookmarkedApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), append: false );
    }

    public async void ShowSharedWithMe()
    {
      ScrollToHome?.Invoke();
      this.ActiveTab = AppCategoryTab.SharedWithMe;
      this.ShowComingSoonText = false;
      LastOffset = null;
      await LoadAppsWithException( m_appCardBuilder.LoadSharedApps( this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString ), append: false );
    }

    /// <summary>
    /// Follows the same steps as the other tabs, but Scroll never requests later pages for this
    /// tab.
    /// </summary>
    public async void ShowTeam()
    {
      ScrollToHome?.Invoke();
      this.ActiveTab = AppCategoryTab.Team;
      this.ShowComingSoonText = false;
      LastOffset = null;
      await LoadAppsWithException(m_appCardBuilder.LoadTeamApps(this.PlatformClient, LastOffset, this.DeleteAppDialog, SearchString), append: false);
    }

    /// <summary>
    /// If the text actually changes, this raises SearchString, which restarts the timer and reloads
    /// the active tab after one second. A null search string counts as different from empty, so
    /// clearing null also triggers a reload.
    /// </summary>
    public void ClearSearch()
    {
      this.SearchString = string.Empty;
    }

    /// <summary>
    /// The card is matched by AppId rather than by reference, and only the first match is removed.
    /// The removal runs synchronously on the dispatcher at ContextIdle priority.
    /// </summary>
    private void SdAppCardViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var card = sender as ISdAppCardViewModel;
      if (e.PropertyName == nameof(ISdAppCardViewModel.IsDirty))
      {
        if( card != null  && card.IsDirty  )
        {
          var removedApp = this.LoadedApps
            .Where( app => app.AppId == card.AppId )
            .FirstOrDefault();
          if( removedApp != null )
          {
            Application.Current.Dispatcher.Invoke(() =>
            {
              this.LoadedApps.Remove( removedApp );
            }, DispatcherPriority.ContextIdle);
          }
        }
      }
    }

    private async void AppsViewSource_Filter( object sender, FilterEventArgs e )
    {
    }

    private void SdAppsPageViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(SearchString))
      {
        // Due time is 1000 ms and a period of -1 means no repeat, so each change pushes the single
        // firing back. Example: typing "abc" with keys 300 ms apart fires once, 1000 ms after the
        // "c".
        this.SearchTimer.Change(Timeout, -1);
      }
    }
  }
}
