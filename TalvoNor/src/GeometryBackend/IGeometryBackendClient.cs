using ElviDex.SDK.GeometryBackend.DTO;
using ElviDex.SDK.GeometryBackend.DTO.Request;
using ElviDex.SDK.GeometryBackend.Client;
using ElviDex.SDK.PlatformBackend;
using ElviDex.SDK.PlatformBackend.DTO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ModelFileTypeEnum = ElviDex.SDK.GeometryBackend.DTO.ModelFileTypeEnum;


namespace ElviDex.SDK.GeometryBackend
{
	public interface IGeometryBackendClient : IDisposable
	{
		/// <summary>
		/// Creates a low level api from a user input model view url and  a session token.
		/// This does not work with scripting or client sessions.
		/// Accepted model view urls consist of an optional "https://", a host with an optional sub-domain,
		/// the path "/api/v1/viewports" and an optional model id.
		/// Hence the allowed format of the URL: <b>(https://)([a-zA-Z0-9-\.]*)(/api/v1/viewports)(/[a-zA-Z0-9-]*)</b> where https:// and the model id are optional.
		/// </summary>
		/// <param name="modelViewUrl">Model view url</param>
		/// <param name="token">Session token</param>
		/// <returns></returns>
		IGeometryBackendClientResources CreateLowLevelApi(string modelViewUrl, string token);

		/// <summary>
		/// Creates a low level API implementation of the ElviDex Geometry Backend
		/// JSON and HTTP API. The API will be created for the specified 
		/// model view url and passes the corresponding session token to it.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		IGeometryBackendClientResources CreateLowLevelApi(IGeometryBackendContext context);

		/// <summary>
		/// Creates a geometry backend context bound to the specified geometry backend model id.
		/// A token is requested from the <see cref="IPlatformClient"/> and used for creating the low level API.
		/// </summary>
		/// <param name="platformModelId"></param>
		/// <param name="platformClient"></param>
		/// <param name="scopes">The scopes for which a tokens will be requested</param>
		/// <param name="lifetime">The lifetime of the token in minutes, default 15</param>
		/// <returns></returns>
		Task<IGeometryBackendContext> GetContext(string platformModelId, IPlatformClient platformClient,
			IEnumerable<ModelTokenScopeEnum> scopes, int? lifetime = null);

		/// <summary>
		/// Returns a session context with open session.
		/// </summary>
		/// <param name="idOrSlug"></param>
		/// <param name="platformClient"></param>
		/// <param name="scopes">The scopes for which tokens will be requested. Default is "embed:model/<b>*</b>".</param>
		/// <param name="lifetime"></param>
		/// <returns>The context</returns>
		Task<IGeometryBackendContext> GetSessionContext(
			string idOrSlug, IPlatformClient platformClient,
			IEnumerable<ModelTokenScopeEnum> scopes = null, 
			int? lifetime = null);

		/// <summary>
		/// Refreshes the session. Required if changes are applied to the model, i.e.
		/// the model changes its structure.
		/// </summary>
		/// <param name="context">A geometry backend context</param>
		/// <returns>Response result</returns>
		Task<GeometryBackendResultDto> RefreshSession(IGeometryBackendContext context);

		/// <summary>
		/// Closes the session. Required if no new session will be opened in the future.
		/// </summary>
		/// <param name="context">A geometry backend context</param>
		Task CloseSessionContext(IGeometryBackendContext context);

