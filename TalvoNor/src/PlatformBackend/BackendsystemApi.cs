/*
 * Defines the filters for querying backend systems, and an internal API class that adds token
 * creation to the generic resource operations it inherits from BaseResourceApi.
 * BackendSystemQuery's properties are serialized under snake_case JSON names through Newtonsoft
 * attributes, and its nullable booleans allow a filter to hold no value. BackendsystemApi builds a
 * token request from an id and a list of scopes, wraps it as JSON, and sends it as a create
 * request on the "token" sub-path through the shared PlatformHttpClient.
 */
using System.Linq;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    #region Queries

    /// <summary>
    /// Backend system query options
    /// </summary>
    public class BackendSystemQuery : Queriable<BackendSystemQuery>
    {
        /// <summary>
        /// Filter by ModelViewUrl
        /// </summary>
        [Newtonsoft.Json.JsonProperty("model_view_url")]
        public string ModelViewUrl { get; set; }

        /// <summary>
        /// Filter by ModelMgmtUrl
        /// </summary>
        [Newtonsoft.Json.JsonProperty("model_mgmt_url")]
        public string ModelMgmtUrl { get; set; }

        /// <summary>
        /// Filter by Alias
        /// </summary>
        [Newtonsoft.Json.JsonProperty("alias")]
        public string Alias { get; set; }

        /// <summary>
        /// Filter by UseByDefault
        /// </summary>
        [Newtonsoft.Json.JsonProperty("use_by_default")]
        public bool? UseByDefault { get; set; }

        /// <summary>
        /// Filter by IsProduction
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_production")]
        public bool? IsProduction { get; set; }

    }
    #endregion

    /// <summary>
    /// Binds the generic resource operations to backend-system types: the admin DTO for reads,
    /// separate create and patch DTOs, and BackendSystemQuery for filters.
    /// </summary>
    internal class BackendsystemApi
        : BaseResourceApi<BackendSystemAdminDto, BackendSystemGetEmbeddableFields, BackendSystemQueryEmbeddableFields,
            BackendSystemQuery, BackendSystemCreateDto, BackendSystemPatchDto>,
        IBackendsystemApi
    {

        /// <summary>
        /// The client goes to the base class, and the methods below reach it through the inherited
        /// Client property.
        /// </summary>
        public BackendsystemApi(PlatformHttpClient client) : base(client) { }

        /// <summary>
        /// Calling ToList evaluates the scopes sequence at call time, so a lazy sequence is read
        /// once here, and a null sequence throws ArgumentNullException before any request is built.
        /// </summary>
        public System.Threading.Tasks.Task<CreateResponseDto<BackendSystemTokenDto>> CreateToken(string backendSystemId, System.Collections.Generic.IEnumerable<string> scopes)
        {
            var jsonWrapper = new HttpTransmittableJson<BackendSystemTokenRequestDto>(
                    new BackendSystemTokenRequestDto()
                    {
                        Id = backendSystemId,
                        Scopes = scopes.ToList()
                    }
                );

            // The path holds only the "token" segment and not backendSystemId, so the id reaches
            // the server only inside the JSON body.
            return Client.GenericPlatformCreateRequest<BackendSystemTokenDto, BackendSystemTokenRequestDto>(MakeResourcePath("token"), jsonWrapper);
        }

        /// <summary>
        /// Resource name this class supplies through the overridden prefix hook.
        /// </summary>
        protected override string ResourcePrefix() { return "backendsystems"; }
    }
}
