using Newtonsoft.Json.Linq;

namespace TalviRix
{
	/// <summary>
	/// An item for value lists on <see cref="SdDefinitionItemOutput"/>s
	/// </summary>
	public class SdValueListItem
	{
		/// <summary>
		/// The name of the value list item
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// The value of the value list item
		/// </summary>
		public object Value { get; set; }

		/// <summary>
		/// Value must not be null, because ToJObject calls ToString and GetType on it.
		/// </summary>
		public SdValueListItem(string name, object value)
		{
			Name = name;
			Value = value;
		}

		/// <summary>
		/// Converts this item to a Json format
		/// </summary>
		/// <returns></returns>
		public JObject ToJObject()
		{
			JObject res = new JObject();

			res.Add("name", Name);
			res.Add("value", Value.ToString());
			res.Add("valueType", Value.GetType().ToString());

			return res;
		}
	}
}