		/// <summary>
		/// Starts a computation of the model outputs given the parameter values.
		/// If default behaviour <c>maxWaitMsecs</c> is zero, a response will be return immediately. In that case,
		/// the caller needs to implement polling on his own. The best way to do so is
		/// calling <see cref="WaitForCachedOutputs"/>, like this:
		/// <b>context.GeometryBackendClient.WaitForCachedOutputs(context, context.GeometryBackendClient.ComputeOutputs(context, body))</b>.
		/// Calling <c>ComputeOutputs(context, parameterValues, maxWaitMsecs)</c> with <c>maxWaitMsecs > 0</c>
		/// is identical to the call above, i.e. also returns that last <b>waitForCachedOutputs</b> result.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="parameterValues">Parameter values data</param>
		/// <param name="maxWaitMsecs">Implements holding the connection and waiting until either data is ready or
		/// the request times out by Geometry Backend; i.e. a 408 is returned. The value specified is
		/// the maximum wait time in milliseconds which will also be used to request from Geometry Backend.
		/// Most commonly used to override the Geometry Backend's default timeout of 30 secs.
		/// A value of zero means the request will be executed asynchronously and a session ID will be
		/// returned as soon as the request has been accepted.</param>
		/// <returns>Computation result</returns>
		Task<IComputationResult> ComputeOutputs(
			IGeometryBackendContext context,
			IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0);

		/// <summary>
		/// Starts a computation of the model outputs given the body dictionary.
		/// If default behaviour <c>maxWaitMsecs</c> is zero, a response will be return immediately. In that case,
		/// the caller needs to implement polling on his own. The best way to do so is
		/// calling <see cref="WaitForCachedOutputs"/>, like this:
		/// <b>context.GeometryBackendClient.WaitForCachedOutputs(context, context.GeometryBackendClient.ComputeOutputs(context, body))</b>.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="bodyDict">Dictionary of parameter values. Can be obtained by calling <see cref="ConvertParameterData"/></param>
		/// <param name="maxWaitMsecs">Implements holding the connection and waiting until either data is ready or
		/// the request times out by Geometry Backend; i.e. a 408 is returned. The value specified is
		/// the maximum wait time in milliseconds which will also be used to request from Geometry Backend.
		/// Most commonly used to override the Geometry Backend's default timeout of 30 secs.
		/// A value of zero means the request will be executed asynchronously and a session ID will be
		/// returned as soon as the request has been accepted.</param>
		/// <returns>Computation result</returns>
		Task<IComputationResult> ComputeOutputs(
			IGeometryBackendContext context,
			IDictionary<string, string> bodyDict, int maxWaitMsecs = 0);

		/// <summary>
		/// Starts the computation of the exports, given the parameter values.
		/// See <see cref="ComputeExport(IGeometryBackendContext,string,System.Collections.Generic.IDictionary{string,string},int)"/> for an example on how to use it.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="exportId">ID of the target export</param>
		/// <param name="parameterValues">The parameter values</param>
		/// <param name="maxWaitMsecs">See <see cref="ComputeOutputs(IGeometryBackendContext,System.Collections.Generic.IDictionary{string,string},int)"/></param>
		/// <returns>Computation result</returns>
		Task<IComputationResult> ComputeExport(
			IGeometryBackendContext context,
			string exportId, IEnumerable<IParameterData> parameterValues, int maxWaitMsecs = 0);

		/// <summary>
		/// Starts the computation of the exports, given the parameter values.
		/// If default behaviour <c>maxWaitMsecs</c> is zero, a response will be return immediately. In that case,
		/// the caller needs to implement polling on his own. The best way to do so is
		/// calling <see cref="WaitForCachedExport"/>, like this: <b>context.GeometryBackendClient.WaitForCachedExport(context, context.GeometryBackendClient.ComputeExport(context, body))</b>.
		/// Calling <c>ComputeExport(context, exportId, bodyDict, maxWaitMsecs)</c> with <c>maxWaitMsecs &gt; 0</c>
		/// is identical to the call above, i.e. also returns that last <b>waitForCachedExport</b> result.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="exportId">ID of target export</param>
		/// <param name="bodyDict">Dictionary of parameter values. Can be obtained by calling <see cref="ConvertParameterData"/></param>
		/// <param name="maxWaitMsecs"><see cref="ComputeOutputs(IGeometryBackendContext,System.Collections.Generic.IDictionary{string,string},int)"/></param>
		/// <returns>Computation result</returns>
		Task<IComputationResult> ComputeExport(
			IGeometryBackendContext context,
			string exportId, IDictionary<string, string> bodyDict, int maxWaitMsecs = 0);

