/*
 * Imports geometry from a file stream through a headless Rhino document and turns it into a
 * Grasshopper data tree plus a material list running in parallel with the tree. LoadUsingRhino
 * copies the stream to a temporary file, imports that file, and hands the document objects to
 * CollectGeometryAndMaterials. ExplodeBlock walks block instances recursively and wraps each leaf
 * in an ExplodedBlockObject. That object carries the accumulated transform, the $-joined nested
 * block and layer names, and a parent chain for attribute lookups. Each leaf becomes a transformed
 * geometry copy with attributes, filed into one branch per distinct material hash.
 */
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Grasshopper.Utilities;
using ElviDex.Public.Rhino.Material;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.Public.Grasshopper.Import
{
    /// <summary>
    /// A linked node pairing an object with its chain of enclosing block instances; a top-level
    /// object's node has a null Parent.
    /// </summary>
    internal class RhObjectParentHierarchy : IRhObjectParentHierarchy
    {
        public RhinoObject Object { get; set; }

        public IRhObjectParentHierarchy Parent { get; set; }
    }

    /// <summary>
    /// One object reached while exploding blocks, together with the state accumulated from every
    /// instance that encloses it.
    /// </summary>
    internal class ExplodedBlockObject
    {
        public ExplodedBlockObject(RhinoObject rhinoObject, ExplodedBlockObject parent = null)
        {
            RhinoObject = rhinoObject;
            // The parent becomes a hierarchy node holding the parent's object and its own chain.
            // For an object two blocks deep, Parent links the inner instance, then the outer
            // instance.
            Parent = parent?.MakeParent();
            if (rhinoObject is InstanceObject blockObject)
            {
                // The composition is parent times instance transform, so the child placement is
                // applied first and the parent's after it; a top-level block uses its own
                // InstanceXform.
                Transform = parent == null ? blockObject.InstanceXform : Transform.Multiply(parent.Transform, blockObject.InstanceXform);
                // Names join with $ from outermost to innermost. For example, definition A holding
                // an instance of B gives A$B for the objects inside B.
                NestedBlockDefinitionName = parent == null ? blockObject.InstanceDefinition.Name : $"{parent.NestedBlockDefinitionName}${blockObject.InstanceDefinition.Name}";
                NestedBlockInstanceName = parent == null ? rhinoObject.Name : $"{parent.NestedBlockInstanceName}${rhinoObject.Name}";
                NestedLayerName = parent == null ? GetLayer(rhinoObject).Name : $"{parent.NestedLayerName}${GetLayer(rhinoObject).Name}";
                return;
            }
            // A non-block object takes its parent's transform and names unchanged. At top level it
            // gets the identity transform and null names, so no reserved user keys are written for
            // it later.
            Transform = parent == null ? Transform.Identity : parent.Transform;
            NestedBlockInstanceName = parent?.NestedBlockInstanceName;
            NestedBlockDefinitionName = parent?.NestedBlockDefinitionName;
            NestedLayerName = parent?.NestedLayerName;
        }

        private Layer GetLayer(RhinoObject geo)
        {
            var rhDoc = geo.Document;
            // A negative layer index returns null instead of indexing the layer table.
            if (geo.Attributes.LayerIndex < 0) return null;
            var l = rhDoc.Layers[geo.Attributes.LayerIndex];
            return l;
        }

        private IRhObjectParentHierarchy MakeParent()
        {
            return new RhObjectParentHierarchy
            {
                Object = RhinoObject,
                Parent = Parent
            };
        }

        public IRhObjectParentHierarchy Parent { get; private set; }
        public RhinoObject RhinoObject { get; private set; }
        public Transform Transform { get; private set; }
        public string NestedBlockDefinitionName { get; private set; }
        public string NestedBlockInstanceName { get; private set; }
        public string NestedLayerName { get; private set; }
    }

    public class RhinoHeadlessDocumentLoaderSingleton : IRhinoHeadlessDocumentLoader
    {
        private IAttributeInclusionSettings _AttributeInclusionSettings;

        /// <summary>
        /// The settings are created on first read through SdCommonComponentsFactory, so that
        /// factory must be set before the first load. Every listed attribute is included, with
        /// UserTextPriority turned off.
        /// </summary>
        public IAttributeInclusionSettings AttributeInclusionSettings
        {
            get
            {
                if (_AttributeInclusionSettings == null)
                {
                    _AttributeInclusionSettings = SdCommonComponentsFactory.CreateAttributeInclusionSettings();
                    _AttributeInclusionSettings.Layer = true;
                    _AttributeInclusionSettings.Material = true;
                    _AttributeInclusionSettings.Name = true;
                    _AttributeInclusionSettings.ObjectColor = true;
                    _AttributeInclusionSettings.PlotColor = true;
                    _AttributeInclusionSettings.PlotWeight = true;
                    _AttributeInclusionSettings.UserText = true;
                    _AttributeInclusionSettings.UserTextPriority = false;
                }
                return _AttributeInclusionSettings;
            }
        }

        /// <summary>
        /// Collaborators are injected through setters with private getters. A load that reaches one
        /// of them while it is unset fails with a NullReferenceException.
        /// </summary>
        public IRhObjectAttributeReader AttributeReader { private get; set; }
        public IRhObjectAttributeConverter RhObjectAttributeConverter { private get; set; }
        public IHyperGooUtils HyperGooUtils { private get; set; }
        public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }
        public IGhCasting GhCasting { private get; set; }
        public IRhMaterialFactory RhMaterialFactory { private get; set; }
        public IReservedAttributeKeys ReservedAttributeKeys { private get; set; }

        /// <summary>
        /// Fills both outputs in step. The k-th distinct material is appended at list index k, and
        /// its items go to branch k: path {k} for k of 1 or more, and the tree's first path for k
        /// equal to 0.
        /// </summary>
        private void CollectGeometryAndMaterials(IEnumerable<RhinoObject> geometries, out DataTree<Parameters.IHyperGoo> outputGeometry, out List<GH_Material> materialsPerBranch)
        {
            outputGeometry = new DataTree<Parameters.IHyperGoo>();
            materialsPerBranch = new List<GH_Material>();
            var materialMap = new Dictionary<int, GH_Path>();

            foreach (RhinoObject ro in geometries)
            {
                foreach (var expObj in ExplodeBlock(new ExplodedBlockObject(ro)))
                {
                    // The geometry is duplicated before transforming, so the definition's own
                    // geometry in the document is not moved.
                    global::Rhino.Geometry.GeometryBase geo = expObj.RhinoObject.Geometry.Duplicate();
                    geo.Transform(expObj.Transform);

                    IGH_Goo goo = null;
                    GhCasting.WrapObjectForGrasshopper(geo, ref goo);
                    // Objects that cannot be wrapped for Grasshopper are dropped without an error.
                    if (goo != null)
                    {
                        global::Rhino.Display.DisplayMaterial displayMaterial;
                        // A non-default render material takes precedence; otherwise the display
                        // material is built from the color read for the object and its parent
                        // chain.
                        if (!AttributeReader.UsesDefaultRenderMaterial(expObj.RhinoObject, expObj.Parent, out var renderMaterial))
                        {
                            displayMaterial = AttributeReader.CreateDisplayMaterialFromRenderMaterial(renderMaterial);
                        }
                        else
                        {
                            var clr = AttributeReader.ReadColor(expObj.RhinoObject, expObj.Parent);
                            displayMaterial = new global::Rhino.Display.DisplayMaterial(clr);
                        }

                        var gh_displayMaterial = new GH_Material(displayMaterial);

                        var attributes = RhObjectAttributeConverter.ConvertRhinoObjectAttributesToSdObjectAttributes(expObj.RhinoObject, AttributeInclusionSettings,expObj.Parent);
                        // handling the case of rhino blocks
                        if (!string.IsNullOrEmpty(expObj.NestedBlockDefinitionName))
                        {
                            // Block context is written under reserved user-dictionary keys only
                            // when present, so top-level objects carry none of these keys and an
                            // identity transform is never stored.
                            attributes.UserDictionary[ReservedAttributeKeys.NestedBlockDefinitionName] = expObj.NestedBlockDefinitionName;
                        }
                        if( !string.IsNullOrEmpty(expObj.NestedBlockInstanceName))
                        {
                            attributes.UserDictionary[ReservedAttributeKeys.NestedBlockInstanceName] = expObj.NestedBlockInstanceName;
                        }
                        if (!string.IsNullOrEmpty(expObj.NestedLayerName))
                        {
                            attributes.UserDictionary[ReservedAttributeKeys.NestedLayerName] = expObj.NestedLayerName;
                        }
                        if (!expObj.Transform.IsIdentity)
                        {
                            attributes.UserDictionary[ReservedAttributeKeys.Transform] = expObj.Transform;
                        }

                        Parameters.IHyperGoo hyperGoo = null;
                        if (HyperGooUtils.TryCreateHyperGoo(goo, attributes, out hyperGoo))
                        {
                            // Items are grouped by the hash code of the material built from the
                            // display material, so objects whose materials hash alike share one
                            // branch.
                            var key = RhMaterialFactory.CreateFromRhinoDisplayMaterial(displayMaterial).GetHashCode();

                            if (!materialMap.ContainsKey(key))
                            {
                                // Trace: the first material goes into the empty tree's only path.
                                // The second distinct material sees Count 1 and goes to path {1},
                                // and the third goes to {2}, keeping list index and branch number
                                // equal.
                                if (materialsPerBranch.Count > 0)
                                {
                                    var newBranch = new GH_Path(materialsPerBranch.Count);
                                    outputGeometry.EnsurePath(newBranch);
                                    outputGeometry.Add(hyperGoo, newBranch);
                                    materialMap[key] = newBranch;
                                }
                                else
                                {
                                    outputGeometry.Add(hyperGoo);
                                    materialMap[key] = outputGeometry.Paths[0];
                                }
                                // A material is appended only for a new key, so the list has one
                                // entry per branch.
                                materialsPerBranch.Add(gh_displayMaterial);
                            }
                            else
                            {
                                var path = materialMap[key];
                                outputGeometry.Add(hyperGoo, path);
                            }
                        }
                    }
                    
                }
                
            }
        }

        /// <summary>
        /// A lazy iterator. A non-block object yields itself, while a block yields its leaves but
        /// never the instance object itself. Nested instances recurse with the current object as
        /// parent, so transforms and names accumulate down the chain.
        /// </summary>
        private IEnumerable<ExplodedBlockObject> ExplodeBlock(ExplodedBlockObject expObj)
        {
            if (!(expObj.RhinoObject is InstanceObject blockObject)  )
            {
                yield return expObj;
            }
            else
            {
                var geos = blockObject.InstanceDefinition.GetObjects();
                foreach (var g in geos)
                {
                    if (g is InstanceObject obj)
                    {
                        var tmp = ExplodeBlock(new ExplodedBlockObject(obj, expObj));
                        foreach (var t in tmp)
                        {
                            yield return t;
                        }
                    }
                    else
                    {
                        yield return new ExplodedBlockObject(g, expObj);
                    }
                }
            }

        }

        private List<RhinoObject> GetBlockGeometries(InstanceObject block, Transform xform = new Transform())
        {
            var outputGeo = new List<RhinoObject>();

            InstanceDefinition instObj = block.InstanceDefinition;
            if (xform.IsZero) xform = block.InstanceXform;
            else xform *= block.InstanceXform;

            foreach (global::Rhino.DocObjects.RhinoObject geo in instObj.GetObjects())
            {
                if (geo is InstanceObject blockObj)
                {
                    var tmp = GetBlockGeometries(blockObj, xform);
                    outputGeo.AddRange(tmp);
                }
                else
                {
                    var g = geo.Geometry.Duplicate();
                    g.Transform(xform);
                    outputGeo.Add(geo);
                }
            }

            return outputGeo;
        }

        /// <summary>
        /// Returns null with err set when writing the temp file or the Rhino import fails. On
        /// success err stays empty and outputMaterial lines up index for index with the tree's
        /// branches.
        /// </summary>
        public DataTree<Parameters.IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, bool scaleUsingCurrentDocument
            , out string err, out List<GH_Material> outputMaterial)
        {
            err = "";
            outputMaterial = new List<GH_Material>();

            using (var tempFile = new TempFileReader(file_extension))
            {
                // We need to write the contents of the stream to
                // a temp file as rhino.net only loads files and
                // streams of rhino archive files
                var written = tempFile.WriteToFile(stream);

                // WriteToFile either returns true or throws, so a failing copy surfaces as an
                // exception rather than through err.
                if (!written || tempFile.FilePath == null)
                {
                    err = "Failed to write the stream to a file";
                    return null;
                }

                // The headless document is disposed when this block exits; the returned items hold
                // duplicated geometry, not the document's objects.
                using (var doc = RhinoDoc.CreateHeadless(null))
                {
                    // FE/BE authors might decide to create
                    // point/vector parameters with units = None
                    // which will effectively disable the scaling
                    if (scaleUsingCurrentDocument)
                    {
                        // With the flag set, the headless document adopts the active document's
                        // model unit system before anything is imported.
                        doc.AdjustModelUnitSystem(RhinoDoc.ActiveDoc.ModelUnitSystem, true);
                    }

                    var imported = doc.Import(tempFile.FilePath);
                    if (!imported)
                    {
                        err = "Failed to import the file using Rhino";
                        return null;
                    }

                    // doc.Objects is enumerated here, while the headless document is still open.
                    CollectGeometryAndMaterials(doc.Objects, out var geo, out outputMaterial);
                    return geo;
                }
            }
        }

        /// <summary>
        /// This overload never adjusts the headless document to the active document's units.
        /// </summary>
        public DataTree<Parameters.IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, out string err, out List<GH_Material> outputMaterial)
        {
            return LoadUsingRhino(stream, file_extension, false, out err, out outputMaterial);
        }
    }

    /// <summary>
    /// This class allows us to create a temporary
    /// file that will be automatically destroyed
    /// when the using() exits, for easier and safer
    /// handling of temp files and their access.
    /// </summary>
    class TempFileReader : IDisposable
    {
        private bool disposed;

        /// <summary>
        /// Set to null once the instance is disposed.
        /// </summary>
        public string FilePath { get; private set; }

        public TempFileReader(string extension)
        {
            // Replaces the extension of a system temp file name so the imported file carries the
            // requested extension; the argument is expected without its leading dot.
            var filepath = Path.ChangeExtension(Path.GetTempFileName(), "." + extension);

            if (String.IsNullOrEmpty(filepath))
                throw new ArgumentNullException("path not found");

            FilePath = filepath;
        }

        /// <summary>
        /// Opens a FileStream to this temp file, and
        /// copies the contents of the given stream to
        /// the FileStream. Returns true if successful.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public bool WriteToFile(Stream stream)
        {
            // OpenOrCreate opens the path when it already exists and writes from its start.
            using (var fs = new FileStream(FilePath, FileMode.OpenOrCreate))
            {
                stream.CopyTo(fs);
                fs.Flush();

                return true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Repeated calls return early. Deletion errors are swallowed, and FilePath is cleared
        /// either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            // if you need thread safety, use a lock around these
            // operations, as well as in your methods that use the resource
            if (disposing && FilePath != null)
            {
                try
                {
                    File.Delete(FilePath);
                }
                catch
                {
                    // might throw because of concurrency, file-locking, etc
                }
                FilePath = null;
            }

            disposed = true;
        }
    }
}
