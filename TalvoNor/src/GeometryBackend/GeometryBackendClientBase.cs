/*
 * Shared request path for Geometry Backend clients: attach a bearer token, send through the base
 * HTTP client, then map error statuses to typed exceptions. The typed overload also deserializes a
 * successful body as JSON and wraps parse failures in GeometryBackendError.
 */
using ElviDex.SDK.Client;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Base client for making requests against the GeometryBackend API
  /// </summary>
  public abstract class GeometryBackendClientBase : BaseHttpClient
  {
    /// <summary>
    /// Adds the `api/v2` suffix to the modelViewUri if not present yet. 
    /// As our apis have changed over different versions, we require that the API version is supplied with the base uri
    /// </summary>
    /// <param name="modelViewUri">The supplied base api url</param>
    protected string GetV2BaseUri(string modelViewUri)
    {
      // Only one trailing slash is stripped: "base/" becomes "base/api/v2" and "base/api/v2/"
      // becomes "base/api/v2", while "base//" yields "base//api/v2".
      modelViewUri = modelViewUri.EndsWith("/") ? modelViewUri.Substring(0, modelViewUri.Length - 1) : modelViewUri;
      modelViewUri = modelViewUri.EndsWith("api/v2") ? modelViewUri : modelViewUri + "/api/v2";
      return modelViewUri;
    }

    protected async Task<Tresponse> GenericGeometryBackendRequest<Tresponse, Trequest>(string url, RequestType type, string token, HttpHeadersType headers = null, IHttpTransmittable<Trequest> requestData = null)
    {
      var response = await this.GenericGeometryBackendRequest<Trequest>(url, type, token, headers, requestData);
      return await response.TryParseJson<Tresponse, GeometryBackendError>();
    }
    

    protected async Task<IHttpResponse> GenericGeometryBackendRequest<T>(string url, RequestType type, string token, HttpHeadersType headers = null, IHttpTransmittable<T> data = null)
    {
      // An existing Authorization header wins over the token. Otherwise the caller's headers are
      // copied into a new set with the bearer header added, leaving the passed object unmodified.
      if (token != null)
      {
        if (headers == null || !headers.ContainsAuthorizationHeader())
        {
          var h = new HttpHeadersType();
          if (headers != null)
          {
            h.Add(headers);
          }

          h.Add("Authorization", $"Bearer {token}", HttpHeaderTypeEnum.Request);
          headers = h;
        }
      }

      var response = await this.ApiRequest(url, type, headers, data);

      try
      {
        // 4xx responses arrive here as GeometryBackendClientError and 5xx as
        // GeometryBackendServerError; other statuses pass through.
        await response.ThrowGenericClientAndServerErrors<GeometryBackendClientError, GeometryBackendServerError, GeometryBackendErrorResponseDto>();
      }
      catch(GeometryBackendClientError ex)
      {
        // The checks run in order and each requires a non-null message. A message containing
        // "expired" in any case counts as token expiry before the Error code is examined, so it
        // takes precedence over the session, rate limit and validation codes.
        if (ex.ErrorResponse?.Message != null && ex.ErrorResponse.Message.ToLowerInvariant().Contains("expired"))
        {
          throw new GeometryBackendTokenExpiredError(ex.ErrorResponse, response.Response);
        }
        if (ex.ErrorResponse?.Message != null && ex.ErrorResponse.Error == "SdSessionGoneError")
        {
          throw new GeometryBackendSessionExpiredError(ex.ErrorResponse, response.Response);
        }
        if(ex.ErrorResponse?.Message != null && ex.ErrorResponse.Error == "SdRateLimitErrorGeneric")
        {
          throw new GeometryBackendRateLimitExceededError(ex.ErrorResponse, response.Response);
        }
        if (ex.ErrorResponse?.Message != null && ex.ErrorResponse.Error == "SdParameterValidationError")
        {
          throw new GeometryBackendSdParameterValidationError(ex.ErrorResponse, response.Response);
        }
        // Client errors that match no rule, and server errors in the next catch, propagate with
        // their type unchanged.
        throw ex;
      }
      catch(Exception ex)
      {
        throw ex;
      }

      return response;
    }
  }
}
