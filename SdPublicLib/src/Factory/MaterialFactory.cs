/*
 * Builds materials by forwarding each overload's arguments unchanged to a Material constructor.
 * The overloads range from a default material, through one built from a version, up to a full set
 * of color, metalness, roughness, transparency, texture URI and flat-shading values.
 */
using System.Drawing;
using Material = ElviDex.Public.Material;

namespace ElviDex.Public.Factory
{
    public class MaterialFactory : Material.IMaterialFactory
    {
        public Material.IMaterial CreateDefault()
        {
            return new Material.Material();
        }

        public Material.IMaterial Create(Material.MaterialVersion version)
        {
            return new Material.Material(version);
        }

        /// <summary>
        /// With only a color, flat shading is off, so this gives the same result as Create(color,
        /// false).
        /// </summary>
        public Material.IMaterial Create( Color color )
        {
            return new Material.Material( color, false);
        }

        public Material.IMaterial Create(Color color, bool flatShading )
        {
            return new Material.Material(color, flatShading);
        }

        public Material.IMaterial Create( Color color, double metalness, double roughness, double transparency, string bitmapTextureUri, string metallicRoughnessTextureUri, bool flatShading )
        {
            return new Material.Material(color,metalness,roughness,transparency,bitmapTextureUri,metallicRoughnessTextureUri, flatShading);
        }
    }
}