		/// <summary>
		/// Stores the parameter values as default values in the model session.
		/// This only affects the session in the context provided, i.e. all other
		/// clients don't see that change.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="parameterValues">The parameter data</param>
		/// <returns></returns>
		Task SaveParameterDefaultValues(IGeometryBackendContext context, IEnumerable<IParameterData> parameterValues);


		/// <summary>
		/// Stores the parameter values as default values in the model session.
		/// This only affects the session in the context provided, i.e. all other
		/// clients don't see that change.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="bodyDict">Dictionary of parameter values. Can be obtained by calling <see cref="ConvertParameterData"/></param>
		/// <returns></returns>
		Task SaveParameterDefaultValues(IGeometryBackendContext context, IDictionary<string, string> bodyDict);

		/// <summary>
		/// Transforms a dictionary of parameter values to a dictionary of strings 
		/// containing JSON strings that can directly be sent wrapped by the geometry
		/// backend client.
		/// </summary>
		/// <param name="parameterValues">The parameter values</param>
		/// <returns>A dictionary of <b>[parameter id, parameter data JSON string]</b></returns>
		IDictionary<string, string> ConvertParameterData(IEnumerable<IParameterData> parameterValues);

		/// <summary>
		/// Waits for the cached outputs of a computation.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="computationResult">Obtained from calling <c>ComputeOutputs</c></param>
		/// <param name="maxWaitMsecs">See <see cref="ComputeOutputs(IGeometryBackendContext,System.Collections.Generic.IDictionary{string,string},int)"/></param>
		/// <returns>Computation result</returns>
		Task<IComputationResult> WaitForCachedOutputs(
			IGeometryBackendContext context,
			IComputationResult computationResult, int maxWaitMsecs = 0);

		/// <summary>
		/// Waits for the cached export of a computation.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="computationResult">Obtained from calling <c>ComputeExport</c></param>
		/// <param name="maxWaitMsecs">See <see cref="ComputeOutputs(IGeometryBackendContext,System.Collections.Generic.IDictionary{string,string},int)"/></param>
		/// <returns></returns>
		Task<IComputationResult> WaitForCachedExport(
			IGeometryBackendContext context,
			IComputationResult computationResult, int maxWaitMsecs = 0);

		/// <summary>
		/// Checks the response of a computation and returns the action
		/// if the properties match the ones given; else returns <c>null</c>.
		/// </summary>
		/// <param name="result">Geometry backend result</param>
		/// <param name="actionName">The name of the action</param>
		/// <returns>The matching action or <c>null</c></returns>
		GeometryBackendActionDto GetActionByName(GeometryBackendResultDto result, string actionName);

		/// <summary>
		/// Returns the session ID of the session in the specified compute result.
		/// </summary>
		/// <param name="result">Geometry backend result</param>
		/// <returns>The session id</returns>
		string GetSessionId(GeometryBackendResultDto result);

		/// <summary>
		/// Uploads a model of a specified model type to the backend. Used when uploading a model directly
		/// to the geometry backend without using the platform.
		/// </summary>
		/// <remarks>
		/// Only one model can be uploaded per session. If multiple models are uploaded, the resulting
		/// model is not deterministic. May only be used for GH session context; not possible for SD models.
		/// </remarks>
		/// <param name="context">Geometry backend context</param>
		/// <param name="stream">The file stream</param>
		/// <param name="fileType">The model file type</param>
		/// <returns><c>True</c> if the upload succeeded, <c>False</c> if it failed</returns>
		Task<bool> UploadModel(
			IGeometryBackendContext context,
			Stream stream, ModelFileTypeEnum fileType);

