/*
 * Exposes the tag resource through the generic base class alone, supplying only its route prefix,
 * with object as the last two type arguments.
 */
namespace ElviDex.SDK.PlatformBackend
{
  using Client.Resources.Interfaces.Generic;
  using DTO;

  /// <inheritdoc cref="ITagApi" />
  internal class TagApi :
    BaseResourceApi<
      TagDto,
      TagGetEmbeddableFields,
      TagQueryEmbeddableFields,
      TagQuery,
      object,
      object>,
    ITagApi
  {
    public TagApi(PlatformHttpClient client) : base(client) { }

    protected override string ResourcePrefix()
    {
      return "tags";
    }
  }
}
