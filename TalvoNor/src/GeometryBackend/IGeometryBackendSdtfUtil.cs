using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElviDex.SDK.GeometryBackend
{

	/// <summary>
	/// Splits parameter data by whether its type needs SDTF. Only the SDTF items are uploaded;
	/// every item is returned, and uploaded ones carry the new asset id needed by compute calls.
	/// </summary>
	public interface IGeometryBackendSdtfUtil
	{
		/// <summary>
		/// Upload all parameter data that needs to be uploaded as SDTF. All other
		/// data will be ignored. This will upload them and return the same set of given
		/// parameter data, the only difference being each uploaded SDTF contains an asset ID, which can be used
		/// to compute operations (where it needs to be passed to a compute function).
		/// </summary>
		/// <param name="context">An active geometry backend context</param>
		/// <param name="paramData">The set of parameter data that needs to be uploaded</param>
		/// <returns>The set of given parameter data with assigned asset IDs after an SDTF upload</returns>
		Task<IEnumerable<IParameterData>> UploadSdtfAsset(
			IGeometryBackendContext context, IEnumerable<IParameterData> paramData);
	}

}
