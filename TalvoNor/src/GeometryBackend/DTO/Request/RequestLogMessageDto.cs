/*
 * Pairs a log level enum with a message text. Neither property has a JsonProperty name.
 */
namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestLogMessageDto
    {
        public RequestLogMessageLevelEnum Level { get; set; }

        public string Message { get; set; }
    }
}
