/*
 * Wraps Grasshopper goo values of many kinds in subclasses that also carry an
 * SdObjectAttributesGoo through IHyperGoo, so each keeps its base type. Each constructor reads the
 * source goo's Value into the new instance and stores the given attributes, leaving the source goo
 * unchanged. HyperGooUtilsSingleton.TryCreateHyperGoo builds these by testing the input's runtime
 * type. Because Attributes is settable, that method can also swap attributes on an object that is
 * already wrapped instead of wrapping it again.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;

namespace ElviDex.Public.Grasshopper.Parameters
{
    /// <summary>
    /// Each Hyper class wraps an existing goo and keeps its base type, so it still casts and
    /// displays like the original.
    /// </summary>
    public class HyperBitmap : GrasshopperBitmapGoo, IHyperGoo
    {
        /// <summary>
        /// The goo argument must be non-null because its Value is read without a check.
        /// TryCreateHyperGoo passes only objects that have just matched an "is" type test, and such
        /// a test is never true for null.
        /// </summary>
        public HyperBitmap(GrasshopperBitmapGoo goo, SdObjectAttributesGoo attributes)
        {
            // Only the reference is copied; geometry held by the source goo is shared, not
            // duplicated.
            Value = goo.Value;
            // The attributes reference is stored as given, with no copy and no null check.
            // Wrapping several goos with one SdObjectAttributesGoo makes them share a single
            // attributes object, so a change made through one is seen by all.
            Attributes = attributes;
        }

        /// <summary>
        /// This can be reassigned after construction. TryCreateHyperGoo does so when its input is
        /// already an IHyperGoo, overwriting whatever was set here.
        /// </summary>
        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperString : GH_String, IHyperGoo
    {
        public HyperString(GH_String goo, SdObjectAttributesGoo attributes)
        {
            // Only Value is taken from the source goo. Any other state the source instance holds
            // is not carried over to the wrapper.
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperBoolean : GH_Boolean, IHyperGoo
    {
        public HyperBoolean(GH_Boolean goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperInteger : GH_Integer, IHyperGoo
    {
        public HyperInteger(GH_Integer goo, SdObjectAttributesGoo attributes)
        {
            // int is a value type, so this stores an independent copy. Later changes to the source
            // goo's Value leave this wrapper untouched.
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperNumber : GH_Number, IHyperGoo
    {
        public HyperNumber(GH_Number goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperVector : GH_Vector, IHyperGoo
    {
        public HyperVector(GH_Vector goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperSurface : GH_Surface, IHyperGoo
    {
        public HyperSurface(GH_Surface goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperPlane : GH_Plane, IHyperGoo
    {
        public HyperPlane(GH_Plane goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperBrep : GH_Brep, IHyperGoo
    {
        public HyperBrep(GH_Brep goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperCurve : GH_Curve, IHyperGoo
    {
        public HyperCurve(GH_Curve goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperRectangle : GH_Rectangle, IHyperGoo
    {
        public HyperRectangle(GH_Rectangle goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperLine : GH_Line, IHyperGoo
    {
        public HyperLine(GH_Line goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperCircle : GH_Circle, IHyperGoo
    {
        public HyperCircle(GH_Circle goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    /// <summary>
    /// This is the only wrapper here that adds a member beyond the constructor and Attributes.
    /// </summary>
    public class HyperArc : GH_Arc, IHyperGoo
    {
        public HyperArc(GH_Arc goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }

        /// <summary>
        /// Maps the interface IsValid straight onto the base class, so IHyperGoo callers get the
        /// arc's own validity check.
        /// </summary>
        bool IGH_Goo.IsValid => base.IsValid;
    }

    public class HyperBox : GH_Box, IHyperGoo
    {
        public HyperBox(GH_Box goo, SdObjectAttributesGoo attributes)
        {
            this.Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperPoint : GH_Point, IHyperGoo
    {
        public HyperPoint(GH_Point goo, SdObjectAttributesGoo attributes)
        {
            // Point3d is a struct, so the wrapper gets its own copy of the coordinates.
            Value = goo.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }

    public class HyperMesh : GH_Mesh, IHyperGoo
    {
        /// <summary>
        /// GH_Mesh is the first concrete type TryCreateHyperGoo tests, right after it checks for an
        /// existing IHyperGoo.
        /// </summary>
        public HyperMesh(GH_Mesh mesh, SdObjectAttributesGoo attributes)
        {
            this.Value = mesh.Value;
            Attributes = attributes;
        }

        public SdObjectAttributesGoo Attributes { get; set; }
    }
}
