/*
 * Declares how typed pipeline data is read from a context and baked into a Rhino document.
 */
using Rhino;
using TalviRix.Pipeline;

namespace SdRhinoClient
{
    public interface IRhinoPlatformPipelineHelper
    {
        IPlatformPipelineDataCollectionGeneric<T> Get<T>(IPlatformPipelineDataContext context);
        bool Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context, RhinoDoc doc);
    }
}
