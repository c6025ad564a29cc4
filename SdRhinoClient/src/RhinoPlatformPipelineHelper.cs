using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.DocObjects;
using Rhino.Input.Custom;
using TalviRix;
using TalviRix.Pipeline;
using ElviDex.Common.Attributes;
using ElviDex.Common.Rhino.Attributes;
using ElviDex.Public.Rhino.Baking;
using Rhino.Display;
using System.Drawing;
using Rhino.PlugIns;
using Rhino.UI;
using System.Linq;
using SdRhinoClient.Views;
using SdRhinoClient.Properties;
using SdRhCommon3dmLib;

namespace SdRhinoClient
{
  /// <summary>
  /// provides all platform specific methods related to the Rhino modeling tasks such as e.g. getting,setting and baking of geometries and other data
  /// </summary>
  public partial class RhinoPlatformPipelineHelper : IRhinoPlatformPipelineHelper
  {
    /// <summary>
    /// Repository with all the things waiting to be baked
    /// </summary>
    public IBakeRepository BakeRepository { private get; set; }

    /// <summary>
    /// Converter utility between Rhino3dm and RhinoCommon
    /// </summary>
    public IRhCommon3dmConverter RhCommon3dmConverter { private get; set; }

    /// <summary>
    /// Factory to create SdDtf factory
    /// </summary>
    public ElviDex.Public.SdDtf.Factory.ISdDtfComponentFactory ComponentFactory { private get; set; }

    /// <summary>
    /// <see cref="IPlatformPipelineDataFactory"/>
    /// </summary>
    public IPlatformPipelineDataFactory PlatformPipelineDataFactory { private get; set; }

    /// <summary>
    /// <see cref="IRhObjectAttributeConverter"/>
    /// </summary>
    public IRhObjectAttributeConverter RhObjectAttributeConverter { private get; set; }

    /// <summary>
    /// <see cref="ElviDex.OS.IFilesystemUtils"/>
    /// </summary>
    public ElviDex.OS.IFilesystemUtils FileSystemUtils { private get; set; }

    /// <summary>
    /// ctor
    /// </summary>
    public RhinoPlatformPipelineHelper() { }

    /// <summary>
    /// Draws a freeform curve point by point. The first Get picks the start point. Each loop pass
    /// stores the previous pick and asks for the next one. Input ends when a get stops reporting
    /// success, or when the cursor was snapped onto the first point.
    /// </summary>
    private Rhino.Geometry.Curve GetCurve() {
      var gc = new SdGetCurve();
      gc.SetCommandPrompt("Pick first Curve Point");
      gc.Get();
      gc.SetCommandPrompt("Pick next Curve Point");
      gc.DynamicDraw += Gp_DynamicDraw;
      while((gc.CommandResult() == Rhino.Commands.Result.Success)) {
        gc.CollectedPoints.Add(gc.Point());
        gc.Get();
        // IsPeriodic is set during dynamic draw. Breaking here, before the next Add, keeps the
        // closing click from becoming an extra control point.
        if(gc.IsPeriodic) break;
      }
      return gc.GetCurve();
    }

    private void Gp_DynamicDraw(object sender, GetPointDrawEventArgs e)
    {
      
    }

