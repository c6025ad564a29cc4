using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Implementation of the <see cref="IGeometryBackendContext"/> interface.
  /// </summary>
  public class GeometryBackendContext : IGeometryBackendContext
  {
    /// <summary>
    /// Constructs a new instance of the <see cref="GeometryBackendContext"/> class.
    /// </summary>
    /// <param name="platformClient"><see cref="IPlatformClient">Instance</see> of the used Platform API client</param>
    /// <param name="geometryBackendClient"><see cref="IGeometryBackendClient">Instance</see> of the Geometry Backend's API client</param>
    /// <param name="token">Authorization token</param>
    /// <param name="ticket">Ticket of the model</param>
    /// <param name="platformModelId">ID of the model as returned by the "Platform Backend"</param>
    /// <param name="geometryBackendModelId">ID of the model as returned by the "Geometry Backend"</param>
    /// <param name="scopes">Scopes of the provided token</param>
    /// <param name="baseRequestUri">Base URI of the Geometry Backend API</param>
    /// <param name="modelData">Output of the model</param>
    /// <param name="defaultRequestHeaders">Default headers that will be added to every request</param>
    public GeometryBackendContext(IPlatformClient platformClient, IGeometryBackendClient geometryBackendClient, string token, string ticket,
                                  string platformModelId, string geometryBackendModelId, IEnumerable<ModelTokenScopeEnum> scopes,
                                  string baseRequestUri, GeometryBackendResultDto modelData, HttpHeadersType defaultRequestHeaders)
    {
      PlatformClient = platformClient;
      GeometryBackendClient = geometryBackendClient;
      Token = token;
      Ticket = ticket;
      PlatformModelId = platformModelId;
      GeometryBackendModelId = geometryBackendModelId;
      Scopes = scopes;
      BaseRequestUri = baseRequestUri;
      ModelData = modelData;
      DefaultRequestHeaders = defaultRequestHeaders;

      // Depends on GeometryBackendClient and ModelData being assigned on the lines above.
      SessionId = GeometryBackendClient.GetSessionId(this.ModelData);
    }

    /// <inheritdoc/>
    public IPlatformClient PlatformClient { get; }
    /// <inheritdoc/>
    public IGeometryBackendClient GeometryBackendClient { get; }
    /// <inheritdoc/>
    public HttpHeadersType DefaultRequestHeaders { get; }
    /// <inheritdoc/>
    public string Token { get; private set; }
    /// <inheritdoc/>
    public string PlatformModelId { get; }
    /// <inheritdoc/>
    public string GeometryBackendModelId { get; }
    /// <inheritdoc/>
    public IEnumerable<ModelTokenScopeEnum> Scopes { get; }
    /// <inheritdoc/>
    public string BaseRequestUri { get; }
    /// <inheritdoc/>
    public GeometryBackendResultDto ModelData { get; private set; }
    /// <inheritdoc/>
    public string Ticket { get; }
    /// <inheritdoc/>
    public string SessionId { get; private set; }

    /// <summary>
    /// Strips the "/api/v2" suffix for endpoints that have no version; for example "h/api/v2" gives
    /// "h", and a URI without the suffix is returned as is.
    /// </summary>
    public string BaseRequestUriV1
    {
      get
      {
        var baseUri = this.BaseRequestUri;
        var api = "/api/v2";
        if(baseUri != null && baseUri.EndsWith(api))
        {
          // Replace removes every occurrence of "/api/v2" in the URI, not just the trailing one.
          baseUri = baseUri.Replace(api, "");
        }
        return baseUri;
      }
    }

    /// <inheritdoc/>
    public async Task<bool> RefreshSession()
    {
      var newmodelData = await this.GeometryBackendClient.RefreshSession(this);
      var newSessionId = this.GeometryBackendClient.GetSessionId(newmodelData);
      // When no session id comes back, the old model data and session are kept and false is
      // returned.
      if(newSessionId != null)
      {
        this.ModelData = newmodelData;
        this.SessionId = newSessionId;
        return true;
      }
      return false;
    }

    /// <inheritdoc/>
    public async Task<bool> RefreshToken()
    {
      // With no platform client the token cannot be renewed, so false is returned and the old
      // token stays.
      if(this.PlatformClient == null)
      {
        return false;
      }
      
      var modelTokenResponse = await this.PlatformClient.TokenApi.Create(this.PlatformModelId, this.Scopes);
      // Scopes and model id are reused from construction; a failed create call throws rather than
      // returning false.
      Token = modelTokenResponse.Data.AccessToken;
      return true;
    }
  }
}
