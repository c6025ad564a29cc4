using System;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    /// <summary>
    /// Class containing methods for serialization/deserialization of property values
    /// </summary>
    public class SerializationUtilities : ISerializationUtilities
    {
        #region ISerializationUtilities implementation

        /// <summary>
        /// Deserializes the definition of a property value
        /// </summary>
        /// <param name="token">Serialized value of the property</param>
        /// <returns>Property value, if successful; otherwise null</returns>
        public virtual object Deserialize(JToken token)
        {
            // Only a JObject of the form {"type":..., "data":...} can be decoded; any other token
            // yields null.
            var valueToken = token as JObject;
            if (valueToken == null)
                return null;

            // Check the type
            JToken typeToken, dataToken;
            if (!valueToken.TryGetValue("type", out typeToken) ||
                !valueToken.TryGetValue("data", out dataToken))
                return null;
            // switch by type
            try
            {
                // "color" is the only type that is decoded, and any other type string yields null.
                if (typeToken.Value<string>() == "color")
                {
                    // The data must hold at least three integers in the range 0..255; a value
                    // outside that range or a short array throws, and the catch turns that into
                    // null.
                    var cd = (from JToken d in dataToken select d.Value<Byte>()).ToList();
                    // Only R, G and B are read and the alpha becomes 255, which mirrors Serialize
                    // below, where alpha is dropped.
                    return Color.FromArgb(cd[0], cd[1], cd[2]);
                }
            }
            catch
            {
                return null;
            }
            return null;

        }

        /// <summary>
        /// Serializes the value of a property
        /// </summary>
        /// <param name="elem">The element as JToken</param>
        /// <returns>Element as JToken if successfull; otherwise null</returns>
        public virtual JToken Serialize(object elem)
        {
            if (elem is string)
            {
                // The string check runs before the ValueType check; string is a reference type and
                // would otherwise fall through to null.
                return new JValue(elem);
            }
            if (elem is Guid)
            {
                // A Guid is written as its string form. It has to be handled before the generic
                // ValueType branch.
                return new JValue(elem.ToString());
            }
            if (elem is Color)
            {
                var color = (Color)elem;
                // This produces {"type":"color","data":[r,g,b]}, the form that Deserialize reads
                // back.
                return JObject.FromObject(new
                {
                    type = "color",
                    data = new[] { (UInt32)color.R, (UInt32)color.G, (UInt32)color.B }
                });
            }
            if (elem is JToken)
            {
                return (JToken)elem;
            }
            if (elem is ValueType)
            {
                // try to convert elem to a valid JSON type
                try
                {
                    // The JValue constructor throws for value types that are not primitive JSON
                    // types; those fall through and the method returns null.
                    return new JValue(elem);
                }
                catch
                {
                    // not convertible, fall through
                }
            }
            // Reference types other than string and JToken always give null here.
            return null;
        }
        #endregion ISerializationUtilities implementation
    }
}
