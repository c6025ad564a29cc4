/*
 * Event data naming the selected tab by GUID, which is Guid.Empty when built without one.
 */
using System;

namespace TalviRix
{
	public class TabSelectedEventArgs : EventArgs
	{
		public Guid TabGuid { get; set; }

		public TabSelectedEventArgs()
		{ }

		public TabSelectedEventArgs(Guid guid)
		{
			TabGuid = guid;
		}
	}
}
