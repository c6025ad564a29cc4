/*
 * Binds the Image resource to the shared base resource API under the "images" prefix; its patch
 * parameter type is object, so any payload is wrapped as JSON.
 */
using ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.DTO;
using System.Net.Http;

namespace ElviDex.SDK.PlatformBackend
{
    internal class ImageApi : BaseResourceApi<ImageDto, ImageGetEmbeddableFields, ImageQueryEmbeddableFields, ImageQuery, ImageCreateDto, object>, 
        IImageApi
    {
        public ImageApi(PlatformHttpClient client) : base(client) { }
        
        protected override string ResourcePrefix()
        {
            return "images";
        }
    }
}
