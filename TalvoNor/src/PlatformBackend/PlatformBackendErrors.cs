/*
 * Exception types for Backend API failures, all rooted in HttpException<ErrorResponseDto>. A
 * general error splits into client (4xx) and server (5xx) errors, the client branch has 401, 403
 * and 404 types, and the token-expired error sits under 401. Every constructor only forwards its
 * arguments unchanged to the matching base constructor and adds no state. The types therefore
 * differ only in which catch block can match them. A catch on a base type also takes all of its
 * subtypes.
 */
using System.Net.Http;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
  // ****************************************
  //
  //   Library errors
  //
  // ****************************************

  /// <summary>
  /// Indicates a general Backend API error.
  /// </summary>
  public class PlatformBackendError : HttpException<ErrorResponseDto>
  {
    /// <summary>
    /// Takes only a message; no response or parsed error body reaches the base.
    /// </summary>
    public PlatformBackendError(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Pairs the message with the raw HttpResponseMessage, so the base type receives the response
    /// the error came from.
    /// </summary>
    public PlatformBackendError(string message, HttpResponseMessage httpResponseMessage)
        : base(message, httpResponseMessage)
    {
    }

    /// <summary>
    /// Wraps a lower-level exception. Only this root type has an inner-exception constructor, so no
    /// subtype here can be built around a cause.
    /// </summary>
    public PlatformBackendError(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }

    /// <summary>
    /// Built from an already parsed ErrorResponseDto, the error body type this hierarchy is
    /// parameterised with.
    /// </summary>
    public PlatformBackendError(ErrorResponseDto response)
        : base(response)
    {
    }

    /// <summary>
    /// Passes both the parsed error body and the raw response to the base.
    /// </summary>
    public PlatformBackendError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
        : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Indicates a client error (4xx) of the Backend API.
  /// </summary>
  public class PlatformBackendClientError : PlatformBackendError
  {
    /// <summary>
    /// The client, server and status-specific types repeat the root's constructors except the
    /// inner-exception one. Each forwards through its direct parent up to HttpException.
    /// </summary>
    public PlatformBackendClientError(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendClientError(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientError(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendClientError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Indicates a server error (5xx) of the Backend API.
  /// </summary>
  public class PlatformBackendServerError : PlatformBackendError
  {
    /// <summary>
    /// Server errors sit beside client errors under the root, so a catch for
    /// PlatformBackendClientError never takes a 5xx error.
    /// </summary>
    public PlatformBackendServerError(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendServerError(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendServerError(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendServerError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Indicates a 401 unauthorized error.
  /// </summary>
  public class PlatformBackendClientErrorUnauthorized : PlatformBackendClientError
  {
    /// <summary>
    /// A catch for this type also takes PlatformBackendTokenExpiredError, which derives from it.
    /// </summary>
    public PlatformBackendClientErrorUnauthorized(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendClientErrorUnauthorized(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorUnauthorized(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendClientErrorUnauthorized(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Indicates a 403 forbidden error.
  /// </summary>
  public class PlatformBackendClientErrorForbidden : PlatformBackendClientError
  {
    /// <summary>
    /// Forbidden and not-found share the client branch with the 401 type but have no subtypes of
    /// their own.
    /// </summary>
    public PlatformBackendClientErrorForbidden(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendClientErrorForbidden(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorForbidden(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendClientErrorForbidden(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Indicates a 404 not found error.
  /// </summary>
  public class PlatformBackendClientErrorNotFound : PlatformBackendClientError
  {
    public PlatformBackendClientErrorNotFound(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendClientErrorNotFound(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendClientErrorNotFound(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendClientErrorNotFound(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }
  }

  /// <summary>
  /// Specialises the 401 error. To handle an expired token apart from other 401s, its catch must
  /// come before one for PlatformBackendClientErrorUnauthorized or PlatformBackendClientError,
  /// because either of those would also match it.
  /// </summary>
  public class PlatformBackendTokenExpiredError : PlatformBackendClientErrorUnauthorized
  {
    public PlatformBackendTokenExpiredError(string message)
      : base(message)
    {
    }

    /// <summary>
    /// For HTTP error response messages.
    /// </summary>
    public PlatformBackendTokenExpiredError(string message, HttpResponseMessage httpResponseMessage)
      : base(message, httpResponseMessage)
    {
    }

    public PlatformBackendTokenExpiredError(ErrorResponseDto response)
      : base(response)
    {
    }

    public PlatformBackendTokenExpiredError(ErrorResponseDto response, HttpResponseMessage httpResponseMessage)
      : base(response, httpResponseMessage)
    {
    }

  }
}
