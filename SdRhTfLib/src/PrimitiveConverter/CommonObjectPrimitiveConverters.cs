/*
 * Converts RhinoCommon geometry objects to and from JSON through RhinoCommon's own serialization.
 * A generic base class does all the work, and each subclass only fixes the geometry type and the
 * single type hint name it answers to. Writing serializes the object to JSON text and parses that
 * text into a token. Reading turns the token back into compact text, hands it to
 * CommonObject.FromJSON and casts the result to the subclass's type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.Rhino.SdDtf.PrimitiveConverter
{
    /// <summary>
    /// Geometry of the rhino.* hints, written as RhinoCommon's own JSON serialization of the object
    /// (CommonObject.ToJSON) and read back with CommonObject.FromJSON.
    /// </summary>
    public abstract class CommonObjectPrimitiveConverter<T> : PrimitiveConverter<T> where T : CommonObject
    {
        /// <summary>
        /// The cast throws InvalidCastException when the object is not a T. The text from ToJSON is
        /// parsed so that it nests as JSON structure rather than as one quoted string; default
        /// SerializationOptions are used.
        /// </summary>
        public override JToken ToJson(object rhinoObject) => JToken.Parse(((T)rhinoObject).ToJSON(new SerializationOptions()));

        /// <summary>
        /// Formatting.None drops indentation before FromJSON parses the text. The cast fails with
        /// InvalidCastException if the JSON holds a different CommonObject type, and passes a null
        /// from FromJSON through as null.
        /// </summary>
        public override object FromJson(JToken data_token) => (T)CommonObject.FromJSON(data_token.ToString(Formatting.None));
    }

    /// <summary>
    /// Because the cast is to the base type, any type derived from Curve also passes through this
    /// converter.
    /// </summary>
    public class CurvePrimitiveConverter : CommonObjectPrimitiveConverter<Curve>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "rhino.curve" };
    }

    public class SurfacePrimitiveConverter : CommonObjectPrimitiveConverter<Surface>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "rhino.surface" };
    }

    public class BrepPrimitiveConverter : CommonObjectPrimitiveConverter<Brep>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "rhino.brep" };
    }

    public class MeshPrimitiveConverter : CommonObjectPrimitiveConverter<Mesh>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "rhino.mesh" };
    }

    public class SubDPrimitiveConverter : CommonObjectPrimitiveConverter<SubD>
    {
        public override IEnumerable<string> SupportedTypeHintNames => new List<string>() { "rhino.subd" };
    }
}
