/*
 * A string-to-string dictionary with no members of its own, written as a flat JSON object.
 */
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
    public class RequestCustomizationDto : Dictionary<string, string>
    {
        
    }
}
