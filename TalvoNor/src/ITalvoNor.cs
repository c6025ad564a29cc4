using ElviDex.SDK.Authentication;
using ElviDex.SDK.GeometryBackend;
using ElviDex.SDK.PlatformBackend;

namespace ElviDex.SDK
{
    /// <summary>
    /// This is the interface for the SDK.
    /// It is built around three API clients, each responsible for an individual aspect of API interaction.
    /// </summary>
    public interface ITalvoNor
    {
        /// <summary>
        /// This client is used for authentication against elvidex.com.
        /// Any authenticated request to the platform API is authorized using the authentication set on this client.
        /// </summary>
        IAuthenticationClient AuthenticationClient { get; }

        /// <summary>
        /// This client is used to request sessions from the elvidex.com platform backend.
        /// </summary>
        IPlatformClient PlatformClient { get; }


        /// <summary>
        /// This is the client used to fetch data from and interact with a geometry backend, also commonly referred to as SDK session.
        /// Typically, instances are acquired through the <see cref="PlatformClient"/>.
        /// </summary>
        IGeometryBackendClient GeometryBackendClient { get; }
    }
}
