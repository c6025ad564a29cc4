/*
 * Plain data classes that Json.NET maps to and from the geometry backend's JSON, each property
 * bound to its wire key by a JsonProperty attribute, so a C# name can differ from its key without
 * changing the format. GeometryBackendResultDto is the root: its properties hold the nested model,
 * parameter, output, export, asset, computation, statistic and settings objects, which in turn
 * hold lists, dictionaries and further DTOs declared here. The types only store properties; the
 * one exception is GeometryBackendErrorResponseDto.ToString, which joins its three fields into one
 * message. Collection and object properties have no initializers, so any key absent from the JSON
 * leaves them null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend.DTO
{
    /// <summary>
    /// Entry in GeometryBackendResultDto.Cleanup. Total and Deleted are int?, so an absent or null
    /// count reads as null rather than 0, while TimestampEnqueued stays the raw string from the
    /// JSON and is not parsed.
    /// </summary>
    public class GeometryBackendModelCleanupDto
    {
        [JsonProperty("type")]
        public ModelCleanupProcessTypeEnum Type { get; set; }
        [JsonProperty("timestamp_enqueued")]
        public string TimestampEnqueued { get; set; }
        [JsonProperty("total")]
        public int? Total { get; set; }
        [JsonProperty("deleted")]
        public int? Deleted { get; set; }
    }

    /// <summary>
    /// One entry of GeometryBackendResultDto.Computations. Timestamp is a long while the other
    /// timestamp fields are kept as raw strings, so code that compares them has to parse those
    /// strings itself.
    /// </summary>
    public class GeometryBackendModelComputationDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
        [JsonProperty("compute_request_id")]
        public string ComputeRequestId { get; set; }
        /// <summary>
        /// Exports, Outputs and Params are flat string-to-string maps, unlike the typed
        /// dictionaries on GeometryBackendResultDto, and they stay null when their key is missing.
        /// </summary>
        [JsonProperty("exports")]
        public Dictionary<string, string> Exports { get; set; }
        [JsonProperty("outputs")]
        public Dictionary<string, string> Outputs { get; set; }
        [JsonProperty("params")]
        public Dictionary<string, string> Params { get; set; }
        [JsonProperty("stats")]
        public GeometryBackendModelComputationStatsDto Stats { get; set; }
        /// <summary>
        /// Status is a non-nullable enum, so a missing status key leaves the enum's default value
        /// rather than null.
        /// </summary>
        [JsonProperty("status")]
        public ModelComputationStatusEnum Status { get; set; }
        [JsonProperty("timestamp_fin")]
        public string TimestampFin { get; set; }
        [JsonProperty("timestamp_req")]
        public string TimestampReq { get; set; }
        [JsonProperty("timestamp_req_iso")]
        public string TimestampReqIso { get; set; }
        [JsonProperty("timestamp_resp")]
        public string TimestampResp { get; set; }
        [JsonProperty("msg")]
        public string Message { get; set; }
        [JsonProperty("limits")]
        public GeometryBackendModelComputationLimitsDto Limits { get; set; }
    }

    /// <summary>
    /// Limits read back as int. A missing key gives 0, which callers cannot tell apart from an
    /// explicit zero.
    /// </summary>
    public class GeometryBackendModelComputationLimitsDto
    {
        [JsonProperty("max_comp_time")]
        public int MaxCompTime { get; set; }
        [JsonProperty("max_output_size")]
        public int MaxOutputSize { get; set; }
        [JsonProperty("max_export_size")]
        public int MaxExportSize { get; set; }
    }

    /// <summary>
    /// Stats for a single computation. Every timing is a non-nullable int, so a key absent from the
    /// JSON leaves 0, and Json.NET raises an error if one of these receives a JSON null.
    /// </summary>
    public class GeometryBackendModelComputationStatsDto
    {
        [JsonProperty("size_assets")]
        public int SizeAssets { get; set; }
        [JsonProperty("size_assets_storage")]
        public int SizeAssetsStorage { get; set; }
        [JsonProperty("time_completion")]
        public int TimeCompletion { get; set; }
        [JsonProperty("time_model_download")]
        public int TimeModelDownload { get; set; }
        [JsonProperty("time_model_open")]
        public int TimeModelOpen { get; set; }
        [JsonProperty("time_processing")]
        public int TimeProcessing { get; set; }
        [JsonProperty("time_check_stored")]
        public int TimeCheckStored { get; set; }
        [JsonProperty("time_check_loaded")]
        public int TimeCheckLoaded { get; set; }
        [JsonProperty("time_storage")]
        public int TimeStorage { get; set; }
        [JsonProperty("time_solver")]
        public int TimeSolver { get; set; }
        [JsonProperty("time_solver_collect")]
        public int TimeSolverCollect { get; set; }
        [JsonProperty("time_solver_ext")]
        public int TimeSolverExt { get; set; }
        [JsonProperty("time_wait")]
        public int TimeWait { get; set; }
        [JsonProperty("time_cache_outputs")]
        public int TimeCacheOutputs { get; set; }
        /// <summary>
        /// Model sits among the timing fields but is a nested object listing the components already
        /// computed and those still computing.
        /// </summary>
        [JsonProperty("model")]
        public GeometryBackendModelComputationModelDto Model { get; set; }
        [JsonProperty("cpu_time_check_stored")]
        public int CpuTimeCheckStored { get; set; }
        [JsonProperty("cpu_time_check_loaded")]
        public int CpuTimeCheckLoaded { get; set; }
        [JsonProperty("cpu_time_storage")]
        public int CpuTimeStorage { get; set; }
        [JsonProperty("cpu_time_model_download")]
        public int CpuTimeModelDownload { get; set; }
        [JsonProperty("cpu_time_model_open")]
        public int CpuTimeModelOpen { get; set; }
        /// <summary>
        /// The three solver CPU properties carry an extra Model in their C# names that their keys
        /// lack. The JsonProperty key, not the property name, decides what is read and written.
        /// </summary>
        [JsonProperty("cpu_time_solver")]
        public int CpuTimeModelSolver { get; set; }
        [JsonProperty("cpu_time_solver_collect")]
        public int CpuTimeModelSolverCollect { get; set; }
        [JsonProperty("cpu_time_solver_ext")]
        public int CpuTimeModelSolverExt { get; set; }
        [JsonProperty("cpu_time_cache_outputs")]
        public int CpuTimeCacheOutputs { get; set; }
    }

    public class GeometryBackendModelComputationModelDto
    {
        [JsonProperty("computed")]
        public List<GeometryBackendModelComputationComponentComputedDto> Computed { get; set; }
        [JsonProperty("computing")]
        public List<GeometryBackendModelComputationComponentComputingDto> Computing { get; set; }
    }

    public class GeometryBackendModelComputationComponentComputingDto
    {
        [JsonProperty("instance")]
        public string Instance { get; set; }
        [JsonProperty("component")]
        public string Component { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("nick_name")]
        public string NickName { get; set; }
    }

    /// <summary>
    /// Shares the four keys of GeometryBackendModelComputationComponentComputingDto and adds time.
    /// Computed entries therefore hold everything a Computing entry does plus the int Time, and a
    /// missing time gives 0.
    /// </summary>
    public class GeometryBackendModelComputationComponentComputedDto: GeometryBackendModelComputationComponentComputingDto
    {
        [JsonProperty("time")]
        public int Time { get; set; }
    }

    /// <summary>
    /// The key sceneId is camelCase, unlike the snake_case keys in the computation types. Each
    /// attribute keeps the spelling the JSON uses.
    /// </summary>
    public class GeometryBackendGltfUploadDto
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("sceneId")]
        public string SceneId { get; set; }
    }

    /// <summary>
    /// Every field is nullable or a string, so each statistic the JSON leaves out reads as null.
    /// CompTime and RequestTime are long?, while the other counts are int?.
    /// </summary>
    public class GeometryBackendStatisticDto
    {
        [JsonProperty("comptime")]
        public long? CompTime { get; set; }
        [JsonProperty("lastsession")]
        public string LastSession { get; set; }
        [JsonProperty("lastview")]
        public string LastView { get; set; }
        [JsonProperty("memUsage")]
        public int? MemUsage { get; set; }
        [JsonProperty("numcomp")]
        public int? NumComp { get; set; }
        [JsonProperty("numsessions")]
        public int? NumSessions { get; set; }
        [JsonProperty("requesttime")]
        public long? RequestTime { get; set; }
        [JsonProperty("size")]
        public int? Size { get; set; }
    }

    // Dto to be used when no request data is needed
    public class EmptyGeometryBackendRequestDto {}

    /// <summary>
    /// Entry of GeometryBackendResultDto.Actions. Method and Href are plain strings, and nothing in
    /// this type checks their content.
    /// </summary>
    public class GeometryBackendActionDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("method")]
        public string Method { get; set; }
        [JsonProperty("template")]
        public string Template { get; set; }
    }

    /// <summary>
    /// File is keyed by a string while Sdtf is a plain list, although both hold
    /// GeometryBackendAssetDefinitionDto values.
    /// </summary>
    public class GeometryBackendAssetDto
    {
        [JsonProperty("file")]
        public Dictionary<string, GeometryBackendAssetDefinitionDto> File { get; set; }
        [JsonProperty("sdtf")]
        public List<GeometryBackendAssetDefinitionDto> Sdtf { get; set; }
    }

    public class GeometryBackendAssetDefinitionDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    /// <summary>
    /// Body shape for backend errors. ToString turns it into one readable line.
    /// </summary>
    public class GeometryBackendErrorResponseDto
    {
        [JsonProperty("error")]
        public string Error { get; set; }
        [JsonProperty("desc")]
        public string Description { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Builds "Description (Error)" and appends ", Message" only when Message is not null. For
        /// example, Description "Not found" and Error "E1" give "Not found (E1)" when Message is
        /// null, and "Not found (E1), retry" when Message is "retry".
        /// </summary>
        public override string ToString()
        {
            // String concatenation treats a null Description or Error as empty. A body with only
            // error set to "E1" therefore yields " (E1)" instead of throwing.
            string error = Description + " (" + Error + ")";
            // An empty but non-null Message still passes this check and adds a trailing ", ".
            if (Message != null) error += ", " + Message;

            return error;
        }
    }

    /// <summary>
    /// Base for GeometryBackendExportDto. It holds the descriptive fields, so the same shape can
    /// read an entry that carries only its definition.
    /// </summary>
    public class GeometryBackendExportDefinitionDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("uid")]
        public string Uid { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("type")]
        public ExportTypeEnum Type { get; set; }
        /// <summary>
        /// Dependency is a list of strings that stays null when absent. Order below is int?, so a
        /// missing order is null, while Hidden defaults to false.
        /// </summary>
        [JsonProperty("dependency")]
        public List<string> Dependency { get; set; }
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
        [JsonProperty("order")]
        public int? Order { get; set; }
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }
    }

    /// <summary>
    /// Adds result fields on top of the definition. The two status properties are nullable enums,
    /// so an export without status keys reads them as null, unlike
    /// GeometryBackendModelComputationDto.Status, which falls back to the enum default.
    /// </summary>
    public class GeometryBackendExportDto : GeometryBackendExportDefinitionDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("delay")]
        public int? Delay { get; set; }
        /// <summary>
        /// Content and Result are separate lists, and each is null when its key is absent.
        /// </summary>
        [JsonProperty("content")]
        public List<GeometryBackendExportContentDto> Content { get; set; }
        [JsonProperty("msg")]
        public string Msg { get; set; }
        [JsonProperty("filename")]
        public string Filename { get; set; }
        [JsonProperty("result")]
        public List<GeometryBackendExportResultDto> Result { get; set; }
        [JsonProperty("status_computation")]
        public ModelComputationStatusEnum? StatusComputation { get; set; }
        [JsonProperty("status_collect")]
        public ModelComputationStatusEnum? StatusCollect { get; set; }
    }

    public class GeometryBackendExportContentDto
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("size")]
        public int Size { get; set; }
        [JsonProperty("format")]
        public string Format { get; set; }
        [JsonProperty("contentType")]
        public string ContentType { get; set; }
    }

    public class GeometryBackendExportResultDto
    {
        [JsonProperty("msg")]
        public string Msg { get; set; }
        [JsonProperty("err")]
        public string Err { get; set; }
        [JsonProperty("href")]
        public string Href { get; set; }
    }

    /// <summary>
    /// Uses the same file and sdtf keys as GeometryBackendAssetDto, but both are lists here and
    /// their elements carry a Size.
    /// </summary>
    public class GeometryBackendListDto
    {
        [JsonProperty("file")]
        public List<GeometryBackendListFileDto> File { get; set; }
        /// <summary>
        /// The C# name SdTF is mixed-case, while the bound key is sdtf.
        /// </summary>
        [JsonProperty("sdtf")]
        public List<GeometryBackendListSdtfDto> SdTF { get; set; }
    }

    public class GeometryBackendListFileDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("parameterId")]
        public string ParameterId { get; set; }
        [JsonProperty("size")]
        public int Size { get; set; }
    }

    public class GeometryBackendListSdtfDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("namespace")]
        public string Namespace { get; set; }
        [JsonProperty("size")]
        public int Size { get; set; }
    }

    /// <summary>
    /// Id and Id2 are two separate string keys, and nothing in this type relates them.
    /// </summary>
    public class GeometryBackendModelDto
    {
        [JsonProperty("backlinkurl")]
        public string BacklinkUrl { get; set; }
        [JsonProperty("createdate")]
        public string CreateDate { get; set; }
        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("id2")]
        public string Id2 { get; set; }
        [JsonProperty("msg")]
        public string Msg { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// SessionRateLimit is double?, so a fractional rate is kept and a missing one is null.
        /// </summary>
        [JsonProperty("session_rate_limit")]
        public double? SessionRateLimit { get; set; }
        /// <summary>
        /// Bound to the short key stat. Status is not nullable, so a missing stat gives the enum's
        /// default.
        /// </summary>
        [JsonProperty("stat")]
        public ModelStatusEnum Status { get; set; }
        [JsonProperty("webhook_url")]
        public string WebhookUrl { get; set; }
        [JsonProperty("webhook_token")]
        public string WebhookToken { get; set; }
    }
    /// <summary>
    /// Mirrors GeometryBackendExportDefinitionDto but adds Material and Chunks, the latter
    /// describing each chunk by id, name, type hint and tooltip.
    /// </summary>
    public class GeometryBackendOutputDefinitionDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("uid")]
        public string Uid { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("material")]
        public string Material { get; set; }
        [JsonProperty("chunks")]
        public List<GeometryBackendOutputChunkDto> Chunks { get; set; }
        [JsonProperty("dependency")]
        public List<string> Dependency { get; set; }
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
        [JsonProperty("order")]
        public int? Order { get; set; }
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }
    }
    
    /// <summary>
    /// Parallel to GeometryBackendExportDto: it has the same version, delay, msg and status fields,
    /// plus bounding-box lists, but no filename or result.
    /// </summary>
    public class GeometryBackendOutputDto : GeometryBackendOutputDefinitionDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("delay")]
        public int? Delay { get; set; }
        [JsonProperty("content")]
        public List<GeometryBackendOutputContentDto> Content { get; set; }
        /// <summary>
        /// BoundingBoxMin and BoundingBoxMax are lists of double, and their length is not enforced
        /// here.
        /// </summary>
        [JsonProperty("bbmin")]
        public List<double> BoundingBoxMin { get; set; }
        [JsonProperty("bbmax")]
        public List<double> BoundingBoxMax { get; set; }
        [JsonProperty("msg")]
        public string Msg { get; set; }
        [JsonProperty("status_computation")]
        public ModelComputationStatusEnum? StatusComputation { get; set; }
        [JsonProperty("status_collect")]
        public ModelComputationStatusEnum? StatusCollect { get; set; }
    }

    public class GeometryBackendOutputContentDto
    {
        [JsonProperty("href")]
        public string Href { get; set; }
        [JsonProperty("size")]
        public int Size { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Transformations is a list of lists of double, and nothing here fixes the length of the
        /// inner lists.
        /// </summary>
        [JsonProperty("transformations")]
        public List<List<double>> Transformations { get; set; }
        [JsonProperty("format")]
        public string Format { get; set; }
        /// <summary>
        /// Data is typed object, so Json.NET stores JSON objects and arrays as JObject or JArray
        /// and scalars as boxed primitives. Callers must check the runtime type before casting.
        /// </summary>
        [JsonProperty("data")]
        public object Data { get; set; }
        [JsonProperty("contentType")]
        public string ContentType { get; set; }
    }

    public class GeometryBackendOutputChunkDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("typeHint")]
        public OutputChunkTypehintEnum TypeHint { get; set; }
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
    }

    /// <summary>
    /// Describes one model parameter. Min, Max, Interval and the U/V bounds are double?, so an
    /// absent bound is null rather than 0, which lets callers tell a missing bound from a bound of
    /// zero.
    /// </summary>
    public class GeometryBackendParameterDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("choices")]
        public List<string> Choices { get; set; }
        /// <summary>
        /// DecimalPaces is bound to decimalplaces, and renaming the property does not change the
        /// key.
        /// </summary>
        [JsonProperty("decimalplaces")]
        public int? DecimalPaces { get; set; }
        /// <summary>
        /// Defval is kept as a string whatever the parameter type.
        /// </summary>
        [JsonProperty("defval")]
        public string Defval { get; set; }
        /// <summary>
        /// Format is a list of strings here, whereas output and export content each use a single
        /// format string.
        /// </summary>
        [JsonProperty("format")]
        public List<string> Format { get; set; }
        [JsonProperty("group")]
        public GeometryBackendParameterGroupDto Group { get; set; }
        [JsonProperty("min")]
        public double? Min { get; set; }
        [JsonProperty("max")]
        public double? Max { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("displayname")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Structure is nullable but Type and Visualization are not, so only a missing structure
        /// reads as null.
        /// </summary>
        [JsonProperty("structure")]
        public ParameterStructureEnum? Structure { get; set; }
        [JsonProperty("type")]
        public ParameterTypeEnum Type { get; set; }
        [JsonProperty("visualization")]
        public ParameterVisualisationEnum Visualization { get; set; }
        [JsonProperty("tooltip")]
        public string Tooltip { get; set; }
        [JsonProperty("order")]
        public int? Order { get; set; }
        [JsonProperty("hint")]
        public string Hint { get; set; }        
        [JsonProperty("interval")]
        public double? Interval { get; set; }
        [JsonProperty("umin")]
        public double? UMin { get; set; }
        [JsonProperty("umax")]
        public double? UMax { get; set; }
        [JsonProperty("vmin")]
        public double? VMin { get; set; }
        [JsonProperty("vmax")]
        public double? VMax { get; set; }
    }

    public class GeometryBackendParameterGroupDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Root response object. Each top-level key maps to one property, and any key absent from a
    /// given response leaves its property null, so callers must null-check the part they need.
    /// </summary>
    public class GeometryBackendResultDto
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("ticket")]
        public string Ticket { get; set; }
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }
        [JsonProperty("actions")]
        public List<GeometryBackendActionDto> Actions { get; set; }
        [JsonProperty("templates")]
        public List<GeometryBackendTemplateDto> Templates { get; set; }
        [JsonProperty("model")]
        public GeometryBackendModelDto Model { get; set; }
        [JsonProperty("file")]
        public GeometryBackendFileDto File { get; set; }
        [JsonProperty("statistic")]
        public GeometryBackendStatisticDto Statistic { get; set; }
        [JsonProperty("setting")]
        public GeometryBackendSettingsDto Setting { get; set; }
        /// <summary>
        /// Parameters, Outputs and Exports are dictionaries keyed by string, each holding the typed
        /// DTO for its kind.
        /// </summary>
        [JsonProperty("parameters")]
        public Dictionary<string, GeometryBackendParameterDto> Parameters { get; set; }
        [JsonProperty("outputs")]
        public Dictionary<string, GeometryBackendOutputDto> Outputs { get; set; }
        [JsonProperty("exports")]
        public Dictionary<string, GeometryBackendExportDto> Exports { get; set; }
        [JsonProperty("asset")]
        public GeometryBackendAssetDto Asset{ get; set; }
        [JsonProperty("analytics")]
        public GeometryBackendAnalyticsDto Analytics{ get; set; }
        [JsonProperty("list")]
        public GeometryBackendListDto List { get; set; }
        [JsonProperty("gltf")]
        public GeometryBackendGltfUploadDto Gltf { get; set; }
        [JsonProperty("computations")]
        public List<GeometryBackendModelComputationDto> Computations { get; set; }
        [JsonProperty("pagination")]
        public GeometryBackendPaginationDto Pagination { get; set; }
        [JsonProperty("cleanup")]
        public List<GeometryBackendModelCleanupDto> Cleanup { get; set; }
        [JsonProperty("viewer")]
        public GeometryBackendViewerDto Viewer { get; set; }
    }

    /// <summary>
    /// Limit is an int that reads 0 when absent, and NextOffset is kept as a string that is null
    /// when its key is missing.
    /// </summary>
    public class GeometryBackendPaginationDto
    {
        [JsonProperty("limit")]
        public int Limit { get; set; }
        [JsonProperty("next_offset")]
        public string NextOffset { get; set; }
    }

    /// <summary>
    /// Groups the auth, compute and model settings found under the setting key of
    /// GeometryBackendResultDto.
    /// </summary>
    public class GeometryBackendSettingsDto
    {
        [JsonProperty("auth")]
        public GeometryBackendSettingsAuthDto Authentication { get; set; }
        [JsonProperty("compute")]
        public GeometryBackendSettingsComputeDto Computation { get; set; }
        [JsonProperty("model")]
        public GeometryBackendSettingsModelDto Model { get; set; }
    }

    public class GeometryBackendSettingsModelDto
    {
        /// <summary>
        /// Both flags are plain bool, so a missing key reads as false.
        /// </summary>
        [JsonProperty("use_cdn")]
        public bool UseCdn { get; set; }
        [JsonProperty("cdn_supported")]
        public bool CdnSupported { get; set; }
    }

    public class GeometryBackendSettingsAuthDto
    {
        [JsonProperty("ticket")]
        public GeometryBackendSettingsAuthTicketDto Ticket { get; set; }
        [JsonProperty("token")]
        public GeometryBackendSettingsAuthTokenDto Token { get; set; }
    }

    /// <summary>
    /// Accessdomains is a string list that stays null when absent. Backendaccess and Public default
    /// to false when their keys are missing.
    /// </summary>
    public class GeometryBackendSettingsAuthTicketDto
    {
        [JsonProperty("accessdomains")]
        public List<string> Accessdomains { get; set; }
        [JsonProperty("backendaccess")]
        public bool Backendaccess { get; set; }
        /// <summary>
        /// Public is bound to the short key pub.
        /// </summary>
        [JsonProperty("pub")]
        public bool Public { get; set; }
    }
}
