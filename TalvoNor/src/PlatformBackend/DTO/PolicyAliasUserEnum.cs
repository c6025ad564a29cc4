/*
 * Lists the named policies for user records (Admin, Self, Public, LoggedIn and Minimal), each
 * string matching its member name. Serialization goes through PolicyAliasUserEnumConverter.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.PlatformBackend.DTO
{
    ///
    /// Enumeration type of the policy alias user enum.
    ///
    [JsonConverter(typeof(PolicyAliasUserEnumConverter))]
    public enum PolicyAliasUserEnum
    {
        /// <summary>
        /// Unknown is 0, the default.
        /// </summary>
        Unknown,
        [EnumMember(Value = "AdminUserPolicy")] AdminUserPolicy,
        [EnumMember(Value = "SelfUserPolicy")] SelfUserPolicy,
        [EnumMember(Value = "PublicUserPolicy")] PublicUserPolicy,
        [EnumMember(Value = "LoggedInUserPolicy")] LoggedInUserPolicy,
        [EnumMember(Value = "MinimalUserPolicy")] MinimalUserPolicy,
    }
}
