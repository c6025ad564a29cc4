/*
 * Declares an app's context-menu operations: choosing the bookmark button text, toggling a
 * bookmark asynchronously with a bool result, opening a slug online, and checking the author.
 */
using ElviDex.SDK.PlatformBackend;
using System.Threading.Tasks;

namespace TormeTo.ViewModels
{
  public interface IContextMenuLogic
  {
    string GetBookmarkButtonText(bool isBookmarked);
    Task<bool> ToggleBookmarkAsync(string name, bool isBookmarked, string modelId, IPlatformClient platformClient, ITormeToInstance clientInstance);
    void ViewOnline(string platformFrontendUrl, string slug);
    bool IsAuthenticatedUserAuthor(IPlatformClient platformClient, string authorId);
  }
}
