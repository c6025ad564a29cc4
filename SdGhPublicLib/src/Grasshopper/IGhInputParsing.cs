using System.Collections.Generic;
using Grasshopper.Kernel;
using ElviDex.Public.Model;

namespace ElviDex.Public.Interfaces.Grasshopper.IO
{
  public interface IGhInputParsing
  {
    IDocumentPayload ReadGrasshopperDocumentMetadata(GH_Document doc);
  }

  /// <summary>
  /// A document object that describes the definition's inputs.
  /// </summary>
  public interface IGhSerializableInputInterface
  {
    List<ISdParameterRepresentation> GetSdParameters();
  }

  /// <summary>
  /// A document object that describes the definition's outputs.
  /// </summary>
  public interface IGhSerializableOutputInterface
  {
    List<ISdParameterRepresentation> GetSdParameters();
  }
}
