/*
 * Supplies the fixed keyword and display name pairs for the team, authored, bookmarked and shared
 * filters. Each filter class reads its pair from here. Keywords are lowercase and display names
 * are title-cased text.
 */
namespace TormeTo.ViewModels
{
    public class FilterConstantsSingleton :
        IFilterConstants
    {
        public string TeamKeyword => "team";
        public string TeamDisplayName => "Team";

        public string AuthoredKeyword => "authored";
        public string AuthoredDisplayName => "Authored";

        public string BookmarkedKeyword => "bookmarked";
        public string BookmarkedDisplayName => "Bookmarked";

        public string SharedKeyword => "shared";
        public string SharedDisplayname => "Shared With Me";

        public FilterConstantsSingleton()
        {

        }
    }
}
