/*
 * Matches a tag list against the bookmarked keyword from the shared filter constants. Evaluate
 * returns true only when the list holds exactly that keyword, compared case-sensitively. A null
 * list throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace TormeTo.ViewModels
{
    public class BookmarkedAppsFilter :
        IBookmarkedAppsFilter
    {
        private IFilterConstants _filterConstants;

        public BookmarkedAppsFilter(IFilterConstants filterConstants)
        {
            _filterConstants = filterConstants;
        }

        public string Keyword => _filterConstants.BookmarkedKeyword;
        public string DisplayName => _filterConstants.BookmarkedDisplayName;

        public bool Evaluate(IEnumerable<string> tags)
        {
            if (tags.Contains(Keyword))
            {
                return true;
            }

            return false;
        }
    }
}
