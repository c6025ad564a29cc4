using ElviDex.SDK.Authentication;
using ElviDex.SDK.PlatformBackend;

namespace ElviDex.SDK.Factory
{
	/// <summary>
	/// Main factory class for ElviDex SDK.
	/// </summary>
	public interface ITalvoNorTypedFactory
	{
		/// <summary>
		/// Creates an <see cref="IAuthenticationClient"/> from a client id stored in a file of the current directoy.
		/// See <see cref="TalvoNorFactoryConstants.CLIENT_ID_FILE"/>.
		/// The client id will be read from a file named client_id.
		/// Use this method if you are in development mode, when running code locally
		/// on your machine and using your own client id.
		/// </summary>
		/// <returns>An <see cref="IAuthenticationClient"/> instance</returns>
		IAuthenticationClient CreateAuthenticationClient();

		/// <summary>
		/// Creates an <see cref="IAuthenticationClient"/> with the default <see cref="AuthenticationClientEnvironment"/>.
		/// Use this method if you are in production mode, e.g. when running in the cloud and the client id
		/// is an environment variable.
		/// </summary>
		/// <param name="clientId">See above</param>
		/// <returns></returns>
		IAuthenticationClient CreateAuthenticationClient(string clientId);

		/// <summary>
		/// Creates an <see cref="IPlatformClient"/> with the default <see cref="PlatformClientEnvironment"/>.
		/// Use this method if running in production mode, e.g. in the cloud.
		/// </summary>
		/// <param name="authenticationClient"></param>
		/// <returns></returns>
		IPlatformClient CreatePlatformClient(IAuthenticationClient authenticationClient);

		/// <summary>
		/// Creates an <see cref="IAuthenticationClient"/> with a custom client id and environment.
		/// Use this method if you are in development mode, when running code locally
		/// on your machine and using your own client id.
		/// </summary>
		/// <param name="clientId">See above</param>
		/// <param name="authenticationClientEnvironment">Custom authentication client environment</param>
		/// <returns></returns>
		IAuthenticationClient CreateAuthenticationClient(string clientId,
			IAuthenticationClientEnvironment authenticationClientEnvironment);

		/// <summary>
		/// Creates an <see cref="IPlatformClient"/> with a custom <see cref="IPlatformClientEnvironment"/>.
		/// Use this method if you are in development mode, when running code locally on your machine
		/// and executing code against a different environment than standard production.
		/// </summary>
		/// <param name="authenticationClient"></param>
		/// <param name="platformClientEnvironment"></param>
		/// <returns></returns>
		IPlatformClient CreatePlatformClient(IAuthenticationClient authenticationClient,
			IPlatformClientEnvironment platformClientEnvironment);
	}
}
