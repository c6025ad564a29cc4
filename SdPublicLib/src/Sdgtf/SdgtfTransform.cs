using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Sdgtf
{
    /// <summary>
    /// A 4x4 transformation of 16 floats; geometry refers to it by its id.
    /// </summary>
    internal class SdgtfTransform : ISdgtfTransform
    {
        public SdgtfTransform(float[] matrix)
        {
            Id = new SdgtfPropertyId("transformation");
            Matrix = matrix;
        }

        public ISdgtfPropertyId Id { get; private set; }
        public float[] Matrix { get; private set; }

        public JObject ToJObject()
        {
            return new JObject { ["id"] = JToken.FromObject(Id.Value), ["matrix"] = new JArray(Matrix) };
        }
    }
}
