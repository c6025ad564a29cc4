/*
 * Single entry object for the Backend API. The constructor builds one PlatformHttpClient from the
 * given authentication client and environment and hands that same instance to every resource API
 * object it exposes. All requests therefore share one HTTP client and one authentication source.
 * Besides the resource APIs, the class downloads images by URL and reports the frontend URL.
 * Dispose releases the shared HTTP client.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend.Client.Resources;

namespace ElviDex.SDK.PlatformBackend
{
  /// <summary>
  /// Access point class for Backend API functionality.
  /// </summary>
  public class PlatformClient : IPlatformClient, IDisposable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public PlatformClient(IAuthenticationClient authenticationClient,
                          IPlatformClientEnvironment platformClientEnvironment)
    {
      AuthenticationClient = authenticationClient;
      PlatformClientEnvironment = platformClientEnvironment;
      // Must exist before the resource APIs below, because each of their constructors receives
      // this one instance.
      BaseClient = new PlatformHttpClient(authenticationClient, platformClientEnvironment);

      ApiClientApi = new ApiClientApi(BaseClient);
      UserApi = new UserApi(BaseClient);
      ModelApi = new ModelApi(BaseClient);
      BookmarkApi = new BookmarkApi(BaseClient);
      BackendsystemApi = new BackendsystemApi(BaseClient);
      TokenApi = new TokenApi(BaseClient);
      SavedStateApi = new SavedStateApi(BaseClient);
      ModelSharingApi = new ModelSharingApi(BaseClient);
      SavedStateSharingApi = new SavedStateSharingApi(BaseClient);
      OrganizationApi = new OrganizationApi(BaseClient);
      DocumentApi = new DocumentApi(BaseClient);
      DomainApi = new DomainApi(BaseClient);
      NotificationApi = new NotificationApi(BaseClient);
      ModelTransferApi = new ModelTransferApi(BaseClient);
      ApiTokenApi = new ApiTokenApi(BaseClient);
      PolicyApi = new PolicyApi(BaseClient);
      OpenIdProviderApi = new OpenIdProviderApi(BaseClient);
      TagApi = new TagApi(BaseClient);
      ImageApi = new ImageApi(BaseClient);
      UserAnalyticsApi = new UserAnalyticsApi(BaseClient);
      OrganizationAnalyticsApi = new OrganizationAnalyticsApi(BaseClient);
    }

    private PlatformHttpClient BaseClient { get; set; }

    private IPlatformClientEnvironment PlatformClientEnvironment { get; set; }

    /// <summary>
    /// Read through to the authentication client on each access rather than stored, so it always
    /// reflects that client's current value.
    /// </summary>
    public string ClientId => AuthenticationClient.ClientId;
    
    public IAuthenticationClient AuthenticationClient { get; private set; }

    public IApiClientApi       ApiClientApi       { get; private set; }        
    public IUserApi            UserApi            { get; private set; }        
    public IModelApi           ModelApi           { get; private set; }        
    public IBookmarkApi        BookmarkApi        { get; private set; }
    public IBackendsystemApi   BackendsystemApi   { get; private set; }
    public ITokenApi           TokenApi           { get; private set; }
    public ISavedStateApi      SavedStateApi      { get; private set; }
    public IModelSharingApi    ModelSharingApi    { get; private set; }
    public ISavedStateSharingApi SavedStateSharingApi { get; private set; }
    public IOrganizationApi    OrganizationApi    { get; private set; }
    public IDocumentApi        DocumentApi        { get; private set; }
    public IDomainApi          DomainApi          { get; private set; }
    public INotificationApi    NotificationApi    { get; private set; }
    public IModelTransferApi   ModelTransferApi   { get; private set; }
    public IApiTokenApi        ApiTokenApi        { get; private set; }
    public IPolicyApi          PolicyApi          { get; private set; }
    public IOpenIdProviderApi  OpenIdProviderApi  { get; private set; }
    public ITagApi             TagApi             { get; private set; }
    public IImageApi           ImageApi           { get; private set; }
    public IUserAnalyticsApi   UserAnalyticsApi   { get; private set; }
    public IOrganizationAnalyticsApi OrganizationAnalyticsApi { get; private set; }

    public async Task<Bitmap> DownloadImage(string thumbnailUrl)
    {
      // A null, relative or malformed URL gives null instead of an exception; only absolute URIs
      // reach the request.
      if (!System.Uri.TryCreate(thumbnailUrl, UriKind.Absolute, out Uri uriResult))
        return null;
      using (var response = await WebRequest.Create(thumbnailUrl).GetResponseAsync())
      using (var stream = response.GetResponseStream())
      {
        // The response is copied into memory because a GDI+ Bitmap needs its source stream to stay
        // open for the bitmap's lifetime. The response stream closes when the using blocks end, so
        // this buffer is not disposed here.
        var buffer = new MemoryStream();
        stream.CopyTo(buffer);
        // CopyTo leaves the position at the end; without rewinding, Bitmap would start reading
        // past the data and fail.
        buffer.Position = 0;
        return new Bitmap(buffer);
      }
    }

    public string GetPlatformFrontendUrl()
    {
      // Returns null when no environment was supplied.
      return PlatformClientEnvironment?.GetPlatformFrontendUrl();
    }

    public void Dispose()
    {
      // Only the shared HTTP client is released here. The authentication client and environment
      // were passed in and are left to the caller. The resource API objects still reference this
      // disposed instance.
      BaseClient.Dispose();
    }
  }
}
