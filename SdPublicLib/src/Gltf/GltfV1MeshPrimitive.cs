/*
 * Builds the JSON object for one glTF mesh primitive, holding its draw mode and references to its
 * index accessor, vertex attribute accessors and material. Each reference is written as the
 * referenced object's Id in version-specific form.
 */
using System.Collections.Generic;
using System.Linq;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1MeshPrimitive : GltfV1Base, IGltfV1MeshPrimitive
    {
        /// <summary>
        /// With no mode given, the primitive is drawn as TRIANGLES.
        /// </summary>
        public GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes)
            : this(material, indices, attributes, GltfMeshPrimitiveMode.TRIANGLES)
        { }

        public GltfV1MeshPrimitive(IGltfV1Material material, IGltfV1Accessor indices, IEnumerable<IGltfV1AttributeAccessor> attributes, GltfMeshPrimitiveMode mode)
            : base()
        {
            Id = new GltfV1PropertyId("primitive");
            Material = material;
            Indices = indices;
            Attributes = attributes;
            Mode = mode;
        }

        public IGltfV1Material Material { get; private set; }

        public IGltfV1Accessor Indices { get; private set; }

        public IEnumerable<IGltfV1AttributeAccessor> Attributes { get; private set; }

        public GltfMeshPrimitiveMode Mode { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        public JObject ToJObject(bool glTFv1 = true)
        {
            // Null indices or a null material are dropped from the JSON by
            // NullValueHandling.Ignore. Attributes are keyed by their type name, so two attributes
            // with the same name make ToDictionary throw, and a null Attributes throws as well.
            return JObject.FromObject(
                new
                {
                    indices = Indices?.Id.VersionSpecificRepresentation(glTFv1),
                    mode = Mode,
                    attributes = Attributes.Select(a => a).ToDictionary(
                                a => a.GetAttributeTypeName(glTFv1),
                                a => a.Id.VersionSpecificRepresentation(glTFv1)),
                    material = this.Material == null ? null : (object)Material.Id.VersionSpecificRepresentation(glTFv1)
                },
                new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
    }
}
