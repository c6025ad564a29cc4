/*
 * Holds the context-menu actions for a model card: opening its online page, labelling and toggling
 * its bookmark, and checking whether the signed-in user wrote it. The class keeps no state of its
 * own. Each method works only on what it is passed, so the platform client and client instance
 * come from the caller on every call.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend;

namespace TormeTo.ViewModels
{
    /// <inheritdoc/>
    public class ContextMenuLogicSingleton: IContextMenuLogic
    {
        /// <inheritdoc/>
        public void ViewOnline(string platformFrontendUrl, string slug)
        {
            // The URL is built by plain concatenation of the base, the fixed "/app/m/" segment and
            // the slug, with no escaping or separator checks.
            Process.Start(platformFrontendUrl + "/app/m/" + slug);
        }

        /// <inheritdoc/>
        public string GetBookmarkButtonText(bool isBookmarked)
        {
            // The label describes the action a click would take, so a bookmarked item offers
            // removal.
            return isBookmarked ? "Remove bookmark" : "Bookmark";
        }
     
        /// <inheritdoc/>
        public async Task<bool> ToggleBookmarkAsync(string name, bool isBookmarked, string modelId, IPlatformClient platformClient, ITormeToInstance clientInstance)
        {
            // Remove.
            if (isBookmarked)
            {
                // The returned flag changes only when the API call reports success; for example,
                // if isBookmarked is true and the delete returns false, the method shows an error
                // and returns true.
                if (await platformClient.BookmarkApi.DeleteBookmarkForModel(modelId))
                {
                    clientInstance.ShowSuccessMessage(string.Format("Successfully removed bookmark from '{0}.'", name));
                    isBookmarked = false;
                }
                else
                {
                    clientInstance.ShowErrorMessage(string.Format("Failed to remove bookmarked from '{0}.'", name));
                }
                
            } 
            // Create.
            else
            {
                if (await platformClient.BookmarkApi.CreateBookmarkForModel(modelId))
                {
                    clientInstance.ShowSuccessMessage(string.Format("Successfully bookmarked '{0}'.", name));
                    isBookmarked = true;
                }
                else
                {
                    clientInstance.ShowErrorMessage(string.Format("Failed to bookmark '{0}'.", name));
                }
            }

            return isBookmarked;
        }

        /// <inheritdoc/>
        public bool IsAuthenticatedUserAuthor(IPlatformClient platformClient, string authorId)
        {
            // If AuthenticationClient is null the null-conditional yields a null user id, which
            // the check below turns into false.
            string userId = platformClient.AuthenticationClient?.GetUserId();

            // The null checks stop two missing ids from counting as a match: with both null, the
            // equality holds but the result is still false.
            return userId == authorId && userId != null && authorId != null;
        }
    }
}
