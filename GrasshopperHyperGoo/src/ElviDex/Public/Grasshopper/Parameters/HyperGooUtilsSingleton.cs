/*
 * Wraps plain Grasshopper goo values in hyper goo counterparts that carry ElviDex attributes.
 * Three overloads take the attributes as a dictionary, an ISdObjectAttributes or an
 * SdObjectAttributesGoo. The first two convert their input and forward it, so every call ends in
 * the goo overload, which picks a wrapper by testing the input type. The dictionary path needs
 * SdCommonComponentsFactory to be assigned first, because it builds the attributes object through
 * that factory.
 */
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using ElviDex.Common;
using ElviDex.Common.Attributes;

namespace ElviDex.Public.Grasshopper.Parameters
{
    public class HyperGooUtilsSingleton : IHyperGooUtils
    {
        /// <summary>
        /// Set from outside and read only by the dictionary overload, so it must be assigned before
        /// that overload runs.
        /// </summary>
        public ISdCommonComponentsFactory SdCommonComponentsFactory { private get; set; }

        public bool TryCreateHyperGoo(IGH_Goo objectIn, Dictionary<string, object> attributes, out IHyperGoo objectOut)
        {
            // Turns the raw key/value pairs into an attributes object through the factory, then
            // goes through the ISdObjectAttributes overload.
            var object_attributes = SdCommonComponentsFactory.CreateSdObjectAttributes(attributes);
            return TryCreateHyperGoo(objectIn, object_attributes, out objectOut);
        }

        public bool TryCreateHyperGoo(IGH_Goo objectIn, ISdObjectAttributes attributes, out IHyperGoo objectOut)
        {
            // A new goo is made on each call, but it holds the same attributes object that was
            // passed in, not a copy.
            return TryCreateHyperGoo(objectIn, new SdObjectAttributesGoo(attributes), out objectOut);
        }

        /// <summary>
        /// Returns false with objectOut null for null input or for any type not tested below. Tests
        /// run top to bottom and the first match wins, so an input that matches more than one test
        /// gets the earlier wrapper.
        /// </summary>
        public bool TryCreateHyperGoo(IGH_Goo objectIn, SdObjectAttributesGoo attributes, out IHyperGoo objectOut)
        {
            objectOut = null;
            if (objectIn == null)
            {
                return false;
            }

            // Input that is already hyper goo is not wrapped again. The same instance is returned
            // with its Attributes overwritten, so the caller's object changes too.
            if (objectIn is IHyperGoo hyperGoo)
            {
                objectOut = hyperGoo;
                objectOut.Attributes = attributes;
                return true;
            }

            // Each wrapper gets the source goo and the same attributes goo instance; no copy of
            // the attributes is made here.
            if (objectIn is GH_Mesh ghMesh)
            {
                objectOut = new HyperMesh(ghMesh, attributes);
                return true;
            }

            if (objectIn is GH_Point ghPoint)
            {
                objectOut = new HyperPoint(ghPoint, attributes);
                return true;
            }

            if (objectIn is GH_Box ghBox)
            {
                objectOut = new HyperBox(ghBox, attributes);
                return true;
            }

            if (objectIn is GH_Arc ghArc)
            {
                objectOut = new HyperArc(ghArc, attributes);
                return true;
            }

            if (objectIn is GH_Circle ghCircle)
            {
                objectOut = new HyperCircle(ghCircle, attributes);
                return true;
            }

            if (objectIn is GH_Line ghLine)
            {
                objectOut = new HyperLine(ghLine, attributes);
                return true;
            }

            if (objectIn is GH_Rectangle ghRectangle)
            {
                objectOut = new HyperRectangle(ghRectangle, attributes);
                return true;
            }

            if (objectIn is GH_Curve ghCurve)
            {
                objectOut = new HyperCurve(ghCurve, attributes);
                return true;
            }

            if (objectIn is GH_Brep ghBrep)
            {
                objectOut = new HyperBrep(ghBrep, attributes);
                return true;
            }

            if (objectIn is GH_Plane ghPlane)
            {
                objectOut = new HyperPlane(ghPlane, attributes);
                return true;
            }

            if (objectIn is GH_Surface ghSurface)
            {
                objectOut = new HyperSurface(ghSurface, attributes);
                return true;
            }

            if (objectIn is GH_Vector ghVector)
            {
                objectOut = new HyperVector(ghVector, attributes);
                return true;
            }

            if (objectIn is GH_Number ghNumber)
            {
                objectOut = new HyperNumber(ghNumber, attributes);
                return true;
            }

            if (objectIn is GH_Integer ghInteger)
            {
                objectOut = new HyperInteger(ghInteger, attributes);
                return true;
            }

            if (objectIn is GH_Boolean ghBoolean)
            {
                objectOut = new HyperBoolean(ghBoolean, attributes);
                return true;
            }

            if (objectIn is GH_String ghString)
            {
                objectOut = new HyperString(ghString, attributes);
                return true;
            }

            if (objectIn is GrasshopperBitmapGoo ghBitmap)
            {
                objectOut = new HyperBitmap(ghBitmap, attributes);
                return true;
            }

            // The generic object wrapper is tested last, after every specific geometry and
            // primitive type.
            if (objectIn is GH_ObjectWrapper objectWrapper)
            {
                objectOut = new HyperObjectWrapper(objectWrapper, attributes);
                return true;
            }

            return false;
        }
    }
}
