/*
 * Maps string keys to display settings. Order is nullable so it can be left unset, and Hidden
 * defaults to false.
 */
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestExportDefinitionDto : Dictionary<string, RequestExportDefinitionPartDto>
    {
    }

    public class RequestExportDefinitionPartDto
    {
        public string DisplayName { get; set; }

        public bool Hidden { get; set; }

        public int? Order { get; set; }

        public string Tooltip { get; set; }
    }
}
