/*
 * Holds an auth token plus client and host identity details; none of these members sets a JSON
 * property name.
 */
namespace ElviDex.SDK.Stargate.DTO
{
    internal class RegisterMessagePayload
    {
        public string AuthToken { get; set; }

        public string ClientName { get; set; }

        public string ClientVersion { get; set; }

        public string HostOs { get; set; }

        public string HostName { get; set; }

        public string HostUser { get; set; }
    }
}
