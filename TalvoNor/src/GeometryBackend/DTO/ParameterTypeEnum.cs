using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace ElviDex.SDK.GeometryBackend.DTO
{
	/// <summary>
	/// Defines the parameter type
	/// </summary>
	[JsonConverter(typeof(ParameterTypeEnumConverter))]
	public enum ParameterTypeEnum
	{
		/// <summary>
		/// Unknown parameter type
		/// </summary>
		Unknown,

		/// <summary>
		/// Defines a parameter of type Int
		/// </summary>
		[EnumMember(Value = "Int")]
		Int,

		/// <summary>
		/// Defines a parameter of type Float
		/// </summary>
		[EnumMember(Value = "Float")]
		Float,

		/// <summary>
		/// Defines a parameter of type Even
		/// </summary>
		[EnumMember(Value = "Even")]
		Even,
		/// <summary>
		/// Defines a parameter of type Odd
		/// </summary>
		[EnumMember(Value = "Odd")]
		Odd,
		/// <summary>
		/// Defines a parameter of type Bool
		/// </summary>
		[EnumMember(Value = "Bool")]
		Bool,
		/// <summary>
		/// Defines a parameter of type String
		/// </summary>
		[EnumMember(Value = "String")]
		String,
		/// <summary>
		/// Defines a parameter of type StringList
		/// </summary>
		[EnumMember(Value = "StringList")]
		StringList,
		/// <summary>
		/// Defines a parameter of type Color
		/// </summary>
		[EnumMember(Value = "Color")]
		Color,
		/// <summary>
		/// Defines a parameter of type File
		/// </summary>
		[EnumMember(Value = "File")]
		File,
		/// <summary>
		/// Defines a parameter of type Time
		/// </summary>
		[EnumMember(Value = "Time")]
		Time,
		/// <summary>
		/// Defines a parameter of type sBool
		/// </summary>
		[EnumMember(Value = "sBool")]
		sBool,
		/// <summary>
		/// Defines a parameter of type sString
		/// </summary>
		[EnumMember(Value = "sString")]
		sString,
		/// <summary>
		/// Defines a parameter of type sStringList
		/// </summary>
		[EnumMember(Value = "sStringList")]
		sStringList,
		/// <summary>
		/// Defines a parameter of type sNumber
		/// </summary>
		[EnumMember(Value = "sNumber")]
		sNumber,
		/// <summary>
		/// Defines a parameter of type sInteger
		/// </summary>
		[EnumMember(Value = "sInteger")]
		sInteger,
		/// <summary>
		/// Defines a parameter of type sColor
		/// </summary>
		[EnumMember(Value = "sColor")]
		sColor,
		/// <summary>
		/// Defines a parameter of type sDomain
		/// </summary>
		[EnumMember(Value = "sDomain")]
		sDomain,
		/// <summary>
		/// Defines a parameter of type sDomain2D
		/// </summary>
		[EnumMember(Value = "sDomain2D")]
		sDomain2D,
		/// <summary>
		/// Defines a parameter of type sTime
		/// </summary>
		[EnumMember(Value = "sTime")]
		sTime,
		/// <summary>
		/// Defines a parameter of type sBitmap
		/// </summary>
		[EnumMember(Value = "sBitmap")]
		sBitmap,
		/// <summary>
		/// Defines a parameter of type sPoint
		/// </summary>
		[EnumMember(Value = "sPoint")]
		sPoint,
		/// <summary>
		/// Defines a parameter of type sLine
		/// </summary>
		[EnumMember(Value = "sLine")]
		sLine,
		/// <summary>
		/// Defines a parameter of type sCircle
		/// </summary>
		[EnumMember(Value = "sCircle")]
		sCircle,
		/// <summary>
		/// Defines a parameter of type sCurve
		/// </summary>
		[EnumMember(Value = "sCurve")]
		sCurve,
		/// <summary>
		/// Defines a parameter of type sBox
		/// </summary>
		[EnumMember(Value = "sBox")]
		sBox,
		/// <summary>
		/// Defines a parameter of type sSurface
		/// </summary>
		[EnumMember(Value = "sSurface")]
		sSurface,
		/// <summary>
		/// Defines a parameter of type sBrep
		/// </summary>
		[EnumMember(Value = "sBrep")]
		sBrep,
		/// <summary>
		/// Defines a parameter of type sMesh
		/// </summary>
		[EnumMember(Value = "sMesh")]
		sMesh,
		/// <summary>
		/// Defines a parameter of type sVector
		/// </summary>
		[EnumMember(Value = "sVector")]
		sVector,
		/// <summary>
		/// Defines a parameter of type sRectangle
		/// </summary>
		[EnumMember(Value = "sRectangle")]
		sRectangle,
		/// <summary>
		/// Defines a parameter of type sPlane
		/// </summary>
		[EnumMember(Value = "sPlane")]
		sPlane,
		/// <summary>
		/// Defines a parameter of type sSubdiv
		///</summary>
		[EnumMember(Value = "sSubdiv")]
		sSubdiv,
		/// <summary>
		/// Defines a parameter of type Event
		/// </summary>
		[EnumMember(Value = "Event")]
		Event,
		/// <summary>
		/// Defines a parameter of type Custom
		/// </summary>
		[EnumMember(Value = "Custom")]
		Custom,
		/// <summary>
		/// Defines a parameter of type Knob
		/// </summary>
		[EnumMember(Value = "Knob")]
		Knob,
		/// <summary>
		/// Defines a parameter of type ViewerCamera
		/// </summary>
		[EnumMember(Value = "ViewerCamera")]
		ViewerCamera,
		/// <summary>
		/// Defines a parameter of type sGeometry
		/// </summary>
		[EnumMember(Value = "sGeometry")]
		sGeometry,
		/// <summary>
		/// Defines a parameter of type sReport
		/// </summary>
		[EnumMember(Value = "sReport")]
		sReport,
		/// <summary>
		/// Defines a parameter of type sInstanceReference
		/// </summary>
		[EnumMember(Value = "sInstanceReference")]
		sInstanceReference,
		/// <summary>
		/// Defines a parameter of type sTitleString
		/// </summary>
		[EnumMember(Value = "sTitleString")]
		sTitleString,
		/// <summary>
		/// Defines a parameter of type sMultilineString
		/// </summary>
		[EnumMember(Value = "sMultilineString")]
		sMultilineString
	}
}
