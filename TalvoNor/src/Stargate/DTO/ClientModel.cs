using Newtonsoft.Json;


namespace ElviDex.SDK.Stargate.DTO
{
    /// <summary>
    /// Minimal required data for describing client ids in Stargate.
    /// </summary>
    public class ClientModelId
    {
        /// <summary>
        /// Unique client ID. Used to identify the client for incoming and outgoing messages.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Set of known information about a client in Stargate.
    /// </summary>
    public class ClientModel : ClientModelId
    {
        /// <summary>
        /// Type of stargate client. Used for basic feature checking.
        /// </summary>
        [JsonProperty("clientType")]
        public string ClientType { get; set; }

        /// <summary>
        /// Name of stargate client. Intended for user-readable purposes.
        /// </summary>
        [JsonProperty("clientName")]
        public string ClientName { get; set; }

        /// <summary>
        /// Version of stargate client. Intended for debug purposes.
        /// </summary>
        [JsonProperty("clientVersion")]
        public string ClientVersion { get; set; }

        /// <summary>
        /// Name of client's operating system. Intended for user-readable purposes.
        /// </summary>
        [JsonProperty("hostOs")]
        public string HostOs { get; set; }

        /// <summary>
        /// Computer name of the client. Intended for user-readable purposes.
        /// </summary>
        [JsonProperty("hostName")]
        public string HostName { get; set; }

        /// <summary>
        /// User name of the client. Intended for user-readable purposes.
        /// </summary>
        [JsonProperty("hostUser")]
        public string HostUser { get; set; }
    }
}
