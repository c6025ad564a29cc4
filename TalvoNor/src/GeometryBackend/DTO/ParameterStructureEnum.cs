using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the parameter structure
	/// </summary>
	[JsonConverter(typeof(ParameterStructureEnumConverter))]
	public enum ParameterStructureEnum
	{
		/// <summary>
		/// Unknown parameter structure
		/// </summary>
		Unknown,

		/// <summary>
		/// Item
		/// </summary>
		[EnumMember(Value = "item")]
		Item,

		/// <summary>
		/// List
		/// </summary>
		[EnumMember(Value = "list")]
		List,

		/// <summary>
		/// Tree
		/// </summary>
		[EnumMember(Value = "tree")]
		Tree
	}
}
