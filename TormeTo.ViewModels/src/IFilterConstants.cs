/*
 * Declares a keyword string and a display-name string for each of the four app categories: team,
 * authored, bookmarked and shared.
 */
namespace TormeTo.ViewModels
{
  public interface IFilterConstants
  {
    string TeamKeyword { get; }
    string TeamDisplayName { get; }
    string AuthoredKeyword { get; }
    string AuthoredDisplayName { get; }
    string BookmarkedKeyword { get; }
    string BookmarkedDisplayName { get; }
    string SharedKeyword { get; }
    string SharedDisplayname { get; }


  }
}
