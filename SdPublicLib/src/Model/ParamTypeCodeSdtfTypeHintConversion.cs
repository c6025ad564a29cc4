/*
 * Turns a parameter type code into the type hint string written into sdTF data. The work is one
 * stateless switch with no shared state, so calls need no set order and return the same literal
 * for the same code.
 */
using System;

namespace ElviDex.Public.Model
{
  internal static class ParamTypeCodeSdtfTypeHintConversion
  {
    /// <summary>
    /// Maps numeric parameter type codes to type hint strings; the cases are matched on the integer
    /// value of the code.
    /// </summary>
    public static string GetSdtfTypehintFromParamTypeCode(ParamTypeCodes code)
    {
      // Each listed case returns a fixed string. For example, Integer gives "int32" and Number
      // gives "double", so integers and floating-point numbers keep separate hints.
      switch (code)
      {
        case ParamTypeCodes.Unknown:
          return "unknown";
        case ParamTypeCodes.Bool:
          return "boolean";
        case ParamTypeCodes.Integer:
          return "int32";
        case ParamTypeCodes.Number:
          return "double";
        case ParamTypeCodes.String:
          return "string";
        case ParamTypeCodes.Time:
          return "datetime";
        case ParamTypeCodes.Point:
          return "geometry.point3d";
        case ParamTypeCodes.Vector:
          return "geometry.vector3d";
        case ParamTypeCodes.Line:
          return "geometry.line";
        // Curve, Surface, Brep, Mesh and Subdiv get hints with the "rhino." prefix, while the
        // simpler shapes such as Line, Circle and Box use "geometry.".
        case ParamTypeCodes.Curve:
          return "rhino.curve";
        case ParamTypeCodes.Circle:
          return "geometry.circle";
        case ParamTypeCodes.Plane:
          return "geometry.plane";
        case ParamTypeCodes.Rectangle:
          return "geometry.rectangle";
        case ParamTypeCodes.Box:
          return "geometry.box";
        case ParamTypeCodes.Surface:
          return "rhino.surface";
        case ParamTypeCodes.Brep:
          return "rhino.brep";
        case ParamTypeCodes.Mesh:
          return "rhino.mesh";
        case ParamTypeCodes.Color:
          return "color";
        case ParamTypeCodes.Domain:
          return "geometry.interval";
        case ParamTypeCodes.Domain2D:
          return "geometry.interval2";
        case ParamTypeCodes.Bitmap:
          return "image";
        case ParamTypeCodes.Subdiv:
          return "rhino.subd";
        // Any unlisted code throws instead of falling back to "unknown"; only code 0 yields
        // "unknown".
        default:
          // String concatenation prints the enum by name, or as a bare number when the value has
          // no named member.
          throw new NotImplementedException("The GhTypeCode "+code +" does not have a corresponding Sdtf TypeHint");
      }
    }
  }
}
