// Stand-in for the platform's sign-in (OAuth token endpoint): the password grant for the one user
// and password it was started with, the refresh grant; every other request is refused.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public class SignIn
    {
        private const int AccessTokenSeconds = 3600;

        private readonly string user;
        private readonly string password;
        private readonly Dictionary<string, DateTime> accessTokens = new Dictionary<string, DateTime>();
        private readonly HashSet<string> refreshTokens = new HashSet<string>();

        public SignIn(string user, string password)
        {
            this.user = user;
            this.password = password;
            // the same user always gets the same id
            using (var md5 = MD5.Create())
                UserId = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(user))).ToString();
        }

        public string UserId { get; }

        public Reply Handle(Request request)
        {
            if (request.Method != "POST" || request.Path != "/oauth/token")
                return Refuse(404, "not_found", "No route " + request.Method + " " + request.Path);
            // The grant's parameters are read from a JSON body only, while RFC 6749 sends a token
            // request form-encoded (application/x-www-form-urlencoded); a form-encoded body makes
            // JObject.Parse throw a JsonException, which StandInServer.Handle answers with a 400.
            var body = JObject.Parse(request.Body);
            switch ((string)body["grant_type"])
            {
                case "password":
                    if ((string)body["username"] == user && (string)body["password"] == password)
                        return Issue();
                    return Refuse(400, "invalid_grant", "Invalid username and password combination");
                case "refresh_token":
                    // a refresh token is good for one use
                    if (refreshTokens.Remove((string)body["refresh_token"] ?? ""))
                        return Issue();
                    return Refuse(400, "invalid_grant", "Refresh token expired");
                default:
                    return Refuse(400, "unsupported_grant_type", "Unsupported grant type");
            }
        }

        /// <summary>Null for an access token that is valid now, else why it is not.</summary>
        public string CheckAccessToken(string authorization)
        {
            var token = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7) : "";
            if (!accessTokens.TryGetValue(token, out var expiry))
                return "Invalid access token";
            return expiry < DateTime.UtcNow ? "Token expired" : null;
        }

        /// <summary>Lets every access token issued so far run out now (as their lifetime would).</summary>
        public void ExpireAccessTokens()
        {
            foreach (var token in new List<string>(accessTokens.Keys))
                accessTokens[token] = DateTime.UtcNow.AddSeconds(-1);
        }

        private Reply Issue()
        {
            var expiry = DateTime.UtcNow.AddSeconds(AccessTokenSeconds);
            var payload = new JObject { ["sub"] = UserId, ["exp"] = new DateTimeOffset(expiry).ToUnixTimeSeconds(), ["jti"] = Random() };
            var accessToken = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"none\",\"typ\":\"JWT\"}")) + "."
                + Base64Url(Encoding.UTF8.GetBytes(payload.ToString(Formatting.None))) + "." + Random();
            var refreshToken = Random();
            accessTokens[accessToken] = expiry;
            refreshTokens.Add(refreshToken);
            return Reply.Json(200, new JObject
            {
                ["access_token"] = accessToken,
                ["refresh_token"] = refreshToken,
                ["expires_in"] = AccessTokenSeconds,
                ["token_type"] = "Bearer",
            });
        }

        private static Reply Refuse(int status, string error, string description)
        {
            return Reply.Json(status, new JObject { ["error"] = error, ["error_description"] = description });
        }

        internal static string Random()
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return Base64Url(bytes);
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
