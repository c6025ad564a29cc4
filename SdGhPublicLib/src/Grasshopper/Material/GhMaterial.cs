using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;
using ElviDex.Public.Misc;

namespace ElviDex.Public.Grasshopper.Material
{
  /// <summary>
  /// A material made from Grasshopper parameter values. The "Material" key (a GH_Material) gives
  /// its display material's colours, shine and transparency; without it the material keeps the
  /// defaults.
  /// </summary>
  public class GhMaterial : Public.Material.Material
  {
    private Color _phongAmbient = Color.Black;
    private Color _phongSpecular = Color.Black;
    private Color _phongEmission = Color.Black;
    private double _phongShininess;
    private bool _isPhongMaterial;

    public GhMaterial(Dictionary<string, IGH_Goo> kvps, ICultureInfoProvider cultureInfoProvider = null)
    {
      // Kept for values given as text.
      CultureInfoProvider = cultureInfoProvider;

      if (kvps == null || !kvps.TryGetValue("Material", out var goo) || !(goo is GH_Material ghMaterial) || ghMaterial.Value == null)
        return;

      var displayMaterial = ghMaterial.Value;
      Color = displayMaterial.Diffuse;
      Transparency = displayMaterial.Transparency;
      _phongAmbient = displayMaterial.Ambient;
      _phongSpecular = displayMaterial.Specular;
      _phongEmission = displayMaterial.Emission;
      _phongShininess = displayMaterial.Shine;
      _isPhongMaterial = true;
    }

    public ICultureInfoProvider CultureInfoProvider { get; private set; }

    public override Color PhongAmbient { get { return _phongAmbient; } }
    public override Color PhongSpecular { get { return _phongSpecular; } }
    public override Color PhongEmission { get { return _phongEmission; } }
    public override double PhongShininess { get { return _phongShininess; } }
    public override bool IsPhongMaterial { get { return _isPhongMaterial; } }
  }
}
