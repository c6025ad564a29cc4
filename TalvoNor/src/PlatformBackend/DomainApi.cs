/*
 * Binds the Domain resource to the shared base resource API, so its paths read "domains",
 * "domains/{id}" for get, patch and delete, and "domains/query" for queries.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.PlatformBackend
{
    internal class DomainApi : BaseResourceApi<DomainDto, DomainGetEmbeddableFields, DomainQueryEmbeddableFields, DomainQuery, DomainCreateDto, DomainPatchDto>,
        IDomainApi
    {
        public DomainApi(PlatformHttpClient client) : base(client) { }
        
        protected override string ResourcePrefix()
        {
            return "domains";
        }
    }
}
