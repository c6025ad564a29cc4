/*
 * Declares the apps page state: the active category tab with one command for each of the four
 * tabs, a search string with a clear command, a collection view source and an observable list of
 * loaded cards, a shared delete dialog, and scrolling hooks made up of a ScrollToHome action, a
 * ScrollFreeze flag and a Scroll method.
 */
using System;
using MaterialDesignThemes.Wpf;
using ElviDex.Common.Container;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Data;

namespace TormeTo.ViewModels
{
  public interface ISdAppsPageViewModel
  {
    AppCategoryTab ActiveTab { get; set; }
    bool ShowComingSoonText { get; set; }
    CollectionViewSource AppsViewSource { get; set; }
    string SearchString { get; set; }
    IDeleteConfirmationDialogViewModel DeleteAppDialog { get; set; }
    ICommand ShowAuthoredAppsCommand { get; set; }
    ICommand ShowBookmarkedAppsCommand { get; set; }
    ICommand ShowSharedWithMeCommand { get; set; }
    ICommand ShowTeamCommand { get; set; }
    ICommand ClearSearchCommand { get; set; }
    ObservableCollection<ISdAppCardViewModel> LoadedApps { get; set; }
    Action ScrollToHome { get; set; }
    bool ScrollFreeze { get; set; }
    void Scroll();
  }
}
