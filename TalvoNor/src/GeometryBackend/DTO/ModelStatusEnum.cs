using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// All possible states of a model
	/// </summary>
	[JsonConverter(typeof(ModelStatusEnumConverter))]
	public enum ModelStatusEnum
	{
		/// <summary>
		/// Unknown state
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The model has not been started
		/// </summary>
		[EnumMember(Value = "not_uploaded")]
		NotUploaded,

		/// <summary>
		/// The model has been uploaded
		/// </summary>
		[EnumMember(Value = "uploaded")]
		Uploaded,

		/// <summary>
		/// The model is currently being checked
		/// </summary>
		[EnumMember(Value = "pending")]
		Pending,

		/// <summary>
		/// THe model check was confirmed
		/// </summary>
		[EnumMember(Value = "confirmed")]
		Confirmed,

		/// <summary>
		/// The model check was denied
		/// </summary>
		[EnumMember(Value = "denied")]
		Denied,

		/// <summary>
		/// The model was deleted
		/// </summary>
		[EnumMember(Value = "deleted")]
		Deleted
	}
}
