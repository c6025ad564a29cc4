using System.Collections.Generic;
using ElviDex.Public.Geometry;
using ElviDex.Public.Misc;
using Rhino.Collections;
using Rhino.Geometry;

namespace ElviDex.Public.Rhino.Misc
{
    public interface IRhTransformUtilities
    {
        IEnumerable<Transform> GetTransformationsFromDictionary(ArchivableDictionary dict);
        float[][] ConvertTransformationsToFloatArrays(IEnumerable<Transform> transforms);
        IBoundingBox EstimateBoundingBox(IEnumerable<Transform> transformations);
        int GetTransformHashCode(Transform x);
        int GetTransformListHashCode(IEnumerable<Transform> hs);
        /// <summary>
        /// Any comparer returned here must give equal hash codes for transforms it calls equal,
        /// because HashSet and Dictionary rely on that.
        /// </summary>
        IEqualityComparer<Transform> TransformEqualityComparer { get; }
    }

    public interface IRhSerializationUtilities : ISerializationUtilities
    {
    }
}
