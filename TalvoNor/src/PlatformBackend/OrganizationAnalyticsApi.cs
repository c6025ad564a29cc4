/*
 * Exposes per-organization model-session analytics through the generic resource operations, under
 * the "organization_model_sessions" prefix, with results typed as per-timestamp analytics DTOs.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// The create and patch type slots are object, because this class defines no payloads of its
    /// own.
    /// </summary>
    internal class OrganizationAnalyticsApi
        : BaseResourceApi<OrganizationModelSessionAnalyticsPerTimestampDto, OrganizationAnalyticsGetEmbeddableFields,
            OrganizationAnalyticsQueryEmbeddableFields, OrganizationAnalyticsQuery, object, object>,
        IOrganizationAnalyticsApi
    {
        public OrganizationAnalyticsApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix() { return "organization_model_sessions"; }
    }
}
