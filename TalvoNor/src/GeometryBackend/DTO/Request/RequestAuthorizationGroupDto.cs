/*
 * Carries a list of model identifiers, held as strings.
 */
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestAuthorizationGroupDto
    {
        public List<string> Models { get; set; }
    }
}
