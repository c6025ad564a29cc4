/*
 * Matches a tag list against the shared keyword from the shared filter constants. Evaluate returns
 * true only when the list holds exactly that keyword, compared case-sensitively. A null list
 * throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace TormeTo.ViewModels
{
    public class SharedWithMeAppsFilter :
        ISharedWithMeAppsFilter
    {
        private IFilterConstants _filterConstants;

        public SharedWithMeAppsFilter(IFilterConstants filterConstants)
        {
            _filterConstants = filterConstants;
        }

        public string Keyword => _filterConstants.SharedKeyword;
        public string DisplayName => _filterConstants.SharedDisplayname;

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
