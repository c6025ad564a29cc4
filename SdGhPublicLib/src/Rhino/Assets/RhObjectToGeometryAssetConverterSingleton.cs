/*
 * Turns a list of Rhino objects into one geometry asset. Block instances are first flattened,
 * recursively, into a map from each object's Id to the object and the set of world transforms it
 * appears under. Each entry then gets an optional material, either from user text or from the
 * Rhino material. Its render meshes are passed to a builder resolved from the container, and the
 * raw geometry is tried only if no mesh was accepted. Transform sets are attached by group name,
 * and skipped objects are reported through the messages list. The three injected properties must
 * be set before conversion, and the builder is resolved and released within each call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using ElviDex.Common.Container;
using ElviDex.Public.Assets;
using ElviDex.Public.Extensions;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Material;

namespace ElviDex.Public.Rhino.Assets
{
    /// <summary>
    /// Implementation of <see cref=" IRhObjectToGeometryAssetConverter"/>.
    /// </summary>
    public class RhObjectToGeometryAssetConverterSingleton : IRhObjectToGeometryAssetConverter
    {
        /// <summary>
        /// Used without a null check to resolve one builder per conversion call and to release it
        /// once the asset has been created.
        /// </summary>
        public IIocContainer IocContainer { private get; set; }

        /// <summary>
        /// Only consulted when the material comes from the Rhino material rather than from user
        /// text.
        /// </summary>
        public IRhMaterialFactory RhMaterialFactory { private get; set; }

        /// <summary>
        /// Builds the material from the colour and user-text values gathered in
        /// GetMaterialFromRhinoObjectUserText.
        /// </summary>
        public IMaterialFactory MaterialFactory { private get; set; }

        /// <summary>
        /// Utility method to extract a double from the user text of a Rhino object. If no custom value is found, the default value is returned.
        /// </summary>
        /// <param name="att">The attributes of the Rhino object</param>
        /// <param name="key">The key of the value to search</param>
        /// <param name="defaultValue">The default value to use if the key is not found</param>
        /// <returns>The converted value or the default value if the key is not found or the value could not be converted.</returns>
        private double GetDoubleFromRhinoObjectUserText(ObjectAttributes att, string key, double defaultValue)
        {
            // The key is tried as given, then lower case, upper case and capitalized; "metalness"
            // is looked up as "metalness", "metalness", "METALNESS" and "Metalness". The last form
            // takes the first character, so the key must not be empty.
            var strVal = att.GetUserString(key);
            if (strVal == null || strVal.Length == 0)
                strVal = att.GetUserString(key.ToLowerInvariant());
            if (strVal == null || strVal.Length == 0)
                strVal = att.GetUserString(key.ToUpperInvariant());
            if (strVal == null || strVal.Length == 0)
                strVal = att.GetUserString(key.Substring(0, 1).ToUpperInvariant() + key.Substring(1).ToLowerInvariant());
            // An empty user string counts the same as a missing one and falls through to the next
            // spelling, and finally to the default.
            if (strVal == null || strVal.Length == 0)
                return defaultValue;

            // Parsing tries the invariant culture first, then the current culture, so "0.5" reads
            // the same on every system. Unparsable text yields the default.
            var converted = double.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out double result)
                || double.TryParse(strVal, out result);
            if(converted)
                return result;

            // Reached when neither culture parses the text, e.g. "abc" with default 0 returns 0.
            return defaultValue;
        }

        /// <summary>
        /// Gets the <see cref="IMaterial"/> from the information stored in the user texts of the Rhino object. 
        /// </summary>
        /// <param name="rhinoObject">The Rhino object</param>
        /// <param name="flatShading">Boolean to toggle wether the geometry shows flat shading</param>
        /// <returns>The IMaterial representation of the Rhino material or <c>null</c>, if the object is known not to have one.</returns>
        private IMaterial GetMaterialFromRhinoObjectUserText(RhinoObject rhinoObject, bool flatShading)
        {
            var att = rhinoObject.Attributes;

            //Check for possibly subobject-override
            if (att.GetUserString("ignorematerial") != null)
                return null;

            // White remains the colour for any colour source not matched below.
            var matCol = Color.White;
            if (att.ColorSource == ObjectColorSource.ColorFromObject)
                matCol = att.ObjectColor;
            else if (att.ColorSource == ObjectColorSource.ColorFromLayer || att.ColorSource == ObjectColorSource.ColorFromParent)
                matCol = rhinoObject.Document.Layers[att.LayerIndex].Color;
            else if (att.ColorSource == ObjectColorSource.ColorFromMaterial)
                matCol = rhinoObject.GetMaterial(true).DiffuseColor;

            // Defaults apply when a key is missing or unparsable: metalness 0, roughness 1,
            // transparency 0.
            var metalness = GetDoubleFromRhinoObjectUserText(att, "metalness", 0d);
            var roughness = GetDoubleFromRhinoObjectUserText(att, "roughness", 1d);
            var transp = GetDoubleFromRhinoObjectUserText(att, "transparency", 0d);
            // Passed through verbatim and may be null.
            var bitmapTex = att.GetUserString("bitmaptexture");

            var metalTexture = att.GetUserString("metalnesstexture");
            // Only one texture goes to the factory; roughnesstexture is used only when
            // metalnesstexture is absent or empty.
            if (metalTexture == null || metalTexture.Length == 0)
                metalTexture= att.GetUserString("roughnesstexture");


            var mat = MaterialFactory.Create(matCol, metalness, roughness, transp, bitmapTex, metalTexture, flatShading);
                
            return mat;
        }
        

        /// <summary>
        /// Flags select the builder and what is kept on meshes; messages is replaced by a new list
        /// when null, so callers always get a list back through the ref.
        /// </summary>
        public IAssetGeometry CreateGeometryAssetFromRhinoObjects(List<RhinoObject> rhinoObjects, bool bExportMaterial, bool bMaterialSourceIsMaterial, bool bExportNormals, bool bExportTextureCoordinates, bool bExportVertexColors, bool bUseObjectNames, bool bUseGltfv1Extension, bool bUseGltfv2, bool bSkipPartiallySupportedObjects, ref List<string> messages)
        {
            if (messages == null)
                messages = new List<string>();

            // Keyed by object Id, so an object reached through several blocks is handled once with
            // all its transforms.
            var repeatingObjects = new Dictionary<Guid, Tuple<RhinoObject, HashSet<Transform>>>();
            GetRepeatingObjectsRecursive(rhinoObjects, Transform.Identity, repeatingObjects);


            

            IRhGeometryAssetBuilderBase geomBuilder = null;
            // The generic glTF builder is used when v2 is requested or the v1 extension is not;
            // only v2 off with the extension on selects the other builder.
            if(bUseGltfv2 || !bUseGltfv1Extension)
            {
                geomBuilder = IocContainer.Resolve<IRhGltfGenericGeometryAssetBuilder>();
            }
            else
            {
                geomBuilder = IocContainer.Resolve<IRhSdgtfGltfGeometryAssetBuilder>();
            }
            

            foreach (var obj in repeatingObjects)
            {
                var rhinoObject = obj.Value.Item1;
                var objTransforms = obj.Value.Item2;
                // A single identity transform means the object occurs once, untransformed, and is
                // treated as plain geometry; an object appearing once inside a moved block keeps
                // its set.
                if (objTransforms.Count == 1 && objTransforms.Contains(Transform.Identity))
                    objTransforms = null;

                string objName = bUseObjectNames && !string.IsNullOrEmpty(rhinoObject.Name) ? rhinoObject.Name : "";

                if(objTransforms != null && objTransforms.Count >= 1)
                {
                    // Transformed objects are renamed so the builder can group them, e.g.
                    // "Chair_<hash>" or "TransformationGroup_<hash>" when unnamed, the suffix
                    // being the hash code of the transform set instance.
                    string importName = string.Format("{0}_{1}", string.IsNullOrEmpty(objName) ? "TransformationGroup" : objName, objTransforms.GetHashCode().ToString());
                    if(objName.Length > 0)
                        messages.Add(string.Format("Object {0}: Export using name {1} instead of {2} due to transformations", rhinoObject.Id.ToString(), importName, objName));

                    objName = importName;
                }

                IMaterial rhMaterial = null;
                if (bExportMaterial)
                {
                    var materialSourceIsMat = bMaterialSourceIsMaterial;
                    var objCol = Color.LightGray;
                    // An object whose colour comes from its material switches to the
                    // Rhino-material route even when the caller asked for the other source.
                    if (!materialSourceIsMat)
                    {
                        var att = rhinoObject.Attributes;
                        if (att.ColorSource == ObjectColorSource.ColorFromObject)
                            objCol = att.ObjectColor;
                        else if (att.ColorSource == ObjectColorSource.ColorFromLayer || att.ColorSource == ObjectColorSource.ColorFromParent)
                            objCol = rhinoObject.Document.Layers[att.LayerIndex].Color;
                        else if (att.ColorSource == ObjectColorSource.ColorFromMaterial)
                            materialSourceIsMat = true;
                    }

                    if (!materialSourceIsMat)
                    {
                        // flatShading is the inverse of exporting normals, so exports without
                        // normals get flat-shaded materials.
                        rhMaterial = GetMaterialFromRhinoObjectUserText(rhinoObject, !bExportNormals);
                    }
                    else
                    {
                        var displayMat = new global::Rhino.Display.DisplayMaterial(rhinoObject.GetMaterial(true));

                        rhMaterial = RhMaterialFactory.CreateFromRhinoDisplayMaterial(displayMat, !bExportNormals);
                    }
                }

                // Set once the builder accepts at least one mesh; it decides whether the
                // raw-geometry fallback runs.
                bool success = false;


                if(!success)
                {
                    // Stays empty for objects that are neither meshes nor render-meshable, which
                    // leaves success false and leads to the fallback below.
                    Mesh[] rhMeshes = new Mesh[0];
                    if(rhinoObject is MeshObject)
                    {
                        // A duplicate is used so clearing texture, colour and normal data below
                        // does not alter the mesh held by the document object.
                        rhMeshes = new Mesh[] { ((MeshObject)rhinoObject).MeshGeometry.DuplicateMesh() };
                    }
                    else if (rhinoObject.IsMeshable(MeshType.Render))
                    {
                        int meshcount = rhinoObject.MeshCount(MeshType.Render);
                        // Render meshes are generated only when none exist yet; with still zero
                        // meshes the object goes to the fallback.
                        if (meshcount == 0) { meshcount = rhinoObject.CreateMeshes(MeshType.Render, rhinoObject.GetRenderMeshParameters(), false); }
                        if (meshcount > 0)
                            rhMeshes = rhinoObject.GetMeshes(MeshType.Render); 
                    }
                    foreach (var rhMesh in rhMeshes)
                    {
                        if(!bExportTextureCoordinates)
                        {
                            if (rhMesh.HasTextureCoordinates())
                            {
                                rhMesh.ClearTextureData();
                            }
                        }

                        if(!bExportVertexColors)
                            rhMesh.VertexColors.Clear();

                        // Normals are recomputed when their count does not match the vertices,
                        // e.g. a mesh with 8 vertices but 0 normals.
                        if (bExportNormals && rhMesh.Normals.Count != rhMesh.Vertices.Count)
                            rhMesh.Normals.ComputeNormals();

                        if (!bExportNormals)
                            rhMesh.Normals.Clear();

                        // Meshes are added one by one under the same name and material; one
                        // acceptance is enough for success.
                        if (geomBuilder.AddGeometry(rhMesh, objName, rhMaterial))
                            success = true;
                    }
                    
                }

                    
                if (!success)
                {
                    // Unsupported geometry is reported and skipped without the generic "Skipped"
                    // message at the end of the loop.
                    if(!geomBuilder.IsSupportedGeometry(rhinoObject.Geometry))
                    {
                        messages.Add(string.Format("Object {0}: Skipped, unsupported object type {1}", rhinoObject.Id.ToString(), rhinoObject.Geometry.ObjectType.ToString()));
                        continue;
                    }

                    // These checks run only on request: the material check needs a material, and
                    // the transform check needs a transform set.
                    if (bSkipPartiallySupportedObjects)
                    {
                        if (rhMaterial != null && !geomBuilder.MaterialIsSupportedForGeometry(rhinoObject.Geometry))
                        {
                            messages.Add(string.Format("Object {0}: Skipped, export of material is not supported for objects of type {1}", rhinoObject.Id.ToString(), rhinoObject.Geometry.ObjectType.ToString()));
                            continue;
                        }

                        if (objTransforms != null && objTransforms.Count > 0 && !geomBuilder.TransformationIsSupportedForGeometry(rhinoObject.Geometry))
                        {
                            messages.Add(string.Format("Object {0}: Skipped, export of transformations is not supported for objects of type {1}", rhinoObject.Id.ToString(), rhinoObject.Geometry.ObjectType.ToString()));
                            continue;
                        }
                    }

                    if (geomBuilder.AddGeometry(rhinoObject.Geometry, objName, rhMaterial))
                    {
                        success = true;
                    }
                }

                // Transforms are attached after the geometry, by the group name built above, so
                // they apply to everything added under that name.
                if(success && objTransforms != null && objTransforms.Count > 0)
                {
                    geomBuilder.SetTransformationsForGroup(objName, objTransforms);
                }

                if(!success)
                    messages.Add(string.Format("Object {0}, Type {1}: Skipped", rhinoObject.Id.ToString(), rhinoObject.Geometry.ObjectType.ToString()));
            }

            // The builder is released only after CreateAsset, which receives the inverse of the v2
            // flag.
            var result = geomBuilder.CreateAsset(!bUseGltfv2);
            IocContainer.Release(geomBuilder);
            return result;
        }

        

        /// <summary>
        /// Instances are not recorded themselves; their definition objects are visited with the
        /// composed transform currentXform × InstanceXform. An object at top level and also in a
        /// block moved by 10 units gets the set {Identity, Move10}. A block nested in another
        /// composes outer × inner, and equal transforms collapse in the set.
        /// </summary>
        private void GetRepeatingObjectsRecursive(List<RhinoObject> objectList, Transform currentXform, Dictionary<System.Guid, Tuple<RhinoObject, HashSet<Transform>>> repeatingObjects )
        {
            foreach (var rhObj in objectList)
            {
                if (rhObj is InstanceObject)
                {
                    var instObj = (InstanceObject)rhObj;
                    var finalXform = Transform.Multiply(currentXform, instObj.InstanceXform);
                    var instDef = instObj.InstanceDefinition;
                    GetRepeatingObjectsRecursive(new List<RhinoObject>(instDef.GetObjects()), finalXform, repeatingObjects);
                }
                else if(!repeatingObjects.ContainsKey(rhObj.Id))
                {
                    // The first sighting creates the entry with the transform of that path; the
                    // top-level call passes Identity.
                    var transformHashSet = new HashSet<Transform>();
                    transformHashSet.Add(currentXform);
                    repeatingObjects.Add(rhObj.Id, new Tuple<RhinoObject, HashSet<Transform>>(rhObj, transformHashSet));
                }
                else
                {
                    // Later sightings of the same Id only add their transform.
                    repeatingObjects[rhObj.Id].Item2.Add(currentXform);
                }
            }
        }
    }
}
