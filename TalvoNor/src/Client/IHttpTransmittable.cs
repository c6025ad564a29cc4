using System.Net.Http;

namespace ElviDex.SDK.Client
{

	/// <summary>
	/// Tells a caller which header collection a header goes into. System.Net.Http keeps content
	/// headers such as Content-Type on HttpContent and the rest on the request. Putting a header in
	/// the wrong collection makes the library throw.
	/// </summary>
	public enum HttpHeaderTypeEnum
	{
		/// <summary>
		/// Headers that travel with the body (HttpContent.Headers). They exist only when the
		/// request has content.
		/// </summary>
		Content,
		/// <summary>
		/// Headers set on the HttpRequestMessage itself, for example Authorization.
		/// </summary>
		Request
	}

	/// <summary>
	/// A utility interface that can be implemented to give a generic input object
	/// an option to be transformed into a specific <see cref="HttpContent"/>, e.g.
	/// when wrapping a <see cref="RequestType.POST"/> request.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public interface IHttpTransmittable<T>
	{
		/// <summary>
		/// The underlying data.
		/// </summary>
		T Data { get; }
		/// <summary>
		/// Converts the input in the generic parameter into a <see cref="HttpContent"/>.
		/// In short, this should be all the actual content.
		/// </summary>
		/// <returns></returns>
		HttpContent ToHttpContent();
	}

	/// <summary>
	/// The request type definitions.
	/// </summary>
	public enum RequestType
	{
		/// <summary>
		/// Standard <see cref="HttpMethod.Get"/> http request.
		/// </summary>
		GET,
		/// <summary>
		/// Standard <see cref="HttpMethod.Post"/> http request.
		/// </summary>
		POST,
		/// <summary>
		/// Standard <see cref="HttpMethod.Put"/> http request.
		/// </summary>
		PUT,
		/// <summary>
		/// Standard <see cref="HttpMethod.Delete"/> http request.
		/// </summary>
		DELETE,
		/// <summary>
		/// Standard <see cref="HttpMethod.Patch"/> http request.
		/// </summary>
		PATCH
	}

}
