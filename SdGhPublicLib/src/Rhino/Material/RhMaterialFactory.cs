using ElviDex.Public.Material;
using Rhino.Display;

namespace ElviDex.Public.Rhino.Material
{
    public interface IRhMaterialFactory
    {
        IMaterial CreateFromRhinoDisplayMaterial(DisplayMaterial displayMaterial, bool flatShading = false);
    }

    /// <summary>
    /// Turns Rhino display materials into ElviDex materials.
    /// </summary>
    public class RhMaterialFactory : IRhMaterialFactory
    {
        public IMaterialFactory MaterialFactory { private get; set; }

        public IMaterial CreateFromRhinoDisplayMaterial(DisplayMaterial displayMaterial, bool flatShading = false)
        {
            // Metalness 0, roughness 1 and no textures, the defaults of the user-text path in
            // RhObjectToGeometryAssetConverterSingleton.
            var material = MaterialFactory.Create(displayMaterial.Diffuse, 0, 1, displayMaterial.Transparency, null, null, flatShading);
            material.Emissive = displayMaterial.Emission;
            return material;
        }
    }
}
