using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Reader
{
    public class BitmapSdDtfBufferViewReaderSingleton : ISdDtfBufferViewReader
    {
        public int Priority
        {
            get { return 10; }
        }

        public ISdDtfBufferView Create(JToken jToken, ISdDtfDeserializationContext context)
        {
            JObject obj = jToken as JObject;
            return context.ComponentFactory.CreateBitmapBufferView(obj, context);
        }

        /// <summary>
        /// Claims any object whose contentType starts with "image", case-insensitively, and takes
        /// precedence over the generic buffer view reader through its higher Priority of 10.
        /// </summary>
        public bool IsSupported(JToken jToken, ISdDtfDeserializationContext deserializationContext)
        {
            if (!(jToken is JObject obj))
            {
                return false;
            }
            else if (obj.TryGetValue("contentType", out var contentType))
            {
                return contentType.ToString().ToLowerInvariant().StartsWith("image");
            }
            return false;
        }
    }
}
