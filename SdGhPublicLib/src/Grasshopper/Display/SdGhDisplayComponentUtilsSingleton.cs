/*
 * Turns the data of a Grasshopper geometry parameter and a material parameter into glTF geometry
 * assets. IterateParameterData pairs each geometric item with a material, a transformation set and
 * a name. Values stored in the item's attributes win over the item taken from the material
 * parameter. Both Create methods materialise that sequence, unwrap each geometry and add it to a
 * builder resolved from the injected container. Failures are collected into a text report, then
 * the builder creates the asset and is released. The four setter-injected services must be
 * assigned before any method is called.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ElviDex.Public.Assets;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Assets;
using ElviDex.Public.Rhino.Misc;


namespace ElviDex.Public.Grasshopper.Display
{
    public class SdGhDisplayComponentUtilsSingleton : ISdGhDisplayComponentUtils
    {
        public IAssetGeometry CreateGltfV2Asset( IGH_Param geometryParam, IGH_Param materialParam,
            out string report )
        {
            report = "";

            // ToList runs the iterator to its end before the builder is resolved, so the final
            // flatten of the material data has already happened.
            var dataSet = IterateParameterData( geometryParam, materialParam ).ToList();
            var b = IocContainer.Resolve<IRhGltfGenericGeometryAssetBuilder>();

            foreach( var data in dataSet )
            {
                var geometricGoo = data.GeometricGoo;
                var material = data.Material;
                var transformations = data.Transformations;
                object geo = null;
                if( !GhCasting.UnwrapObjectFromGrasshopper( geometricGoo, ref geo ) )
                {
                    report += "Could not add object of type " + geometricGoo.GetType().FullName + "\n";
                    continue;
                }

                // Untransformed geometry shares the single group "no_transformations". Other
                // geometry is grouped under the hash of its transformation set, so items with the
                // same set land in the same group.
                var name = "no_transformations";

                if( transformations != null && transformations.Count > 0 )
                    name = RhTransformUtilities.GetTransformListHashCode( transformations ).ToString();

                if( !b.AddGeometry( geo, name, material ) )
                    report += "Could not add object of type " + geo.GetType().FullName + "\n";

                // Only transformed groups get transformations. A group name that recurs has its
                // transformations set again on each item.
                if( transformations == null || transformations.Count <= 0 )
                    continue;

                b.SetTransformationsForGroup( name, transformations );
            }

            var asset = b.CreateAsset( false );
            IocContainer.Release( b );
            return asset;
        }

        public IAssetGeometry CreateHierarchicalGltfV2Asset( IGH_Param geometryParam,
            IGH_Param materialParam, out string report )
        {
            var sb = new StringBuilder();
            var dataSet = IterateParameterData( geometryParam, materialParam ).ToList();
            var b = IocContainer.Resolve<IRhHierarchicalGltfAssetBuilder>();

            foreach( var data in dataSet )
            {
                var name = data.Name;
                var geometricGoo = data.GeometricGoo;
                var material = data.Material;
                var transformations = data.Transformations;
                object geo = null;
                // When unwrapping fails, the builder is skipped for that item and the goo's own
                // type is reported, because geo is still null.
                if( !GhCasting.UnwrapObjectFromGrasshopper( geometricGoo, ref geo ) )
                    sb.AppendLine( "Could not add object of type " + geometricGoo.GetType().FullName );

                else if( !b.AddGeometry( geo, name, material, transformations ) )
                    sb.AppendLine( "Could not add object of type " + geo.GetType().FullName );
            }

            var asset = b.CreateAsset( false );
            IocContainer.Release( b );
            report = sb.ToString();
            return asset;
        }

        public IEnumerable<SdGhDisplayComponentUtilsIteratorData> IterateParameterData( IGH_Param geomParam,
            IGH_Param matParam )
        {
            // If either parameter is missing, the sequence is empty and both Create methods
            // produce an asset from an empty builder.
            if( geomParam == null || matParam == null )
                yield break;

            var geom = geomParam.VolatileData;
            var mat = matParam.VolatileData;

            // Flatten then Graft puts each material in its own branch so materials can be matched
            // per geometry branch. This changes the material parameter's volatile data in place.
            mat.Flatten( null );
            mat.Graft();
            var structures = new List<IGH_Structure> { geom, mat };

            // The first comparison depends on path counts. For example, 3 geometry paths against 5
            // material paths gives Smaller_or_Equal, while 6 against 5 gives Greater_Than. An
            // entry can be null when a structure has no data, which the as-cast and is-pattern
            // below tolerate.
            foreach( var dataPair in GhIterators.StructureDataIteratorReturnNullIfNoData( structures,
                geom.PathCount <= mat.PathCount
                    ? GH_DataComparison.Smaller_or_Equal
                    : GH_DataComparison.Greater_Than, GH_DataComparison.Greater_Than ) )
            {
                var values = dataPair.ToList();

                // Items that are not geometric goo yield nothing and are silently skipped, so they
                // never reach a report.
                var geometricGoo = values[0] as IGH_GeometricGoo;
                if( geometricGoo == null )
                    continue;

                IMaterial material = null;
                HashSet<Transform> transformations = null;
                string name = null;

                // Attribute values take precedence. The material parameter's item is used only
                // when the attributes supply no material.
                if( GhCasting.TryExtractHyperAttribute( values[0], out var attributes ) )
                {
                    if( GhCasting.TryGetMaterialFromAttributes( attributes, out var mat2, true ) )
                        material = mat2;
                    if( GhCasting.TryGetTransformFromAttributes( attributes, out var trf ) )
                        transformations = trf;
                    GH_String sName = null;
                    // Name stays null when the item carries no "name" attribute. The hierarchical
                    // builder receives that null as-is.
                    if( attributes.TryGetValue( "name", ref sName ) )
                        name = sName.Value;
                }

                if( material == null && values.Count > 1 && values[1] is MaterialGoo goo )
                    material = goo.Value;
                yield return new SdGhDisplayComponentUtilsIteratorData
                {
                    Name = name, Material = material, GeometricGoo = geometricGoo, Transformations = transformations
                };
            }

            // This second flatten runs only when the caller enumerates to the end; both Create
            // methods do so through ToList.
            mat.Flatten( null );
            yield break;
        }

        /// <summary>
        /// These services are set from outside and only readable inside the class. A null one fails
        /// at its first use.
        /// </summary>
        public IGhCasting GhCasting { private get; set; }
        public IGhIterators GhIterators { private get; set; }
        public IRhTransformUtilities RhTransformUtilities { private get; set; }
        public Common.Container.IIocContainer IocContainer { private get; set; }
    }
}