		/// <summary>
		/// Uploads a model of a specified model type to the backend. Used when uploading a model directly
		/// to the geometry backend without using the platform.
		/// </summary>
		/// <remarks>
		/// Only one model can be uploaded per session. If multiple models are uploaded, the resulting
		/// model is not deterministic. May only be used for GH session context; not possible for SD models.
		/// </remarks>
		/// <param name="context">Geometry backend context</param>
		/// <param name="filePath">The file path on your local machine</param>
		/// <returns><c>True</c> if the upload succeeded, <c>False</c> if it failed</returns>
		Task<bool> UploadModel(IGeometryBackendContext context, string filePath);

		/// <summary>
		/// This method will create a new model in the platform with the specified dto, upload the given file
		/// to the geometry backend, and optionally publish the model.
		/// </summary>
		/// <param name="client">Will be used for creating a new model in the platform</param>
		/// <param name="dto">Contains information regarding the new platform model</param>
		/// <param name="filePath">Path to the model file</param>
		/// <param name="publish">If <c>true</c> the created model will be published. Note: The publish process
		/// will wait until the model was checked with <see cref="WaitForModelChecking"/>, to make sure
		/// the publish is successful, i.e. the model was confirmed.</param>
		/// <returns>A context that is bound to the created platform model, and for that model open
		/// it specific session.</returns>
		Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, string filePath, bool publish);

		/// <summary>
		/// This method will create a new model in the platform with the specified dto, upload the given file
		/// to the geometry backend, and optionally publish the model.
		/// </summary>
		/// <param name="client">Will be used for creating a new model in the platform</param>
		/// <param name="dto">Contains information regarding the new platform model</param>
		/// <param name="stream">The stream of the model file</param>
		/// <param name="publish">If <c>true</c> the created model will be published. Note: The publish process
		/// will wait until the model was checked with <see cref="WaitForModelChecking"/>, to make sure
		/// the publish is successful, i.e. the model was confirmed.</param>
		/// <returns>A context that is bound to the created platform model, and for that model open
		/// it specific session.</returns>
		Task<IGeometryBackendContext> CreateAndUploadModel(IPlatformClient client, ModelCreateDto dto, Stream stream, bool publish);

		/// <summary>
		/// This method is typically called after publishing a model, since checking it might take a while.
		/// It will request a model and wait until it's status is not <see cref="ModelStatusEnum.Uploaded"/> or
		/// <see cref="ModelStatusEnum.Pending"/> anymore.
		/// </summary>
		/// <param name="context">A geometry backend context built with a <see cref="ModelTokenScopeEnum.All"/> scope</param>
		/// <param name="publish">If <c>true</c> then the model will be automatically published in the platform if the upload
		/// status is <see cref="ModelStatusEnum.Confirmed"/>.</param>
		/// <returns></returns>
		Task<IGeometryBackendContext> WaitForModelChecking(IGeometryBackendContext context, bool publish);

		/// <summary>
		/// Returns information regarding the uploaded model, e.g. its geometry backend id and model status.
		/// </summary>
		/// <param name="context">Geometry backend context for a given model id</param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> GetModel(IGeometryBackendContext context);

		/// <summary>
		/// Downloads the model binary stream, if available.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		Task<Stream> DownloadModel(IGeometryBackendContext context);

		/// <summary>
		/// Uploads a set of sdtf with the provided data.
		/// </summary>
		/// <param name="context">An active geometry backend context</param>
		/// <param name="sdtfs">The sdtf to upload</param>
		/// <returns>A set of results, where each one has a success flag attached to it</returns>
		Task<IEnumerable<ISdtfUploadResult>> UploadSdtf(IGeometryBackendContext context, IEnumerable<ISdtfUploadData> sdtfs);

