/*
 * Declares the platform client surface: an id, the authentication client, one property per
 * resource API, an image download and the front end URL. Being IDisposable, its lifetime can be
 * ended with a using block.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.Client.Resources;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Access point for the platform back end: one API per resource, all sharing one HTTP client
    /// signed in through <see cref="AuthenticationClient"/>.
    /// </summary>
    public interface IPlatformClient : IDisposable
    {
        string ClientId { get; }
        IAuthenticationClient AuthenticationClient { get; }

        /// <summary>
        /// Each API property is typed by an interface from IResourceApis. Its generic actions fix
        /// the DTO, the embeddable enums and the filter type the property works with.
        /// </summary>
        IApiClientApi ApiClientApi { get; }
        IUserApi UserApi { get; }
        IModelApi ModelApi { get; }
        IBookmarkApi BookmarkApi { get; }
        IBackendsystemApi BackendsystemApi { get; }
        ITokenApi TokenApi { get; }
        ISavedStateApi SavedStateApi { get; }
        IModelSharingApi ModelSharingApi { get; }
        ISavedStateSharingApi SavedStateSharingApi { get; }
        IOrganizationApi OrganizationApi { get; }
        IDocumentApi DocumentApi { get; }
        IDomainApi DomainApi { get; }
        INotificationApi NotificationApi { get; }
        IModelTransferApi ModelTransferApi { get; }
        IApiTokenApi ApiTokenApi { get; }
        IPolicyApi PolicyApi { get; }
        IOpenIdProviderApi OpenIdProviderApi { get; }
        ITagApi TagApi { get; }
        IImageApi ImageApi { get; }
        IUserAnalyticsApi UserAnalyticsApi { get; }
        IOrganizationAnalyticsApi OrganizationAnalyticsApi { get; }

        /// <summary>
        /// Returns a System.Drawing Bitmap, which is itself IDisposable, asynchronously from a URL
        /// string.
        /// </summary>
        Task<Bitmap> DownloadImage(string thumbnailUrl);

        string GetPlatformFrontendUrl();
    }
}
