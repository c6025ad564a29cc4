/*
 * Read-only shapes for one parameter value: an id, a string value, an asset id and an advanced
 * value, whose asset can point to a chunk by id and name.
 */
namespace ElviDex.SDK.GeometryBackend
{
	public interface IParameterData
	{
		string Id { get; }
		string StringValue { get; }
		string AssetId { get; }
		IParameterDataAdvanced AdvancedValue { get; }
	}

	public interface IParameterDataAdvanced
	{
		object Value { get; }
		IParameterDataAdvancedAsset Asset { get; }
	}

	public interface IParameterDataAdvancedAsset
	{
		string AssetId { get; }
		IParameterDataAdvancedAssetChunk Chunk { get; }
	}

	public interface IParameterDataAdvancedAssetChunk
	{
		string Id { get; }
		string Name { get; }
	}
}
