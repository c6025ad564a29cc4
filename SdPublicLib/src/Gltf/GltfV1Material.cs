/*
 * Converts a material into a glTF material JSON object, either in glTF 1.0 form, where every kind
 * goes through KHR_materials_common, or in glTF 2.0 form, built around a pbrMetallicRoughness
 * object. The constructor stores the material and a map from material textures to glTF textures
 * that were already built. HasTexture and GetTexture resolve textures through that map, and
 * ToJObject uses them to write texture index references. A texture therefore appears in the output
 * only if the map holds it when ToJObject runs.
 */
using System;
using System.Collections.Generic;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;
using ElviDex.Public.Extensions;
using Material = ElviDex.Public.Material;
using TextureType = ElviDex.Public.Material.TextureType;
using MaterialVersion = ElviDex.Public.Material.MaterialVersion;
using MaterialAlphaMode = ElviDex.Public.Material.MaterialAlphaMode;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Material : GltfV1Base, IGltfV1Material, IEquatable<IGltfV1Material>
    {
        /// <summary>
        /// The dictionary passed in is kept as the same reference, not copied, so entries the
        /// caller adds to it after construction still resolve here.
        /// </summary>
        public GltfV1Material(Material.IMaterial material, IGltfV1ComponentFactory componentFactory, Dictionary<Material.ITexture, IGltfV1Texture> gltfTextureMap = null)
            : base()
        {
            // Mesh primitives reference this material by writing this Id through
            // VersionSpecificRepresentation, so the Id must stay stable once it has been assigned.
            Id = new GltfV1PropertyId("material");
            Material = material;
            ComponentFactory = componentFactory;
            // Without a map no texture resolves, so Textures is empty and HasTexture is always
            // false.
            GltfTextureMap = gltfTextureMap == null ? new Dictionary<Material.ITexture, IGltfV1Texture>() : gltfTextureMap;

            // Material types above 100 are preset materials; they get the preset extension,
            // matching the presetID written to the JSON later.
            if( material.Type > 100 )
                AddExtension(ComponentFactory.GltfV1Extension("ELVIDEX_materials_preset", false));
        }

        /// <summary>
        /// The factory is used only in the constructor, to create the preset extension.
        /// </summary>
        private IGltfV1ComponentFactory ComponentFactory { get; set; }

        public IGltfPropertyId Id { get; private set; }

        public Material.IMaterial Material { get; private set; }

        private Dictionary<Material.ITexture, IGltfV1Texture> GltfTextureMap { get; set; }

        /// <summary>
        /// Yields only the material textures that have a glTF texture in the map; the rest are
        /// skipped.
        /// </summary>
        public IEnumerable<IGltfV1Texture> Textures
        {
            // The iterator is lazy. It re-reads Material.Textures and the map on each enumeration,
            // keeps the material's texture order and skips unmapped textures without error.
            get
            {
                foreach (var t in Material.Textures)
                    if (GltfTextureMap.TryGetValue(t, out var v))
                        yield return v;
            }
        }

        /// <summary>
        /// True only when the material has a texture of this type and that texture was converted
        /// into a glTF texture.
        /// </summary>
        public bool HasTexture(Material.TextureType textureType)
        {
            // A null texture means the material has no texture of this type, which is checked
            // before the map lookup.
            var texture = Material.GetTexture(textureType);
            if (texture == null)
                return false;
            return GltfTextureMap.ContainsKey(texture);
        }

        /// <summary>
        /// Returns null both when the material lacks this texture type and when the texture was
        /// never converted. Every caller in ToJObject checks HasTexture first, so it can use the
        /// result without a null check.
        /// </summary>
        public IGltfV1Texture GetTexture(Material.TextureType textureType)
        {
            var texture = Material.GetTexture(textureType);
            if (texture == null)
                return null;
            if (GltfTextureMap.TryGetValue(texture, out IGltfV1Texture gltf_texture))
                return gltf_texture;
            return null;
        }

        /// <summary>
        /// glTFv1 true selects the 1.0 layout and false the 2.0 layout. Each serializer uses
        /// NullValueHandling.Ignore, so optional members left null, such as absent texture
        /// references, are left out of the JSON.
        /// </summary>
        public JObject ToJObject(bool glTFv1 = true)
        {
            // The branches are tested in order: Phong first, then version V2 or GLTF2, then
            // everything else. A Phong material therefore always gets Phong values whatever its
            // version.
            object technique;

            // glTF 1.0 has no core PBR material, so every kind is written through
            // KHR_materials_common with the BLINN technique; the PBR and preset values ride along
            // in its values.
            if (glTFv1)
            {
                // BLINN materials
                if (Material.IsPhongMaterial)
                {
                    // Transparency is stored as the inverse of opacity, so a transparency of 0.25
                    // is written as 0.75.
                    technique = new
                    {
                        transparent     = Material.Transparency > 0,
                        transparency    = 1 - Material.Transparency,
                        doubleSided     = Material.DoubleSided,
                        flatShading     = Material.FlatShading,

                        diffuse         = Material.PhongDiffuse.ToFloatArray(),
                        ambient         = Material.PhongAmbient.ToFloatArray(),
                        emission        = Material.PhongEmission.ToFloatArray(),
                        specular        = Material.PhongSpecular.ToFloatArray(),
                        shininess       = Material.PhongShininess
                    };
                }
                // PBR materials, version 1 and version 2
                else if (Material.Version == MaterialVersion.V2 || Material.Version == MaterialVersion.GLTF2)
                {
                    // Metalness and roughness are not BLINN values, but they are written into the
                    // same values object beside the diffuse colour.
                    technique = new
                    {
                        transparent     = Material.Transparency > 0,
                        transparency    = 1 - Material.Transparency,
                        doubleSided     = Material.DoubleSided,
                        flatShading     = Material.FlatShading,

                        diffuse         = Material.Color.ToFloatArray(),
                        metalness       = Material.Metalness,
                        roughness       = Material.Roughness
                    };
                }
                // Preset Materials
                else
                {
                    // This branch takes every remaining non-Phong material, whether or not Type is
                    // above 100, and writes Type as presetID.
                    technique = new
                    {
                        transparent     = Material.Transparency > 0,
                        transparency    = 1 - Material.Transparency,
                        doubleSided     = Material.DoubleSided,
                        flatShading     = Material.FlatShading,

                        diffuse         = Material.Color.ToFloatArray(),
                        presetID        = Material.Type
                    };
                }

                // The version string is "1.0" only for MaterialVersion.V1, and "2.0" for every
                // other version, including GLTF2.
                return JObject.FromObject(
                    new
                    {
                        name            = Material.Name,
                        extensions      = new
                        {
                            KHR_materials_common = new
                            {
                                version     = Material.Version == MaterialVersion.V1 ? "1.0" : "2.0",
                                technique   = "BLINN",
                                values      = technique
                            }
                        }
                    },
                    new JsonSerializer
                    {
                        NullValueHandling = NullValueHandling.Ignore
                    });
            }
            // glTF 2.0 - no phong materials, but a pbrMetallicRoughness object and additional values
            else
            {
                // glTF2 - V2
                if (Material.Version == MaterialVersion.GLTF2)
                {
                    // Colour channels are bytes scaled to 0..1, e.g. R = 128 gives about 0.502;
                    // alpha comes from the colour itself, not from Transparency.
                    var baseColorFactor = new double[4]
                    {
                        Material.Color.R/255.0,
                        Material.Color.G/255.0,
                        Material.Color.B/255.0,
                        Material.Color.A/255.0
                    };

                    // The emissive factor has three channels and no alpha, scaled the same way as
                    // the base colour; for example, an Emissive G of 255 gives 1.0.
                    var emissiveFactor = new double[3]
                    {
                        Material.Emissive.R/255.0,
                        Material.Emissive.G/255.0,
                        Material.Emissive.B/255.0
                    };

                    // Each texture reference is an object whose index is the glTF texture's Id in
                    // version-specific form. It stays null when the texture is missing or
                    // unmapped, so the key is dropped.
                    object baseColorTexture = null;
                    if (HasTexture(TextureType.Albedo))
                        baseColorTexture = new
                        {
                            index = GetTexture(TextureType.Albedo).Id.VersionSpecificRepresentation(glTFv1)
                        };

                    object emissiveTexture = null;
                    if (HasTexture(TextureType.Emissive))
                        emissiveTexture = new
                        {
                            index = GetTexture(TextureType.Emissive).Id.VersionSpecificRepresentation(glTFv1)
                        };


                    // A normal texture is written only in this GLTF2 branch; the V0 and V1
                    // branches below never emit one.
                    object normalTexture = null;
                    if (HasTexture(TextureType.Normal))
                        normalTexture = new
                        {
                            index = GetTexture(TextureType.Normal).Id.VersionSpecificRepresentation(glTFv1)
                        };

                    // Here the metallic-roughness slot is filled only from the Metalness texture;
                    // a Roughness texture alone is not written.
                    object metallicRoughnessTexture = null;
                    if (HasTexture(TextureType.Metalness))
                        metallicRoughnessTexture = new
                        {
                            index = GetTexture(TextureType.Metalness).Id.VersionSpecificRepresentation(glTFv1)
                        };

                    // Metalness and Roughness go out unchanged as the metallic and roughness
                    // factors. In the object below, alphaMode is the enum's name, and alphaCutoff
                    // is set only for MASK, because new double?() is null and is dropped by the
                    // serializer.
                    var pbrMetallicRoughness = new
                    {
                        baseColorFactor = baseColorFactor,
                        baseColorTexture = baseColorTexture,
                        metallicFactor = Material.Metalness,
                        roughnessFactor = Material.Roughness,
                        metallicRoughnessTexture = metallicRoughnessTexture
                    };

                    // create glTF v2 material
                    return JObject.FromObject(
                        new
                        {
                            name = Material.Name,
                            pbrMetallicRoughness = pbrMetallicRoughness,
                            emissiveTexture = emissiveTexture,
                            normalTexture = normalTexture,
                            emissiveFactor = emissiveFactor,
                            alphaMode = Material.AlphaMode.ToString(),
                            alphaCutoff = Material.AlphaMode == MaterialAlphaMode.MASK ? Material.AlphaCutoff : new double?(),
                            doubleSided = Material.DoubleSided
                        },
                        new JsonSerializer
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        });
                }
                // glTF2 - V0 & V1
                else
                {
                    // preset materials
                    if (Material.Type > 100)
                    {
                        // Here alpha comes from 1 - Transparency, not from the colour's alpha
                        // channel.
                        var baseColorFactor = new double[4]
                        {
                            Material.Color.R/255.0,
                            Material.Color.G/255.0,
                            Material.Color.B/255.0,
                            1-Material.Transparency
                        };

                        // Preset materials get factors only; no texture references are written for
                        // them, even if the map holds their textures.
                        var pbrMetallicRoughness = new
                        {
                            baseColorFactor = baseColorFactor,
                            metallicFactor = Material.Metalness,
                            roughnessFactor = Material.Roughness
                        };

                        // The extension's color uses the raw byte channels, while baseColorFactor
                        // uses scaled ones. For example, R = 128 is written as 128 here but as
                        // about 0.502 in baseColorFactor.
                        return JObject.FromObject(
                            new
                            {
                                name = Material.Name,
                                pbrMetallicRoughness = pbrMetallicRoughness,
                                extensions = new
                                {
                                    ELVIDEX_materials_preset = new
                                    {
                                        version = Material.Version == MaterialVersion.V1 ? "1.0" : "2.0",
                                        presetID = Material.Type,
                                        color = new double[3]
                                        {
                                            Material.Color.R,
                                            Material.Color.G,
                                            Material.Color.B
                                        }
                                    }
                                }
                            },
                            new JsonSerializer
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            });
                    }
                    // PBR v0, v1
                    else
                    {
                        // As in the preset branch, alpha is 1 - Transparency; a Transparency of 0
                        // gives an alpha of 1.0.
                        var baseColorFactor = new double[4]
                        {
                            Material.Color.R/255.0,
                            Material.Color.G/255.0,
                            Material.Color.B/255.0,
                            1-Material.Transparency
                        };

                        // Only the albedo and emissive textures are referenced directly; the
                        // metallic-roughness slot is chosen below.
                        object baseColorTexture = null;
                        if (HasTexture(TextureType.Albedo))
                            baseColorTexture = new
                            {
                                index = GetTexture(TextureType.Albedo).Id.VersionSpecificRepresentation(glTFv1)
                            };

                        object emissiveTexture = null;
                        if (HasTexture(TextureType.Emissive))
                            emissiveTexture = new
                            {
                                index = GetTexture(TextureType.Emissive).Id.VersionSpecificRepresentation(glTFv1)
                            };

                        // Only one texture fits the metallic-roughness slot. A mapped Metalness
                        // texture wins, and a Roughness texture is used only when no Metalness
                        // texture is in the map, even if one exists but was not converted.
                        object metallicRoughnessTexture = null;
                        if (HasTexture(TextureType.Metalness))
                            metallicRoughnessTexture =
                            new
                            {
                                index = GetTexture(TextureType.Metalness).Id.VersionSpecificRepresentation(glTFv1)
                            };
                        else if (HasTexture(TextureType.Roughness))
                            metallicRoughnessTexture =
                            new
                            {
                                index = GetTexture(TextureType.Roughness).Id.VersionSpecificRepresentation(glTFv1)
                            };

                        // The factors are written alongside any texture, so a material with a
                        // metalness texture still carries its Metalness and Roughness values.
                        var pbrMetallicRoughness = new
                        {
                            baseColorFactor = baseColorFactor,
                            baseColorTexture = baseColorTexture,
                            metallicFactor = Material.Metalness,
                            roughnessFactor = Material.Roughness,
                            metallicRoughnessTexture = metallicRoughnessTexture
                        };

                        // Any positive Transparency gives BLEND and zero gives OPAQUE; for
                        // example, 0.25 gives BLEND with a base alpha of 0.75. No emissiveFactor,
                        // normalTexture or doubleSided is written in this branch.
                        return JObject.FromObject(
                            new
                            {
                                name = Material.Name,
                                pbrMetallicRoughness = pbrMetallicRoughness,
                                emissiveTexture = emissiveTexture,
                                alphaMode = Material.Transparency > 0 ? "BLEND" : "OPAQUE"
                            },
                            new JsonSerializer
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            });
                    }
                }
            }
        }

        #region IEquatable implementation

        /// <summary>
        /// Equality is decided by the underlying material alone; a null other throws.
        /// </summary>
        public bool Equals(IGltfV1Material other)
        {
            // The comparison goes through the wrapped material's own Equals, so two wrappers built
            // with different texture maps still compare equal.
            return Material.Equals(other.Material);
        }

        #endregion
    }
}
