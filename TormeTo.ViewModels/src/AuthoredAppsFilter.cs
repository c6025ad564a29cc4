/*
 * Matches a tag list against the authored keyword from the shared filter constants. Evaluate
 * returns true only when the list holds that exact keyword, compared with case-sensitive string
 * equality. A null list throws.
 */
using System.Collections.Generic;
using System.Linq;

namespace TormeTo.ViewModels
{
    public class AuthoredAppsFilter :
        IAuthoredAppsFilter
    {
        private IFilterConstants _filterConstants;

        public AuthoredAppsFilter(IFilterConstants filterConstants)
        {
            _filterConstants = filterConstants;
        }

        public string Keyword => _filterConstants.AuthoredKeyword;
        public string DisplayName => _filterConstants.AuthoredDisplayName;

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
