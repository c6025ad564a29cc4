using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	/// <summary>
	/// Sort order of the computations query.
	/// </summary>
	public enum RequestModelComputationQueryOrder
	{
		[EnumMember(Value = "asc")]
		Asc,

		[EnumMember(Value = "desc")]
		Desc
	}
}
