namespace TormeTo.ViewModels
{
  /// <summary>
  /// Filter of the Shared with me tab.
  /// </summary>
  public interface ISharedWithMeAppsFilter : IAppCollectionFilter
  {
  }
}
