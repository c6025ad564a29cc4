using System;
using Rhino.Geometry;

namespace SdRhCommon3dmLib
{
    public interface IRhCommon3dmConverter
    {
        bool IsRCommonObject(object obj);
        bool IsR3dmObject(object obj);
        bool IsR3dmType(Type type);
        object ConvertObjectToR3dm(object obj);
        object ConvertObjectToRhinoCommon(object obj);
    }

    /// <summary>
    /// Converts between the RhinoCommon and the rhino3dm geometry models. This build has one
    /// geometry model: the Rhino stand-in's Rhino.Geometry types serve as both, so both
    /// conversions hand back their argument, and the type checks test for the stand-in's geometry
    /// types.
    /// </summary>
    public class RhCommon3dmConverterSingleton : IRhCommon3dmConverter
    {
        public bool IsR3dmType(Type type)
        {
            return type != null && type.Assembly == typeof(GeometryBase).Assembly
                && type.Namespace == typeof(GeometryBase).Namespace && !type.IsEnum;
        }

        public bool IsR3dmObject(object obj)
        {
            return obj != null && IsR3dmType(obj.GetType());
        }

        public bool IsRCommonObject(object obj)
        {
            return IsR3dmObject(obj);
        }

        public object ConvertObjectToR3dm(object obj)
        {
            return obj;
        }

        public object ConvertObjectToRhinoCommon(object obj)
        {
            return obj;
        }
    }
}
