/*
 * Pairs an arbitrary value with an optional asset reference. Newtonsoft.Json writes them under the
 * keys "value" and "asset".
 */
using Newtonsoft.Json;

namespace ElviDex.SDK.GeometryBackend
{
    public class ParameterDataAdvanced : IParameterDataAdvanced
    {
        public ParameterDataAdvanced( object value, IParameterDataAdvancedAsset asset )
        {
            Value = value;
            Asset = asset;
        }

        [JsonProperty( "value" )]
        public object Value { get; }

        [JsonProperty( "asset" )]
        public IParameterDataAdvancedAsset Asset { get; }
    }
}
