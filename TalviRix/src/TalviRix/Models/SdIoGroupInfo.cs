using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TalviRix.Models
{
	/// <summary>
	/// A named group of input or output parameters, written to JSON with the property names given
	/// below.
	/// </summary>
	public class SdIoGroupInfo
	{
		/// <summary>
		/// Name for a group of input or output parameters
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }

		/// <summary>
		/// Unique identifier corresponding to group specified by user
		/// </summary>
		[JsonProperty("guid")]
		public Guid Guid { get; set; }

		/// <summary>
		/// Sequential location of the instantiation of the input or output within the definition
		/// </summary>
		[JsonProperty("index")]
		public int Index { get; set; }

		/// <summary>
		/// Params contained within this group
		/// </summary>
		[JsonProperty("params")]
		public List<Guid> Params { get; set; }

		/// <summary>
		/// The minimum Index of any Param nested within this group
		/// </summary>
		[JsonProperty("indexFloor")]
		public int IndexFloor { get; set; }

		/// <summary>
		/// The maximum index of any Param nested within this group
		/// </summary>
		[JsonProperty("indexCeiling")]
		public int IndexCeiling { get; set; }

		/// <summary>
		/// The parameterless constructor is used by JSON deserialization. It leaves Params empty
		/// rather than null.
		/// </summary>
		public SdIoGroupInfo()
		{
			Params = new List<Guid>();
		}

		public SdIoGroupInfo(string name, Guid guid, int index, int indexFloor, int indexCeiling)
		{
			Name = name;
			Guid = guid;
			Index = index;
			Params = new List<Guid>();
			IndexFloor = indexFloor;
			IndexCeiling = indexCeiling;
		}

		/// <summary>
		/// Stores the given list itself, which may be null. AppendParameter would then throw.
		/// </summary>
		public SdIoGroupInfo(string name, Guid guid, int index, int indexFloor, int indexCeiling, List<Guid> parameters)
		{
			Name = name;
			Guid = guid;
			Index = index;
			Params = parameters;
			IndexFloor = indexFloor;
			IndexCeiling = indexCeiling;
		}

		/// <summary>
		/// Does not check for duplicates, so the same guid can be added twice.
		/// </summary>
		public void AppendParameter(Guid paramId)
		{
			Params.Add(paramId);
		}
	}
}
