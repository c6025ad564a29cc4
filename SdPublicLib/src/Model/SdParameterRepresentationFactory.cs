/*
 * Creates parameter representations for callers that hold only the factory interface. It takes no
 * state, and each call to Create returns a new SdParameterRepresentation built from exactly the
 * arguments it was given.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ElviDex.Public.Model
{


  /// <summary>
  /// The SdParameterRepresentationFactory class is used to create SdParameterRepresentation objects.
  /// </summary>
  public class SdParameterRepresentationFactory : ISdParameterRepresentationFactory
  {
    public SdParameterRepresentationFactory(){ }

    public ISdParameterRepresentation Create(Guid guid, Guid paramGroupGuid, string name, string description, ParamTypeCodes typeCode, string structure,
      Dictionary<string, object> settings,
      int paramUiIndex)
    {
      // Every argument is passed through unchanged and nothing is checked here, so a null name or
      // settings dictionary reaches the new object as given.
      return new SdParameterRepresentation(guid, paramGroupGuid, name, description, typeCode, structure, settings, paramUiIndex);
    }
  }
}
