namespace ElviDex.SDK.Authentication
{
	/// <summary>
	/// Interface that represents all possible values needed for a <see cref="PlatformBackend.PlatformClient"/>
	/// to correctly connect to the ElviDex Platform.
	/// </summary>
	public interface IPlatformClientEnvironment
	{
		/// <summary>
		/// The url endpoint that all requests will be set to.
		/// </summary>
		string Endpoint { get; }

		/// <summary>
		/// Method to generate the endpoint for getting the client registry.
		/// </summary>
		/// <param name="clientId">The client id</param>
		/// <returns></returns>
		string GetClientRegistryPath(string clientId);

		/// <summary>
		/// Method to generate the url of the platform frontend.
		/// </summary>
		/// <returns></returns>
		string GetPlatformFrontendUrl();
	}
}
