#region

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    public class SdtfFileInfo : ISdtfFileInfo
    {
        public SdtfFileInfo(string generatorName, string copyright)
        {
            PropertyId = new SdDtfPropertyId("fileInfo");
            Generator = generatorName;
            Copyright = copyright;
        }

        public SdtfFileInfo(JObject jObj, ISdDtfDeserializationContext context)
        {
            // This constructor does not create a PropertyId, so it stays null on loaded instances.
            LoadFromJObject(jObj, context);
        }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public ISdDtfPropertyId PropertyId { get; private set; }
        public string Generator { get; private set; }

        public string Copyright { get; private set; }

        public string Version { get; private set; }


        public JToken GetJson(ISdDtfSerializationContext serializationContext)
        {
            return JObject.FromObject(new
            {
                generator = Generator,
                copyright = Copyright,
                version = Version
            }, new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        public ISdDtfBase LoadFromJObject(JObject content, ISdDtfDeserializationContext deserializationContext)
        {
            // Absent keys leave the property unchanged, and a JSON null becomes a null string.
            if (content.TryGetValue("generator", out var genValue)) Generator = (string)genValue;
            if (content.TryGetValue("copyright", out var copyrightValue)) Copyright = (string)copyrightValue;
            if (content.TryGetValue("version", out var versionValue)) Version = (string)versionValue;

            return this;
        }

        public void SetVersion(string version)
        {
            Version = version;
        }

        public void SetVersion(uint majorVersion)
        {
            // Passing 3 gives "3.0"; the minor part is always zero.
            Version = $"{majorVersion}.0";
        }
    }
}
