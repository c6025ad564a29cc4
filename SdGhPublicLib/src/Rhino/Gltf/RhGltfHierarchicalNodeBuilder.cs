/*
 * Sorts meshes, polylines and points into a tree of named nodes by their dot-separated names, then
 * turns that tree into glTF nodes. Each Add call finds or creates the path for its name and
 * registers the material by hash in a shared dictionary. It then stores the geometry with its
 * transform set at the end of that path. CreateNodes puts the injected services and the material
 * dictionary into a Context and builds each root recursively. Any node that holds geometry gets an
 * extra child whose nodes come from a pooled typed factory. The three injected properties must be
 * set before CreateNodes runs.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Misc;

namespace ElviDex.Public.Rhino.Gltf
{
  /// <summary>
  /// Creates glTF nodes from geometrical objects and names extracted from source names during
  /// DataTree-to-glTF conversion.
  /// Uses an internal tree to keep track of name hierarchies.
  /// - Leave nodes contain geometry (<see cref="RhGltfNodeFromMeshBuilder"/>).
  /// - All nodes may contain information about transformation (also empty nodes, needed for correct hierarchy).
  /// </summary>
  public class RhGltfHierarchicalNodeBuilder : IRhGltfHierarchicalNodeBuilder
  {
    public IGltfV1ComponentFactory GltfV1ComponentFactory { private get; set; }

    public IRhGltfNodeBuilderTypedFactory RhGltfNodeBuilderTypedFactory { private get; set; }
    
    public IRhTransformUtilities RhTransformUtilities { private get; set; }

    /// <summary>
    /// True if there's any geometry in any node
    /// </summary>
    public bool HasGeometry
    {
      get
      {
        // Every Add call creates at least one root entry and stores geometry under it, so a
        // non-empty root dictionary means some geometry was added.
        return NamedNodes.Count > 0;
      }
    }

    Dictionary<int, IMaterial> Materials = new Dictionary<int, IMaterial>();
    Dictionary<string, NamedNode> NamedNodes = new Dictionary<string, NamedNode>();

    /// <summary>
    /// Resolves one dot-separated level per call. For "a.b.c" the split gives ["a","b","c"], so "a"
    /// is found or created in nodes and then "b.c" is resolved inside a's Children, returning node
    /// c. An empty name gives the single key "", and doubled dots produce empty-named levels.
    /// </summary>
    NamedNode GetOrCreateNamedNode(Dictionary<string, NamedNode> nodes, string name)
    {
      var split = name.Split('.');
      var first_name = split[0];
      NamedNode node;
      if (!nodes.TryGetValue(first_name, out node))
      {
        node = new NamedNode(first_name);
        nodes[first_name] = node;
      }

      if (split.Length <= 1)
        return node;

      var rest_of_name = string.Join(".", split.Skip(1));
      return GetOrCreateNamedNode(node.Children, rest_of_name);
    }

    class NamedNode
    {
      public NamedNode(string name)
      {
        Name = name;
        Children = new Dictionary<string, NamedNode>();
        Meshes = new List<GeometricObject<Mesh>>();
        Polylines = new List<GeometricObject<Polyline>>();
        Points = new List<GeometricObject<Point3d>>();
      }

      public string Name { get; private set; }

      public Dictionary<string, NamedNode> Children { get; private set; }

      public List<GeometricObject<Mesh>> Meshes { get; private set; }

      public List<GeometricObject<Polyline>> Polylines { get; private set; }

      public List<GeometricObject<Point3d>> Points { get; private set; }

      public bool HasGeometry
      {
        get
        {
          return Meshes.Count > 0 || Polylines.Count > 0 || Points.Count > 0;
        }
      }

      /// <summary>
      /// Child subtrees are built first, depth-first. The geometry node is appended after them, so
      /// it always comes last in this node's child list.
      /// </summary>
      public IGltfV1Node CreateNode(bool glTFv1, Context context)
      {
        var children = Children.Select(c => c.Value.CreateNode(glTFv1, context)).ToList();
        if (HasGeometry)
        {
          var geometric_nodes = CreateGeometricNodes(glTFv1, context).ToList();
          // The geometry wrapper gets null for the two extra arguments, so the node's name sits
          // only on the enclosing node built below.
          var geo_node = context.GltfV1ComponentFactory.GltfV1Node(
            geometric_nodes, null, null
          );
          children.Add(geo_node);
        }
        return context.GltfV1ComponentFactory.GltfV1Node(children, Name);
      }

      IEnumerable<IGltfV1Node> CreateGeometricNodes(bool glTFv1, Context context)
      {
        // A factory instance is taken from the typed factory for this node only and handed back
        // through Release once its nodes are created.
        var factory = context.RhGltfNodeBuilderTypedFactory.Create();

        foreach (var m in Meshes)
        {
          // Objects without transforms share this key, so they end up in one named group of the
          // factory. Objects with transforms are keyed by the hash of their transform set, so
          // equal sets share a group. Setting transforms again for an existing key replaces them.
          string transform_hash = "no_transformations";
          if (m.Transformations != null && m.Transformations.Count > 0)
          {
            transform_hash = context.RhTransformUtilities.GetTransformListHashCode(m.Transformations).ToString();
            factory.SetTransformationsForNamedNode(m.Transformations, transform_hash);
          }
          factory.AddMeshToNamedNode(m.Object, transform_hash, null, m.MaterialHash);
        }
        foreach (var m in Polylines)
        {
          string transform_hash = "no_transformations";
          if (m.Transformations != null && m.Transformations.Count > 0)
          {
            transform_hash = context.RhTransformUtilities.GetTransformListHashCode(m.Transformations).ToString();
            factory.SetTransformationsForNamedNode(m.Transformations, transform_hash);
          }
          factory.AddPolylineToNamedNode(m.Object, transform_hash, null, m.MaterialHash);
        }
        foreach (var m in Points)
        {
          string transform_hash = "no_transformations";
          if (m.Transformations != null && m.Transformations.Count > 0)
          {
            transform_hash = context.RhTransformUtilities.GetTransformListHashCode(m.Transformations).ToString();
            factory.SetTransformationsForNamedNode(m.Transformations, transform_hash);
          }
          factory.AddPointToNamedNode(m.Object, transform_hash, null, m.MaterialHash);
        }

        // The shared material dictionary lets the factory resolve the MaterialHash values stored
        // with each object.
        var result = factory.CreateNodes(false, glTFv1, context.Materials);
        context.RhGltfNodeBuilderTypedFactory.Release(factory);
        return result;
      }
    }

    /// <summary>
    /// NamedNode holds no reference to the builder, so the services and materials are passed down
    /// the recursion in this struct.
    /// </summary>
    struct Context
    {
      public Dictionary<int, IMaterial> Materials;
      public IGltfV1ComponentFactory GltfV1ComponentFactory;
      public IRhGltfNodeBuilderTypedFactory RhGltfNodeBuilderTypedFactory;
      public IRhTransformUtilities RhTransformUtilities;
    }

    struct GeometricObject<T>
    {
      public T Object;
      public int MaterialHash;
      /// <summary>
      /// May be null, which is treated the same as an empty set when nodes are built.
      /// </summary>
      public HashSet<Transform> Transformations;
    }

    /// <summary>
    /// A hash of 0 means "no material": a null material returns 0 and nothing is stored. A material
    /// whose hash is already present is not stored again, so the first one registered under that
    /// hash is the one used.
    /// </summary>
    int AddMaterial(IMaterial material)
    {
      int hash = 0;
      if (material != null)
        hash = material.GetHashCode();

      if (hash != 0 && !Materials.ContainsKey(hash))
        Materials.Add(hash, material);

      return hash;
    }

    public bool AddMesh(Mesh mesh, string nodeName, IMaterial material, HashSet<Transform> transformations)
    {
      // A null name becomes "", which places the geometry under a root node named "".
      nodeName = nodeName ?? "";
      var node = GetOrCreateNamedNode(NamedNodes, nodeName);

      int hash = AddMaterial(material);

      var geo = new GeometricObject<Mesh>
      {
        Object = mesh,
        MaterialHash = hash,
        Transformations = transformations
      };
      node.Meshes.Add(geo);

      // Always reports success; nothing in this method rejects input.
      return true;
    }

    public bool AddPoint(Point3d point, string nodeName, IMaterial material, HashSet<Transform> transformations)
    {
      nodeName = nodeName ?? "";
      var node = GetOrCreateNamedNode(NamedNodes, nodeName);

      int hash = AddMaterial(material);

      var geo = new GeometricObject<Point3d>
      {
        Object = point,
        MaterialHash = hash,
        Transformations = transformations
      };
      node.Points.Add(geo);

      return true;
    }

    public bool AddPolyline(Polyline polyline, string nodeName, IMaterial material, HashSet<Transform> transformations)
    {
      nodeName = nodeName ?? "";
      var node = GetOrCreateNamedNode(NamedNodes, nodeName);

      int hash = AddMaterial(material);

      var geo = new GeometricObject<Polyline>
      {
        Object = polyline,
        MaterialHash = hash,
        Transformations = transformations
      };
      node.Polylines.Add(geo);

      return true;
    }

    public IEnumerable<IGltfV1Node> CreateNodes(bool glTFv1 = false)
    {
      var context = new Context
      {
        Materials = Materials,
        GltfV1ComponentFactory = GltfV1ComponentFactory,
        RhGltfNodeBuilderTypedFactory = RhGltfNodeBuilderTypedFactory,
        RhTransformUtilities = RhTransformUtilities
      };
      // One glTF node is produced per root name, in the dictionary's enumeration order.
      return NamedNodes.Select(n => n.Value.CreateNode(glTFv1, context)).ToList();
    }

  }
}