    /// <summary>
    /// In item mode, curves are drawn, not picked, and carry no attributes. Every other type, and
    /// list mode, picks existing document objects. Returns an empty collection, never null, when
    /// the get does not succeed.
    /// </summary>
    private IPlatformPipelineDataCollectionGeneric<T> GetGeometry<T>(ObjectType type, IPlatformPipelineDataContext options)
    {
      var objectsAndAttributes = new List<Tuple<object, ISdObjectAttributes>>();
      var result = PlatformPipelineDataFactory.CreatePlatformPipelineDataCollectionGeneric<T>();
      string label = string.Format("Select {0} elements", type);
      bool preselect = true;
      var geometryType = type;

      var getRes = Result.Nothing;
      ObjRef[] objRefs = new ObjRef[] { };
      // The option is compared case-insensitively. A missing value becomes "" and takes the
      // default branches below.
      var curveType = options.GetString("CurveType")?.ToLowerInvariant() ?? "";

      if (options.Structure == SdStructure.Item)
      {
        ObjRef objRef = null;

        if (type == Rhino.DocObjects.ObjectType.Curve)
        {
          if (curveType == "polyline")
          {
            Polyline polyline;
            // Success is inferred from a non-null polyline. The Result returned by GetPolyline is
            // not examined.
            RhinoGet.GetPolyline(out polyline);
            if (polyline != null)
            {
              objectsAndAttributes.Add(new Tuple<object, ISdObjectAttributes>(polyline, null));
              getRes = Result.Success;
            }
          }
          else
          {
            var curve = GetCurve();
            if (curve != null)
            {
              objectsAndAttributes.Add(new Tuple<object, ISdObjectAttributes>(curve, null));
              getRes = Result.Success;
            }
          }
        }
        else
        {
          getRes = RhinoGet.GetOneObject(label, preselect, geometryType, out objRef);
          // Wrapped in an array so single and multiple picks share the loop below. A null objRef
          // is skipped there.
          objRefs = new ObjRef[] { objRef };
        }
      }
      else
        getRes = RhinoGet.GetMultipleObjects(label, preselect, geometryType, out objRefs);

      if (getRes != Result.Success)
        return result;

      // For drawn curves objRefs is still the empty array, so nothing is added twice.
      if (objRefs != null)
      {
        foreach (ObjRef obj in objRefs)
        {
          if (obj == null)
            continue;
              
          var rhinoObject = obj.Object();
          object geomObject = null;
          switch (type)
          {
            case ObjectType.Point:
              var point = obj.Point();
              // Copies the location so the result is a plain coordinate rather than the document's
              // Point geometry.
              geomObject = new Point3d(point.Location.X, point.Location.Y, point.Location.Z);
              break;
            case ObjectType.Curve:
              // "polyline" keeps only PolylineCurves, as Polyline. "freeform" keeps only curves
              // that are not PolylineCurves, as NURBS. Any other value converts every curve to
              // NURBS. Curves that do not match leave geomObject null and are dropped.
              var pCurve = obj.Curve() as PolylineCurve;
              if (curveType == "polyline")
              {
                if (pCurve != null)
                  geomObject = pCurve.ToPolyline();
              }
              else if (curveType == "freeform")
              {
                if (pCurve == null) // Nurbs Curve
                  geomObject = obj.Curve().ToNurbsCurve();
              }
              else geomObject = obj.Curve().ToNurbsCurve();
              break;
            case ObjectType.Surface:
              geomObject = obj.Surface();
              // Picking one face of a polysurface yields a BrepFace. Duplicating it gives a
              // surface detached from its brep.
              if (geomObject is BrepFace)
                geomObject = (geomObject as BrepFace).DuplicateSurface();
              break;
            case ObjectType.Brep:
              geomObject = obj.Brep();
              break;
            case ObjectType.Mesh:
              geomObject = obj.Mesh();
              break;
            case ObjectType.SubD:
              geomObject = obj.SubD();
              break;
          }

          if ((objectsAndAttributes != null) && (geomObject != null))
          {
            ISdObjectAttributes attributes = RhObjectAttributeConverter.ConvertRhinoObjectAttributesToSdObjectAttributes(rhinoObject, options.AttributeInclusion, null);
            objectsAndAttributes.Add(new Tuple<object, ISdObjectAttributes>(geomObject, attributes));
          }
        }
      }

      foreach (var el in objectsAndAttributes)
      {
        var geo = el.Item1;
        var attributes = el.Item2;
        // Objects the converter does not recognise are dropped without notice. If the converted
        // type is not T, the cast throws InvalidCastException.
        if (RhCommon3dmConverter.IsRCommonObject(geo))
        {
          var converted = (T)RhCommon3dmConverter.ConvertObjectToR3dm(geo);
          result.Add(converted, attributes);
        }
      }

      return result;
    }

