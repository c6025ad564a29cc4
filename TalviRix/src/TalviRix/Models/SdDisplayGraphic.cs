/*
 * Holds the material settings used to draw a group: four colours, shine, transparency, and flags
 * for wires and solids. Every constructor sets all eight properties. The shorter constructors
 * default to white ambient, black emission and 0.5 for both shine and transparency. Equality is by
 * value over all eight properties, and GetHashCode and the == and != operators use the same set,
 * so two graphics built from the same arguments compare equal and hash alike.
 */
using System.Drawing;

namespace TalviRix.Models
{
	/// <summary>
	/// Display characteristics of a <see cref="SdIoGroupInfo"/>
	/// </summary>
	public class SdDisplayGraphic
	{
		/// <summary>
		/// Ambient color of bundled segments
		/// </summary>
		public Color AmbientColor { get; set; }

		/// <summary>
		/// Diffuse color of bundled segments
		/// </summary>
		public Color DiffuseColor { get; set; }

		/// <summary>
		/// Draw a wire representation of renderable elements within this display mechanism
		/// </summary>
		public bool DrawWires { get; set; }

		/// <summary>
		/// Emission color of the group
		/// </summary>
		public Color EmissionColor { get; set; }

		/// <summary>
		/// Display mesh elements as solids
		/// </summary>
		public bool ShadeSolids { get; set; }

		/// <summary>
		/// Shine proportion (0.0 - 1.0)
		/// </summary>
		public double Shine { get; set; }

		/// <summary>
		/// Specular color of the group
		/// </summary>
		public Color SpecularColor { get; set; }

		/// <summary>
		/// Transparency proportion (0.0 - 1.0)
		/// </summary>
		public double Transparency { get; set; }

		/// <summary>
		/// An Input type gets a light pink diffuse colour and any other type gets light blue, and
		/// the specular colour copies the diffuse one.
		/// </summary>
		public SdDisplayGraphic(IoType type)
		{
			switch (type)
			{
				case IoType.Input: DiffuseColor = Color.LightPink; break;
				default: DiffuseColor = Color.LightBlue; break;
			}

			SpecularColor = DiffuseColor;
			AmbientColor = Color.White;
			EmissionColor = Color.Black;
			Shine = 0.5;
			Transparency = 0.5;
			DrawWires = true;
			ShadeSolids = true;
		}

		public SdDisplayGraphic(Color color)
		{
			DiffuseColor = color;
			SpecularColor = color;
			AmbientColor = Color.White;
			EmissionColor = Color.Black;
			Shine = 0.5;
			Transparency = 0.5;
			DrawWires = true;
			ShadeSolids = true;
		}

		/// <summary>
		/// Like the single-colour constructor, but the caller chooses the wire and solid flags.
		/// </summary>
		public SdDisplayGraphic(Color color, bool drawWires, bool shadeSolids)
		{
			DiffuseColor = color;
			SpecularColor = color;
			AmbientColor = Color.White;
			EmissionColor = Color.Black;
			Shine = 0.5;
			Transparency = 0.5;
			DrawWires = drawWires;
			ShadeSolids = shadeSolids;
		}

		/// <summary>
		/// Every value is stored as given, including shine and transparency, which default to 0.5
		/// when omitted.
		/// </summary>
		public SdDisplayGraphic(Color diffuse,
														Color specular,
														Color ambient,
														Color emission,
														bool drawWires,
														bool shadeSolids,
														double shine = 0.5,
														double transparency = 0.5)
		{
			DiffuseColor = diffuse;
			SpecularColor = specular;
			AmbientColor = ambient;
			EmissionColor = emission;
			DrawWires = drawWires;
			ShadeSolids = shadeSolids;
			Shine = shine;
			Transparency = transparency;
		}

		#region HashEqual Functions
		public override bool Equals(object obj)
		{
			// A null or non-graphic object returns false before the typed overload runs.
			if (!(obj is SdDisplayGraphic))
				return false;

			return Equals((SdDisplayGraphic)obj);
		}

		public bool Equals(SdDisplayGraphic graphic)
		{
			if (graphic == null)
				return false;

			if (graphic.DiffuseColor != DiffuseColor)
				return false;

			if (graphic.SpecularColor != SpecularColor)
				return false;

			if (graphic.AmbientColor != AmbientColor)
				return false;

			if (graphic.EmissionColor != EmissionColor)
				return false;

			// Doubles are compared exactly, so a shine of 0.5 and one of 0.5000001 make two
			// graphics unequal.
			if (graphic.Shine != Shine)
				return false;

			if (graphic.Transparency != Transparency)
				return false;

			if (graphic.DrawWires != DrawWires)
				return false;

			if (graphic.ShadeSolids != ShadeSolids)
				return false;

			return true;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The hash starts at 13 and folds in each property in the same order as Equals,
				// multiplying by 7 and adding each time. Because of unchecked, overflow wraps
				// around instead of throwing.
				int hash = 13;
				hash = hash * 7 + DiffuseColor.GetHashCode();
				hash = hash * 7 + SpecularColor.GetHashCode();
				hash = hash * 7 + AmbientColor.GetHashCode();
				hash = hash * 7 + EmissionColor.GetHashCode();
				hash = hash * 7 + Shine.GetHashCode();
				hash = hash * 7 + Transparency.GetHashCode();
				hash = hash * 7 + DrawWires.GetHashCode();
				hash = hash * 7 + ShadeSolids.GetHashCode();
				return hash;
			}
		}

		public static bool operator ==(SdDisplayGraphic a, SdDisplayGraphic b)
		{
			// ReferenceEquals is used here because == would call this same operator again.
			bool leftNull = ReferenceEquals(a, null);
			bool rightNull = ReferenceEquals(b, null);

			if (leftNull && rightNull)
			{
				return true;
			}

			if (leftNull && !rightNull)
			{
				return false;
			}

			if (!leftNull && rightNull)
			{
				return false;
			}

			// Both operands are non-null at this point, so the typed Equals decides.
			return a.Equals(b);
		}

		/// <summary>
		/// Mirrors == with every result negated.
		/// </summary>
		public static bool operator !=(SdDisplayGraphic a, SdDisplayGraphic b)
		{
			bool leftNull = ReferenceEquals(a, null);
			bool rightNull = ReferenceEquals(b, null);

			if (leftNull && rightNull)
			{
				return false;
			}

			if (leftNull && !rightNull)
			{
				return true;
			}

			if (!leftNull && rightNull)
			{
				return true;
			}

			return !a.Equals(b);
		}
		#endregion
	}
}
