using System.Collections.Generic;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
  /// <summary>
  /// Abstract class for creating parameter data objects
  /// </summary>
  public abstract class ParameterDataBuilderBase : IParameterDataBuilder
  {
    public abstract int Priority { get; }

    /// <summary>
    /// Only the parameter's Name is passed on as an attribute, under the key "Name".
    /// </summary>
    public IParameterData Create(GeometryBackendParameterDto parameter, object data)
    {
      var attributes = new Dictionary<string, object>();
      attributes.Add("Name", parameter.Name);
      return this.Create(parameter.Id, data, attributes);
    }
    public abstract IParameterData Create(string id, object data, IDictionary<string, object> attributes);

    /// <summary>
    /// Indicates whether a specific type of value is supported by this builder
    /// </summary>
    /// <param name="data">Parameter value</param>
    /// <param name="parameterType">The <see cref="ParameterTypeEnum">parameter type</see> for the given value</param>
    /// <returns><see langword="true"/>, if given value can be handled by this parameter data builder, <see langword="false"/> otherwise</returns>
    public abstract bool IsSupported(object data, ParameterTypeEnum parameterType);
  }
}
