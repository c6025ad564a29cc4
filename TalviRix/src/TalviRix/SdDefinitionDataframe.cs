/*
 * Describes a definition: app name, document name, description, tolerances, unit system, and input
 * and output groups keyed by GUID. Clone returns a copy whose group dictionaries are independent
 * of the original, made by round-tripping them through JSON.
 */
using Newtonsoft.Json;
using TalviRix.Models;
using System;
using System.Collections.Generic;

namespace TalviRix
{
	public class SdDefinitionDataframe
	{
		public string SdID { get; set; }

		public string AppName { get; set; }

		public string DocumentName { get; set; }

		public string AppDescription { get; set; }

		public double AbsoluteTolerance { get; set; }

		public double RelativeTolerance { get; set; }

		public double AngleTolerance { get; set; }

		public int UnitSystem { get; set; }

		public Dictionary<Guid, SdIoGroupInfo> InputGroups { get; set; }

		public Dictionary<Guid, SdIoGroupInfo> OutputGroups { get; set; }

		public SdDefinitionDataframe()
		{
			// Empty dictionaries let callers add groups without first checking for null.
			InputGroups = new Dictionary<Guid, SdIoGroupInfo>();
			OutputGroups = new Dictionary<Guid, SdIoGroupInfo>();
		}

		/// <summary>
		/// The group dictionaries are stored by reference. Neither constructor sets SdID, so it
		/// stays null.
		/// </summary>
		public SdDefinitionDataframe(string name,
																 string documentName,
																 string description,
																 Dictionary<Guid, SdIoGroupInfo> inputGroups,
																 Dictionary<Guid, SdIoGroupInfo> outputGroups,
																 double absoluteTolerance,
																 double relativeTolerance,
																 double angleTolerance,
																 int unitSystem)
		{
			AppName = name;
			AppDescription = description;
			DocumentName = documentName;
			InputGroups = inputGroups;
			OutputGroups = outputGroups;
			AbsoluteTolerance = absoluteTolerance;
			RelativeTolerance = relativeTolerance;
			AngleTolerance = angleTolerance;
			UnitSystem = unitSystem;
		}

		/// <summary>
		/// The copy goes through the full constructor, which does not take SdID, so the clone's
		/// SdID is always null.
		/// </summary>
		public SdDefinitionDataframe Clone()
		{
			// Serialising and deserialising creates new SdIoGroupInfo objects and new Params
			// lists, so editing the clone's groups leaves the original untouched. A null
			// dictionary comes back as null.
			var newInputGroups = JsonConvert.DeserializeObject<Dictionary<Guid, SdIoGroupInfo>>(JsonConvert.SerializeObject(InputGroups));
			var newOutputGroups = JsonConvert.DeserializeObject<Dictionary<Guid, SdIoGroupInfo>>(JsonConvert.SerializeObject(OutputGroups));

			return new SdDefinitionDataframe(AppName,
																			 DocumentName,
																			 AppDescription,
																			 newInputGroups,
																			 newOutputGroups,
																			 AbsoluteTolerance,
																			 RelativeTolerance,
																			 AngleTolerance,
																			 UnitSystem);
		}
	}
}
