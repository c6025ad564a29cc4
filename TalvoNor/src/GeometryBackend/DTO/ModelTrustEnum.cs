using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the level of trustworthiness of the model being computed.
	/// </summary>
	[JsonConverter(typeof(ModelTrustEnumConverter))]
	public enum ModelTrustEnum
	{
		/// <summary>
		/// Unknown model trust
		/// </summary>
		Unknown,

		/// <summary>
		/// The model has full trust;
		/// the computation might call C# code.
		/// </summary>
		[EnumMember(Value = "full")]
		Full,

		/// <summary>
		/// The model has no trust;
		/// the computation cannot call C# code.
		/// </summary>
		[EnumMember(Value = "none")]
		None
	}
}
