/*
 * Collects every kind of geometry and writes them as one binary file: a fixed header, a
 * descriptive JSON part, then the shared binary buffer. Building the asset immediately appends
 * each geometry's bytes to that buffer and creates the accessors that point into it. ToJObject
 * numbers the ids of geometries, accessors and transformations so that the JSON keys can refer to
 * each other. CreateBinarySdgtf then pads the buffer, serializes that JSON and joins header, JSON
 * and buffer into one new stream.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElviDex.Public.Sdgtf
{
  internal class SdgtfAsset : ISdgtfAsset
  {
    #region Constructor

    /// <summary>
    /// None of the collections or lists are checked for null. The constructor and the Accessors
    /// property enumerate all of them.
    /// </summary>
    public SdgtfAsset(ISdgtfBuffer binaryBuffer, IEnumerable<ISdgtfPolyline> polylines, IEnumerable<ISdgtfBezierCurve> bezierCurves, IEnumerable<ISdgtfPointArray> pointArrays, IEnumerable<ISdgtfSurfacePatch> surfacePatches, ISdgtfSphereList spheres, ISdgtfCylinderList cylinders, ISdgtfCircleList circles, ISdgtfArcList arcs)
    {
      BinaryBuffer = binaryBuffer;
      Polylines = polylines;
      BezierCurves = bezierCurves;
      PointArrays = pointArrays;
      SurfacePatches = surfacePatches;
      Spheres = spheres;
      Cylinders = cylinders;
      Circles = circles;
      Arcs = arcs;
      this.CreateAccessors();
    }


    /// <summary>
    /// Buffer offsets depend on this order: polylines, bezier curves, point arrays, surface
    /// patches, then spheres, cylinders, circles and arcs. Calling it a second time would append
    /// the data again.
    /// </summary>
    private void CreateAccessors()
    {
      foreach (ISdgtfPolyline p in this.Polylines)
        p.CreateAccessors(this.BinaryBuffer);
      foreach (ISdgtfBezierCurve p in this.BezierCurves)
        p.CreateAccessors(this.BinaryBuffer);
      foreach (ISdgtfPointArray p in this.PointArrays)
        p.CreateAccessors(this.BinaryBuffer);
      foreach (ISdgtfSurfacePatch p in this.SurfacePatches)
        p.CreateAccessors(this.BinaryBuffer);

      this.Spheres.CreateAccessors(this.BinaryBuffer);
      this.Cylinders.CreateAccessors(this.BinaryBuffer);
      this.Circles.CreateAccessors(this.BinaryBuffer);
      this.Arcs.CreateAccessors(this.BinaryBuffer);
    }

    #endregion

    #region ISdgtfBaseNode Members
#pragma warning disable CS8603 // Possible null reference return.

    /// <summary>
    /// This gathers the transformations of the four per-item collections, treating a null list as
    /// empty. Distinct removes repeats, so a transform shared by several geometries is listed once.
    /// The sphere, cylinder, circle and arc lists add none.
    /// </summary>
    public IEnumerable<ISdgtfTransform> Transformations
    {
      get
      {
        return
            //------------ base nodes
            this.Polylines.SelectMany(o => o.Transformations == null ? new List<ISdgtfTransform>() : o.Transformations)
                .Concat(
            this.BezierCurves.SelectMany(o => o.Transformations == null ? new List<ISdgtfTransform>() : o.Transformations)
                .Concat(
            this.PointArrays.SelectMany(o => o.Transformations == null ? new List<ISdgtfTransform>() : o.Transformations)
                .Concat(
            this.SurfacePatches.SelectMany(o => o.Transformations == null ? new List<ISdgtfTransform>() : o.Transformations))))
                .Distinct();
      }
    }
#pragma warning restore CS8603 // Possible null reference return.
    #endregion

    #region ISdgtfGeometryBase Members

    /// <summary>
    /// The chain is rebuilt on each read. It still returns the same accessor objects that the
    /// geometries stored, so serials set by numbering stay on them.
    /// </summary>
    public IEnumerable<ISdgtfAccessor> Accessors
    {
      get
      {
        return
            //------------ base nodes
            this.Polylines.SelectMany(o => o.Accessors)
                .Concat(this.BezierCurves.SelectMany(o => o.Accessors)
                    .Concat(this.PointArrays.SelectMany(o => o.Accessors)
                        .Concat(this.SurfacePatches.SelectMany(o => o.Accessors)
                            .Concat(this.Spheres.Accessors
                                .Concat(this.Cylinders.Accessors
                                    .Concat(this.Circles.Accessors
                                        .Concat(this.Arcs.Accessors)))))))
                                            .Distinct();
      }
    }

    #endregion

    #region Properties

    public IEnumerable<ISdgtfPolyline> Polylines { get; private set; }
    public IEnumerable<ISdgtfBezierCurve> BezierCurves { get; private set; }
    public IEnumerable<ISdgtfPointArray> PointArrays { get; private set; }
    public IEnumerable<ISdgtfSurfacePatch> SurfacePatches { get; private set; }
    public ISdgtfSphereList Spheres { get; private set; }
    public ISdgtfCylinderList Cylinders { get; private set; }
    public ISdgtfCircleList Circles { get; private set; }
    public ISdgtfArcList Arcs { get; private set; }
    public ISdgtfBuffer BinaryBuffer { get; private set; }

    #endregion

    /// <summary>
    /// Create a byte array based binary sdgTF geometry description.
    /// </summary>
    /// <returns></returns>
    public Stream CreateBinarySdgtf()
    {
      // This pads the binary part to a multiple of 4. The accessors already exist, so trailing
      // padding does not move any offsets.
      this.BinaryBuffer.FillToMultipleBytes(4);
      Stream buffer = this.BinaryBuffer.Stream;

      // encode json including asset
      string json = Newtonsoft.Json.JsonConvert.SerializeObject(
        this.ToJObject(),
          new JsonSerializerSettings
          {
            NullValueHandling = NullValueHandling.Ignore,
            Formatting = Newtonsoft.Json.Formatting.None,
          });

      // in order to be aligned to a 4 byte boundry, padding is added to the end of the JSON.
      // since the binary buffer is already multiple of 4 by construction,
      // the header and json length are used to get the needed padding
      int jsonOriginalLength = System.Text.Encoding.ASCII.GetByteCount(json);      
      // The header is 21 bytes: the 5 magic characters, then four 4-byte values for version, total
      // length, JSON length and format. They are written in that order below.
      int headerLength = 12 + 5 + 4; // 3x uint + 5 characters + 1x uint
      int byteLength = headerLength + jsonOriginalLength;

      int padding = 0;
      // The JSON is padded so that header plus JSON ends on a 4-byte boundary. For example, 100
      // bytes of JSON gives 121, 121 % 4 = 1, so the padding is 3 and the JSON length becomes 103
      // (21 + 103 = 124).
      if (byteLength % 4 != 0)
      {
        padding = 4 - byteLength % 4;
      }
      int jsonLength = jsonOriginalLength + padding;
      // The total length counts the header, the padded JSON and the already aligned buffer, so the
      // whole file length is a multiple of 4.
      int bufferLength = headerLength + jsonLength + (int)buffer.Length;

      Stream stream = new MemoryStream(bufferLength);
      byte[] str = System.Text.Encoding.ASCII.GetBytes("sdgTF");// unit test needs it to be uint8 values and not a string directly
      stream.Write(str, 0, 5);// doesnt include \0 at the end!     
      uint sdgtfVersion = 1;
      stream.Write(BitConverter.GetBytes(sdgtfVersion), 0, 4);// format version
      stream.Write(BitConverter.GetBytes((uint)bufferLength), 0, 4);// total length of the file in bytes (header + length of json + json padding + byteLength of binary data)

      stream.Write(BitConverter.GetBytes(jsonLength), 0, 4);// length of descriptive json including padding
      uint format = 0;// json: 0, glb: 1
      stream.Write(BitConverter.GetBytes(format), 0, 4);// is json or glb

      // ASCII encoding gives one byte per character, so the byte count computed earlier matches
      // what is written.
      stream.Write(System.Text.Encoding.ASCII.GetBytes(json), 0, jsonOriginalLength);
      // align to 4-byte boundry by adding spaces
      if (padding > 0)
      {
        for (int i = 0; i < padding; ++i)
          stream.Write(System.Text.Encoding.ASCII.GetBytes(" "), 0, 1);// of course possible exception lurking here if JUST the space wont encode ASCII as 0x20
      }

      // Add buffer concatination
      buffer.Seek(0, SeekOrigin.Begin);
      // The new stream is left positioned at its end, so a reader must seek back to the start
      // before reading it.
      buffer.CopyTo(stream);

      return stream;
    }

    /// <summary>
    /// Numbers the given properties in order by setting the serial of their ids
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="props"></param>
    private void EnumerateProperties<T>(IEnumerable<T> props) where T : ISdgtfEnumerableProperty
    {
      // Serials restart at 0 for each collection passed in. Accessors from all geometries are
      // numbered in one sequence, so their keys do not collide.
      if (props == null) return;
      int order = 0;
      foreach (var prop in props)
      {
        prop.Id.Serial = order++;
      }
      return;
    }

    private bool IsEmpty<T>(IEnumerable<T> props)
    {
      // A null group and an empty group both count as empty. Combined with
      // NullValueHandling.Ignore, that group is then left out of the JSON entirely.
      if (props == null) return true;
      if (props.Count() == 0)
        return true; ;
      return false;
    }

    /// <summary>
    /// Ids must be numbered before the dictionaries below are built, because their keys are
    /// Id.Value. Each call renumbers the ids.
    /// </summary>
    public JObject ToJObject()
    {
      // setup of ids
      this.EnumerateProperties(this.Polylines);
      this.EnumerateProperties(this.BezierCurves);
      this.EnumerateProperties(this.PointArrays);
      this.EnumerateProperties(this.SurfacePatches);

      this.EnumerateProperties(this.Accessors);
      this.EnumerateProperties(this.Transformations);

      // Geometry groups and accessors become objects keyed by id. Transformations are written as
      // an array sorted by id value.
      return JObject.FromObject(new
      {
        generator = new
        {
          name = "ElviDexSdgTFWriter",
          sdgTF = new
          {
            ElviDexGeometryTransferFormat = "1.0.0",
          },
          version = 1,
        },
        polylines = this.IsEmpty(this.Polylines) ? null : this.Polylines.Select(o => o)
                        .ToDictionary(o => o.Id.Value, o => o.ToJObject()),
        bezierCurves = this.IsEmpty(this.BezierCurves) ? null : this.BezierCurves.Select(o => o)
                        .ToDictionary(o => o.Id.Value, o => o.ToJObject()),
        pointArrays = this.IsEmpty(this.PointArrays) ? null : this.PointArrays.Select(o => o)
                        .ToDictionary(o => o.Id.Value, o => o.ToJObject()),
        surfacePatches = this.IsEmpty(this.SurfacePatches) ? null : this.SurfacePatches.Select(o => o)
                        .ToDictionary(o => o.Id.Value, o => o.ToJObject()),

        spheres = this.Spheres.IsEmpty ? null : this.Spheres.ToJObject(),
        cylinders = this.Cylinders.IsEmpty ? null : this.Cylinders.ToJObject(),
        circles = this.Circles.IsEmpty ? null : this.Circles.ToJObject(),
        arcs = this.Arcs.IsEmpty ? null : this.Arcs.ToJObject(),

        accessors = this.IsEmpty(this.Accessors) ? null : this.Accessors.Select(o => o)
                        .ToDictionary(o => o.Id.Value, o => o.ToJObject()),

        transformations = this.IsEmpty(this.Transformations) ? null : this.Transformations.OrderBy(o => o.Id.Value)
                        .Select(o => o)
                        .Select(o => o.ToJObject()),
      },
          new JsonSerializer
          {
            NullValueHandling = NullValueHandling.Ignore,
          });
    }
  }
}
