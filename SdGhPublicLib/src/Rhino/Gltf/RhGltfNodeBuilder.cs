/*
 * Collects Rhino meshes, polylines and points under node names and material keys, then turns them
 * into glTF nodes. The Add methods fill nested dictionaries keyed first by node name and then by
 * material hash. Material objects and caller-given hashes can't be mixed in one builder.
 * CreateNodes requires the five injected collaborators to be set first. It builds the glTF
 * materials, gives the primitive builder a fresh buffer and emits nodes in this order: meshes,
 * polylines, points, then null nodes. Geometry that shares a name ends up in one glTF mesh, which
 * is placed once per transform registered for that name.
 */
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ElviDex.Public.Rhino.Gltf
{
    public class RhGltfNodeBuilder: IRhGltfNodeBuilder
    {

        #region Properties
        /// <summary>
        /// Used only to create the null nodes in CreateNodes; every other node and mesh comes from
        /// ComponentFactory.
        /// </summary>
        public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }
        public IMeshReducer MeshReducer { private get; set; }
        public IRhGltfMeshPrimitiveBuilder MeshPrimitiveBuilder { private get; set; }
        public IGltfV1ComponentFactory ComponentFactory { private get; set; }
        public IGltfV1MaterialUtilities MaterialUtilities { private get; set; }

        /// <summary>
        /// Upper vertex count per mesh or polyline piece; larger meshes go to MeshReducer and
        /// larger polylines are cut by SplitPolyline.
        /// </summary>
        public static readonly int MAX_VERTEX_COUNT = 65535;

        #endregion

        #region Private variables

        /// <summary>
        /// Each node name is associated with a list of transformations. Empty string "" is node name for meshes added without node name.
        /// </summary>
        private Dictionary<string, HashSet<Transform>> TransformsPerNamedNode { get; set; }

        /// <summary>
        /// Meshes are separated in different lists per material <br/>
        /// When a mesh has no material, the material hash value 0 is used <br/>
        /// Each list can later on be replaced by a glTF Mesh or glTF Node.<br/>
        /// </summary>
        private Dictionary<string, Dictionary<int, List<Mesh>>> MeshesPerMaterialPerNamedNode { get; set; }

        /// <summary>
        /// Polylines are separated in different lists per material <br/>
        /// When a polyline has no material, the material hash value 0 is used <br/>
        /// </summary>
        private Dictionary<string, Dictionary<int, List<Polyline>>> PolylinesPerMaterialPerNamedNode { get; set; }

        /// <summary>
        /// Points are separated in different lists per material <br/>
        /// When a point has no material, the material hash value 0 is used <br/>
        /// </summary>
        private Dictionary<string, Dictionary<int, List<Point3d>>> PointPerMaterialPerNamedNode { get; set; }

        /// <summary>
        /// Set of node names belonging to null nodes <br/>
        /// </summary>
        private HashSet<string> NullNodes { get; set; }

        /// <summary>
        /// A map of hash values to materials
        /// </summary>
        private Dictionary<int, IMaterial> Materials { get; set; }

        /// <summary>
        /// Check that not both materials and material hashes are used.
        /// </summary>
        private bool UsesMaterials { get; set; }

        private bool UsesMaterialHashes { get; set; }
        #endregion

        public RhGltfNodeBuilder()
        {
            TransformsPerNamedNode = new Dictionary<string, HashSet<Transform>>();
            MeshesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Mesh>>>();
            PolylinesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Polyline>>>();
            PointPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Point3d>>>();
            NullNodes = new HashSet<string>();
            Materials = new Dictionary<int, IMaterial>(); 
        }

        public bool HasGeometry
        {
            get
            {
                // Null nodes aren't counted, so a builder holding only null nodes reports no
                // geometry.
                return MeshesPerMaterialPerNamedNode.Count > 0
                    || PolylinesPerMaterialPerNamedNode.Count > 0
                    || PointPerMaterialPerNamedNode.Count > 0;
            }
        }

        /// <summary>
        /// Returns the key under which geometry is grouped: the material's GetHashCode, the
        /// caller's hash as given, or 0 when neither is supplied. A caller-given hash of 0
        /// therefore lands in the same group as geometry without a material.
        /// </summary>
        private int AddMaterial(IMaterial material, int? materialHash)
        {
            if (material != null && materialHash != null)
                { throw new ArgumentException("Specify material or materialHash, but not both."); }

            if(material != null)
            {
                // The first use of either style fixes the builder to that style; a later call
                // using the other style throws.
                if (UsesMaterialHashes) { throw new ArgumentException("Do not mix the usage of material and materialHash."); }
                UsesMaterials = true;
                var hash = material.GetHashCode();
                // Two materials with the same hash code share one entry, and the first one stored
                // is kept.
                if (!Materials.ContainsKey(hash))
                    Materials.Add(hash, material);
                return hash;
            }
            else if (materialHash != null)
            {
                if (UsesMaterials) { throw new ArgumentException("Do not mix the usage of material and materialHash."); }
                UsesMaterialHashes = true;
                return materialHash.Value;
            }
            else
            {
                return 0;
            }
        }

        public bool AddPolylineToNamedNode(Polyline polyline, String nodeName, IMaterial material = null, int? materialHash = null)
        {
            if (polyline == null)
                return false;
            // A null name is stored as "", so unnamed geometry of all three kinds shares one node
            // name.
            if (nodeName == null)
                nodeName = "";

            var hash = AddMaterial(material, materialHash);
            if (!PolylinesPerMaterialPerNamedNode.ContainsKey(nodeName))
                PolylinesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Polyline>>());
            if (!PolylinesPerMaterialPerNamedNode[nodeName].ContainsKey(hash))
                PolylinesPerMaterialPerNamedNode[nodeName].Add(hash, new List<Polyline>());
            PolylinesPerMaterialPerNamedNode[nodeName][hash].Add(polyline);

            return true;
        }

        public bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material = null, int? materialHash = null)
        {
            if (mesh == null)
                return false;
            if (nodeName == null)
                nodeName = "";

            var hash = AddMaterial(material, materialHash);
            if (!MeshesPerMaterialPerNamedNode.ContainsKey(nodeName))
                MeshesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Mesh>>());
            if (!MeshesPerMaterialPerNamedNode[nodeName].ContainsKey(hash))
                MeshesPerMaterialPerNamedNode[nodeName].Add(hash, new List<Mesh>());
            MeshesPerMaterialPerNamedNode[nodeName][hash].Add(mesh);

            return true;
        }

        public bool AddPointToNamedNode(Point3d point, String nodeName, IMaterial material = null, int? materialHash = null)
        {
            // Point3d equality compares coordinates, so any point equal to Unset is rejected with
            // false.
            if (point == Point3d.Unset)
                return false;
            if (nodeName == null)
                nodeName = "";

            var hash = AddMaterial(material, materialHash);
            if (!PointPerMaterialPerNamedNode.ContainsKey(nodeName))
                PointPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Point3d>>());
            if (!PointPerMaterialPerNamedNode[nodeName].ContainsKey(hash))
                PointPerMaterialPerNamedNode[nodeName].Add(hash, new List<Point3d>());
            PointPerMaterialPerNamedNode[nodeName][hash].Add(point);

            return true;
        }

        public void AddNullNode(String name)
        { 
            // The Contains check is redundant for a HashSet but keeps each name once either way.
            if (!NullNodes.Contains(name))
                NullNodes.Add(name);
        }

        public IEnumerable<IGltfV1Node> CreateNodes(bool sortByName, bool glTFv1 = false, Dictionary<int, IMaterial> materials = null)
         {
            // Materials must come from exactly one place: the dictionary passed here when hashes
            // were used, or the stored Materials when material objects were used. If neither was
            // used, either choice is accepted.
            if(UsesMaterialHashes && materials == null)
            { throw new ArgumentException("Material hashes were specified when adding geometry, provide a material dictionary."); }

            if (UsesMaterials && materials != null)
            { throw new ArgumentException("Materials were specified when adding geometry, do not provide a material dictionary."); }

            // create glTF materials
            var gltf_materials = MaterialUtilities.CreateGltfV1Materials(materials != null ? materials : Materials);
            MeshPrimitiveBuilder.Buffer = ComponentFactory.GltfV1Buffer();

            IEnumerable<IGltfV1Node> nodes = CreateMeshNodes(gltf_materials, glTFv1);

            var plNodes = CreatePolylineNodes(gltf_materials);
            var pointNodes = CreatePointNodes(gltf_materials);
            var nullNodes = NullNodes.Select(t => GltfV1ComponentFactory.GltfV1Node(null, t));

            // ToList runs every deferred sequence here, in the order meshes, polylines, points,
            // null nodes.
            var new_nodes = nodes.Concat(plNodes).Concat(pointNodes).Concat(nullNodes).ToList();

            if (sortByName)
                return new_nodes.OrderBy(t =>
                {
                    // Names that parse as integers sort numerically and all others, including
                    // null, get key -1 and come first. OrderBy is stable, so for example "2", "a",
                    // "1" become "a", "1", "2".
                    var r = -1;
                    if (t.Name != null)
                        if (int.TryParse(t.Name, out r))
                            return r;
                    return -1;
                }).ToList();
            else
                return new_nodes;
        }


        /// <summary>
        /// Flattens the two dictionary levels lazily into (node name, material hash, object)
        /// triples. Each enumeration walks the dictionaries again, so callers that enumerate twice
        /// rely on the dictionaries not changing in between.
        /// </summary>
        private IEnumerable<Tuple<string, int, T>> IterateObjectsPerMaterialPerNamedNode<T>(Dictionary<string, Dictionary<int, List<T>>> dict)
        {
            foreach (var kvPair in dict)
            {
                var name = kvPair.Key;
                var dic2 = kvPair.Value;
                foreach (var kvPair2 in dic2)
                {
                    var material = kvPair2.Key;
                    var list = kvPair2.Value;
                    foreach (var obj in list)
                    {
                        yield return new Tuple<string, int, T>(name, material, obj);
                    }
                }
            }
        }


        /// <summary>
        /// Pairs the nth name with the nth primitive, so both sequences must list the same objects
        /// in the same order. Primitives are then grouped by name, and one glTF mesh is made per
        /// name holding the primitives of all its materials.
        /// </summary>
        private IEnumerable<IGltfV1Node> CreateNodesFromPrimitives(IEnumerable<string> names, IEnumerable<IGltfV1MeshPrimitive> primitives)
        {
            var newPrimitives = new Dictionary<string, List<IGltfV1MeshPrimitive>>();
            var namesIt = names.GetEnumerator();
            // The enumerator is advanced once before the loop so Current holds the first name when
            // the first primitive arrives.
            namesIt.MoveNext();
            foreach (var prim in primitives)
            {
                var nodeName = namesIt.Current;
                namesIt.MoveNext();
                if (newPrimitives.ContainsKey(nodeName))
                    newPrimitives[nodeName].Add(prim);
                else
                    newPrimitives[nodeName] = new List<IGltfV1MeshPrimitive>() { prim };
            }

            foreach (var name_primitives_pair in newPrimitives)
            {
                var nodeName = name_primitives_pair.Key;
                var prims = name_primitives_pair.Value;
                var gltf_mesh = ComponentFactory.GltfV1Mesh(prims);
                var gltf_node = CreateTransformedGltfNode(gltf_mesh, nodeName);
                yield return gltf_node;
            }
        }

        private IEnumerable<IGltfV1Node> CreateMeshNodes(Dictionary<int, IGltfV1Material> gltf_materials, bool glTFv1)
        {
            var meshes = IterateObjectsPerMaterialPerNamedNode(MeshesPerMaterialPerNamedNode);

            // split large meshes
            var new_meshes = SplitLargeMeshes(meshes).ToList();

            var prims = new_meshes.Select(t =>
            {
                var materialHash = t.Item2;
                // A hash with no glTF material, such as 0 for unmaterialed geometry unless the
                // dictionary holds key 0, gives a null material.
                var gltf_material = gltf_materials.ContainsKey(materialHash) ? gltf_materials[materialHash] : null;
                return MeshPrimitiveBuilder.CreateMeshPrimitive(t.Item3, gltf_material, glTFv1);
            });

            var names = new_meshes.Select(t => t.Item1);

            return CreateNodesFromPrimitives(names, prims);
        }


        private IEnumerable<Tuple<string, int, Mesh>> SplitLargeMeshes(IEnumerable<Tuple<string, int, Mesh>> it)
        {
            foreach (var tuple in it)
            {
                var mesh = tuple.Item3;
                // Each piece returned by the reducer keeps the original node name and material
                // hash, so it joins the same node's mesh.
                if (mesh.Vertices.Count > MAX_VERTEX_COUNT)
                {
                    var meshes = MeshReducer.SplitAndReduceToMaxVertexCount(mesh, MAX_VERTEX_COUNT, false);
                    foreach (var m in meshes)
                        yield return new Tuple<string, int, Mesh>(tuple.Item1, tuple.Item2, m);
                }
                else
                {
                    yield return tuple;
                }
            }

        }

        private IEnumerable<IGltfV1Node> CreatePolylineNodes(Dictionary<int, IGltfV1Material> gltf_materials)
        {
            var polylines = IterateObjectsPerMaterialPerNamedNode(PolylinesPerMaterialPerNamedNode);

            // split large polylines
            var new_polylines = SplitLargePolylines(polylines);

            var polylinesAndMaterials = new_polylines.Select(t =>
            {
                var materialHash = t.Item2;
                var gltf_material = gltf_materials.ContainsKey(materialHash) ? gltf_materials[materialHash] : null;
                return new Tuple<Polyline, IGltfV1Material>(t.Item3, gltf_material);
            });

            var prims = MeshPrimitiveBuilder.CreateLinePrimitives(polylinesAndMaterials);

            var names = new_polylines.Select(t => t.Item1);

            return CreateNodesFromPrimitives(names, prims);
        }

        private IEnumerable<Tuple<string, int, Polyline>> SplitLargePolylines(IEnumerable<Tuple<string, int, Polyline>> it)
        {
            foreach (var tuple in it)
            {
                var polyline = tuple.Item3;
                if (PolylineNeedsSplitting(polyline))
                {
                    var polylines = SplitPolyline(polyline);
                    foreach (var p in polylines)
                        yield return new Tuple<string, int, Polyline>(tuple.Item1, tuple.Item2, p);
                }
                else
                {
                    yield return tuple;
                }
            }
        }

        private IEnumerable<IGltfV1Node> CreatePointNodes(Dictionary<int, IGltfV1Material> gltf_materials)
        {
            var points = IterateObjectsPerMaterialPerNamedNode(PointPerMaterialPerNamedNode);

            var pointsAndMaterials = points.Select(t =>
            {
                var materialHash = t.Item2;
                var gltf_material = gltf_materials.ContainsKey(materialHash) ? gltf_materials[materialHash] : null;
                return new Tuple<Point3d, IGltfV1Material>(t.Item3, gltf_material);
            });

            var prims = MeshPrimitiveBuilder.CreatePointPrimitives(pointsAndMaterials);

            // Enumerates the point dictionaries a second time; the order matches the first pass
            // because nothing is added in between.
            var names = points.Select(t => t.Item1);

            return CreateNodesFromPrimitives(names, prims);
        }

        private bool PolylineNeedsSplitting(Polyline pl)
        {
            // A polyline of exactly 65535 vertices isn't split; 65536 gives Ceiling(65535 / 65534)
            // = 2 pieces.
            return pl.Count > MAX_VERTEX_COUNT;
        }

        private List<Polyline> SplitPolyline(Polyline polylineToSplit)
        {
            var returnList = new List<Polyline>();
            // Consecutive pieces share their end vertex, so no segment is lost. For example,
            // 150000 vertices with a limit of 65535 gives Ceiling(149999 / 65534) = 3 pieces:
            // [0, 65535), [65534, 131069) and [131068, 150000).
            var numberOfPolylines = (int)Math.Ceiling((double)(polylineToSplit.Count - 1) / (MAX_VERTEX_COUNT - 1));
            for (var idx = 0; idx < numberOfPolylines; ++idx)
            {
                var from = idx * (MAX_VERTEX_COUNT - 1);
                var to = from + MAX_VERTEX_COUNT;
                // For the last piece the end is clamped to Count, so the final piece takes
                // whatever vertices remain.
                if (to > polylineToSplit.Count - 1) to = polylineToSplit.Count;
                var n = to - from;

                var newPolyline = new Polyline(polylineToSplit.GetRange(from, n));
                returnList.Add(newPolyline);
            }
            return returnList;
        }

        private IGltfV1Node CreateTransformedGltfNode(IGltfV1Mesh gltf_mesh, string nodeName)
        {
            IGltfV1Node gltf_node = null;
            HashSet<Transform> transforms;
            // Names without registered transforms get a node with no matrix.
            if (TransformsPerNamedNode.TryGetValue(nodeName, out transforms))
            {
                // With several transforms, one child node per transform points to the same glTF
                // mesh under a parent node of the same name, so the geometry is instanced rather
                // than copied.
                if (transforms.Count > 1)
                {
                    var child_nodes = new List<IGltfV1Node>();
                    foreach (var transform in transforms)
                    {
                        var node = ComponentFactory.GltfV1Node(gltf_mesh, transform.ToFloatArray(false), nodeName);
                        child_nodes.Add(node);
                    }
                    gltf_node = ComponentFactory.GltfV1Node(child_nodes, nodeName);
                }
                else
                {
                    var transform = transforms.ElementAt(0);
                    gltf_node = ComponentFactory.GltfV1Node(gltf_mesh, transform.ToFloatArray(false), nodeName);
                }
            }
            else
            {
                gltf_node = ComponentFactory.GltfV1Node(gltf_mesh, null, nodeName);
            }
            
            return gltf_node;
        }

        public void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName)
        {
            // Replaces any earlier set for that name and stores the caller's set itself, so later
            // changes the caller makes to the set show up when CreateNodes runs.
            TransformsPerNamedNode[nodeName] = transforms;
        }

        public bool HasTransformationsForNamedNode(string nodeName)
        {
            return TransformsPerNamedNode.ContainsKey(nodeName);
        }

        public HashSet<Transform> GetTransformationsForNamedNode(string nodeName)
        {
            if (HasTransformationsForNamedNode(nodeName))
            {
                return TransformsPerNamedNode[nodeName];
            }
            // The identity fallback is a new set and isn't stored, so
            // HasTransformationsForNamedNode still returns false afterwards.
            return new HashSet<Transform>() { Transform.Identity };
        }
    }
}
