/*
 * Declares a loader that reads a model stream of a given extension through Rhino into a data tree
 * of hyper goo, returning an error text and the materials it found. One overload also says whether
 * to scale using the current document.
 */
using System.Collections.Generic;
using System.IO;
using Grasshopper;
using Grasshopper.Kernel.Types;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Parameters;

namespace ElviDex.Public.Grasshopper.Import
{
  public interface IRhinoHeadlessDocumentLoader
  {
    IAttributeInclusionSettings AttributeInclusionSettings { get; }
    DataTree<IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, bool scaleUsingCurrentDocument, out string err, out List<GH_Material> outputMaterial);
    DataTree<IHyperGoo> LoadUsingRhino(Stream stream, string file_extension, out string err, out List<GH_Material> outputMaterial);
  }
}
