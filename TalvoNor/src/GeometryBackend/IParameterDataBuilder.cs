/*
 * Builders turn raw data into parameter data, either by parameter id with attributes or from a
 * parameter description; IsSupported checks the data against a parameter type.
 */
using System.Collections.Generic;
using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
	public interface IParameterDataBuilder
	{
		int Priority { get; }

		IParameterData Create(string parameterId, object data, IDictionary<string, object> attributes);

		IParameterData Create(GeometryBackendParameterDto parameter, object data);

		bool IsSupported(
			object data,
			ParameterTypeEnum parameterType
			);
	}
}
