/*
 * Declares a filter with display and keyword strings that tests a tag sequence.
 */
using System.Collections.Generic;

namespace TormeTo.ViewModels
{
  public interface IAppCollectionFilter
  {
    string DisplayName { get; }
    string Keyword { get; }
    bool Evaluate (IEnumerable<string> tags);
  }
}
