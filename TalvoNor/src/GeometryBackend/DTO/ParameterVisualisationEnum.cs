using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the visual representation of the parameter
	/// </summary>
	[JsonConverter(typeof(ParameterVisualisationEnumConverter))]
	public enum ParameterVisualisationEnum
	{
		/// <summary>
		/// Unknown visual representation
		/// </summary>
		Unknown,

		/// <summary>
		/// The parameter visual representation is a button
		/// </summary>
		[EnumMember(Value = "button")]
		Button,

		/// <summary>
		/// The parameter visual representation is a calendar
		/// </summary>
		[EnumMember(Value = "calendar")]
		Calendar,

		/// <summary>
		/// The parameter visual representation is a checklist
		/// </summary>
		[EnumMember(Value = "checklist")]
		Checklist,

		/// <summary>
		/// The parameter visual representation is a clock
		/// </summary>
		[EnumMember(Value = "clock")]
		Clock,

		/// <summary>
		/// The parameter visual representation is a cycle
		/// </summary>
		[EnumMember(Value = "cycle")]
		Cycle,

		/// <summary>
		/// The parameter visual representation is a dial
		/// </summary>
		[EnumMember(Value = "dial")]
		Dial,

		/// <summary>
		/// The parameter visual representation is a dropdown
		/// </summary>
		[EnumMember(Value = "dropdown")]
		Dropdown,

		/// <summary>
		/// The parameter visual representation is a geometry
		/// </summary>
		[EnumMember(Value = "geometry")]
		Geometry,

		/// <summary>
		///  The parameter visual representation is an image
		/// </summary>
		[EnumMember(Value = "image")]
		Image,

		/// <summary>
		/// The parameter visual representation is a sequence
		/// </summary>
		[EnumMember(Value = "sequence")]
		Sequence,

		/// <summary>
		/// The parameter visual representation is a slider
		/// </summary>
		[EnumMember(Value = "slider")]
		Slider,

		/// <summary>
		/// The parameter visual representation is a swatch
		/// </summary>
		[EnumMember(Value = "swatch")]
		Swatch,

		/// <summary>
		/// The parameter visual representation is a text
		/// </summary>
		[EnumMember(Value = "text")]
		Text,

		/// <summary>
		/// The parameter visual representation is a toggle
		/// </summary>
		[EnumMember(Value = "toggle")]
		Toggle,

		/// <summary>
		/// The parameter visual representation is a list of radio boxes
		/// </summary>
		[EnumMember(Value = "radioboxlist")]
		RadioBoxList,

		/// <summary>
		/// The parameter visual representation is a list picker
		/// </summary>
		[EnumMember(Value = "listpicker")]
		ListPicker,

		/// <summary>
		/// The parameter visual representation is an XY pad
		/// </summary>
		[EnumMember(Value = "xypad")]
		XyPad
	}
}
