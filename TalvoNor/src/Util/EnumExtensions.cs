using System;
using System.Linq;
using System.Runtime.Serialization;

namespace ElviDex.SDK.Util
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The [EnumMember] value of an enum member, or its name when it has none.
        /// </summary>
        public static string GetEnumMemberValue<T>(this T value) where T : struct, IConvertible
        {
            var name = value.ToString();
            var member = typeof(T).GetField(name);
            var attribute = member?.GetCustomAttributes(typeof(EnumMemberAttribute), false).Cast<EnumMemberAttribute>().FirstOrDefault();
            return attribute?.Value ?? name;
        }
    }
}
