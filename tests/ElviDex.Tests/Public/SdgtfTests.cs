/*
 * Builds a small sdgTF asset from the component factory, writes it as binary and reads the bytes
 * back by hand to check their layout. The header holds a magic text, the total length at byte 9
 * and the JSON length at byte 13. The JSON starts at byte 21 and the binary data follows right
 * after it. Values are read through the accessors that the JSON names.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ElviDex.Public.Sdgtf;
using ElviDex.Tests.Container;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElviDex.Tests.Public
{
    public class SdgtfTests
    {
        [Fact]
        public void SdgtfBlockDescribesItsGeometryInJsonAndBinary()
        {
            var f = ContainerTests.Start("SdCommonLib", "SdPublicLib").Resolve<ISdgtfComponentFactory>();
            var move = f.SdgtfTransform(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 5, 6, 7, 1 });
            var asset = f.SdgtfAsset(f.SdgtfBuffer(),
                new[] { f.SdgtfPolyline(new float[] { 0, 0, 0, 1, 2, 3 }, new[] { move }) },
                new[] { f.SdgtfBezierCurve(new float[9], new float[] { 1, 1, 1 }, new float[] { 0, 0, 1, 1 }, 2, null) },
                new ISdgtfPointArray[0], new ISdgtfSurfacePatch[0],
                f.SdgtfSphereList(new[] { f.SdgtfSphere(new float[] { 1, 1, 1 }, 2) }),
                f.SdgtfCylinderList(new ISdgtfCylinder[0]), f.SdgtfCircleList(new ISdgtfCircle[0]),
                f.SdgtfArcList(new[] { f.SdgtfArc(new float[3], new float[] { 1, 0, 0 }, new float[] { 0, 1, 0 }, 4, 0, 1.5f) }));

            // CreateBinarySdgtf returns a MemoryStream here, so the whole file can be read as one
            // array.
            var bytes = ((MemoryStream)asset.CreateBinarySdgtf()).ToArray();
            Assert.Equal("sdgTF", Encoding.ASCII.GetString(bytes, 0, 5));
            Assert.Equal(bytes.Length, BitConverter.ToInt32(bytes, 9));
            int jsonLength = BitConverter.ToInt32(bytes, 13);
            var json = JObject.Parse(Encoding.ASCII.GetString(bytes, 21, jsonLength));
            int binary = 21 + jsonLength;
            // The binary part must start on a four-byte boundary.
            Assert.Equal(0, binary % 4);
            // At reads the index-th float of an accessor: the binary start, plus the accessor's
            // byteOffset, plus four bytes per float.
            float At(JToken accessorId, int index) => BitConverter.ToSingle(bytes, binary + (int)json["accessors"][(string)accessorId]["byteOffset"] + 4 * index);

            var polyline = json["polylines"]["polyline_0"];
            // Six floats make two points of three coordinates, and index 5 is the z of the second
            // point, 3.
            Assert.Equal(2, (int)json["accessors"][(string)polyline["accessors"]["POINTS"]]["count"]);
            Assert.Equal(3f, At(polyline["accessors"]["POINTS"], 5));
            Assert.Equal(json["transformations"][0]["id"], polyline["transformations"][0]);
            // The translation 5, 6, 7 sits at matrix indices 12 to 14, so index 14 holds 7.
            Assert.Equal(7f, (float)json["transformations"][0]["matrix"][14]);
            var curve = json["bezierCurves"]["bezierCurve_0"];
            Assert.Equal(2, (int)curve["degree"]);
            Assert.Equal(new[] { "POINTS", "WEIGHTS", "KNOTS" }, ((JObject)curve["accessors"]).Properties().Select(p => p.Name));
            // A sphere is stored as its centre and then its radius, so index 3 is the radius 2.
            Assert.Equal(2f, At(json["spheres"]["accessors"]["SPHERELIST"], 3));
            // The arc's floats follow its arguments. Centre, x axis and y axis fill indices 0 to
            // 8, then come radius 4, start 0, and end 1.5 at index 11.
            Assert.Equal(1.5f, At(json["arcs"]["accessors"]["ARCLIST"], 11));
            // An empty cylinder list leaves its key out of the JSON.
            Assert.Null(json["cylinders"]);
        }
    }
}
