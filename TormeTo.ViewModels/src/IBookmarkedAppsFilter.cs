namespace TormeTo.ViewModels
{
  /// <summary>
  /// Filter of the Bookmarked tab.
  /// </summary>
  public interface IBookmarkedAppsFilter : IAppCollectionFilter
  {
  }
}
