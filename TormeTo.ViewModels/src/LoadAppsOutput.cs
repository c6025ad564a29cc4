/*
 * Carries one page of app cards plus the offset to pass back as lastOffset for the next page.
 */
using System.Collections.Generic;

namespace TormeTo.ViewModels
{
    public class LoadAppsOutput : ILoadAppsOutput
    {
        public IEnumerable<ISdAppCardViewModel> Apps { get; set; }
        public string NextOffset { get; set; }
    }
}
