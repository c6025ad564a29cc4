/*
 * Holds the type-hint identifiers as public string constants so code compares against one spelling
 * per kind of value. Several hints share a dotted prefix that groups related kinds.
 */
using System;
using TalviRix.Enums;

namespace TormeTo.ViewModels
{
    public class TypeHintConstants
    {
        /// <summary>
        /// The constant names do not always match their strings; Number is "double" and Integer is
        /// "int32", so use the constants rather than the member names when matching hints.
        /// </summary>
        public const string String = "string";
        public const string Boolean = "boolean";
        public const string Number = "double";
        public const string Integer = "int32";
        public const string Color = "color";
        public const string Domain = "geometry.interval";
        public const string Domain2D = "geometry.interval2";
        public const string Time = "datetime";
        public const string Image = "image";
        public const string Point3D = "geometry.point3d";
        public const string Line = "geometry.line";
        public const string Circle = "geometry.circle";
        public const string Curve = "rhino.curve";
        public const string Box = "geometry.box";
        public const string Surface = "rhino.surface";
        public const string Brep = "rhino.brep";
        public const string Mesh = "rhino.mesh";
        public const string Rectangle = "geometry.rectangle";
        public const string SubD = "rhino.subd";
    }
}
