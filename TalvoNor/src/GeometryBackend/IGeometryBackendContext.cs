using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{

	/// <summary>
	/// Binds one model, and for session models one session, to a token and a client. RefreshToken
	/// replaces Token and the bearer header in DefaultRequestHeaders together, so the two never
	/// disagree. Scopes may no longer match the token in use until RefreshToken runs.
	/// RefreshSession updates SessionId and ModelData from the backend reply. Ticket is expected to
	/// be null when the context was built from a model id.
	/// </summary>
	public interface IGeometryBackendContext
	{
		/// <summary>
		/// The client used for acquiring a new token and refreshing it
		/// </summary>
		IPlatformClient PlatformClient { get; }
		/// <summary>
		/// Used for sending client requests to the geometry backend
		/// </summary>
		IGeometryBackendClient GeometryBackendClient { get; }
		/// <summary>
		/// Default header values (i.e. <see cref="KeyValuePair{TKey,TValue}"/> that will be send with each request) prepared for sending to the geometry backend.
		/// Also contains the bearer token.
		/// </summary>
		HttpHeadersType DefaultRequestHeaders { get; }
		/// <summary>
		/// The bearer token, used for authorization at the geometry backend.
		/// </summary>
		string Token { get; }
		/// <summary>
		/// Obtains a new token from the <see cref="IPlatformClient"/> and parses it.
		/// Also updates <see cref="DefaultRequestHeaders"/>.
		/// </summary>
		/// <returns></returns>
		Task<bool> RefreshToken();
		/// <summary>
		/// The id of the model in the ElviDex platform
		/// </summary>
		string PlatformModelId { get; }
		/// <summary>
		/// Id of the model inside the geometry backend.
		/// </summary>
		string GeometryBackendModelId { get; }
		/// <summary>
		/// The current session id and of the model the context is bound to.
		/// For non session models this is an arbitrary id.
		/// For session models, this can be changed with <see cref="RefreshSession"/>.
		/// </summary>
		string SessionId { get; }
		/// <summary>
		/// The optional ticket attached via <see cref="IGeometryBackendClient.GetSessionContext(string,IPlatformClient,System.Collections.Generic.IEnumerable{ElviDex.SDK.PlatformBackend.DTO.ModelTokenScopeEnum},int?)"/>.
		/// This should be always <c>null</c> if the context is built from a model id.
		/// </summary>
		string Ticket { get; }
		/// <summary>
		/// Updates the session in the geometry backend session calling the geometry backend client.
		/// Also updates the <see cref="ModelData"/> and <see cref="SessionId"/> property.
		/// The actual result is returned, containing an <see cref="GeometryBackendResultDto.Action"/>.
		/// </summary>
		Task<bool> RefreshSession();
		/// <summary>
		/// The scopes of the token inside the context. This can be requested with a wrong scope token,
		/// since the request token will only updated on calls to <see cref="RefreshToken"/>, which
		/// by default is only called if the old token has expired.
		/// </summary>
		IEnumerable<ModelTokenScopeEnum> Scopes { get; }

		/// <summary>
		/// Base uri is "backendSystemInfo.api.apiVersions.2.baseUrl", without "https://"
		/// </summary>
		string BaseRequestUri { get; }

		/// <summary>
		/// URI for API version 1
		/// </summary>
		string BaseRequestUriV1 { get; }

		/// <summary>
		/// Result of last request to the <see cref="IGeometryBackendClient"/>.
		/// Contains also session information, e.g. the session id.
		/// </summary>
		GeometryBackendResultDto ModelData { get; }

	}

}
