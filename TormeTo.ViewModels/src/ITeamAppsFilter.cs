namespace TormeTo.ViewModels
{
  /// <summary>
  /// Filter of the Team tab.
  /// </summary>
  public interface ITeamAppsFilter : IAppCollectionFilter
  {
  }
}
