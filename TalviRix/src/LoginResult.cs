/*
 * Outcome of a login attempt; Failure is zero, so it is the default value.
 */
#nullable enable

using Newtonsoft.Json;
using ElviDex.SDK.GeometryBackend;
using TalviRix.Enums;
using static System.Net.WebRequestMethods;

public enum LoginResult
{
    Failure,
    Success
}
