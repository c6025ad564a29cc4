/*
 * Connects the platform pipeline interface to Rhino. Baking and typed reads go to an injected
 * helper, messages go to the Rhino command line, and ClientId is a fixed string.
 */
using Rhino;
using Rhino.Geometry;
using ElviDex.Common.Container.Attributes;
using TalviRix.Models;
using TalviRix.Pipeline;
using System;

namespace SdRhinoClient
{
  [SingletonComponent]
  public class RhinoPlatformPipelineSingleton : IPlatformPipeline
  {
    #region Inject Fields
    /// <summary>
    /// Set once by the constructor; every Bake&lt;T&gt; and Get&lt;T&gt; call goes through it.
    /// </summary>
    private IRhinoPlatformPipelineHelper PlatformPipelineHelper;
		#endregion

    public RhinoPlatformPipelineSingleton(IRhinoPlatformPipelineHelper helper)
    {
      PlatformPipelineHelper = helper;
    }

    public string ClientId { get => "DFDCE6AA-339B-4FBC-A5B6-F57F69BB40B7"; }

    public bool Bake(IPlatformPipelineDataCollectionUntyped untypedCollection, IPlatformPipelineDataContext context)
    {
      throw new NotImplementedException();
    }

    public bool Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context = null)
    { 
			// Read at call time, so baking targets whichever document is active when Bake<T> runs;
			// ActiveDoc can be null when no document is open.
			var doc = RhinoDoc.ActiveDoc;
      return PlatformPipelineHelper.Bake(typedCollection, context, doc);
    }

    public IPlatformPipelineDataCollectionUntyped Get(IPlatformPipelineDataContext context)
    {
      throw new NotImplementedException();
    }

    public IPlatformPipelineDataCollectionGeneric<T> Get<T>(IPlatformPipelineDataContext context)
    {
      // No support check runs first; the helper alone decides what comes back for the context.
      return PlatformPipelineHelper.Get<T>(context);
    }

    public bool IsTypeSupportedForBake(IPlatformPipelineDataContext context)
    {
      throw new NotImplementedException();
    }

    public bool IsTypeSupportedForBake<T>(IPlatformPipelineDataContext context = null)
    {
      throw new NotImplementedException();
    }

    public bool IsTypeSupportedForGet(IPlatformPipelineDataContext context)
    {
      throw new NotImplementedException();
    }

    public bool IsTypeSupportedForGet<T>(IPlatformPipelineDataContext context = null)
    {
      throw new NotImplementedException();
    }

    public bool PrintMessage(string message)
    {
			RhinoApp.WriteLine(message);
			// Always reports success, since WriteLine returns nothing to check.
			return true;
    }
  }
}
