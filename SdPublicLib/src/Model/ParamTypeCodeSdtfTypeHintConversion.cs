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
      switch ((int)code)
      {
        case 000:
          return "unknown";
        case 101:
          return "boolean";
        case 104:
          return "int32";
        case 105:
          return "double";
        case 106:
          return "string";
        case 116:
          return "datetime";
        case 201:
          return "geometry.point3d";
        case 202:
          return "geometry.vector3d";
        case 203:
          return "geometry.line";
        case 204:
          return "rhino.curve";
        case 205:
          return "geometry.circle";
        case 206:
          return "geometry.plane";
        case 207:
          return "geometry.rectangle";
        case 208:
          return "geometry.box";
        case 209:
          return "rhino.surface";
        case 210:
          return "rhino.brep";
        case 211:
          return "rhino.mesh";
        case 117:
          return "color";
        case 118:
          return "geometry.interval";
        case 119:
          return "geometry.interval2";
        case 120:
          return "image";
        case 212:
          return "rhino.subd";
        // Any unlisted code throws instead of falling back to "unknown"; only code 0 yields
        // "unknown".
        default:
          throw new NotImplementedException("The GhTypeCode "+code +" does not have a corresponding Sdtf TypeHint");
      }
    }
  }
}
