/*
 * Lists the computation statuses that the computations query can be filtered by, as the status
 * argument of QueryComputations in the model API; each [EnumMember] value is the member name in
 * lowercase with no separators.
 */
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO.Request
{
	/// <summary>
	/// Status of the computations the query is filtered by; the values of <see cref="ModelComputationStatusEnum"/>.
	/// </summary>
	public enum RequestModelComputationQueryStatus
	{
		/// <summary>
		/// Every value follows the same pattern, for example MaxDbSizePerOutputExceeded becomes
		/// maxdbsizeperoutputexceeded, and a new member needs a Value written the same way.
		/// </summary>
		[EnumMember(Value = "success")]
		Success,

		[EnumMember(Value = "timeout")]
		Timeout,

		[EnumMember(Value = "checkconfirmed")]
		CheckConfirmed,

		[EnumMember(Value = "checkdenied")]
		CheckDenied,

		[EnumMember(Value = "checkpending")]
		CheckPending,

		/// <summary>
		/// No member has an explicit number, so these seven limit members take 5 to 11 by position.
		/// Inserting a member above them shifts the numbers of every member after it, though not
		/// their Value strings.
		/// </summary>
		[EnumMember(Value = "maxcombinedassetsizeexceeded")]
		MaxCombinedAssetSizeExceeded,

		[EnumMember(Value = "maxdbsizeperoutputexceeded")]
		MaxDbSizePerOutputExceeded,

		[EnumMember(Value = "maxpartsperoutputexceeded")]
		MaxPartsPerOutputExceeded,

		[EnumMember(Value = "maxassetpartsperoutputexceeded")]
		MaxAssetPartsPerOutputExceeded,

		[EnumMember(Value = "maxtransformationsperoutputexceeded")]
		MaxTransformationsPerOutputExceeded,

		[EnumMember(Value = "maxpartsexceeded")]
		MaxPartsExceeded,

		[EnumMember(Value = "maxassetpartsexceeded")]
		MaxAssetPartsExceeded,

		[EnumMember(Value = "recoverableerror")]
		RecoverableError,

		[EnumMember(Value = "unrecoverableerror")]
		UnrecoverableError,

		[EnumMember(Value = "nooutputdatafordefaultparametervalues")]
		NoOutputDataForDefaultParameterValues,

		[EnumMember(Value = "modelwithoutgeometryoutput")]
		ModelWithoutGeometryOutput
	}
}
