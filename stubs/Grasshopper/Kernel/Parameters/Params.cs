// Stand-in for Grasshopper's built-in parameters: each a GH_Param of its goo type.
using System;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>
    /// Every param in this file derives from GH_Param, unlike Grasshopper's built-in params, which
    /// are GH_PersistentParam types, so none of these has PersistentData. With no sources, a solve
    /// only calls the empty CollectWithoutSources, so the param keeps just what AddVolatileDataTree
    /// put in it, and SaveQuiet writes no values for it because the base Write writes nothing.
    /// </summary>
    public class Param_Boolean : GH_Param<GH_Boolean>
    {
        public Param_Boolean() : base(new GH_InstanceDescription("Boolean", "Bool", "Contains a collection of booleans", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("c7e5778c-e227-444c-8f5d-4e8872e1ef6f");
    }

    public class Param_Colour : GH_Param<GH_Colour>
    {
        public Param_Colour() : base(new GH_InstanceDescription("Colour", "Col", "Contains a collection of colours", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("e4d06e64-d8d7-448a-b5e3-cc31ca7887a1");
    }

    public class Param_Integer : GH_Param<GH_Integer>
    {
        public Param_Integer() : base(new GH_InstanceDescription("Integer", "Int", "Contains a collection of integers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("891f6a11-6e3e-4384-a2ed-ed9e3afe5048");
    }

    public class Param_Number : GH_Param<GH_Number>
    {
        public Param_Number() : base(new GH_InstanceDescription("Number", "Num", "Contains a collection of numbers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("c13d86a4-a548-47f6-9a34-03cfe8281e2b");
    }

    public class Param_Box : GH_Param<GH_Box>
    {
        public Param_Box() : base(new GH_InstanceDescription("Box", "Box", "Contains a collection of boxes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("71943e27-94ea-461b-9922-50bb2edb9418");
    }

    public class Param_Brep : GH_Param<GH_Brep>
    {
        public Param_Brep() : base(new GH_InstanceDescription("Brep", "Brep", "Contains a collection of breps", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("089b14f0-fe53-46ac-be07-4a212167d7ed");
    }

    public class Param_Circle : GH_Param<GH_Circle>
    {
        public Param_Circle() : base(new GH_InstanceDescription("Circle", "Circle", "Contains a collection of circles", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("98a53937-db29-4c0c-a71e-6395e25c6324");
    }

    public class Param_Curve : GH_Param<GH_Curve>
    {
        public Param_Curve() : base(new GH_InstanceDescription("Curve", "Crv", "Contains a collection of curves", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("ac2f75f8-a23c-4d22-aa9d-c4000b02d7b0");
    }

    public class Param_Interval : GH_Param<GH_Interval>
    {
        public Param_Interval() : base(new GH_InstanceDescription("Domain", "Dom", "Contains a collection of domains", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("e7e57d2a-a22c-4fc2-a7b0-c5813bc98738");
    }

    public class Param_Interval2D : GH_Param<GH_Interval2D>
    {
        public Param_Interval2D() : base(new GH_InstanceDescription("Domain²", "Dom²", "Contains a collection of two-dimensional domains", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("7758b9f0-f82b-442c-b09f-b403eca8640d");
    }

    public class Param_Line : GH_Param<GH_Line>
    {
        public Param_Line() : base(new GH_InstanceDescription("Line", "Ln", "Contains a collection of lines", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("e92b6077-1945-48c9-8042-c1aa7dbb6431");
    }

    public class Param_Mesh : GH_Param<GH_Mesh>
    {
        public Param_Mesh() : base(new GH_InstanceDescription("Mesh", "Mesh", "Contains a collection of meshes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("46c3cf16-0741-4ed3-9fe6-a3bb56ea356c");
    }

    public class Param_Plane : GH_Param<GH_Plane>
    {
        public Param_Plane() : base(new GH_InstanceDescription("Plane", "Pln", "Contains a collection of planes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("1975885d-2aa2-4087-b587-0670c53414d6");
    }

    public class Param_Point : GH_Param<GH_Point>
    {
        public Param_Point() : base(new GH_InstanceDescription("Point", "Pt", "Contains a collection of points", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("3d6c41a8-a8a6-44e6-a800-88b2e9a0cd32");
    }

    public class Param_Rectangle : GH_Param<GH_Rectangle>
    {
        public Param_Rectangle() : base(new GH_InstanceDescription("Rectangle", "Rec", "Contains a collection of rectangles", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("83e30874-278e-4d53-8d4d-9e60adf3e92d");
    }

    public class Param_String : GH_Param<GH_String>
    {
        public Param_String() : base(new GH_InstanceDescription("Text", "Txt", "Contains a collection of text", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("bf26c12a-cb74-4945-b332-b3dae6eb48df");
    }

    public class Param_SubD : GH_Param<GH_SubD>
    {
        public Param_SubD() : base(new GH_InstanceDescription("SubD", "SubD", "Contains a collection of SubDs", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("6aafaee5-4328-4c4c-8e79-e35fc81a8e1f");
    }

    public class Param_Surface : GH_Param<GH_Surface>
    {
        public Param_Surface() : base(new GH_InstanceDescription("Surface", "Srf", "Contains a collection of surfaces", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("6bcedf2a-a4e4-4db3-bf35-7a3c670dfa40");
    }

    public class Param_Time : GH_Param<GH_Time>
    {
        public Param_Time() : base(new GH_InstanceDescription("Time", "Time", "Contains a collection of times", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("8558d3eb-257e-40ad-8fa4-2b3d91005db6");
    }

    public class Param_Vector : GH_Param<GH_Vector>
    {
        public Param_Vector() : base(new GH_InstanceDescription("Vector", "Vec", "Contains a collection of vectors", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("e4a206f8-a28f-4895-b270-9bb0101b42b3");
    }

    public class Param_Transform : GH_Param<GH_Transform>
    {
        public Param_Transform() : base(new GH_InstanceDescription("Transform", "Xform", "Contains a collection of transformations", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("2061bd81-55e2-4cef-ba24-98bdc6287149");
    }

    public class Param_GenericObject : GH_Param<IGH_Goo>
    {
        public Param_GenericObject() : base(new GH_InstanceDescription("Data", "Data", "Contains a collection of data of any kind", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("11346bce-24a4-4379-9954-3cad01cdca59");
    }
}
