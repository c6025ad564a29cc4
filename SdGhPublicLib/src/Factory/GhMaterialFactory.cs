/*
 * Turns Grasshopper values and plain objects into IMaterial instances, using two injected
 * factories and a culture info provider that must be set through the properties before use. Goo
 * input is first tried as an existing IMaterial. Otherwise it is turned into a GH_Material through
 * a chain of display material and colour casts, then wrapped in a GhMaterial under the key
 * "Material". The glTF 2 path reads a name-keyed dictionary of goo and sets each optional property
 * it finds with the expected type, collecting warnings for values it rejects; the errors list is
 * returned empty. Plain objects are matched against a fixed order of known types.
 */
using Grasshopper.Kernel.Types;
using Rhino.Display;
using ElviDex.Public.Grasshopper.Goos;
using ElviDex.Public.Grasshopper.Material;
using ElviDex.Public.Grasshopper.Parameters;
using ElviDex.Public.Material;
using ElviDex.Public.Misc;
using ElviDex.Public.Rhino.Material;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ElviDex.Public.Factory
{
  /// <summary>
  /// Dependency injections via properties needed
  /// </summary>
  public class GhMaterialFactory : IGhMaterialFactory
  {
    /// <summary>
    /// Used only when TryCreateFromObject receives a Rhino DisplayMaterial.
    /// </summary>
    public IRhMaterialFactory RhMaterialFactory { private get; set; }
    /// <summary>
    /// Used to create the glTF 2 base material and to build materials from GH_Colour and Color
    /// objects.
    /// </summary>
    public IMaterialFactory MaterialFactory { private get; set; }
    public IMaterial CreateDefault()
    {
      // Passes no parameter dictionary and, unlike the other GhMaterial constructions here, no
      // culture info provider.
      return new GhMaterial(null);
    }

    public IMaterial TryCreateFromGrasshopperGoo(IGH_Goo goo)
    {
      // A null goo gives null rather than a default material, so callers must handle null.
      if (goo == null)
        return null;

      IMaterial res = null;

      // is already one of our IMaterial implementations?
      if (goo.CastTo(out res))
        return res;

      // if not, try with normal Material
      GH_Material mat;
      // Casts are tried in order: GH_Material, then DisplayMaterial, then GH_Colour, then
      // System.Drawing.Color. The first that succeeds wins, and if none does the method returns
      // null.
      if (!goo.CastTo(out mat))
      {
        // does it represent a display material?
        DisplayMaterial rhMat;
        if (goo.CastTo(out rhMat))
        {
          mat = new GH_Material(rhMat);
        }
        else
        {
          GH_Colour clr;
          if (goo.CastTo(out clr))
            mat = new GH_Material(clr.Value);
          else
          {
            Color clrsd;
            if (goo.CastTo(out clrsd))
              mat = new GH_Material(clrsd);
            else
              return null;
          }
        }
      }
      // Stores the material under "Material", the same dictionary shape
      // CreateFromGrasshopperParameterKvps passes to GhMaterial.
      res = new GhMaterial(new Dictionary<string, IGH_Goo>() { { "Material", mat } }, this.CultureInfoProvider);
      return res;
    }
    /// <summary>
    /// Succeeds only when the key exists, its value is non-null and it is already of type T, with
    /// no Grasshopper casting. A GH_Number stored under "Name" is therefore treated as absent. With
    /// T as IGH_Goo, any non-null value matches, which is how the texture branches detect a value
    /// that is present but unusable.
    /// </summary>
    private bool TryGetDictValueCast<T>(Dictionary<string, IGH_Goo> dict, string key, out T value) where T : class, IGH_Goo
    {
      value = null;
      IGH_Goo val;
      if (dict.TryGetValue(key, out val) && val != null && val is T)
      {
        value = (T)val;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Every key is optional, and a missing one leaves the default set by MaterialFactory.Create.
    /// Values of the wrong type or out of range add a warning and are skipped, so the method never
    /// fails on bad input.
    /// </summary>
    public IMaterial CreateGltfV2MaterialFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict, out System.Collections.Generic.List<string> warnings, out System.Collections.Generic.List<string> errors)
    {
      warnings = new List<string>();
      errors = new List<string>();
      // Throws NullReferenceException if MaterialFactory was not injected.
      IMaterial material = MaterialFactory.Create(Public.Material.MaterialVersion.GLTF2);

      GH_String gh_name;
      // not mandatory
      if (TryGetDictValueCast(dict, "Name", out gh_name))
        material.Name = gh_name.Value;

      GH_Colour gh_baseColor;
      // not mandatory
      if (TryGetDictValueCast(dict, "BaseColorFactor", out gh_baseColor))
        material.Color = gh_baseColor.Value;

      GH_Colour gh_emissiveFactor;
      if (TryGetDictValueCast(dict, "EmissiveFactor", out gh_emissiveFactor))
        material.Emissive = gh_emissiveFactor.Value;

      GH_String gh_baseColorTexture;
      GrasshopperBitmapGoo gh_baseColorTextureBmp;
      // Reused as the catch-all target by all four texture fallbacks; it only detects that some
      // other goo type was supplied.
      IGH_Goo gh_baseColorTextureGeneral;
      // not mandatory
      if (TryGetDictValueCast(dict, "BaseColorTexture", out gh_baseColorTexture))
      {
        // A string texture is treated as a URL. If SetTexture reports false, a warning asks for an
        // absolute URL. A bitmap goo in the next branch is set without checking the result.
        if (!material.SetTexture(Public.Material.TextureType.Albedo, gh_baseColorTexture.Value, true))
          warnings.Add("BaseColorTexture ignored, please supply an absolute URL.");
      }
      else if (TryGetDictValueCast(dict, "BaseColorTexture", out gh_baseColorTextureBmp))
        material.SetTexture(Public.Material.TextureType.Albedo, gh_baseColorTextureBmp.Value);
      else if (TryGetDictValueCast(dict, "BaseColorTexture", out gh_baseColorTextureGeneral))
        warnings.Add("BaseColorTexture ignored, please supply an absolute URL or a bitmap.");

      GH_String gh_metallicRoughnessTexture;
      GrasshopperBitmapGoo gh_metallicRoughnessTextureBmp;
      // not mandatory
      if (TryGetDictValueCast(dict, "MetallicRoughnessTexture", out gh_metallicRoughnessTexture))
      {
        if (!material.SetTexture(Public.Material.TextureType.Metalness, gh_metallicRoughnessTexture.Value, true))
          warnings.Add("MetallicRoughnessTexture ignored, please supply an absolute URL.");
      }
      else if (TryGetDictValueCast(dict, "MetallicRoughnessTexture", out gh_metallicRoughnessTextureBmp))
        material.SetTexture(Public.Material.TextureType.Metalness, gh_metallicRoughnessTextureBmp.Value);
      else if (TryGetDictValueCast(dict, "MetallicRoughnessTexture", out gh_baseColorTextureGeneral))
        warnings.Add("MetallicRoughnessTexture ignored, please supply an absolute URL or a bitmap.");

      GH_String gh_normalTexture;
      GrasshopperBitmapGoo gh_normalTextureBmp;
      // not mandatory
      if (TryGetDictValueCast(dict, "NormalTexture", out gh_normalTexture))
      {
        if (!material.SetTexture(Public.Material.TextureType.Normal, gh_normalTexture.Value, true))
          warnings.Add("NormalTexture ignored, please supply an absolute URL.");
      }
      else if (TryGetDictValueCast(dict, "NormalTexture", out gh_normalTextureBmp))
        material.SetTexture(Public.Material.TextureType.Normal, gh_normalTextureBmp.Value);
      else if (TryGetDictValueCast(dict, "NormalTexture", out gh_baseColorTextureGeneral))
        warnings.Add("NormalTexture ignored, please supply an absolute URL or a bitmap.");

      GH_String gh_emissiveTexture;
      GrasshopperBitmapGoo gh_emissiveTextureBmp;
      // not mandatory
      if (TryGetDictValueCast(dict, "EmissiveTexture", out gh_emissiveTexture))
      {
        if (!material.SetTexture(Public.Material.TextureType.Emissive, gh_emissiveTexture.Value, true))
          warnings.Add("EmissiveTexture ignored, please supply an absolute URL.");
      }
      else if (TryGetDictValueCast(dict, "EmissiveTexture", out gh_emissiveTextureBmp))
        material.SetTexture(Public.Material.TextureType.Emissive, gh_emissiveTextureBmp.Value);
      else if (TryGetDictValueCast(dict, "EmissiveTexture", out gh_baseColorTextureGeneral))
        warnings.Add("EmissiveTexture ignored, please supply an absolute URL or a bitmap.");

      GH_Number gh_metallicness;
      // not mandatory
      if (TryGetDictValueCast(dict, "MetallicFactor", out gh_metallicness) && !material.SetMetalness(gh_metallicness.Value))
        warnings.Add("MetallicFactor ignored, please provide a value between 0 and 1.");

      GH_Number gh_roughness;
      // not mandatory
      if (TryGetDictValueCast(dict, "RoughnessFactor", out gh_roughness) && !material.SetRoughness(gh_roughness.Value))
        warnings.Add("RoughnessFactor ignored, please provide a value between 0 and 1.");

      GH_Number gh_alphaCutoff;
      // not mandatory
      if (TryGetDictValueCast(dict, "AlphaCutoff", out gh_alphaCutoff) && !material.SetAlphaCutoff(gh_alphaCutoff.Value))
        warnings.Add("AlphaCutoff ignored, please provide a value between 0 and 1.");

      GH_String gh_alphaMode;
      // not mandatory
      if (TryGetDictValueCast(dict, "AlphaMode", out gh_alphaMode))
      {
        // Parsing ignores case, so "blend" and "BLEND" both match. Enum.TryParse also accepts
        // numeric strings such as "1", mapping them to the underlying enum value.
        if (Enum.TryParse(gh_alphaMode.Value, true, out MaterialAlphaMode result))
          material.AlphaMode = result;
        else
          warnings.Add("AlphaMode ignored, please provide one of OPAQUE, BLEND, or MASK.");
      }

      GH_Boolean gh_doubleSided;
      // not mandatory
      if (TryGetDictValueCast(dict, "DoubleSided", out gh_doubleSided))
        material.DoubleSided = gh_doubleSided.Value;

      return material;
    }

    /// <summary>
    /// The dictionary is passed as is, with no key or type checks and no warnings.
    /// </summary>
    public IMaterial CreateFromGrasshopperParameterKvps(Dictionary<string, IGH_Goo> dict)
    {
      return new GhMaterial(dict, this.CultureInfoProvider);
    }

    /// <summary>
    /// Checks run in a fixed order and the first match returns. An IMaterial is returned as the
    /// same instance rather than copied.
    /// </summary>
    public IMaterial TryCreateFromObject(object obj)
    {
      // ISdMaterial?
      var asm = obj as IMaterial;
      if (asm != null)
        return asm;

      // MaterialGoo?
      var materialGoo = obj as MaterialGoo;
      if (materialGoo != null)
        return materialGoo.Value;

      var rhMat = obj as DisplayMaterial;
      if (rhMat != null)
      {
        return RhMaterialFactory.CreateFromRhinoDisplayMaterial(rhMat);
      }

      // GhMaterial?
      var ghmat = obj as GH_Material;
      if (ghmat != null)
      {
        // If the GH_Material cannot be converted, control falls through to the colour checks,
        // which cannot match a GH_Material, so null is returned.
        var res = this.TryCreateFromGrasshopperGoo(ghmat);
        if (res != null)
          return res;
      }

      // GhColor?
      var ghclr = obj as GH_Colour;
      if (ghclr != null)
        return MaterialFactory.Create(ghclr.Value);

      // Color?
      var sdclr = obj as Color?;
      // as Color? unboxes a boxed Color, so any boxed Color gives a non-null result here.
      if (sdclr != null)
        return MaterialFactory.Create((Color)sdclr);

      return null;
    }
    /// <summary>
    /// Handed to every GhMaterial built from a dictionary, and is null if it was never set.
    /// </summary>
    public ICultureInfoProvider CultureInfoProvider { private get; set; }
  }
}
