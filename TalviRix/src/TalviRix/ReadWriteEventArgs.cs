/*
 * Event data that carries a definition dataframe. The parameterless constructor gives an empty
 * dataframe with empty group dictionaries. The other constructor passes its arguments through in
 * the dataframe constructor's order, so the group dictionaries are shared rather than copied.
 */
using TalviRix.Models;
using System;
using System.Collections.Generic;

namespace TalviRix
{
	public class ReadWriteEventArgs : EventArgs
	{
		public SdDefinitionDataframe Dataframe { get; set; }

		public ReadWriteEventArgs()
		{
			Dataframe = new SdDefinitionDataframe();
		}

		public ReadWriteEventArgs(string name,
															string documentName,
															string description,
															Dictionary<Guid, SdIoGroupInfo> inputGroups,
															Dictionary<Guid, SdIoGroupInfo> outputGroups,
															double absoluteTolerance,
															double relativeTolerance,
															double angleTolerance,
															int unitSystem)
		{
			Dataframe = new SdDefinitionDataframe(name, documentName, description, inputGroups, outputGroups, absoluteTolerance, relativeTolerance, angleTolerance, unitSystem);
		}
	}
}