    /// <summary>
    /// Always yields exactly one entry with no attributes, whatever the file pick returned.
    /// </summary>
    private IPlatformPipelineDataCollectionGeneric<T> GetBitmapValue<T>(IPlatformPipelineDataContext context)
    {
      var bitmap = FileSystemUtils.GetBitmapFromFile();
      return CreatePlatformPipelineDataCollectionFromSingleGenericObject<T>(bitmap, null);
    }

    private IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionFromCollection<T>(IEnumerable<object> objects)
    {
      var converted = PlatformPipelineDataFactory.CreatePlatformPipelineDataCollectionGeneric<T>();
      foreach (var obj in objects)
      {
        var casted = Cast<T>(obj);
        converted.Add(casted, null);
      }
      return converted;
    }

    private IPlatformPipelineDataCollectionGeneric<T> CreatePlatformPipelineDataCollectionFromSingleGenericObject<T>(object o, ISdObjectAttributes attributes)
    {
      IPlatformPipelineDataCollectionGeneric<T> converted = PlatformPipelineDataFactory.CreatePlatformPipelineDataCollectionGeneric<T>();
      var casted = Cast<T>(o);
      converted.Add(casted, attributes);
      return converted;
    }

    /// <summary>
    /// A boxed value unboxes only to its exact type. A null unboxed to a value type throws
    /// NullReferenceException.
    /// </summary>
    private T Cast<T>(object o)
    {
      return (T)o;
    }

    /// <inheritdoc/>
    public IPlatformPipelineDataCollectionGeneric<T> Get<T>(IPlatformPipelineDataContext context)
    {
      if (typeof(Rhino.Geometry.Mesh) == typeof(T))
        return GetMeshes<T>(context);
      if (typeof(System.Drawing.Bitmap) == typeof(T))
        return GetBitmapValue<T>(context);
      if (typeof(Rhino.Geometry.Vector3d) == typeof(T))
        return GetVectors<T>(context);
      if (typeof(Rhino.Geometry.Line) == typeof(T))
        return GetLines<T>(context);
      if (typeof(Rhino.Geometry.Curve) == typeof(T))
        return GetCurves<T>(context);
      if (typeof(Rhino.Geometry.Polyline) == typeof(T))
        return GetCurves<T>(context);
      if (typeof(Rhino.Geometry.Circle) == typeof(T))
        return GetCircles<T>(context);
      if (typeof(Rhino.Geometry.Plane) == typeof(T))
        return GetPlanes<T>(context);
      if (typeof(Rhino.Geometry.Rectangle3d) == typeof(T))
        return GetRectangles<T>(context);
      if (typeof(Rhino.Geometry.Box) == typeof(T))
        return GetBoxes<T>(context);
      if (typeof(Rhino.Geometry.Surface) == typeof(T))
        return GetSurfaces<T>(context);
      if (typeof(Rhino.Geometry.Brep) == typeof(T))
        return GetBreps<T>(context);
      if (typeof(Rhino.Geometry.Point3d) == typeof(T))
        return GetPoints<T>(context);
      if (typeof(Rhino.Geometry.SubD) == typeof(T))
        return GetSubD<T>(context);
      throw new NotImplementedException($"Rhino getter for {typeof(T).Name} is not implemented.");
    }

    /// <summary>
    /// bake all the geometries in the PlatformPipelineDataCollectionGeneric <paramref name="typedCollection"/> and according to their attributes
    /// </summary>
    /// <param name="typedCollection">the PlatformPipelineDataCollectionGeneric which is to bake</param>
    /// <param name="context">the context which provides parameters fot the baking task</param>
    /// <param name="doc">the RhinoDoc in with the geometries are baked</param>
    /// <returns>true if baking task was successful</returns>
    public bool Bake<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context, Rhino.RhinoDoc doc)
    {
      // Only Rhino3dm element types are baked. Any other T returns false and leaves the repository
      // untouched.
      if (RhCommon3dmConverter.IsR3dmType(typeof(T)))
        return BakeRhino3dmObject(typedCollection, context, doc);
      return false;
    }

