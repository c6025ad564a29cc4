namespace TormeTo.ViewModels
{
  /// <summary>
  /// Filter of the Authored tab.
  /// </summary>
  public interface IAuthoredAppsFilter : IAppCollectionFilter
  {
  }
}
