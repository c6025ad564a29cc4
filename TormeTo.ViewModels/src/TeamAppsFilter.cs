/*
 * Supplies the team keyword and display name from the shared filter constants. Evaluate ignores
 * its tags argument, so unlike the other filters a null list does not throw.
 */
using System.Collections.Generic;

namespace TormeTo.ViewModels
{
    public class TeamAppsFilter :
        ITeamAppsFilter
    {
        private IFilterConstants _filterConstants;

        public TeamAppsFilter(IFilterConstants filterConstants)
        {
            _filterConstants = filterConstants;
        }

        public string Keyword => _filterConstants.TeamKeyword;
        public string DisplayName => _filterConstants.TeamDisplayName;

        /// <summary>
        /// Team apps are never matched by tags.
        /// </summary>
        public bool Evaluate(IEnumerable<string> tags)
        {
            return false;
        }
    }
}
