/*
 * Declares the page for one app: its name, author, image and bookmark state; observable input and
 * output parameter lists with collection views over them; a delete dialog; and commands to
 * compute, delete, toggle the bookmark and view online.
 */
using MaterialDesignThemes.Wpf;
using ElviDexMVVM;
using System;
using System.Drawing;
using System.Windows.Input;
using System.Windows.Data;
using System.Collections.ObjectModel;
using PrivaDor.ViewModels;

namespace TormeTo.ViewModels
{
  public interface ISdDashboardPageViewModel
  {
    string Name { get; set; }
    string Author { get; set; }
    Bitmap Image { get; set; }
    bool IsComputeRunning { get; set; }
    /// <summary>
    /// Progress is a double?, so null is a valid value that is distinct from zero.
    /// </summary>
    double? Progress { get; set; }
    string BookmarkText { get; set; }
    bool IsBookmarked { get; set; }
    ObservableCollection<IBaseParamViewModel> Inputs { get; set; }
    ObservableCollection<IBaseParamViewModel> Outputs { get; set; }
    IDeleteConfirmationDialogViewModel DeleteConfirmationDialog { get; set; }
    ICommand ComputeCommand { get; set; }
    ICommand DeleteCommand { get; set; }
    ICommand ToggleBookmarkCommand { get; set; }
    ICommand ViewOnlineCommand { get; set; }
    CollectionView InputViewSource { get; set; }
    CollectionView OutputViewSource { get; set; }
  }
}
