/*
 * Converts Rhino geometry values to and from JSON tokens, extending a base serializer that handles
 * other types. Serialize checks the object's runtime type. It writes bare coordinate arrays for
 * points and vectors, and a {type, data} object for boxes, intervals, lines, rays, planes,
 * transforms and NURBS curves and surfaces; anything else goes to the base class. Deserialize runs
 * the other way: it lets the base class try first, then reads the type tag and rebuilds the
 * matching Rhino value from the data layout that Serialize writes. Malformed data for a tagged
 * type yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using System.Drawing;

namespace ElviDex.Public.Rhino.Misc
{
    public class RhSerializationUtilitiesSingleton : Public.Misc.SerializationUtilities, IRhSerializationUtilities
    {
        /// <summary>
        /// Returns null when nothing matches, so callers must treat null as not understood. A
        /// non-null result from the base class wins over the geometry readers below, so a token the
        /// base class accepts never reaches them.
        /// </summary>
        public override object Deserialize(JToken token)
        {
            var res_base = base.Deserialize(token);
            if (res_base != null) return res_base;

            var obj = token as JObject;
            // Only tagged objects are read here. A bare coordinate array, such as the one
            // Serialize writes for a Point3d, returns null at this step unless the base class
            // handled it above.
            if (obj == null) return null;

            JToken typeToken, dataToken;
            // Both keys must be present, and the type string is compared case-sensitively against
            // the exact tags that Serialize writes.
            if (!obj.TryGetValue("type", out typeToken) ||
                !obj.TryGetValue("data", out dataToken)) return null;

            // Any exception in the readers is caught and turned into null: a missing key giving a
            // null token, a short coordinate array indexed past its end, or a value that will not
            // convert. Each branch returns only after its object is fully built, so a partly valid
            // token never yields a partly filled value.
            try
            {
                var type = typeToken.Value<string>();
                if (type == "box")
                {
                    // The layout is plane: [origin, x-axis, y-axis] as xyz triples, and extents:
                    // three [min, max] pairs along the plane's axes. For example, plane
                    // [[0,0,0],[1,0,0],[0,1,0]] with extents [[0,2],[0,3],[0,4]] gives a 2 by 3 by
                    // 4 box at the world origin. Extra numbers in a triple are ignored.
                    var plane_o = dataToken["plane"][0].Select(d => d.Value<double>()).ToList();
                    var plane_x = dataToken["plane"][1].Select(d => d.Value<double>()).ToList();
                    var plane_y = dataToken["plane"][2].Select(d => d.Value<double>()).ToList();
                    var plane = new Plane(new Point3d(plane_o[0], plane_o[1], plane_o[2]),
                        new Vector3d(plane_x[0], plane_x[1], plane_x[2]),
                        new Vector3d(plane_y[0], plane_y[1], plane_y[2]));

                    var extents_x = dataToken["extents"][0].Select(d => d.Value<double>()).ToList();
                    var extents_y = dataToken["extents"][1].Select(d => d.Value<double>()).ToList();
                    var extents_z = dataToken["extents"][2].Select(d => d.Value<double>()).ToList();

                    var sdBox = new Box(plane,
                        new Interval(extents_x[0], extents_x[1]),
                        new Interval(extents_y[0], extents_y[1]),
                        new Interval(extents_z[0], extents_z[1]));

                    return sdBox;
                }
                else if (type == "interval")
                {
                    // Only the first two numbers are used; a one-element array throws and ends in
                    // null.
                    var values = dataToken.Select(d => d.Value<double>()).ToList();
                    var sdInterval = new Interval(values[0], values[1]);
                    return sdInterval;
                } 
                else if (type == "line")
                {
                    // The data is two xyz triples, start point then end point.
                    var p_from = dataToken[0].Select(d => d.Value<double>()).ToList();
                    var p_to = dataToken[1].Select(d => d.Value<double>()).ToList();
                    var sdLine = new Line(
                        new Point3d(p_from[0], p_from[1], p_from[2]),
                        new Point3d(p_to[0], p_to[1], p_to[2]));
                    return sdLine;
                }
                else if (type == "ray")
                {
                    // The second triple is a direction vector, not an end point, matching Position
                    // and Direction as written by Serialize.
                    var p_from = dataToken[0].Select(d => d.Value<double>()).ToList();
                    var p_dir = dataToken[1].Select(d => d.Value<double>()).ToList();
                    var sdRay = new Ray3d(
                        new Point3d(p_from[0], p_from[1], p_from[2]),
                        new Vector3d(p_dir[0], p_dir[1], p_dir[2]));
                    return sdRay;
                }
                else if (type == "plane")
                {
                    // Uses the same [origin, x-axis, y-axis] layout as the plane inside a box.
                    var plane_o = dataToken[0].Select(d => d.Value<double>()).ToList();
                    var plane_x = dataToken[1].Select(d => d.Value<double>()).ToList();
                    var plane_y = dataToken[2].Select(d => d.Value<double>()).ToList();
                    var plane = new Plane(new Point3d(plane_o[0], plane_o[1], plane_o[2]),
                        new Vector3d(plane_x[0], plane_x[1], plane_x[2]),
                        new Vector3d(plane_y[0], plane_y[1], plane_y[2]));
                    return plane;
                }
                else if (type == "xform")
                {
                    // All 16 entries are overwritten below when every row has four numbers, so the
                    // starting values do not matter.
                    Transform sdXForm = new Transform();
                    for (int i = 0; i < 4; i++)
                    {
                        // Each JSON array fills a column: element j of array i lands at row j,
                        // column i, mirroring Serialize, whose first array is M00, M10, M20, M30.
                        // A translation by (5, 0, 0) has M03 = 5. It is stored as the first number
                        // of the fourth array and read back at i = 3, j = 0 into [0, 3].
                        var row = dataToken[i].Select(d => d.Value<double>()).ToList();
                        for (int j = 0; j < 4; j++)
                            sdXForm[j, i] = row[j];
                    }

                    return sdXForm;
                }
                else if (type == "nurbscurve")
                {
                    // A missing rational, order or pointcount key throws and ends in null.
                    var isRational = dataToken["rational"].Value<bool>();
                    var order = dataToken["order"].Value<int>();
                    var pointCount = dataToken["pointcount"].Value<int>();

                    // The curve is always created three-dimensional, matching the xyz triples
                    // Serialize writes.
                    var sdCurve = new NurbsCurve(3, isRational, order, pointCount);

                    // Knots are written in sequence from index 0; more knots than the curve holds
                    // makes the indexer throw, which ends in null.
                    int k = 0;
                    foreach (var knot in dataToken["knots"].Select(d => d.Value<double>()))
                        sdCurve.Knots[k++] = knot;

                    List<double> weights = null;
                    // This tests the new curve rather than the JSON flag, so weights are read only
                    // when the curve was built rational; a non-rational token may omit the weights
                    // key.
                    if (sdCurve.IsRational)
                        weights = dataToken["weights"].Select(d => d.Value<double>()).ToList();
                    k = 0;
                    // The loop bound is the curve's own point count, so extra entries in points
                    // are ignored and too few throw. k always equals i here and picks the weight
                    // for the same point.
                    for (int i = 0; i < sdCurve.Points.Count; i++)
                    {
                        var pt = dataToken["points"][i].Select(d => d.Value<double>()).ToList();
                        // Non-rational points are set as plain 3D points; rational ones pass the
                        // stored weight together with the coordinates.
                        if (weights == null)
                            sdCurve.Points.SetPoint(i, new Point3d(pt[0], pt[1], pt[2]));
                        else
                            sdCurve.Points.SetPoint(i, pt[0], pt[1], pt[2], weights[k]);
                        k++;
                    }

                    return sdCurve;
                }
                else if (type == "nurbssurface")
                {
                    var isRational = dataToken["rational"].Value<bool>();
                    // For surfaces, order and pointcount are [u, v] pairs.
                    var orderU = dataToken["order"][0].Value<int>();
                    var orderV = dataToken["order"][1].Value<int>();
                    var pointCountU = dataToken["pointcount"][0].Value<int>();
                    var pointCountV = dataToken["pointcount"][1].Value<int>();

                    var sdSurface = NurbsSurface.Create(3, isRational, orderU, orderV, pointCountU, pointCountV);
                    
                    // k is reused as the write index for each knot list in turn, then as the flat
                    // index into points and weights.
                    int k = 0;
                    foreach (var knot in dataToken["knots_u"].Select(d => d.Value<double>()))
                        sdSurface.KnotsU[k++] = knot;
                    k = 0;
                    foreach (var knot in dataToken["knots_v"].Select(d => d.Value<double>()))
                        sdSurface.KnotsV[k++] = knot;

                    List<double> weights = null;
                    if (sdSurface.IsRational)
                        weights = dataToken["weights"].Select(d => d.Value<double>()).ToList();
                    k = 0;
                    // Points come from one flat list with v varying fastest, so point (i, j) sits
                    // at k = i * CountV + j. With CountU 2 and CountV 3, point (1, 2) is entry 5
                    // and uses weights[5].
                    for (int i = 0; i < sdSurface.Points.CountU; i++)
                    {
                        for (int j = 0; j < sdSurface.Points.CountV; j++)
                        {
                            var pt = dataToken["points"][k].Select(d => d.Value<double>()).ToList();
                            if (weights == null)
                                sdSurface.Points.SetPoint(i, j, new Point3d(pt[0], pt[1], pt[2]));
                            else
                                sdSurface.Points.SetControlPoint(i, j, new ControlPoint(pt[0], pt[1], pt[2], weights[k]));
                            k++;
                        }
                    }

                    return sdSurface;
                }
            }
            catch
            {
                return null;
            }

            // Reached when the tag is well formed but names a type this method does not read.
            return null;
        }

        /// <summary>
        /// Rhino types are checked before the base class is consulted, so for these types the
        /// output here takes precedence.
        /// </summary>
        public override JToken Serialize(object elem)
        {
            // Points and vectors are written as bare arrays with no type tag: [x, y], [x, y, z],
            // or [x, y, z, w] for Point4d. Deserialize in this class reads only tagged objects, so
            // reading these back depends on the base class.
            if (elem is Point2d)
            {
                Point2d pt2d = (Point2d)elem;
                return JArray.FromObject(new object[] { pt2d.X, pt2d.Y });
            }
            else if (elem is Vector2d)
            {
                Vector2d vec2d = (Vector2d)elem;
                return JArray.FromObject(new object[] { vec2d.X, vec2d.Y });
            }
            else if (elem is Point3d)
            {
                Point3d pt3d = (Point3d)elem;
                return JArray.FromObject(new object[] { pt3d.X, pt3d.Y, pt3d.Z });
            }
            else if (elem is Point3f)
            {
                Point3f pt3d = (Point3f)elem;
                return JArray.FromObject(new object[] { pt3d.X, pt3d.Y, pt3d.Z });
            }
            else if (elem is Vector3d)
            {
                Vector3d vec3d = (Vector3d)elem;
                return JArray.FromObject(new object[] { vec3d.X, vec3d.Y, vec3d.Z });
            }
            else if (elem is Vector3f)
            {
                Vector3f vec3d = (Vector3f)elem;
                return JArray.FromObject(new object[] { vec3d.X, vec3d.Y, vec3d.Z });
            }
            else if (elem is Point4d)
            {
                Point4d pt4d = (Point4d)elem;
                return JArray.FromObject(new object[] { pt4d.X, pt4d.Y, pt4d.Z, pt4d.W });
            }
            else if (elem is PointF)
            {
                // System.Drawing.PointF is handled alongside the Rhino types and written as [x,
                // y].
                PointF pt2dF = (PointF)elem;
                return JArray.FromObject(new object[] { pt2dF.X, pt2dF.Y });
            }
            else if (elem is Box)
            {
                // Only the plane's origin and X and Y axes are stored, since the reader rebuilds
                // the plane from those three. The extents are the box's intervals along the
                // plane's axes.
                Box box = (Box)elem;
                Plane plane = box.Plane;
                Point3d o = plane.Origin;
                Vector3d x = plane.XAxis;
                Vector3d y = plane.YAxis;

                var data = new
                {
                    plane = new double[][] {
                        new double[]{o.X, o.Y, o.Z},
                        new double[]{x.X, x.Y, x.Z},
                        new double[]{y.X, y.Y, y.Z},
                    },
                    extents = new double[][] {
                        new double[]{box.X.Min, box.X.Max},
                        new double[]{box.Y.Min, box.Y.Max},
                        new double[]{box.Z.Min, box.Z.Max}
                    }
                };

                return JObject.FromObject(new
                {
                    type = "box",
                    data = data
                });

            }
            else if (elem is Interval)
            {
                // Min and Max give the smaller and larger end, so the pair is ascending whichever
                // way the interval runs.
                Interval interval = (Interval)elem;
                return JObject.FromObject(new
                {
                    type = "interval",
                    data = new double[] {
                        interval.Min,
                        interval.Max,
                    }
                });
            }
            else if (elem is Line)
            {
                // Written as [[from], [to]], the layout the line reader expects.
                Line flippedLine = (Line)elem;
                Point3d from = flippedLine.From;
                Point3d to = flippedLine.To;

                var data = new[] {
                    new double[]{from.X, from.Y, from.Z},
                    new double[]{to.X, to.Y, to.Z}
                };

                return JObject.FromObject(new
                {
                    type = "line",
                    data = data
                });
            }
            else if (elem is Ray3d)
            {
                Ray3d ray3d = (Ray3d)elem;
                Point3d from = ray3d.Position;
                Vector3d dir = ray3d.Direction;

                var data = new[] {
                    new double[]{from.X, from.Y, from.Z},
                    new double[]{dir.X, dir.Y, dir.Z}
                };

                return JObject.FromObject(new
                {
                    type = "ray",
                    data = data
                });
            }
            else if (elem is Plane)
            {
                Plane plane = (Plane)elem;
                Point3d o = plane.Origin;
                Vector3d x = plane.XAxis;
                Vector3d y = plane.YAxis;

                var data = new[] {
                        new double[]{o.X, o.Y, o.Z},
                        new double[]{x.X, x.Y, x.Z},
                        new double[]{y.X, y.Y, y.Z},
                };

                return JObject.FromObject(new
                {
                    type = "plane",
                    data = data
                });
            }
            else if (elem is Transform)
            {
                // Arrays are taken column by column, M00, M10, M20, M30 first, the order the xform
                // reader turns back into columns.
                Transform flippedXForm = (Transform)elem;
                var data = new double[][]
                {
                    new double[] { flippedXForm.M00, flippedXForm.M10, flippedXForm.M20, flippedXForm.M30 },
                    new double[] { flippedXForm.M01, flippedXForm.M11, flippedXForm.M21, flippedXForm.M31 },
                    new double[] { flippedXForm.M02, flippedXForm.M12, flippedXForm.M22, flippedXForm.M32 },
                    new double[] { flippedXForm.M03, flippedXForm.M13, flippedXForm.M23, flippedXForm.M33 },
                };

                return JObject.FromObject(new
                {
                    type = "xform",
                    data = data
                });
            }
            else if (elem is NurbsCurve)
            {
                var flippedCurve = (NurbsCurve)elem;
                // The two branches differ only in the weights key. A rational curve adds one
                // weight per control point, in the same order as points, while a non-rational
                // curve omits it. Points hold each control point's Location.
                if (flippedCurve.IsRational)
                {
                    var data = new
                    {
                        rational = flippedCurve.IsRational,
                        order = flippedCurve.Order,
                        pointcount = flippedCurve.Points.Count,
                        knots = flippedCurve.Knots.ToArray(),
                        points = flippedCurve.Points.Select(p => new double[] { p.Location.X, p.Location.Y, p.Location.Z }),
                        weights = flippedCurve.Points.Select(p => p.Weight)
                    };

                    return JObject.FromObject(new
                    {
                        type = "nurbscurve",
                        data = data
                    });
                }
                else
                {
                    var data = new
                    {
                        rational = flippedCurve.IsRational,
                        order = flippedCurve.Order,
                        pointcount = flippedCurve.Points.Count,
                        knots = flippedCurve.Knots.ToArray(),
                        points = flippedCurve.Points.Select(p => new double[] { p.Location.X, p.Location.Y, p.Location.Z })
                    };

                    return JObject.FromObject(new
                    {
                        type = "nurbscurve",
                        data = data
                    });
                }
            }
            else if (elem is NurbsSurface)
            {
                var flippedSurface = (NurbsSurface)elem;
                // As with curves, only the rational branch writes weights. order and pointcount
                // become [u, v] pairs and the two knot vectors are stored under separate keys,
                // matching what the surface reader looks up.
                if (flippedSurface.IsRational)
                {
                    var data = new
                    {
                        rational = flippedSurface.IsRational,
                        order = new int[] { flippedSurface.OrderU, flippedSurface.OrderV },
                        pointcount = new int[] { flippedSurface.Points.CountU, flippedSurface.Points.CountV },
                        knots_u = flippedSurface.KnotsU.ToArray(),
                        knots_v = flippedSurface.KnotsV.ToArray(),
                        points = flippedSurface.Points.Select(p => new double[] { p.Location.X, p.Location.Y, p.Location.Z }),
                        weights = flippedSurface.Points.Select(p => p.Weight)
                    };

                    return JObject.FromObject(new
                    {
                        type = "nurbssurface",
                        data = data
                    });
                }
                else
                {
                    var data = new
                    {
                        rational = flippedSurface.IsRational,
                        order = new int[] { flippedSurface.OrderU, flippedSurface.OrderV },
                        pointcount = new int[] { flippedSurface.Points.CountU, flippedSurface.Points.CountV },
                        knots_u = flippedSurface.KnotsU.ToArray(),
                        knots_v = flippedSurface.KnotsV.ToArray(),
                        points = flippedSurface.Points.Select(p => new double[] { p.Location.X, p.Location.Y, p.Location.Z })
                    };

                    return JObject.FromObject(new
                    {
                        type = "nurbssurface",
                        data = data
                    });
                }
            }

            // Types not matched above fall through to the base serializer, and its null is passed
            // on unchanged.
            var res_base = base.Serialize(elem);
            if (res_base != null) return res_base;

            return null;
        }
    }
}
