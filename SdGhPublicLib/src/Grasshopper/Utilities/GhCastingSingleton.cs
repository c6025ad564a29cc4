using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using Rhino.Geometry;
using Rhino.Runtime;
using ElviDex.Common;
using ElviDex.Common.Attributes;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Rhino.Misc;


namespace ElviDex.Public.Grasshopper.Utilities
{
  /// <summary>
  /// Converts values between Grasshopper goo wrappers and plain RhinoCommon or .NET values, and
  /// reads material and transform data out of object attributes. The four service properties must
  /// be set before use, since every attribute method reads through them without a null check.
  /// </summary>
  public class GhCastingSingleton : IGhCasting
  {
    /// <summary>
    /// IGhMaterialFactory service
    /// </summary>
    public IGhMaterialFactory MaterialFactory { private get; set; }

    /// <summary>
    /// IReservedAttributeKeysProvider service
    /// </summary>
    public IReservedAttributeKeys ReservedAttributeKeys { private get; set; }

    /// <summary>
    /// IRhTransformUtilities service
    /// </summary>
    public IRhTransformUtilities RhTransformUtilities { private get; set; }

    /// <summary>
    /// IComponentsFactory service
    /// </summary>
    public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }

    /// <summary>
    /// Tries to construct an <see cref="IMaterial"/> from <see cref="ISdObjectAttributes"/>
    /// </summary>
    /// <param name="attributes">Attributes holding the material in the material or color key</param>
    /// <param name="foundMaterial">The material if the cast succeeded</param>
    /// <param name="fallbackToColorAttribute">if true, we will look at the color attribute</param>
    /// <returns>True if successful, else false</returns>
    public bool TryGetMaterialFromAttributes(ISdObjectAttributes attributes, out IMaterial foundMaterial, bool fallbackToColorAttribute = true)
    {
      foundMaterial = null;

      object materialObj;
      // The material key wins over the color key. If a material entry exists but cannot be
      // converted, the method returns false and does not go on to try the color.
      if (attributes.TryGetValue(ReservedAttributeKeys.Material, out materialObj))
      {
        foundMaterial = MaterialFactory.TryCreateFromObject(materialObj);
        return foundMaterial != null;
      }

      object colorObj;
      if (fallbackToColorAttribute && attributes.TryGetValue(ReservedAttributeKeys.Color, out colorObj))
      {
        foundMaterial = MaterialFactory.TryCreateFromObject(colorObj);
        return foundMaterial != null;
      }

      return false;
    }