    /// <summary>
    /// Queues every item in the repository, then runs the hidden ElviDexBake command, which
    /// drains the queue into the document. Returns true once the command is sent, not once objects
    /// exist. Attributes are null unless both the item and the context supply them.
    /// </summary>
    private bool BakeRhino3dmObject<T>(IPlatformPipelineDataCollectionGeneric<T> typedCollection, IPlatformPipelineDataContext context, Rhino.RhinoDoc doc)
    {
      bool bake = false;
      foreach (var item in typedCollection)
      {
        object objectToBake = RhCommon3dmConverter.ConvertObjectToRhinoCommon(item.Value);
        Rhino.DocObjects.ObjectAttributes attributes = null;
        if ((item.Attributes != null) && (context?.AttributeInclusion != null))
          attributes = RhObjectAttributeConverter.ConvertSdObjectAttributesToRhinoObjectAttributes(item.Attributes, context.AttributeInclusion, doc);
        BakeRepository.Push(objectToBake, attributes);
        bake = true;
      }

      if (bake)
      {
        // The second argument appends Enter, so the command runs instead of waiting at the command
        // line.
        Rhino.RhinoApp.SendKeystrokes("ElviDexBake", true);
        return true;
      }
      return false;
    }

    /// <summary>
    /// get an <see cref="Rhino.Geometry.SubD"/> - or a PlatformPipelineDataCollectionGeneric of <see cref="Rhino.Geometry.SubD"/> - from the platform
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the PlatformPipelineDataCollectionGeneric of <see cref="Rhino.Geometry.SubD"/></returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetSubD<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.SubD, options);
    }

    /// <summary>
    /// get an ISdSurface instance - or a collection of ISdSurface instances - from the platform
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the collection of <see cref="ISdSurface"/> instances</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetSurfaces<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.Surface, options);
    }

    /// <summary>
    /// get an ISdBrep instance - or a collection of ISdBrep instances - from the platform
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the collection of <see cref="ISdBrep"/> instances</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetBreps<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.Brep, options);
    }

    /// <summary>
    /// Gets an Point3d - or a PlatformPipelineDataCollectionGeneric of Point3d - from the document.
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the Collection of Point3d instances</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetPoints<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.Point, options);
    }

    /// <summary>
    /// Gets an box - or a list of boxes - from the document
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the collection of ISdBox instances</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetBoxes<T>(IPlatformPipelineDataContext options)
    {
      // Item mode prompts once; a failed get gives an empty collection. List mode repeats until
      // Cancel or CancelModelessDialog. Any other unsuccessful result prompts again without adding
      // anything. GetPlanes, GetRectangles, GetCircles, GetLines and list-mode GetVectors follow
      // the same rule.
      var resultBoxes = new List<object>();
      Result getRes = Result.Success;
      if (options.Structure == SdStructure.Item)
      {
        var box = GetBox(out getRes);
        if (getRes == Result.Success)
          resultBoxes.Add(box);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(resultBoxes);
      }

      do
      {
        Rhino.Geometry.Box box = GetBox(out getRes);
        if (getRes == Result.Success)
          resultBoxes.Add(box);
      } while (getRes != Result.Cancel && getRes != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(resultBoxes);
    }

    /// <summary>
    /// Gets a plane - or a collection of planes - from the document.
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>a plane - or a collection of planes</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetPlanes<T>(IPlatformPipelineDataContext options)
    {
      var resultPlanes = new List<object>();
      var getRes = Result.Nothing;
      if (options.Structure == SdStructure.Item)
      {
        var plane = GetPlane(out getRes);
        if (getRes == Result.Success)
          resultPlanes.Add(plane);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(resultPlanes);
      }
      do
      {
        var plane = GetPlane(out getRes);
        if (getRes == Result.Success)
          resultPlanes.Add(plane);
      } while (getRes != Result.Cancel && getRes != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(resultPlanes);
    }

    /// <summary>
    /// Gets a rectangle - or a collection of rectangles - from the document.
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>a rectangle - or a collection of rectangles</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetRectangles<T>(IPlatformPipelineDataContext options)
    {
      var resultRectangles = new List<object>();
      Result getRes = Result.Nothing;
      if (options.Structure == SdStructure.Item)
      {
        var rect = GetRectangle(out getRes);
        if (getRes == Result.Success)
          resultRectangles.Add(rect);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(resultRectangles);
      }
      do
      {
        var rect = GetRectangle(out getRes);
        if (getRes == Result.Success)
          resultRectangles.Add(rect);
      } while (getRes != Result.Cancel && getRes != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(resultRectangles);
    }

    /// <summary>
    /// Gets a ISdCircle - or a collection of ISdCircle - from the document.
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>a ISdCircle - or a collection of ISdCircle</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetCircles<T>(IPlatformPipelineDataContext options)
    {
      var resultCircles = new List<object>();
      Result getRes = Result.Nothing;
      if (options.Structure == SdStructure.Item)
      {
        var circle = GetCircle(out getRes);
        if (getRes == Result.Success)
          resultCircles.Add(circle);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(resultCircles);
      }
      do
      {
        var circle = GetCircle(out getRes);
        if (getRes == Result.Success)
          resultCircles.Add(circle);
      } while (getRes != Result.Cancel && getRes != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(resultCircles);
    }

    /// <summary>
    /// Gets a ISdMesh from the platform
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>the ISdMesh</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetMeshes<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.Mesh, options);
    }

    /// <summary>
    /// Gets a curve - or a collection of curves - from the platform
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>a ISdCurve instance - or a collection of ISdCurve</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetCurves<T>(IPlatformPipelineDataContext options)
    {
      return GetGeometry<T>(ObjectType.Curve, options);
    }

    /// <summary>
    /// Gets a line - or a collection of lines - from the document.
    /// </summary>
    /// <param name="context">options for this getter task</param>
    /// <returns>a Line instance - or a collection of Line lines</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetLines<T>(IPlatformPipelineDataContext context)
    {
      var lines = new List<object>();
      Result result = Result.Nothing;
      if (context.Structure == SdStructure.Item)
      {
        var line = GetOneLine(out result);
        if (result == Result.Success)
          lines.Add(line);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(lines);
      }
      do
      {
        var line = GetOneLine(out result);
        if (result == Result.Success)
          lines.Add(line);
      } while (result != Result.Cancel && result != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(lines);
    }

    /// <summary>
    /// Gets a vector - or a collection of vectors - from the document.
    /// </summary>
    /// <param name="options">options for this getter task</param>
    /// <returns>a Vector3d instance - or a collection of Vector3d lines</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetVectors<T>(IPlatformPipelineDataContext options)
    {
      var vectors = new List<object>();
      Result result = Result.Success;
      if (options.Structure == SdStructure.Item)
      {
        // In item mode the vector is returned only when the get succeeds; otherwise the
        // collection is empty.
        var vector = GetVector(out result);
        if (result == Result.Success)
          vectors.Add(vector);
        return CreatePlatformPipelineDataCollectionFromCollection<T>(vectors);
      }
      do
      {
        var vector = GetVector(out result);
        if(result == Result.Success)
          vectors.Add(vector);
      } while (result != Result.Cancel && result != Result.CancelModelessDialog);

      return CreatePlatformPipelineDataCollectionFromCollection<T>(vectors);
    }

    /// <summary>
    /// Gets a ISdLine from the platform
    /// </summary>
    /// <param name="result">the <see cref="Result"/> of the getter task</param>
    /// <returns>the <see cref="ISdLine"/> defined by the user</returns>
    private IPlatformPipelineDataCollectionGeneric<T> GetLine<T>(out Result result)
    {
      var line = GetOneLine(out result);
      return CreatePlatformPipelineDataCollectionFromSingleGenericObject<T>(line, null);
    }

  }
}
