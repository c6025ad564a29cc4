/*
 * Hashes a string's UTF-8 bytes, or raw bytes, with MD5 and returns lowercase hex. Each byte
 * becomes two digits, so every result is 32 characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace ElviDex.Public.Misc
{
	public class HashingUtilitiesSingleton : IHashingUtilities
	{
		/// <summary>
		/// Reused for every call on this instance.
		/// </summary>
		private MD5 MD5CryptoServiceProvider = new MD5CryptoServiceProvider();

		public string CalculateMD5Hash(string input) {
			var inputBytes = Encoding.UTF8.GetBytes(input);
			return CalculateMD5Hash(inputBytes);
		}

		public string CalculateMD5Hash(byte[] inputBytes) {
			byte[] hash = MD5CryptoServiceProvider.ComputeHash(inputBytes);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++) {
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
