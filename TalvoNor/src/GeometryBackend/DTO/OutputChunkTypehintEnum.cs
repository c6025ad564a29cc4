using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the output type, e.g. <b>number</b>, <b>text</b>, <b>boolean expression</b>, etc.
	/// </summary>
	[JsonConverter(typeof(OutputChunkTypehintEnumConverter))]
	public enum OutputChunkTypehintEnum
	{
		/// <summary>
		/// Unknown output type
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// A boolean value
		/// </summary>
		[EnumMember(Value = "boolean")]
		Bool = 1,

		/// <summary>
		/// An integer value
		/// </summary>
		[EnumMember(Value = "int32")]
		Int32 = 2,

		/// <summary>
		/// A decimal number
		/// </summary>
		[EnumMember(Value = "double")]
		Double = 3,

		/// <summary>
		/// Text value
		/// </summary>
		[EnumMember(Value = "string")]
		String = 4,

		/// <summary>
		/// A date and time value
		/// </summary>
		[EnumMember(Value = "datetime")]
		Datetime = 5,

		/// <summary>
		/// A point value
		/// </summary>
		[EnumMember(Value = "geometry.point3d")]
		Point3d = 6,

		/// <summary>
		/// A vector value
		/// </summary>
		[EnumMember(Value = "geometry.vector3d")]
		Vector3d = 7,

		/// <summary>
		/// A linear curve value
		/// </summary>
		[EnumMember(Value = "geometry.line")]
		Line = 8,

		/// <summary>
		/// A curve value
		/// </summary>
		[EnumMember(Value = "rhino.curve")]
		Curve = 9,

		/// <summary>
		/// A circle value
		/// </summary>
		[EnumMember(Value = "geometry.circle")]
		Circle = 10,

		/// <summary>
		/// A plane value
		/// </summary>
		[EnumMember(Value = "geometry.plane")]
		Plane = 11,

		/// <summary>
		/// A rectangle value
		/// </summary>
		[EnumMember(Value = "geometry.rectangle")]
		Rectangle = 12,

		/// <summary>
		/// A box value
		/// </summary>
		[EnumMember(Value = "geometry.box")]
		Box = 13,

		/// <summary>
		/// A surface value
		/// </summary>
		[EnumMember(Value = "rhino.surface")]
		Surface = 14,

		/// <summary>
		/// A B-rep (Boundary Representation) value
		/// </summary>
		[EnumMember(Value = "rhino.brep")]
		Brep,

		/// <summary>
		/// A mesh value
		/// </summary>
		[EnumMember(Value = "rhino.mesh")]
		Mesh = 16,

		/// <summary>
		/// A color value
		/// </summary>
		[EnumMember(Value = "color")]
		Color = 17,

		/// <summary>
		/// A domain value
		/// </summary>
		[EnumMember(Value = "geometry.interval")]
		Domain = 18,

		/// <summary>
		/// A two-dimensional domain value
		/// </summary>
		[EnumMember(Value = "geometry.interval2")]
		Domain2D = 19,

		/// <summary>
		/// An image value
		/// </summary>
		[EnumMember(Value = "image")]
		Image = 20,

		/// <summary>
		/// A subdivision value
		/// </summary>
		[EnumMember(Value = "rhino.subd")]
		Subdiv = 21
	}
}
