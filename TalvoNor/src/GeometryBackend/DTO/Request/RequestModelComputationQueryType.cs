using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	/// <summary>
	/// Kind of computation the computations query is filtered by.
	/// </summary>
	public enum RequestModelComputationQueryType
	{
		[EnumMember(Value = "output")]
		Output,

		[EnumMember(Value = "export")]
		Export
	}
}
