/*
 * Binds the generic resource operations to the OpenID provider DTOs and query type under the
 * "openid_providers" prefix, and adds no methods of its own.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using ElviDex.SDK.Util;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces;
using ElviDex.SDK.PlatformBackend.DTO;
using ElviDex.SDK.PlatformBackend.DTO.Response;
using ElviDex.SDK.PlatformBackend.DTO.Request;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// All create, read, patch and query behaviour comes from BaseResourceApi with these type
    /// arguments.
    /// </summary>
    internal class OpenIdProviderApi
        : BaseResourceApi<OpenIdProviderDto, OpenIdProviderGetEmbeddableFields, OpenIdProviderQueryEmbeddableFields,
            OpenIdProviderQuery, OpenIdProviderCreateDto, OpenIdProviderPatchDto>,
        IOpenIdProviderApi
    {
        public OpenIdProviderApi(PlatformHttpClient client) : base(client) { }

        protected override string ResourcePrefix() { return "openid_providers"; }
    }
}
