/*
 * Translates between the geometry backend's parameter and output-chunk type enums and Grasshopper
 * parameter classes, in both directions. The constructor fills two lookup tables, and every other
 * method reads them. The creation methods find a type in a table, build it by reflection through
 * its parameterless constructor, and copy the name and description from the DTO. The DTO's
 * structure also sets the access for input parameters. The reverse queries check whether an
 * existing Grasshopper parameter fits a type hint or has an s-prefixed type name, and two helpers
 * wrap component input of any access mode into a GH_Structure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kernel = global::Grasshopper.Kernel;
using Data = global::Grasshopper.Kernel.Data;
using Types = global::Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Utilities
{
  /// <summary>
  /// Holds no state beyond the two maps, which are assigned only in InitMaps and only read
  /// afterwards.
  /// </summary>
  public class SdGhParamUtilsExtSingleton : ISdGhParamUtilsExt, ISdGhParamUtils
  {
    /// <summary>
    /// The maps must be filled here, before any other call, because every public method
    /// dereferences them and would throw a NullReferenceException if they were null.
    /// </summary>
    public SdGhParamUtilsExtSingleton()
    {
      InitMaps();
    }

    private void InitMaps()
    {
      // Gives one Grasshopper type per backend parameter type, and several keys share a type:
      // File, Int, Knob and sInteger all give Param_Integer, and ViewerCamera gives the bitmap
      // parameter. A ParameterTypeEnum value missing here makes CreateGhParameter(param) return
      // null.
      MapSdParameterTypeToGhParamType =
        new()
        {
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Bool,
            typeof(Kernel.Parameters.Param_Boolean)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Color,
            typeof(Kernel.Parameters.Param_Colour)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.File,
            typeof(Kernel.Parameters.Param_Integer)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Float,
            typeof(Kernel.Parameters.Param_Number)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Int,
            typeof(Kernel.Parameters.Param_Integer)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Knob,
            typeof(Kernel.Parameters.Param_Integer)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.ViewerCamera,
            typeof(Parameters.GrasshopperBitmapParam)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sBool,
            typeof(Kernel.Parameters.Param_Boolean)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sBox,
            typeof(Kernel.Parameters.Param_Box)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sBrep,
            typeof(Kernel.Parameters.Param_Brep)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sCircle,
            typeof(Kernel.Parameters.Param_Circle)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sColor,
            typeof(Kernel.Parameters.Param_Colour)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sCurve,
            typeof(Kernel.Parameters.Param_Curve)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sDomain,
            typeof(Kernel.Parameters.Param_Interval)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sDomain2D,
            typeof(Kernel.Parameters.Param_Interval2D)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sInteger,
            typeof(Kernel.Parameters.Param_Integer)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sLine,
            typeof(Kernel.Parameters.Param_Line)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sMesh,
            typeof(Kernel.Parameters.Param_Mesh)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sNumber,
            typeof(Kernel.Parameters.Param_Number)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sPlane,
            typeof(Kernel.Parameters.Param_Plane)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sPoint,
            typeof(Kernel.Parameters.Param_Point)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sRectangle,
            typeof(Kernel.Parameters.Param_Rectangle)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sString,
            typeof(Kernel.Parameters.Param_String)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sSubdiv,
            typeof(Kernel.Parameters.Param_SubD)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sSurface,
            typeof(Kernel.Parameters.Param_Surface)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sTime,
            typeof(Kernel.Parameters.Param_Time)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sTitleString,
            typeof(Kernel.Parameters.Param_String)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sMultilineString,
            typeof(Kernel.Parameters.Param_String)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.sVector,
            typeof(Kernel.Parameters.Param_Vector)
          },
          {
            SDK.GeometryBackend.DTO.ParameterTypeEnum.Time,
            typeof(Kernel.Parameters.Param_Time)
          },
        };

      // Each hint maps to an ordered list of accepted types. Special objects such as
      // GH_NumberSlider, GH_DialKnob, GH_Panel and GH_ValueList are never first in a list, so they
      // count as fitting sources but are never created. A hint absent from this map, such as
      // Unknown, creates nothing and fits no parameter.
      MapSdOutputChunkTypehintToGhParamType =
        new()
        {
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Bool,
            new List<Type>()
            {
              typeof(Kernel.Parameters.Param_Boolean),
              typeof(Kernel.Special.GH_BooleanToggle),
            }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Box,
            new List<Type>() { typeof(Kernel.Parameters.Param_Box) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Brep,
            new List<Type>() { typeof(Kernel.Parameters.Param_Brep) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Circle,
            new List<Type>() { typeof(Kernel.Parameters.Param_Circle) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Color,
            new List<Type>() { typeof(Kernel.Parameters.Param_Colour) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Curve,
            new List<Type>() { typeof(Kernel.Parameters.Param_Curve) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Datetime,
            new List<Type>() { typeof(Kernel.Parameters.Param_Time) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Domain,
            new List<Type>() { typeof(Kernel.Parameters.Param_Interval) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Domain2D,
            new List<Type>() { typeof(Kernel.Parameters.Param_Interval2D) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Double,
            new List<Type>()
            {
              typeof(Kernel.Parameters.Param_Number),
              typeof(Kernel.Parameters.Param_Integer),
              typeof(Kernel.Special.GH_NumberSlider),
              typeof(Kernel.Special.GH_DialKnob),
            }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Image,
            new List<Type>() { typeof(Parameters.GrasshopperBitmapParam) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Int32,
            new List<Type>()
            {
              typeof(Kernel.Parameters.Param_Integer),
              typeof(Kernel.Special.GH_NumberSlider),
              typeof(Kernel.Special.GH_DialKnob),
            }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Line,
            new List<Type>() { typeof(Kernel.Parameters.Param_Line) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Mesh,
            new List<Type>() { typeof(Kernel.Parameters.Param_Mesh) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Plane,
            new List<Type>() { typeof(Kernel.Parameters.Param_Plane) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Point3d,
            new List<Type>() { typeof(Kernel.Parameters.Param_Point) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Rectangle,
            new List<Type>() { typeof(Kernel.Parameters.Param_Rectangle) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.String,
            new List<Type>()
            {
              typeof(Kernel.Parameters.Param_String),
              typeof(Kernel.Special.GH_Panel),
              typeof(Kernel.Special.GH_ValueList)
            }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Subdiv,
            new List<Type>() { typeof(Kernel.Parameters.Param_SubD) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Surface,
            new List<Type>() { typeof(Kernel.Parameters.Param_Surface), typeof(Kernel.Parameters.Param_Brep) }
          },
          {
            SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Vector3d,
            new List<Type>() { typeof(Kernel.Parameters.Param_Vector) }
          },
        };
    }


    /// <summary>
    /// Creates a Grasshopper parameter using the name, type hint and tooltip provided in the output chunk.
    /// </summary>
    /// <returns>The Grasshopper parameter</returns>
    public Kernel.IGH_Param CreateGhParameter(SDK.GeometryBackend.DTO.GeometryBackendOutputChunkDto chunk)
    {
      // Delegates to the typehint overload; a hint that is missing from the map comes back as null
      // before any name is set.
      var param = CreateGhParameter(chunk.TypeHint);
      if (param == null)
        return null;

      // Name and NickName both get the chunk name, so the parameter shows the same text whichever
      // label the canvas displays.
      param.Name = chunk.Name;
      param.NickName = chunk.Name;

      // Description
      if (!string.IsNullOrEmpty(chunk.Tooltip))
        param.Description = chunk.Tooltip;

      // Without a tooltip the description stays at whatever the created type's constructor set.
      return param;
    }

    /// <summary>
    /// Returns null for a hint with no entry in the output map.
    /// </summary>
    public Kernel.IGH_Param CreateGhParameter(SDK.GeometryBackend.DTO.OutputChunkTypehintEnum typeHint)
    {
      if (!MapSdOutputChunkTypehintToGhParamType.ContainsKey(typeHint))
        return null;

      // Only the first type in the hint's list is ever created, so list order decides the result.
      // For example, Double creates Param_Number and Surface creates Param_Surface, not Param_Brep.
      // The later entries matter only for the compatibility check.
      Type type = MapSdOutputChunkTypehintToGhParamType[typeHint].First();

      // Checks for a parameterless constructor so that a type lacking one yields null instead of a
      // MissingMethodException from Activator.CreateInstance.
      var constructor = type.GetConstructor(Type.EmptyTypes);
      if (constructor == null)
        return null;

      // The as cast yields null rather than throwing if the created object is not an IGH_Param.
      return Activator.CreateInstance(type) as Kernel.IGH_Param;
    }

    public Kernel.IGH_Param CreateGhParameter(string str)
    {
      // Enum.TryParse here is case-sensitive and also accepts numeric strings. For example, "Brep"
      // gives Param_Brep directly. An undefined numeric value still parses, then misses the map
      // and returns null without reaching the JSON parser.
      if (Enum.TryParse(str, out SDK.GeometryBackend.DTO.OutputChunkTypehintEnum typeHint))
        return CreateGhParameter(typeHint);

      // Strings that are not member names fall through to JsonUtils.Parse, whose own mapping rules
      // decide the hint.
      var typehint = SDK.Util.JsonUtils.Parse<SDK.GeometryBackend.DTO.OutputChunkTypehintEnum>(str);
      // Unknown means the parser could not map the string, so no parameter is made.
      if (typehint != SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Unknown)
        return CreateGhParameter(typehint);

      return null; // Not possible to create a parameter from such a string
    }

    /// <summary>
    /// Builds an input parameter, unlike the chunk overloads, which build outputs. It uses the
    /// one-to-one parameter map instead of the hint lists.
    /// </summary>
    public Kernel.IGH_Param CreateGhParameter(SDK.GeometryBackend.DTO.GeometryBackendParameterDto param)
    {
      if (!MapSdParameterTypeToGhParamType.ContainsKey(param.Type))
        return null;

      Type type = MapSdParameterTypeToGhParamType[param.Type];

      var constructor = type.GetConstructor(Type.EmptyTypes);
      if (constructor == null)
        return null;

      // Same reflection path as the hint overload, but the cast result is checked before
      // properties are set on it.
      var ghParam = Activator.CreateInstance(type) as Kernel.IGH_Param;
      if (ghParam == null)
        return null;

      ghParam.Name = param.Name;
      ghParam.NickName = param.Name;
      // A null Structure, or a value outside the three cases, leaves Access at the created type's
      // own default.
      if (param.Structure != null)
      {
        switch (param.Structure)
        {
          case SDK.GeometryBackend.DTO.ParameterStructureEnum.Item:
            ghParam.Access = Kernel.GH_ParamAccess.item;
            break;
          case SDK.GeometryBackend.DTO.ParameterStructureEnum.List:
            ghParam.Access = Kernel.GH_ParamAccess.list;
            break;
          case SDK.GeometryBackend.DTO.ParameterStructureEnum.Tree:
            ghParam.Access = Kernel.GH_ParamAccess.tree;
            break;
          default:
            break;
        }
      }

      // Description
      if (!string.IsNullOrEmpty(param.Tooltip))
        ghParam.Description = $"{param.Tooltip} - {param.Structure} access";
      else
        ghParam.Description = $"{param.Structure} access - {type.Name}";

      // The description was set just above. With Tooltip "Radius" and Structure List it reads
      // "Radius - List access". With no tooltip it reads "List access - Param_Number", and a null
      // Structure interpolates as empty, giving " access - Param_Number".
      return ghParam;
    }

    /// <summary>
    /// Return a <see cref="Data.GH_Structure{T}"/> with the input data from the given data access, based on the provided access type. (Item, List or Tree).
    /// </summary>
    public Data.GH_Structure<T> GetInputDataAsStructure<T>(Kernel.IGH_DataAccess DA, int idx, Kernel.GH_ParamAccess access)
      where T : Types.IGH_Goo
    {
      // Each branch reads slot idx with the matching IGH_DataAccess call and normalises the result
      // into a GH_Structure, so callers handle item, list and tree input one way.
      if (access == Kernel.GH_ParamAccess.item)
      {
        // goo starts at default, which is null for reference goo types, and GetData fills it only
        // on success.
        T goo = default;
        if (DA.GetData(idx, ref goo))
        {
          var structure = new Data.GH_Structure<T>();
          // A single item becomes a one-element structure.
          structure.Append(goo);
          return structure;
        }
      }
      else if (access == Kernel.GH_ParamAccess.list)
      {
        var goos = new List<T>();
        // A failed list read falls through to the final null instead of giving an empty structure.
        if (DA.GetDataList(idx, goos))
        {
          var structure = new Data.GH_Structure<T>();
          structure.AppendRange(goos);
          return structure;
        }
      }
      else if (access == Kernel.GH_ParamAccess.tree)
      {
        // Tree input already arrives as a GH_Structure and is returned as is.
        if (DA.GetDataTree(idx, out Data.GH_Structure<T> structure))
          return structure;
      }

      // Reached when the read fails or access matches none of the three branches, so callers must
      // handle null.
      return null;
    }

    /// <summary>
    /// Wrapper for <see cref="GetInputDataAsStructure{T}(Kernel.IGH_DataAccess, int, Kernel.GH_ParamAccess)"/> that determines the access type from the Grasshopper parameter.
    /// </summary>
    public Data.IGH_Structure GetInputDataAsStructure(Kernel.IGH_DataAccess DA, int idx, Kernel.IGH_Param param)
    {
      // Reads with IGH_Goo as T, so input of any goo type fits, and returns the
      // GH_Structure<IGH_Goo> through the IGH_Structure interface.
      return GetInputDataAsStructure<Types.IGH_Goo>(DA, idx, param.Access);
    }

    /// <summary>
    /// Parses the hint with JsonUtils.Parse only, without the Enum.TryParse step used in
    /// CreateGhParameter(string).
    /// </summary>
    public bool IsTypeCompatibleWithTypeHint(Kernel.IGH_Param param, string hint)
    {
      var typehint = SDK.Util.JsonUtils.Parse<SDK.GeometryBackend.DTO.OutputChunkTypehintEnum>(hint);
      if (typehint == SDK.GeometryBackend.DTO.OutputChunkTypehintEnum.Unknown)
        return false;

      // Uses the runtime type, so a subclass is tested as itself and not as the declared
      // IGH_Param.
      Type ghParamType = param.GetType();

      // A parameter fits a hint when its type is listed exactly or derives from a listed type. One
      // parameter can fit several hints: Param_Integer and GH_NumberSlider fit both Double and
      // Int32.
      return MapSdOutputChunkTypehintToGhParamType
        .Where(kvp => kvp.Value.Contains(ghParamType) || kvp.Value.Where(t => t.IsAssignableFrom(ghParamType)).Count() > 0)
        .Select(kvp => kvp.Key)
        .Contains(typehint);
    }
    /// <summary>
    /// Searches the parameter map in reverse, from a Grasshopper type back to its s-prefixed
    /// backend name. For example, Param_Boolean matches Bool and sBool, Bool is filtered out, and
    /// the result is "sBool".
    /// </summary>
    public bool TryGetSTypeName(Kernel.IGH_Param param, out string sTypeName)
    {
      Type ghParamType = param.GetType();
      // The equality is exact, so subclasses never match. Several keys share one type (File,
      // Int, Knob and sInteger all map to Param_Integer). The name returned is the first match in
      // dictionary enumeration order. Only the s-names start with "s", so the prefix test skips
      // the plain names (Bool, Int, Time...).
      sTypeName = MapSdParameterTypeToGhParamType
        .Where(kvp => kvp.Value == ghParamType && kvp.Key.ToString().StartsWith("s"))
        .Select(kvp => kvp.Key.ToString())
        .FirstOrDefault();
      // False, with sTypeName null, when no s-key maps exactly to the runtime type. A
      // GH_NumberSlider, for instance, appears only in the hint lists.
      return sTypeName != null;
    }

    /// <summary>
    /// Keyed by backend parameter type, with one Grasshopper type each; it is used for input
    /// creation and for TryGetSTypeName.
    /// </summary>
    private Dictionary<SDK.GeometryBackend.DTO.ParameterTypeEnum, Type> MapSdParameterTypeToGhParamType;
    /// <summary>
    /// Values are typed IEnumerable&lt;Type&gt;, so First and Contains on them are LINQ calls over
    /// the list built in InitMaps.
    /// </summary>
    private Dictionary<SDK.GeometryBackend.DTO.OutputChunkTypehintEnum, IEnumerable<Type>> MapSdOutputChunkTypehintToGhParamType;
  }
}