		/// <summary>
		/// Upload all parameter data that needs to be uploaded as SDTF. All other
		/// data will be ignored. This will upload them and return the same set of given
		/// parameter data, the only difference being each uploaded SDTF contains an asset ID, which can be used
		/// to compute operations (where it needs to be passed to a compute function).
		/// </summary>
		/// <param name="context">An active geometry backend context</param>
		/// <param name="parameterData">The set of parameter data that needs to be uploaded</param>
		/// <returns>The set of given parameter data with assigned asset IDs after an SDTF upload</returns>
		Task<IEnumerable<IParameterData>> UploadSdtfAsset(IGeometryBackendContext context, IEnumerable<IParameterData> parameterData);

		/// <summary>
		/// Downloads the sdtf as a stream of raw gltf data.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="assetId"></param>
		/// <returns></returns>
		Task<Stream> DownloadSdtf(IGeometryBackendContext context, string assetId);

		/// <summary>
		/// Lists all sdtf in a namespace in the session of the given context.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="nameSpace"></param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> ListSdtf(IGeometryBackendContext context, string nameSpace);

		/// <summary>
		/// Uploads a set of files according to the file <see cref="IFileUploadData.Id"/>.
		/// </summary>
		/// <param name="context">An active geometry backend context</param>
		/// <param name="files">The files to upload</param>
		/// <returns>A set of results, where each one has a success flag attached to it</returns>
		Task<IEnumerable<IFileUploadResult>> UploadFiles(IGeometryBackendContext context, IEnumerable<IFileUploadData> files);

		/// <summary>
		/// Lists all files uploaded for the parameter ID.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="paramId"></param>
		/// <returns></returns>
		Task<GeometryBackendResultDto> ListFiles(IGeometryBackendContext context, string paramId);

		/// <summary>
		/// Downloads a data file.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="paramId"></param>
		/// <param name="fileId"></param>
		/// <returns></returns>
		Task<Stream> DownloadFile(IGeometryBackendContext context, string paramId, string fileId);

		/// <summary>
		/// Retrieves a generic asset as raw stream. This is mostly useful for asset results 
		/// returned by compute calls.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="assetUri"></param>
		/// <returns></returns>
		Task<Stream> GetAsset(IGeometryBackendContext context, string assetUri);

		/// <summary>
		/// Retrieves all asset results for a given export or output result.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="result">The result obtained from calling <c>ComputeOutputs</c>,
		/// <c>ComputeExport</c>, <c>WaitForCachedOutputs</c> or <c>WaitForCachedExport</c></param>
		/// <param name="format">Optional query parameter to only return files of a specific file type.</param>
		/// <returns></returns>
		IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
				IGeometryBackendContext context,
				IComputationResult result, string format);

		/// <summary>
		/// Retrieves all asset results for a given export or output result.
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="format">Optional query parameter to only return files of a specific file type.</param>
		/// <returns></returns>
		IEnumerable<IGeometryBackendAsset> GetAllOutputAssetsForFormat(
				IGeometryBackendContext context,
				string format);

		/// <summary>
		/// Retrives all assets corresponding to the export from the result of a compute call
		/// </summary>
		/// <param name="context">Geometry backend context</param>
		/// <param name="result"> The result obtained from calling <c>ComputeExport</c> or <c>WaitForCachedExport</c></param>
		/// <returns></returns>
		IEnumerable<IGeometryBackendAsset> GetAllExportAssets(
				IGeometryBackendContext context,
				IComputationResult result);

		/// <summary>
		/// Tries extracting the user id from a JWT token. This returns <c>null</c> <b>if the JWT token
		/// is not validated</b>, i.e. it's not safe to believe the returned id. Which doesn't mean, of course,
		/// it is wrong.
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
		string GetPlatformUserId(string token);

		/// <summary>
		/// Tries to read a token claim by name. Any type parameters will work, the user has to
		/// know in advance that is a claim is correct for the given type.
		/// </summary>
		/// <param name="token"></param>
		/// <param name="claim"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		T GetTokenClaim<T>(string token, string claim);

	}
}
