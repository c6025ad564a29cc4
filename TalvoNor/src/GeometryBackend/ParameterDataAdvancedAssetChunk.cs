/*
 * Names one chunk of an asset by id and name. Both are set only through the constructor and are
 * read-only afterwards.
 */
namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IParameterDataAdvancedAssetChunk"/>.
    /// </summary>
    public class ParameterDataAdvancedAssetChunk : IParameterDataAdvancedAssetChunk
    {
        public ParameterDataAdvancedAssetChunk( string id, string name )
        {
            Id = id;
            Name = name;
        }

        [Newtonsoft.Json.JsonProperty( "id" )]
        public string Id { get; }

        [Newtonsoft.Json.JsonProperty( "name" )]
        public string Name { get; }
    }
}
