using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Writer
{
    /// <summary>
    /// Bundles what serialization needs; only ComponentFactory can be replaced after construction.
    /// </summary>
    internal class SdDtfSerializationContext : ISdDtfSerializationContext
    {
        public SdDtfSerializationContext(ISdDtfAsset asset, ISdDtfSerializationOptionsReadOnly options, ISdDtfComponentFactory componentFactory, ISdtfFileInfo fileInfo)
        {
            Asset = asset;
            Options = options;
            ComponentFactory = componentFactory;
            FileInfo = fileInfo;
        }

        public ISdDtfAsset Asset { get; private set; }
        public ISdDtfSerializationOptionsReadOnly Options { get; private set; }
        public ISdDtfComponentFactory ComponentFactory { get; set; }
        public ISdtfFileInfo FileInfo { get; private set; }
    }
}
