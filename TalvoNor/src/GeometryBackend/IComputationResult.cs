using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
	/// <summary>
	/// Outcome of one compute or wait call. A caller polling with WaitForCachedOutputs or
	/// WaitForCachedExport passes this object back in. Delay is how long to pause before the next
	/// poll. Check HasFailed before reading ResultDto.
	/// </summary>
	public interface IComputationResult
	{
		/// <summary>
		/// Computation result
		/// </summary>
		GeometryBackendResultDto ResultDto { get; }
		/// <summary>
		/// Recommended waiting time until next request in msecs
		/// </summary>
		int Delay { get; }
		/// <summary>
		/// <c>True</c> if jobs failed on geometry back end
		/// </summary>
		bool HasFailed { get;  }
		/// <summary>
		/// Captures error messages if <see cref="HasFailed"/> evaluates to <c>true</c>
		/// </summary>
		string Message { get; }
	}
}
