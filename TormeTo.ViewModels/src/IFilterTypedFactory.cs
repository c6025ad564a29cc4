/*
 * Declares a factory that creates one filter for each of the four app categories.
 */
namespace TormeTo.ViewModels
{
  public interface IFilterTypedFactory
  {
    IAuthoredAppsFilter CreateAuthoredAppsFilter();
    IBookmarkedAppsFilter CreateBookmarkedAppsFilter();
    ISharedWithMeAppsFilter CreateSharedWithMeAppsFilter();
    ITeamAppsFilter CreateTeamAppsFilter();
  }
}
