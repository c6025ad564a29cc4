using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestOutputDefinitionDto : Dictionary<string, RequestOutputDefinitionPartDto>
    {
    }

    /// <summary>
    /// Display settings for one string key. Order is nullable so it can be left unset, and Hidden
    /// defaults to false.
    /// </summary>
    public class RequestOutputDefinitionPartDto
    {
        public string DisplayName { get; set; }

        public bool Hidden { get; set; }

        public int? Order { get; set; }

        public string Tooltip { get; set; }
    }
}
