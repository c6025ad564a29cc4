using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElviDex.SDK.Util
{
    public static class JsonUtils
    {
        /// <summary>
        /// Reads every key as a JSON string into TKey, so enum keys go through their converters;
        /// a later key that reads the same overwrites an earlier one.
        /// </summary>
        public static Dictionary<TKey, TValue> JsonDictionaryCasting<TKey, TValue>(Dictionary<string, TValue> source)
        {
            if (source == null)
                return null;
            var result = new Dictionary<TKey, TValue>();
            foreach (var pair in source)
                result[JsonConvert.DeserializeObject<TKey>(JsonConvert.ToString(pair.Key))] = pair.Value;
            return result;
        }

        /// <summary>
        /// Reads the string as a JSON string value, so the enum's converter and EnumMember values
        /// apply ("rhino.brep" gives Brep); any failure gives the member with value 0.
        /// </summary>
        public static TEnum Parse<TEnum>(string value) where TEnum : struct, System.Enum
        {
            try
            {
                return JsonConvert.DeserializeObject<TEnum>(JsonConvert.ToString(value));
            }
            catch
            {
                return default;
            }
        }
    }
}
