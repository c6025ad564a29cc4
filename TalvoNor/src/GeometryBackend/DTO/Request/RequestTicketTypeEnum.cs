/*
 * Lists the ticket kinds, which are read and written as JSON through their own converter type.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	[JsonConverter(typeof(RequestTicketTypeEnumConverter))]
	public enum RequestTicketTypeEnum
	{
		Unknown,
		[EnumMember(Value = "")]
		Embedding,
		[EnumMember(Value = "backend")]
		Backend
	}
}
