using System;
using System.Collections.Generic;
using ElviDex.Public.Gltf;
using System.Linq;
using ElviDex.Public.Rhino;
using ElviDex.Public.Material;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Gltf
{
  /// <summary>
  /// Create glTF nodes from collections of meshes having the same names AND materials
  /// </summary>
  public class RhGltfNodeFromMeshBuilder : IRhGltfNodeFromMeshBuilder
  {
    public RhGltfNodeFromMeshBuilder()
    {
      TransformsPerNamedNode = new Dictionary<string, HashSet<Transform>>();
      MeshesPerMaterialPerNamedNode = new Dictionary<string, Dictionary<int, List<Mesh>>>();
      Materials = new Dictionary<int, IMaterial>();
    }

    public IMeshReducer MeshReducer { private get; set; }

    public IMeshJoiner MeshJoiner { private get; set; }

    /// <summary>
    /// Add a mesh to the factory, so that it is available when creating glTF nodes
    /// </summary>
    /// <param name="mesh">The mesh to be added</param>
    /// <param name="nodeName">Determines the node the mesh belongs to</param>
    /// <param name="material">Determines the shading properties of the mesh</param>
    public bool AddMeshToNamedNode(Mesh mesh, string nodeName, IMaterial material)
    {
      // Meshes are first split so that no part exceeds 65535 vertices, which keeps vertex indices
      // within 16 bits; a null result counts as failure and nothing is stored.
      var meshes = MeshReducer.SplitAndReduceToMaxVertexCount(mesh, RhGltfNodeBuilder.MAX_VERTEX_COUNT, false);

      if (meshes == null)
        return false;

      if (nodeName == null)
        nodeName = "";

      int hash = 0;
      if (material != null)
        hash = material.GetHashCode();

      // Hash 0 stands for "no material" and is never stored; later materials whose hash matches an
      // earlier one reuse the earlier entry.
      if (hash != 0 && !Materials.ContainsKey(hash))
        Materials.Add(hash, material);

      if (!MeshesPerMaterialPerNamedNode.ContainsKey(nodeName))
        MeshesPerMaterialPerNamedNode.Add(nodeName, new Dictionary<int, List<Mesh>>());

      if (!MeshesPerMaterialPerNamedNode[nodeName].ContainsKey(hash))
        MeshesPerMaterialPerNamedNode[nodeName].Add(hash, new List<Mesh>());

      MeshesPerMaterialPerNamedNode[nodeName][hash].AddRange(meshes);

      return true;
    }

    public IRhGltfMeshPrimitiveBuilder MeshPrimitiveBuilder { private get; set; }

    public IGltfV1ComponentFactory ComponentFactory { private get; set; }

    /// <summary>
    /// Creates glTF Nodes based on the internal information of meshes and materials that have been added previously.
    /// </summary>
    public IEnumerable<IGltfV1Node> CreateNodes(bool glTFv1 = true)
    {
      List<IGltfV1Node> result = new List<IGltfV1Node>();

      // Textures shared by several materials are collected only once, so each becomes a single
      // glTF texture.
      var textures = new HashSet<ITexture>(Materials.SelectMany(p => p.Value.Textures));

      var gltf_texture_map = new Dictionary<ITexture, IGltfV1Texture>();
      foreach (var texture in textures)
      {
        // A texture with neither a valid URI nor a valid bitmap gets no glTF texture and is left
        // out of the map passed to the materials.
        if (texture.HasValidUri)
        {
          // there is no BufferView to go with this URI, so we have to store the
          // original texture URI inside the image URI and pass it along the converter.
          // The converter will forward it to the GLTFTextureFactory (by checking the string
          // length), which will know how to turn it into a buffer view in a later step. 
          var image = ComponentFactory.GltfV1Image(texture.Uri.OriginalString, null, null);
          var gltf_texture = ComponentFactory.GltfV1Texture(image);
          gltf_texture_map.Add(texture, gltf_texture);
        }
        else if (texture.HasValidBitmap)
        {
          var bitmap = texture.Bitmap;
          var image = ComponentFactory.GltfV1Image(bitmap, "image/png");
          var gltf_texture = ComponentFactory.GltfV1Texture(image);
          gltf_texture_map.Add(texture, gltf_texture);
        }
      }

      var materials_glTFv1 = Materials.Select(
        p => new { Key = p.Key, Value = ComponentFactory.GltfV1Material(p.Value, gltf_texture_map) }
      ).ToDictionary(
        p => p.Key,
        p => p.Value
      );

      // All primitives from this call write into one new buffer.
      MeshPrimitiveBuilder.Buffer = ComponentFactory.GltfV1Buffer();

      foreach (string name in MeshesPerMaterialPerNamedNode.Keys)
      {
        var meshesPerMaterial = MeshesPerMaterialPerNamedNode[name];

        foreach (int materialHash in meshesPerMaterial.Keys)
        {
          IGltfV1Material material = null;
          // Hash 0 meshes get no material; any other hash must exist in Materials, which
          // AddMeshToNamedNode ensures.
          if (materialHash != 0)
            material = materials_glTFv1[materialHash];

          // Split parts are merged again up to the same 65535-vertex limit, so meshes sharing a
          // name and material need as few primitives as possible.
          var primitives = MeshJoiner.JoinMeshesToMaxVertexCount(
            meshesPerMaterial[materialHash], RhGltfNodeBuilder.MAX_VERTEX_COUNT
          ).Select(
            m => MeshPrimitiveBuilder.CreateMeshPrimitive(
              m,
              material,
              glTFv1
            )
          ).ToList();

          var GLTFv1Mesh = ComponentFactory.GltfV1Mesh(primitives, name);

          // One node is created per transform, all referring to the same glTF mesh, so the mesh
          // data is shared by every instance.
          if (TransformsPerNamedNode.ContainsKey(name))
            foreach (var t in TransformsPerNamedNode[name])
            {
              // When glTFv1 is false, the Z-up to Y-up rotation is applied after the instance
              // transform, so the result is expressed in the Y-up frame.
              var tt = glTFv1 ? t : Transform.Multiply(TransformZUpToYUp, t);
              result.Add(ComponentFactory.GltfV1Node(GLTFv1Mesh, tt.ToFloatArray(false), name));
            }
          else
          {
            if (glTFv1)
              result.Add(ComponentFactory.GltfV1Node(GLTFv1Mesh, null, name));
            else
              result.Add(ComponentFactory.GltfV1Node(GLTFv1Mesh, TransformZUpToYUp.ToFloatArray(false), name));
          }
        }
      }

      return result;
    }

    public void SetTransformationsForNamedNode(HashSet<Transform> transforms, string nodeName)
    {
      // Replaces any earlier set for the name and keeps a reference to the caller's set instead of
      // a copy.
      TransformsPerNamedNode[nodeName] = transforms;
    }

    public bool HasTransformationsForNamedNode(string nodeName)
    {
      return TransformsPerNamedNode.ContainsKey(nodeName);
    }

    public HashSet<Transform> GetTransformationsForNamedNode(string nodeName)
    {
      if (HasTransformationsForNamedNode(nodeName))
        return TransformsPerNamedNode[nodeName];
      else
        return new HashSet<Transform>() { Transform.Identity };
    }



    Dictionary<string, HashSet<Transform>> TransformsPerNamedNode { get; set; }

    Dictionary<string, Dictionary<int, List<Mesh>>> MeshesPerMaterialPerNamedNode { get; set; }

    Dictionary<int, IMaterial> Materials { get; set; }

    public string LogMessageScope
    {
      get { return "RhGltfNodeFromMeshFactory"; }
    }

    /// <summary>
    /// Rotates +Z onto +Y about the origin, turning Rhino's Z-up geometry into the Y-up frame glTF
    /// expects.
    /// </summary>
    static Transform TransformZUpToYUp = Transform.Rotation(new Vector3d(0, 0, 1), new Vector3d(0, 1, 0), new Point3d(0, 0, 0));

    /// <summary>
    /// True if at least one node has been added
    /// </summary>
    public bool HasMeshes
    {
      get
      {
        return MeshesPerMaterialPerNamedNode.Count != 0;
      }
    }
  }
}
