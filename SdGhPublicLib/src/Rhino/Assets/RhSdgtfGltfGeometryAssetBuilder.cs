/*
 * Combines a glTF mesh builder with an Sdgtf builder and joins their outputs into one asset. The
 * Sdgtf builder is created lazily from a typed factory and is given the mesh builder. Geometry
 * goes to the mesh builder when it accepts it, and otherwise to the Sdgtf builder without a
 * material. CreateAsset writes the glTF bytes and, unless this is turned off, appends the Sdgtf
 * bytes to the end of the same stream. Both the factory and the mesh builder must be set before
 * any member that creates the Sdgtf builder is used.
 */
using RH = Rhino.Geometry;
using SD = ElviDex.Public;
using SDC = ElviDex.Common;
using System.Collections.Generic;
using ElviDex.Common.Rhino.Geometry;
using ElviDex.Public.Geometry;
using ElviDex.Public.Gltf;
using ElviDex.Public.Assets;
using ElviDex.Public.Rhino.Gltf;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Implements the <see cref="IRhSdgtfGltfGeometryAssetBuilder"/> interface.
    /// </summary>
    public class RhSdgtfGltfGeometryAssetBuilder : IRhSdgtfGltfGeometryAssetBuilder
    {
        /// <summary>
        /// appendEmptySdgtf defaults to true, so the Sdgtf part is appended even when that builder
        /// holds no geometry.
        /// </summary>
        public RhSdgtfGltfGeometryAssetBuilder(bool appendEmptySdgtf = true)
        {
            AppendEmptySdgtf = appendEmptySdgtf;
        }

        /// <summary>
        /// Releases the lazily created Sdgtf builder through the factory that made it; if either
        /// one is missing, nothing is released.
        /// </summary>
        public void Dispose()
        {
            if (RhSdgtfGeometryAssetBuilderTypedFactory != null && RhSdgtfGeometryAssetBuilder != null)
                RhSdgtfGeometryAssetBuilderTypedFactory.Release(RhSdgtfGeometryAssetBuilder);
        }

        /// <summary>
        /// glTF mesh asset builder.
        /// </summary>
        public IRhGltfMeshGeometryAssetBuilder RhGltfMeshGeometryAssetBuilder
        {
            private get;
            set;
        }

        private IRhSdgtfGeometryAssetBuilder RhSdgtfGeometryAssetBuilder { get; set; }

        public IRhSdgtfGeometryAssetBuilderTypedFactory RhSdgtfGeometryAssetBuilderTypedFactory { private get; set; }

        /// <inheritdoc />
        public bool HasBoundingBox => true;

        /// <summary>
        /// Creates the Sdgtf builder once, on first use; later calls return early, so the mesh
        /// builder in effect at that first call is the one it keeps.
        /// </summary>
        private void CreateRhSdgtfGeometryAssetBuilder()
        {
            if (RhSdgtfGeometryAssetBuilder != null)
                return;
            
            RhSdgtfGeometryAssetBuilder = RhSdgtfGeometryAssetBuilderTypedFactory.Create(
                RhGltfMeshGeometryAssetBuilder);
        }

        /// <inheritdoc />
        public IBoundingBox BoundingBox
        {
            get
            {
                CreateRhSdgtfGeometryAssetBuilder();
                // The box is the mesh builder's box merged with the Sdgtf builder's box.
                // HasBoundingBox is true regardless of content.
                return RhGltfMeshGeometryAssetBuilder.BoundingBox.Merge(
                    RhSdgtfGeometryAssetBuilder.BoundingBox);
            }
        }

        /// <inheritdoc />
        public bool AddGeometry(object geometry, string group, SD.Material.IMaterial material)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            // The mesh builder is asked first, so geometry that both builders accept never reaches
            // the Sdgtf builder.
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhGltfMeshGeometryAssetBuilder.AddGeometry(geometry, group, material);
            if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return RhSdgtfGeometryAssetBuilder.AddGeometry(geometry, group);
            return false;
        }

        /// <summary>
        /// Factory to create asset geometry.
        /// </summary>
        public IAssetTypedFactory AssetFactory { private get; set; }

        /// <summary>
        /// Asset util functions.
        /// </summary>
        public SDC.Assets.IAssetUtilities AssetUtilities { private get; set; }

        /// <inheritdoc />
        public bool HasGeometry
        {
            get
            {
                CreateRhSdgtfGeometryAssetBuilder();
                return RhGltfMeshGeometryAssetBuilder.HasGeometry || RhSdgtfGeometryAssetBuilder.HasGeometry;
            }
        }

        public bool AppendEmptySdgtf { get; set; }

        /// <inheritdoc />
        /// <param name="glTFv1">if <c>false</c>, create asset with glTF V2.0 </param>
        public IAssetGeometry CreateAsset(bool glTFv1 = true)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            var gltfAsset = RhGltfMeshGeometryAssetBuilder.CreateAsset(glTFv1);
            // Example: with AppendEmptySdgtf false and nothing in the Sdgtf builder, the plain
            // glTF asset is returned unchanged.
            if (!AppendEmptySdgtf && !RhSdgtfGeometryAssetBuilder.HasGeometry)
                return gltfAsset;

            var sdgtfAsset = RhSdgtfGeometryAssetBuilder.CreateAsset();
            // The Sdgtf bytes are written at the end of the glTF asset's own stream, so that
            // stream is extended in place. The source is rewound first so that its whole content
            // is copied.
            var stream = gltfAsset.Stream;
            stream.Seek(0,System.IO.SeekOrigin.End);
            var sdgtfStream = sdgtfAsset.Stream;
            sdgtfStream.Seek(0, System.IO.SeekOrigin.Begin);
            sdgtfStream.CopyTo(stream);
            // The new asset reuses the glTF content type, file ending and properties, together
            // with the merged bounding box.
            var result = AssetFactory.CreateAssetGeometry(stream, BoundingBox, gltfAsset.ContentType, gltfAsset.PreferredFileEnding, gltfAsset.Properties);
            AssetFactory.Release(result);
            return result;
        }

        /// <inheritdoc />
        public bool IsSupportedGeometry(object geometry)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            if (RhSdgtfGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            return false;
        }

        /// <inheritdoc />
        public bool SetTransformationsForGroup(string group, HashSet<RH.Transform> transforms)
        {
            CreateRhSdgtfGeometryAssetBuilder();
            // Transformations go only to the mesh builder, which matches
            // TransformationIsSupportedForGeometry below.
            return RhGltfMeshGeometryAssetBuilder.SetTransformationsForGroup(group, transforms);
        }

        /// <inheritdoc />
        public bool MaterialIsSupportedForGeometry(object geometry)
        {
            // Only geometry the mesh builder accepts takes a material; Sdgtf geometry is added
            // without one.
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            return false;
        }

        /// <inheritdoc />
        public bool TransformationIsSupportedForGeometry(object geometry)
        {
            if (RhGltfMeshGeometryAssetBuilder.IsSupportedGeometry(geometry))
                return true;
            return false;
        }
    }
}
