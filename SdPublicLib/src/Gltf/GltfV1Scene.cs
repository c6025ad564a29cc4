/*
 * Lists the root nodes of a glTF scene under an optional name and writes them as id references.
 */
using System.Collections.Generic;
using System.Linq;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Scene : GltfV1Base, IGltfV1Scene
    {
        public GltfV1Scene(IEnumerable<IGltfV1Node> nodes, string name)
            : base()
        {
            Id = new GltfV1PropertyId("scene");
            Nodes = nodes;
            Name = name;
        }

        public string Name { get; private set; }

        public IEnumerable<IGltfV1Node> Nodes { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        public JObject ToJObject(bool glTFv1 = true)
        {
            // Nodes must be non-null, because each one is enumerated here and written only by its
            // id.
            return JObject.FromObject(
              new
              {
                  nodes = Nodes.Select(n => n.Id.VersionSpecificRepresentation(glTFv1)),
                  name = this.Name
              },
              new JsonSerializer
              {
                  NullValueHandling = NullValueHandling.Ignore
              });
        }
    }
}
