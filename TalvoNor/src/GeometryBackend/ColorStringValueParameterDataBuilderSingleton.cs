/*
 * Turns System.Drawing.Color parameter values into lowercase hex strings, for parameters whose
 * type does not require sdtf.
 */
using System.Collections.Generic;
using System.Drawing;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Parameter data builder for color string values
  /// </summary>
  public class ColorStringValueParameterDataBuilderSingleton : ParameterDataBuilderBase
  {
    private IGeometryBackendUtil GeometryBackendUtil;
    public ColorStringValueParameterDataBuilderSingleton(IGeometryBackendUtil geometryBackendUtil)
    {
      this.GeometryBackendUtil = geometryBackendUtil;
    }

    public override int Priority { get => 10; }

    private string HexConverter(Color c)
    {
      // The order is red, green, blue, alpha, with two hex digits each: an opaque pure red (A=255,
      // R=255, G=0, B=0) gives "0xFF0000FF", then "0xff0000ff".
      return $"0x{c.R:X2}{c.G:X2}{c.B:X2}{c.A:X2}".ToLower();
    }

    public override IParameterData Create(string id, object data, IDictionary<string, object> attributes)
    {
      // Casts without checking, so a non-Color value throws here; IsSupported screens for this,
      // and the attributes are not used.
      Color colorData = (Color)data;
      string colorString = HexConverter(colorData);
      return new ParameterData(id, colorString);
    }

    public override bool IsSupported(object data, ParameterTypeEnum parameterType)
    {
      var isTypeSupported = data is Color;
      var requiresNoSdtf = !this.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameterType);
      return isTypeSupported && requiresNoSdtf;
    }
  }
}
