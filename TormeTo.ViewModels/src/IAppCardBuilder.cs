/*
 * Declares four asynchronous loaders, one for each app category. Each takes a platform client, an
 * offset string, a shared delete-confirmation dialog and an optional search string, and returns
 * app cards together with a next offset.
 */
using ElviDex.SDK.PlatformBackend;
using System.Threading.Tasks;

namespace TormeTo.ViewModels
{
  public interface IAppCardBuilder
  {
    Task<ILoadAppsOutput> LoadAuthoredApps(IPlatformClient platformClient, string lastOffset, IDeleteConfirmationDialogViewModel deleteConfirmationDialog, string search = null);
    Task<ILoadAppsOutput> LoadBookmarkedApps(IPlatformClient platformClient, string lastOffset, IDeleteConfirmationDialogViewModel deleteConfirmationDialog, string search = null);
    Task<ILoadAppsOutput> LoadSharedApps(IPlatformClient platformClient, string lastOffset, IDeleteConfirmationDialogViewModel deleteConfirmationDialog, string search = null);
    Task<ILoadAppsOutput> LoadTeamApps(IPlatformClient platformClient, string lastOffset, IDeleteConfirmationDialogViewModel deleteConfirmationDialog, string search = null);
  }

}
