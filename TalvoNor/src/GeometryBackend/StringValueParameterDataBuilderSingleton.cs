/*
 * Sends any value as a string when its parameter type does not require sdtf.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Parameter data builder for string values
  /// </summary>
  public class StringValueParameterDataBuilderSingleton : ParameterDataBuilderBase
  {
    private IGeometryBackendUtil GeometryBackendUtil;
    public StringValueParameterDataBuilderSingleton(IGeometryBackendUtil geometryBackendUtil)
    {
      this.GeometryBackendUtil = geometryBackendUtil;
    }

    public override int Priority { get => 5; }

    public override IParameterData Create(string id, object data, IDictionary<string, object> attributes)
    {
      // Formattable values use the invariant culture, so 1.5 becomes "1.5" regardless of locale; a
      // null value throws on ToString.
      string stringData = data is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : data.ToString();
      return new ParameterData(id, stringData);
    }

    public override bool IsSupported(object data, ParameterTypeEnum parameterType)
    {
      // The value itself is not checked, so Color values also pass here.
      return !this.GeometryBackendUtil.ParameterTypeRequiresSdtf(parameterType);
    }
  }
}
