/*
 * Refers to an asset by id together with one chunk of it. Both are set once in the constructor and
 * serialized by Newtonsoft.Json.
 */
namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IParameterDataAdvancedAsset"/>.
    /// </summary>
    public class ParameterDataAdvancedAsset : IParameterDataAdvancedAsset
    {
        public ParameterDataAdvancedAsset( string assetId, IParameterDataAdvancedAssetChunk chunk )
        {
            AssetId = assetId;
            Chunk = chunk;
        }

        /// <summary>
        /// Serialized as "id", not under the property name AssetId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty( "id" )]
        public string AssetId { get; }

        [Newtonsoft.Json.JsonProperty( "chunk" )]
        public IParameterDataAdvancedAssetChunk Chunk { get; }
    }
}
