/*
 * Tags an item with a kind label and a serial starting at -1; the writers here use the serial only
 * when it is 0 or more.
 */
#region

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    public class SdDtfPropertyId : ISdDtfPropertyId
    {
        public SdDtfPropertyId(string type)
        {
            Type = type;
            Serial = -1;
        }

        public int Serial { get; set; }

        private string Type { get; set; }
    }
}
