/*
 * Groups mesh primitives under an optional name and serializes them as a glTF mesh. Each primitive
 * writes its own JSON with the same version flag.
 */
using System.Collections.Generic;
using System.Linq;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Mesh : GltfV1Base, IGltfV1Mesh
    {
        public GltfV1Mesh(IEnumerable<IGltfV1MeshPrimitive> primitives, string name)
            : base()
        {
            Id = new GltfV1PropertyId("mesh");
            Primitives = primitives;
            Name = name;
        }

        public IEnumerable<IGltfV1MeshPrimitive> Primitives { get; private set; }

        public string Name { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        public JObject ToJObject(bool glTFv1 = true)
        {
            // Primitives are enumerated only here, at serialization time. The sequence must be
            // non-null, and a null Name is omitted.
            return JObject.FromObject(
                new
                {
                    primitives = Primitives.Select(p => p.ToJObject(glTFv1)),
                    name = Name
                },
                new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
    }
}
