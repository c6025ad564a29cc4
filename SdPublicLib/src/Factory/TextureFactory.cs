/*
 * Creates textures either from an in-memory bitmap or from a URI, tagging each with its texture
 * type.
 */
using System.Drawing;
using Material = ElviDex.Public.Material;

namespace ElviDex.Public.Factory
{
    public class TextureFactory : Material.ITextureFactory
    {
        public Material.ITexture Create(Bitmap bitmap, Material.TextureType type)
        {
            return new Material.Texture(bitmap, type);
        }

        public Material.ITexture Create(string uri, Material.TextureType type)
        {
            return new Material.Texture(uri, true, type );
        }
    }
}
