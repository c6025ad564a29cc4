using ElviDex.Common.Attributes;
using System;
using System.Collections.Generic;

namespace TalviRix.Pipeline
{
	/// <summary>
	/// Provides context for platform pipeline filters
	/// </summary>
	public class PlatformPipelineDataContext : IPlatformPipelineDataContext
	{
		private Dictionary<string, object> _miscellaneous;

		/// <summary>
		/// Passes a null Type to the full constructor. The dictionary is created again after that
		/// call.
		/// </summary>
		public PlatformPipelineDataContext(SdStructure structure,
																			 IAttributeInclusionSettings attributeInclusion,
																			 string parameterName,
																			 string parameterId,
																			 string parameterType)
			: this(structure, attributeInclusion, parameterName, parameterId, parameterType, null)
		{
			_miscellaneous = new Dictionary<string, object>();
		}

		public PlatformPipelineDataContext(SdStructure structure,
																			 IAttributeInclusionSettings attributeInclusion,
																			 string parameterName,
																			 string parameterId,
																			 string parameterType,
																			 Type type)
		{
			Structure = structure;
			AttributeInclusion = attributeInclusion;
			ParameterId = parameterId;
			ParameterName = parameterName;
			ParameterType = parameterType;
			Type = type;
			_miscellaneous = new Dictionary<string, object>();
		}

		#region Properties

		/// <summary>
		/// Gets the structure of the data that is going to flow through the pipeline.
		/// </summary>
		public SdStructure Structure { get; private set; }

		/// <summary>
		/// Gets the type of the data.
		/// </summary>
		public Type Type { get; private set; }

		/// <summary>
		/// Gets the attribute inclusion.
		/// </summary>
		public IAttributeInclusionSettings AttributeInclusion { get; private set; }

		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		public string ParameterName { get; private set; }

		/// <summary>
		/// Gets the id of the parameter.
		/// </summary>
		public string ParameterId { get; private set; }

		/// <summary>
		/// Gets the type of the parameter.
		/// </summary>
		public string ParameterType { get; private set; }

		#endregion

		#region GetSetMiscellaneous

		/// <summary>
		/// Returns null when the key is missing, and also when the stored value is not a string,
		/// because the failed cast is caught.
		/// </summary>
		public string GetString(string key)
		{
			try
			{
				if (_miscellaneous.ContainsKey(key))
					return (string)_miscellaneous[key];

				return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Adds the key or overwrites it. The indexer assignment alone would already do both.
		/// </summary>
		public void SetString(string key, string value)
		{
			if (!_miscellaneous.ContainsKey(key))
				_miscellaneous.Add(key, value);

			_miscellaneous[key] = value;
		}

		#endregion
	}
}
