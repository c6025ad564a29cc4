using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines all possible states of a model computation job.
	/// </summary>
	[JsonConverter(typeof(ModelComputationStatusEnumConverter))]
	public enum ModelComputationStatusEnum
	{
		/// <summary>
		/// An unknown state. The caller of the client should normally
		/// interpret this as an error
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The job was successful
		/// </summary>
		[EnumMember(Value = "success")]
		Success,

		/// <summary>
		/// The job took too long and timed out
		/// </summary>
		[EnumMember(Value = "timeout")]
		Timeout,

		/// <summary>
		/// The job is waiting to be checked by an administrator
		/// </summary>
		[EnumMember(Value = "checkconfirmed")]
		CheckConfirmed,

		/// <summary>
		/// The check was denied
		/// </summary>
		[EnumMember(Value = "checkdenied")]
		CheckDenied,

		/// <summary>
		/// The check is not completed yet.
		/// </summary>
		[EnumMember(Value = "checkpending")]
		CheckPending,

		/// <summary>
		/// The model exceeded the total space size
		/// </summary>
		[EnumMember(Value = "maxcombinedassetsizeexceeded")]
		MaxCombinedAssetSizeExceeded,

		/// <summary>
		/// The model exceeded the maximum allowed database size for each output
		/// </summary>
		[EnumMember(Value = "maxdbsizeperoutputexceeded")]
		MaxDbSizePerOutputExceeded,

		/// <summary>
		/// The model has too many parts per output
		/// </summary>
		[EnumMember(Value = "maxpartsperoutputexceeded")]
		MaxPartsPerOutputExceeded,

		/// <summary>
		/// The model has too many asset parts per output
		/// </summary>
		[EnumMember(Value = "maxassetpartsperoutputexceeded")]
		MaxAssetPartsPerOutputExceeded,

		/// <summary>
		/// The model has too many transformations per output
		/// </summary>
		[EnumMember(Value = "maxtransformationsperoutputexceeded")]
		MaxTransformationsPerOutputExceeded,

		/// <summary>
		/// The model has too many parts
		/// </summary>
		[EnumMember(Value = "maxpartsexceeded")]
		MaxPartsExceeded,

		/// <summary>
		/// The model has too many asset parts
		/// </summary>
		[EnumMember(Value = "maxassetpartsexceeded")]
		MaxAssetPartsExceeded,

		/// <summary>
		/// A recoverable error occured; a retry is possible.
		/// </summary>
		[EnumMember(Value = "recoverableerror")]
		RecoverableError,

		/// <summary>
		/// An unrecoverable error occured; no retry is possible.
		/// </summary>
		[EnumMember(Value = "unrecoverableerror")]
		UnrecoverableError,

		/// <summary>
		/// The model does not provide any data to output when parameter default values are used
		/// </summary>
		[EnumMember(Value = "nooutputdatafordefaultparametervalues")]
		NoOutputDataForDefaultParameterValues,

		/// <summary>
		/// The model is missing any type of output from its definition. Every model must output at least
		/// geometry data. This type of output is not supported at this time. 
		/// </summary>
		[EnumMember(Value = "modelwithoutgeometryoutput")]
		ModelWithoutGeometryOutput,
	}
}
