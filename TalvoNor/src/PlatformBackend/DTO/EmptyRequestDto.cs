/*
 * Holds a request type with no properties, which Newtonsoft serializes as an empty JSON object.
 */
namespace ElviDex.SDK.PlatformBackend.DTO
{
  internal class EmptyRequestDto
  {

  }
}
