/*
 * Represents a glTF scene-graph node that can carry a name, child nodes, a single mesh and a
 * transform matrix. Its constructors set different subsets of these, and AddChild can grow the
 * child list after construction. ToJObject writes children and the mesh as id references. For glTF
 * v1 it writes the mesh as a meshes array, and otherwise as a single mesh value.
 */
using System.Collections.Generic;
using System.Linq;
using global::Newtonsoft.Json;
using global::Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    internal class GltfV1Node : GltfV1Base, IGltfV1Node
    {
        public GltfV1Node(IEnumerable<IGltfV1Node> children, string name)
            : this(children, name, null)
        { }
        /// <summary>
        /// A node built only from a mesh has no name, children or matrix, and so serializes only
        /// its mesh.
        /// </summary>
        public GltfV1Node(IGltfV1Mesh mesh)
        {
            Id = new GltfV1PropertyId("node");
            Mesh = mesh;
        }
        public GltfV1Node(IEnumerable<IGltfV1Node> children, string name, float[] matrix)
        {
            Id = new GltfV1PropertyId("node");
            Name = name;
            // The children are copied into a list owned by the node, so that AddChild never
            // changes the caller's sequence.
            this.children = children == null ? null : children.ToList();
            Matrix = matrix;
        }
        public GltfV1Node(IGltfV1Mesh mesh, float[] matrix, string name)
            : this(mesh, matrix)
        {
            this.Name = name;
        }
        public GltfV1Node(IGltfV1Mesh mesh, float[] matrix) 
        {
            Id = new GltfV1PropertyId("node");
            Mesh = mesh;
            Matrix = matrix;
        }

        public string Name { get; private set; }

        private List<IGltfV1Node> children;
        public IEnumerable<IGltfV1Node> Children { get { return children; } }

        public IGltfV1Mesh Mesh { get; private set; }

        /// <summary>
        /// The single mesh is wrapped as a list of zero or one meshes for the glTF v1 array form.
        /// </summary>
        public IEnumerable<IGltfV1Mesh> Meshes { get { var l = new List<IGltfV1Mesh>(); if(Mesh!=null) l.Add(Mesh); return l; } }

        public float[] Matrix { get; private set; }

        public IGltfPropertyId Id { get; private set; }

        /// <summary>
        /// The list is created on first use. The Contains check skips nodes that are already
        /// children, including a node repeated within the same call.
        /// </summary>
        public void AddChild(params IGltfV1Node[] child_nodes)
        {
            children = children ?? new List<IGltfV1Node>();
            foreach (var n in child_nodes)
                if(!children.Contains(n))
                    children.Add(n);
        }

        public JObject ToJObject(bool glTFv1 = true)
        {
            return JObject.FromObject(
                new
                {
                    children = Children == null ? null : Children.Select(p => p.Id.VersionSpecificRepresentation(glTFv1)),
                    matrix = Matrix,
                    meshes = glTFv1 ? Meshes.Select( m=>m.Id.VersionSpecificRepresentation(glTFv1) ) : null,
                    mesh = !glTFv1 ? Mesh?.Id.VersionSpecificRepresentation(glTFv1) : null,
                    name = Name
                },
                new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }
    }
}
