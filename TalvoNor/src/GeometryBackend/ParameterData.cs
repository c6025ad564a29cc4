/*
 * Holds a parameter's id and string value, with an optional asset id and advanced value. The two
 * shorter constructors chain to the full one and pass null for whatever they omit.
 */
namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IParameterData"/>
    /// </summary>
    public class ParameterData : IParameterData
    {
        public ParameterData( string id, string stringValue )
            : this( id, stringValue, null, null ) { }
        public ParameterData( string id, string stringValue, string assetId )
            : this( id, stringValue, assetId, null ) { }
        public ParameterData( string id, string stringValue, string assetId, IParameterDataAdvanced advancedValue )
        {
            Id = id;
            StringValue = stringValue;
            AssetId = assetId;
            AdvancedValue = advancedValue;
        }

        public string Id { get; }
        public string StringValue { get; }
        /// <summary>
        /// Unlike the other properties, AssetId can be changed after construction, but only by a
        /// subclass through the protected setter.
        /// </summary>
        public string AssetId { get; protected set; }

        public IParameterDataAdvanced AdvancedValue { get; }
    }
}
