/*
 * Wraps an ElviDex material as Grasshopper goo, which is valid only while it holds a material.
 */
using Grasshopper.Kernel.Types;
using ElviDex.Public.Material;

namespace ElviDex.Public.Grasshopper.Goos
{
  /// <summary>
  /// Goo over an ElviDex material; it casts to IMaterial.
  /// </summary>
  public class MaterialGoo : GH_Goo<IMaterial>
  {
    public MaterialGoo()
    {
    }

    public MaterialGoo(IMaterial material)
    {
      Value = material;
    }

    public override bool IsValid { get { return Value != null; } }

    public override string TypeName { get { return "ElviDex Material"; } }

    public override string TypeDescription { get { return "An ElviDex material"; } }

    public override IGH_Goo Duplicate()
    {
      // Copies through the material's DeepClone instead of sharing the instance; a null value
      // gives a copy holding null, which IsValid reports as invalid.
      return new MaterialGoo(Value?.DeepClone());
    }

    public override string ToString()
    {
      return Value == null ? "Null Material" : Value.ToString();
    }
  }
}
