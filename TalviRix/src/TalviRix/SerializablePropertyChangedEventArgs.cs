/*
 * Event data for a property change on a parameter: the parameter's GUID and name, plus the changed
 * property's name and its new value as an object.
 */
using System;

namespace TalviRix
{
	public class SerializablePropertyChangedEventArgs : EventArgs
	{
		public Guid ParamGuid { get; set; }
		public string ParamName { get; set; }
		public string PropertyName { get; set; }
		public object PropertyValue { get; set; }

		public SerializablePropertyChangedEventArgs(Guid guid,
																								string paramName,
																								string propertyName,
																								object value)
		{
			ParamGuid = guid;
			ParamName = paramName;
			PropertyName = propertyName;
			PropertyValue = value;
		}
	}
}
