/*
 * Adds and removes a bookmark on a model through the platform backend. Each request is sent with
 * the token, and each method reports only the call's success flag, never any returned data.
 */
using System;
using System.Threading.Tasks;
using ElviDex.SDK.Client;
using ElviDex.SDK.PlatformBackend.Client;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend
{
  /// <inheritdoc cref="IBookmarkApi" />
  internal class BookmarkApi :
    BaseResourceApi<
      object,
      BookmarkEmbeddableFields,
      BookmarkEmbeddableFields,
      object,
      object,
      object>,
    IBookmarkApi
  {
    public BookmarkApi(PlatformHttpClient client) : base(client) { }

    protected override string ResourcePrefix()
    {
      // Prefix handed to the base class for this resource's paths.
      return "bookmarks";
    }

    /// <inheritdoc />
    public async Task<bool> CreateBookmarkForModel(string modelId) {

      var data = new BookmarkCreateDto()
      {
        ModelId = modelId,
      };

      // The response is read as BaseResponseDto, so no bookmark body is kept and only Success
      // reaches the caller.
      var result = await Client.GenericPlatformCreateRequest<BaseResponseDto, BookmarkCreateDto>(
        routePostFix: MakeResourcePath(),
        transmittable: new HttpTransmittableJson<BookmarkCreateDto>(data),
        includeToken: true);

      return result.Success;
    }

    /// <inheritdoc />
    public async Task<bool> DeleteBookmarkForModel(string modelId)
    {
      // The delete path is built from the model id itself, not from a bookmark id.
      var result = await Client.GenericPlatformDeleteRequest(
        MakeResourcePath(modelId), 
        includeToken: true);

      return result.Success;
    }
  }
}
