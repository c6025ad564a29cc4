using ElviDex.SDK.GeometryBackend.DTO;
using System.Collections.Generic;

namespace ElviDex.SDK.GeometryBackend
{

	/// <summary>
	/// Type and builder lookups for parameter data. Builders are found among the registrations held
	/// by Singleton. TryGetSupportedBuilder returns false instead of throwing, while
	/// CreateParameterData throws UnsupportedBuilderOperationException when no builder accepts the
	/// data. Unknown types yield false from ParameterTypeRequiresSdtf.
	/// </summary>
	public interface IGeometryBackendUtil
	{
		/// <summary>
		/// Returns <c>true</c> if the type given needs to be uploaded as SDTF, <c>false</c> if not.
		/// Also returns <c>false</c> for non-existing types.
		/// </summary>
		/// <param name="type">The type</param>
		/// <returns>True, if it needs to be uploaded as sdtf, false if not</returns>
		bool ParameterTypeRequiresSdtf(ParameterTypeEnum type);

		/// <summary>
		/// Iterates over all registered builders via <see cref="Singleton{E}"/> and tries obtaining
		/// the one capable of handling the parameter type and data.
		/// </summary>
		/// <param name="parameterType">The parameter type</param>
		/// <param name="data">The parameter data</param>
		/// <param name="foundBuilder">Returns the builder</param>
		/// <returns>True if a builder is found, false if not</returns>
		bool TryGetSupportedBuilder(ParameterTypeEnum parameterType, object data, out IParameterDataBuilder foundBuilder);

		/// <summary>
		/// Iterates over all registered builders via <see cref="Singleton{E}"/> and tries obtaining
		/// the one capable of handling the parameter type and data.
		/// </summary>
		/// <param name="parameter"></param>
		/// <param name="data"></param>
		/// <param name="foundBuilder"></param>
		/// <returns></returns>
		bool TryGetSupportedBuilder(GeometryBackendParameterDto parameter, object data, out IParameterDataBuilder foundBuilder);

		/// <summary>
		/// Tries creating parameter data from a given data object and parameter type of a ElviDex model.
		/// Finds a suitable builder implementation by going over all from <see cref="Singleton{E}"/> given.
		/// </summary>
		/// <param name="parameterId">The ID of the target parameter</param>
		/// <param name="parameterType">The parameter type of the ElviDex parameter</param>
		/// <param name="data">The data</param>
		/// <param name="attributes">Some optional extra data, required for some builders.</param>
		/// <exception cref="UnsupportedBuilderOperationException">Thrown if no suitable builder is found or the builder
		/// cannot handle the data given.</exception>
		/// <returns></returns>
		IParameterData CreateParameterData(string parameterId, ParameterTypeEnum parameterType, object data,
			IDictionary<string, object> attributes);

		/// <summary>
		/// Tries creating parameter data from a given data object and a parameter of a ElviDex model.
		/// Finds a suitable builder implementation by going over all from <see cref="Singleton{E}"/> given.
		/// </summary>
		/// <param name="parameter">A parameter form a ElviDex model</param>
		/// <param name="data">The data</param>
		/// <exception cref="UnsupportedBuilderOperationException">Thrown if no suitable builder is found or the builder
		/// cannot handle the data given.</exception>
		/// <returns></returns>
		IParameterData CreateParameterData(GeometryBackendParameterDto parameter, object data);
	}
}
