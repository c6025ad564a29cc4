/*
 * Turns a map of material ids to materials into glTF v1 materials. It first gathers the textures
 * of every material into one set and makes a glTF image and texture for each. That texture map is
 * then passed into the component factory for each material, so that materials sharing a texture
 * refer to the same glTF texture object. ComponentFactory must be assigned before either method is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using Material = ElviDex.Public.Material;

namespace ElviDex.Public.Gltf
{
    public class GltfV1MaterialUtilitiesSingleton : IGltfV1MaterialUtilities
    {
        public IGltfV1ComponentFactory ComponentFactory { private get; set; }

        public Dictionary<int, IGltfV1Material> CreateGltfV1Materials(Dictionary<int, Material.IMaterial> materials)
        {
            // The set removes duplicates, so a texture used by several materials yields only one
            // glTF texture.
            var textures = new HashSet<Material.ITexture>(materials.SelectMany(p => p.Value.Textures));

            var gltf_texture_map = CreateGltfV1Textures(textures);

            return materials
                .Select(p => new
                {
                    id = p.Key,
                    material = ComponentFactory.GltfV1Material(p.Value, gltf_texture_map)
                })
                .ToDictionary(p => p.id, p => p.material);
        }

        /// <summary>
        /// creates gltf v1 textures for a given set of material textures
        /// </summary>
        public Dictionary<Material.ITexture, IGltfV1Texture> CreateGltfV1Textures(HashSet<Material.ITexture> textures)
        {
            var result = new Dictionary<Material.ITexture, IGltfV1Texture>();
            foreach (var texture in textures)
            {
                // A valid URI is preferred to a bitmap. Textures that have neither are left out of
                // the map, and materials that use them cannot find a glTF texture for them there.
                if (texture.HasValidUri)
                {
                    var gltf_v1_image = ComponentFactory.GltfV1Image(texture.Uri.OriginalString, (string)null, (IGltfV1BufferView)null);
                    var gltf_v1_texture = ComponentFactory.GltfV1Texture(gltf_v1_image);
                    result.Add(texture, gltf_v1_texture);
                }
                else if (texture.HasValidBitmap)
                {
                    var bitmap = texture.Bitmap;
                    // The bitmap is passed together with a PNG MIME type, and no URI is given for
                    // it.
                    var gltf_v1_image = ComponentFactory.GltfV1Image(bitmap, "image/png");
                    var gltf_v1_texture = ComponentFactory.GltfV1Texture(gltf_v1_image);
                    result.Add(texture, gltf_v1_texture);
                }
            }

            return result;
        }
    }
}
