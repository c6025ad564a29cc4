using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElviDex.SDK.Client
{
	/// <summary>
	/// This represents a http response with utility for wrapping them into helpful exceptions.
	/// </summary>
	public interface IHttpResponse
	{
		/// <summary>
		/// The raw <see cref="HttpResponseMessage"/> of this response.
		/// This can be manually used if needed to create other types of outputs.
		/// This in all returned and converted types, like <see cref="IHttpResponse.AsStream"/>
		/// are read into memory using <see cref="HttpContent.LoadIntoBufferAsync"/> in order
		/// to allow multiple calls to convert types. <b>This property remains untouched.</b>
		/// </summary>
		HttpResponseMessage Response { get; }

		/// <summary>
		/// Converts the raw response into a <see cref="Stream"/>.
		/// </summary>
		/// <returns>The <see cref="Response"/> as a <see cref="Stream"/></returns>
		Task<Stream> AsStream();

		/// <summary>
		/// Converts the raw response into a <see cref="string"/>.
		/// </summary>
		/// <returns>The <see cref="Response"/> as a <see cref="string"/></returns>
		Task<string> AsString();

		/// <summary>
		/// Utility method to throw a client or server error wrapped into an 
		/// actual .Net exception, if the http request failed. This is done here to
		/// allow flexibility regarding the used errors and exceptions.
		/// </summary>
		Task ThrowGenericClientAndServerErrors<ClientException, ServerException, ErrorResponse>()
			where ClientException : HttpException<ErrorResponse>
			where ServerException : HttpException<ErrorResponse>;

		/// <summary>
		/// Method to try and parse this response as JSON with the specified type (using Netwonsoft.Json) 
		/// or transform its exception according to the passed generic type.
		/// This will check the <see cref="Response"/> for success before continuing, calling <see cref="HttpResponseMessage.EnsureSuccessStatusCode"/>
		/// </summary>
		/// <typeparam name="T">The type of the JSON to parse into</typeparam>
		/// <typeparam name="TException">The type of exception to wrap the parser error into, if JSON parsing fails.</typeparam>
		/// <exception cref="HttpRequestException">Is thrown if the http response fails, 
		/// see <see cref="HttpResponseMessage.EnsureSuccessStatusCode"/></exception>
		/// <exception cref="TException">Is thrown if <b>TException</b> is not <see cref="HttpRequestException"/>
		/// and the <see cref="Response"/> fails with anything but the <see cref="HttpRequestException"/>.
		/// In that case, the JSON exception is wrapped in this type and rethrown.</exception>
		/// <returns>The JSON parsed response of the specified type.</returns>
		Task<T> TryParseJson<T, TException>() where TException : Exception;
	}

}