    /// <summary>
    /// Tries to construct a <see cref="Transform"/> from a <see cref="ISdObjectAttributes"/> as a <see cref="HashSet{T}"/>
    /// </summary>
    /// <param name="attributes">attributes holding the <see cref="Transform"/></param>
    /// <param name="foundTransforms">the found transforms.</param>
    /// <returns>true if successful, else false</returns>
    public bool TryGetTransformFromAttributes(ISdObjectAttributes attributes, out HashSet<Transform> foundTransforms)
    {
      // Order matters: a goo that casts to a transform list is taken first, then single and
      // enumerable wrappers, then plain transforms. Only the enumerable branches remove duplicates
      // with the transform equality comparer; the list from the goo cast goes into the HashSet as
      // is.
      foundTransforms = null;

      object transformObj;

      if (attributes.TryGetValue(ReservedAttributeKeys.Transform, out transformObj))
      {
        var listGh = transformObj as IGH_Goo;

        var list = new List<Transform>();

        // transform can be either gh t, gh t list, gh transform or transforms

        if (listGh != null)
        {

          // CastTo may succeed and still leave the list null, so both are checked before building
          // the set.
          if (listGh.CastTo(out list) && list != null)
          {
            foundTransforms = new HashSet<Transform>(list);
            return true;
          }
        }
           
        if (transformObj is GH_Transform objTr)
        {
          foundTransforms = new HashSet<Transform> { objTr.Value };

          return true;
        }

        if (transformObj is IEnumerable<GH_Transform> objTrList)
        {
          foundTransforms = new HashSet<Transform>(objTrList.Select(t => t.Value).Distinct(RhTransformUtilities.TransformEqualityComparer));

          return true;
        }

        if (transformObj is Transform transform)
        {
          foundTransforms = new HashSet<Transform> { transform };

          return true;
        }

        if (transformObj is IEnumerable<Transform> transformList)
        {
          foundTransforms =
            new HashSet<Transform>(transformList.Distinct(RhTransformUtilities.TransformEqualityComparer));

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Tries to construct a <see cref="Transform"/> from a <see cref="IGH_Goo"/> as a <see cref="HashSet{T}"/>
    /// </summary>
    /// <param name="goo">attributes holding the <see cref="Transform"/></param>
    /// <param name="foundTransforms">the found transforms.</param>
    /// <returns>true if successful, else false</returns>
    public bool TryGetTransformFromAttributes(IGH_Goo goo, out HashSet<Transform> foundTransforms)
    {
      foundTransforms = null;
      
      if (goo == null)
        return false;

      // A goo without hyper attributes gives false with a null set, as does a missing transform
      // key.
      return TryExtractHyperAttribute(goo, out var att) && TryGetTransformFromAttributes(att, out foundTransforms);
    }
    
    /// <summary>
    /// Tries to cast a <see cref="IGH_Goo"/> to a <see cref="ElviDex.Common.Attributes.ISdObjectAttributes"/>
    /// </summary>
    /// <param name="goo">attributes holding the <see cref="Transform"/></param>
    /// <param name="att">the new attributes.</param>
    /// <returns>true if successful, else false</returns>
    public bool TryExtractHyperAttribute(IGH_Goo goo, out ISdObjectAttributes att)
    {
      att = null;

      if (goo == null)
        return false;

      // Only hyper goo with non-null attributes yields attributes; any other goo, and null, give
      // false.
      if (goo is IHyperGoo gooAsHyperGoo && gooAsHyperGoo.Attributes != null)
      {
        SdObjectAttributesGoo gooAtt = gooAsHyperGoo.Attributes;
        att = gooAtt.Value;

        return true;
      }

      return false;
    }

    /// <summary>
    /// Cast all Grasshopper objects in attributes to non-Grasshopper objects.
    /// </summary>
    /// <param name="att_in">the original attributes with Gh Objects in the dictionary.</param>
    /// <param name="att_out">the new attributes, with the original Gh Objects casted.</param>
    /// <returns>true if all values in the dictioonary where successfully cast, else false.</returns>
    public bool CastAttributeValuesToNonGhTypes(ISdObjectAttributes att_in, out ISdObjectAttributes att_out)
    {
      var dict = new Dictionary<string, object>();

      // The color fallback is switched off here so that a color entry stays in the dictionary as a
      // color rather than turning into a material.
      if (TryGetMaterialFromAttributes(att_in, out var material, false))
        dict.Add(ReservedAttributeKeys.Material, material);

      var allSuccess = true;
      // A value that cannot be unwrapped, or unwraps to null, is dropped from the output and makes
      // the result false, but the loop still converts the rest. The output attributes are built
      // even when the result is false.
      foreach (var pair in att_in.UserDictionary)
      {
        // we need to explicitly avoid the material since we are going to use the IMaterial.
        if (dict.ContainsKey(pair.Key))
          continue;

        var value = pair.Value;

        object resObject = null;

        if (UnwrapObjectFromGrasshopper(value, ref resObject))
        {
          if (resObject != null)
            dict.Add(pair.Key, resObject);
          else
            allSuccess = false;
        }
        else
          allSuccess = false;
      }

      att_out = SdCommonComponentsFactory.CreateSdObjectAttributes(dict);

      return allSuccess;
    }

    /// <summary>
    /// Cast a non-Grasshopper object to a Grasshopper object.
    /// </summary>
    /// <param name="objectIn">the object to cast.</param>
    /// <param name="objectOut">the object cast, null if unsuccessful</param>
    /// <returns>true if successful, else false.</returns>
    public bool WrapObjectForGrasshopper(object objectIn, ref IGH_Goo objectOut)
    {
      // On a null input the out value is set to null, unlike the fallback at the end, which always
      // hands back a wrapper.
      if (objectIn == null)
      {
        objectOut = null;
        return false;
      }

      if (objectIn is IMaterial material)
      {
        objectOut = new MaterialGoo(material);

        return true;
      }

      if (objectIn is double doubleObj)
      {
        objectOut = new GH_Number(doubleObj);
        return true;
      }

      if (objectIn is int intObj)
      {
        objectOut = new GH_Integer(intObj);
        return true;
      }

      if (objectIn is bool boolObj)
      {
        objectOut = new GH_Boolean(boolObj);
        return true;
      }

      // Extrusion needs to go before surface (as it derives from it)
      if (objectIn is Extrusion ex)
      {
        Brep brepX = null;
        // An extrusion with no brep form fails and leaves objectOut as it was passed in, since
        // this branch returns before assigning it.
        if (!ex.HasBrepForm)
          return false;
        brepX = ex.ToBrep();
        objectOut = new GH_Brep(brepX);

        return true;
      }

      // Every subclass check must come before the check for its base type. Surface is tested
      // before Curve and Brep, and LineCurve before Curve, so an earlier branch catches the more
      // specific type.
      if (objectIn is Surface srf)
      {
        // GH uses dup with same GUIDs for curves/surfaces. Not ideal as it removes ability to replicate curves of the same guid from HD
        objectOut = new GH_Surface(srf);
        return true;
      }

      if (objectIn is string strObj)
      {
        objectOut = new GH_String(strObj);
        return true;
      }

      if (objectIn is Line lineObj)
      {
        objectOut = new GH_Line(lineObj);
        return true;
      }

      if (objectIn is Brep brepObj)
      {
        objectOut = new GH_Brep(brepObj);
        return true;
      }

      if (objectIn is LineCurve lcObj)
      {
        // GH uses dup with same GUIDs for curves/surfaces. Not ideal as it removes ability to replicate curves of the same guid from HD
        objectOut = new GH_Curve(lcObj);
        return true;
      }

      if (objectIn is Mesh meshObj)
      {
        objectOut = new GH_Mesh(meshObj);
        return true;
      }

      if (objectIn is Circle circObj)
      {
        objectOut = new GH_Circle(circObj);
        return true;
      }

      // Two-dimensional points and vectors are lifted onto the XY plane with Z set to 0; for
      // example, (3, 4) becomes (3, 4, 0).
      if (objectIn is Point2f p2fObj)
      {
        objectOut = new GH_Point(new Point3d(p2fObj.X, p2fObj.Y, 0));
        return true;
      }

      if (objectIn is Point3f p3fObj)
      {
        objectOut = new GH_Point(p3fObj);
        return true;
      }

      if (objectIn is Point2d p2dObj)
      {
        objectOut = new GH_Point(new Point3d(p2dObj.X, p2dObj.Y, 0));
        return true;
      }

      if (objectIn is Point3d p3dObj)
      {
        objectOut = new GH_Point(p3dObj);
        return true;
      }

      if (objectIn is global::Rhino.Geometry.Point pObj)
      {
        objectOut = new GH_Point(pObj.Location);
        return true;
      }

      if (objectIn is Curve curveObj)
      {
        // GH uses dup with same GUIDs for curves/surfaces. Not ideal as it removes ability to replicate curves of the same guid from HD
        objectOut = new GH_Curve(curveObj);
        return true;
      }

      if (objectIn is Box boxObj)
      {
        objectOut = new GH_Box(boxObj);
        return true;
      }

      if (objectIn is Bitmap bmpObj)
      {
        objectOut = new GrasshopperBitmapGoo(bmpObj);
        return true;
      }

if (objectIn is PdfDocument pdfObj)
{
  objectOut = new GrasshopperPdfDocumentGoo(pdfObj);
  return true;
}

if (objectIn is Vector3d v3dObj)
      {
        objectOut = new GH_Vector(v3dObj);
        return true;
      }

      if (objectIn is Vector3f v3fObj)
      {
        objectOut = new GH_Vector(v3fObj);
        return true;
      }

      if (objectIn is Vector2f v2fObj)
      {
        objectOut = new GH_Vector(new Vector3d(v2fObj.X, v2fObj.Y, 0));
        return true;
      }

      if (objectIn is Vector2d v2dObj)
      {
        objectOut = new GH_Vector(new Vector3d(v2dObj.X, v2dObj.Y, 0));
        return true;
      }

      if (objectIn is Plane pObj2)
      {
        objectOut = new GH_Plane(pObj2);
        return true;
      }

      if (objectIn is Arc arcObj)
      {
        objectOut = new GH_Arc(arcObj);
        return true;
      }

      if (objectIn is BoundingBox bbObj)
      {
        objectOut = new GH_Box(bbObj);
        return true;
      }

      // Cone and Cylinder become breps with their caps included, while Sphere and Torus become
      // NURBS surfaces. Unwrapping these gives back a brep or a surface, not the original
      // primitive.
      if (objectIn is Cone coneObj)
      {
        objectOut = new GH_Brep(coneObj.ToBrep(true));
        return true;
      }

      if (objectIn is Cylinder cylObj)
      {
        objectOut = new GH_Brep(cylObj.ToBrep(true, true));
        return true;
      }

      if (objectIn is Ellipse elObj)
      {
        objectOut = new GH_Curve(elObj.ToNurbsCurve());
        return true;
      }

      if (objectIn is Interval intervObj)
      {
        objectOut = new GH_Interval(intervObj);
        return true;
      }

      if (objectIn is Polyline polyObj)
      {
        objectOut = new GH_Curve(polyObj.ToPolylineCurve());
        return true;
      }

      // Only the ray's direction is kept; its position is lost, so this cannot be unwrapped back
      // into a ray.
      if (objectIn is Ray3d rayObj)
      {
        objectOut = new GH_Vector(rayObj.Direction);
        return true;
      }

      if (objectIn is Rectangle3d rectObj)
      {
        objectOut = new GH_Rectangle(rectObj);
        return true;
      }

      if (objectIn is Sphere sphereObj)
      {
        objectOut = new GH_Surface(sphereObj.ToNurbsSurface());
        return true;
      }

      if (objectIn is Torus torusObj)
      {
        objectOut = new GH_Surface(torusObj.ToNurbsSurface());
        return true;
      }

      if (objectIn is Transform transObj)
      {
        objectOut = new GH_Transform(transObj);
        return true;
      }

      if (objectIn is System.Drawing.Color colObj)
      {
        objectOut = new GH_Colour(colObj);
        return true;
      }

      if (objectIn is Guid guidObj)
      {
        objectOut = new GH_Guid(guidObj);
        return true;
      }

      if (objectIn is Matrix matObj)
      {
        objectOut = new GH_Matrix(matObj);
        return true;
      }

      if (objectIn is UVInterval uvObj)
      {
        objectOut = new GH_Interval2D(uvObj);
        return true;
      }

      if (objectIn is Complex cObj)
      {
        objectOut = new GH_ComplexNumber(cObj);
        return true;
      }

      if (objectIn is GH_Path pathObj)
      {
        objectOut = new GH_StructurePath(pathObj);
        return true;
      }

      if (objectIn is System.Globalization.CultureInfo culObj)
      {
        objectOut = new GH_Culture(culObj);
        return true;
      }

      if (objectIn is DateTime timeObj)
      {
        objectOut = new GH_Time(timeObj);
        return true;
      }

      if (objectIn is SubD subDObj)
      {
        objectOut = new GH_SubD(subDObj);
        return true;
      }

      // Types that are not listed still get a GH_ObjectWrapper, but the method returns false, so
      // callers must check the result rather than just testing objectOut for null.
      objectOut = new GH_ObjectWrapper(objectIn);
      return false;
    }

    /// <summary>
    /// Cast a Grasshopper object to a non-Grasshopper object.
    /// </summary>
    /// <param name="objectIn">the object to cast.</param>
    /// <param name="objectOut">the object cast, null if unsuccessful</param>
    /// <returns>true if successful, else false.</returns>
    public bool UnwrapObjectFromGrasshopper(object objectIn, ref object objectOut)
    {
      // to maintain compatibility with other components, we don't unwrap materials
      // but rather give it back as a material.
      if (objectIn is MaterialGoo materialGooObj)
      {
        // Materials come back as the IMaterial itself, which matches how
        // CastAttributeValuesToNonGhTypes stores them.
        objectOut = materialGooObj.Value;
        return true;
      }

      if (objectIn is GH_SubD subDobj)
      {
        objectOut = subDobj.Value;
        return true;
      }

      if (objectIn is GH_Mesh meshObj)
      {
        objectOut = meshObj.Value;
        return true;
      }

      if (objectIn is GH_Point ptObj)
      {
        objectOut = ptObj.Value;
        return true;
      }

      if (objectIn is GH_Box boxObj)
      {
        objectOut = boxObj.Value;
        return true;
      }

      if (objectIn is GH_Arc arcObj)
      {
        objectOut = arcObj.Value;
        return true;
      }

      if (objectIn is GH_Circle circObj)
      {
        objectOut = circObj.Value;
        return true;
      }

      if (objectIn is GH_Line lineObj)
      {
        objectOut = lineObj.Value;
        return true;
      }

      if (objectIn is GH_Rectangle rectObj)
      {
        objectOut = rectObj.Value;
        return true;
      }

      if (objectIn is GH_Curve curveObj)
      {
        objectOut = curveObj.Value;
        return true;
      }

      if (objectIn is GH_Brep brepObj)
      {
        objectOut = brepObj.Value;
        return true;
      }

      if (objectIn is GH_Plane planeObj)
      {
        objectOut = planeObj.Value;
        return true;
      }

      if (objectIn is GH_Surface surfObj)
      {
        var brep = surfObj.Value;

        // A single-face brep held by GH_Surface comes back as a duplicated Surface, to mirror the
        // Surface branch of the wrap method; a brep with several faces is returned as a brep.
        if (brep.IsSurface)
        {
          var surface = brep.Faces[0].DuplicateSurface();
          objectOut = surface;
        }
        else
          objectOut = brep;

        return true;
      }

      if (objectIn is GH_Vector vecObj)
      {
        objectOut = vecObj.Value;
        return true;
      }

      // A plain Point geometry object has no wrapper and is passed back as it is.
      if (objectIn is global::Rhino.Geometry.Point pt)
      {
        objectOut = pt;
        return true;
      }

      if (objectIn is GH_Number numObj)
      {
        objectOut = numObj.Value;
        return true;
      }

      if (objectIn is GH_Integer intObj)
      {
        objectOut = intObj.Value;
        return true;
      }

      if (objectIn is GH_Boolean boolObj)
      {
        objectOut = boolObj.Value;
        return true;
      }

      if (objectIn is GH_String strObj)
      {
        objectOut = strObj.Value;
        return true;
      }

      if (objectIn is GH_Interval intObj2)
      {
        objectOut = intObj2.Value;
        return true;
      }

      if (objectIn is GH_Transform transObj)
      {
        objectOut = transObj.Value;
        return true;
      }

      if (objectIn is GH_Colour colObj)
      {
        objectOut = colObj.Value;
        return true;
      }

      if (objectIn is GH_Guid guidObj)
      {
        objectOut = guidObj.Value;
        return true;
      }

      if (objectIn is GH_StructurePath sPathObj)
      {
        objectOut = sPathObj.Value;
        return true;
      }

      if (objectIn is GH_Interval2D interv2DObj)
      {
        objectOut = interv2DObj.Value;
        return true;
      }

      if (objectIn is GH_Time timeObj)
      {
        objectOut = timeObj.Value;
        return true;
      }

      if (objectIn is GH_ComplexNumber cObj)
      {
        objectOut = cObj.Value;
        return true;
      }

      if (objectIn is GH_Matrix matObj)
      {
        objectOut = matObj.Value;
        return true;
      }

      if (objectIn is GH_Culture culObj)
      {
        objectOut = culObj.Value;
        return true;
      }

      if (objectIn is GrasshopperBitmapGoo bmpObj)
      {
        objectOut = bmpObj.Value;
        return true;
      }

if (objectIn is GrasshopperPdfDocumentGoo pdfObj)
{
  objectOut = pdfObj.Value;
  return true;
}

// A goo not matched above is tried first as geometric goo, going back into this method, and then
// as GeometryBase. Exceptions from CastTo are swallowed and reported as false.
GeometryBase geomObj;
      if (objectIn is IGH_Goo goo)
      {
        try
        {
          if (goo.CastTo(out IGH_GeometricGoo gh_geomGoo))
          {
            return UnwrapObjectFromGrasshopper(gh_geomGoo, ref objectOut);
          }
          else
          {
            if (goo.CastTo(out geomObj) && geomObj != null)
            {
              objectOut = geomObj;
              return true;
            }
          }
        }
        catch
        {
        }

        return false;
      }

      // Plain GeometryBase values are returned as they are; any other non-goo value gives false
      // and leaves objectOut unchanged.
      geomObj = objectIn as GeometryBase;
      if (geomObj != null)
      {
        objectOut = geomObj;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Cast a Grasshopper object to a <see cref="CommonObject"/>.
    /// </summary>
    /// <param name="objectIn">the object to cast.</param>
    /// <param name="objectOut">the object cast null if unsuccessful</param>
    /// <returns>true if successful, else false.</returns>
    public bool GetRhRuntimeCommonObjFromGhObject(object objectIn, ref CommonObject objectOut)
    {
      // Query attribute
      SdObjectAttributesGoo attributesGoo = null;
      // Attributes are only read from hyper goo, and are copied onto the geometry's UserDictionary
      // after the value is found.
      if (objectIn is IHyperGoo goo)
      {
        attributesGoo = goo.Attributes;
      }

      CommonObject gooValue = null;

      // The concrete geometry goos are matched before the general IGH_Goo cast, so their stored
      // value is used directly instead of going through CastTo.
      if (objectIn is GH_Brep ghBrep)
        gooValue = ghBrep.Value;
      else if (objectIn is GH_Curve ghCurve)
        gooValue = ghCurve.Value;
      else if (objectIn is GH_Mesh ghMesh)
        gooValue = ghMesh.Value;
      else if (objectIn is GH_Surface ghSurface)
        gooValue = ghSurface.Value;
      else if (objectIn is GH_SubD ghSubD)
        gooValue = ghSubD.Value;
      else if (objectIn is IGH_Goo ghGoo)
      {
        if (ghGoo.CastTo(out CommonObject ghGooCommonObj))
        {
          if (ghGooCommonObj != null)
            gooValue = ghGooCommonObj;
          else
            return false;
        }
        else
          return false;
      }
      else if (objectIn is CommonObject cO)
        gooValue = cO;
      else
        return false;

      // Every attribute value is stored as its ToString text, so a non-string value loses its
      // type, and a null value would throw. The copy writes onto the unwrapped object itself, so
      // it changes the geometry held by the input goo.
      if (attributesGoo != null)
        foreach (var pair in attributesGoo.Value.UserDictionary)
          gooValue?.UserDictionary.Set(pair.Key, pair.Value.ToString());

      objectOut = gooValue;
      return true;
    }

    /// <summary>
    /// Casts a <see cref="IGH_Structure"/> of <see cref="IGH_Goo"/> to a <see cref="IGH_Structure"/> of <see cref="T"/>.
    /// </summary>
    /// <typeparam name="T">the desired type.</typeparam>
    /// <param name="structure">the structure to cast</param>
    /// <param name="bIncludeNulls">if true, we add null object to the list if the object is not of type T</param>
    /// <returns>a <see cref="GH_Structure{T}"/>.</returns>
    public GH_Structure<T> GH_Structure_CastType<T>(IGH_Structure structure, bool bIncludeNulls) where T : IGH_Goo
    {
      var result = new GH_Structure<T>();

      // Every path is kept, even when its branch ends up empty, so the output keeps the input's
      // tree shape.
      for (int i = 0, iCount = structure.PathCount; i < iCount; i++)
      {
        var path = structure.get_Path(i);

        var dataList = new List<T>();
        foreach (var inputObj in structure.get_Branch(i))
        {
          // With bIncludeNulls set, null items and items of the wrong type become default
          // entries; without it they are dropped, which shifts the later indices in that branch.
          if (bIncludeNulls && (inputObj == null || !typeof(T).IsAssignableFrom(inputObj.GetType())))
            dataList.Add(default(T));
          else if (inputObj != null && typeof(T).IsAssignableFrom(inputObj.GetType()))
          {
            var inputT = (T)inputObj;
            dataList.Add(inputT);
          }
        }

        result.AppendRange(dataList, path);
      }

      return result;
    }

    /// <summary>
    /// Casts a <see cref="JToken"/>to <see cref="IGH_Goo"/>, else itself.
    /// </summary>
    /// <param name="goo"></param>
    /// <returns></returns>
    public IGH_Goo UnwrapNewtonsoftJsonObjects(IGH_Goo goo)
    {
      // Only string, boolean, number and null tokens are converted; objects, arrays and other
      // tokens, and goo that does not cast to JToken, are returned unchanged.
      if (goo.CastTo(out JToken jToken))
      {
        switch (jToken.Type)
        {
          case JTokenType.String:

            return new GH_String(jToken.Value<string>());
          case JTokenType.Boolean:

            return new GH_Boolean(jToken.Value<bool>());
          case JTokenType.Float:
          // Both integer and float tokens become GH_Number, so a JSON integer such as 5 comes out
          // as the double 5.0.
          case JTokenType.Integer:

            return new GH_Number(jToken.Value<double>());
          case JTokenType.Null:

            // A JSON null gives a null goo, not an empty wrapper, so callers must handle null.
            return null;
        }
      }

      return goo;
    }
  }
}
