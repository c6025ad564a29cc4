/*
 * Declares a load result holding app card view models and a next offset string.
 */
using System.Collections.Generic;

namespace TormeTo.ViewModels
{
  public interface ILoadAppsOutput
  {
    IEnumerable<ISdAppCardViewModel> Apps { get; }
    string NextOffset { get; }

  }
}
