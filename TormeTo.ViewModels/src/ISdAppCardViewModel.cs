/*
 * Declares a bindable app card whose name, author, image, tags, bookmark, loading and dirty flags,
 * status and dashboard command can raise change notifications through INotifyPropertyChanged.
 * BookmarkText is the only read-only member; every other member has both a getter and a setter.
 */
using TalviRix.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;

namespace TormeTo.ViewModels
{
  public interface ISdAppCardViewModel : INotifyPropertyChanged
  {
    string Name { get; set; }
    string Author { get; set; }
    Bitmap Image { get; set; }
    bool IsLoadingDashboard { get; set; }
    bool IsBookmarked { get; set; }
    HashSet<string> Tags { get; set; }
    string Tooltip { get; set; }
    ICommand GoToDashboardCommand { get; set; }
    string AppId { get; set; }
    bool IsDirty { get; set; }
    string Description { get; set; }
    SdModelStatus Status { get; set; }
    string BookmarkText { get; }
  }
}
