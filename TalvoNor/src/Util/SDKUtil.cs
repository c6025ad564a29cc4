using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ElviDex.SDK.Util
{
    /// <summary>
    /// Helpers of the browser sign-in (code grant with PKCE).
    /// </summary>
    public static class SDKUtil
    {
        /// <summary>
        /// 32 random bytes as base64url without padding (a PKCE code verifier).
        /// </summary>
        public static string CreateCryptoSafeRandomString()
        {
            var bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// SHA-256 of the UTF-8 bytes as lowercase hex.
        /// </summary>
        public static string ComputeSHA256(string text)
        {
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Answers the request with the HTML as UTF-8 and closes the response.
        /// </summary>
        public static void OutputHtmlContent(this HttpListenerContext context, string html)
        {
            var bytes = Encoding.UTF8.GetBytes(html);
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
