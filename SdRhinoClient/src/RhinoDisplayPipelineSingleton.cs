using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Display;
using Rhino.Geometry;
using ElviDex.Common.Container.Attributes;
using ElviDex.SDK.GeometryBackend;
using PrivaDor.ViewModels;
using ElviDex.Public.SdDtf;
using ElviDex.Public.SdDtf.Reader;
using TalvoNor.SdTf;
using TalviRix;
using TalviRix.Pipeline;
using SdRhCommon3dmLib;

namespace SdRhinoClient
{
  /// <summary>
  /// Implemntation of IDisplayPipeline a default pipeline always avaialable in a Rhino Client
  /// Implemented as conduit to plug into the display pipeline of Rhino
	/// Implemented as a singleton as a Rhinocommon DisplayConduit only is enabled if there are DisplayPipelines attached and this should fire on cllose to diable the client.
  /// </summary>
  [SingletonComponent]
  public class RhinoDisplayPipelineSingleton : DisplayConduit, IDisplayPipeline
	{
    #region Inject Fields
    [Inject]
    public IRhCommon3dmConverter RhCommon3dmConverter { private get; set; }
    [Inject]
    public ISdDtfReader SdDtfReader { private get; set; }
    #endregion

    #region Private Fields

    /// <summary>
    /// HashSets keep the same bundle instance from being stored or rendered twice; separate bundles
    /// that share a guid are still both kept.
    /// </summary>
    private HashSet<ISdRenderableBundle> InputBundles { get; set; }
    private HashSet<ISdRenderableBundle> OutputBundles { get; set; }
    /// <summary>
    /// Starts as an empty box, and the union with an empty box gives back the other box.
    /// </summary>
    private BoundingBox Bbox { get; set; } = BoundingBox.Empty;
    /// <summary>
    /// The session of the open model, kept by OpenModelAsync for LoadGeometryAsync.
    /// </summary>
    private IGeometryBackendContext SessionContext { get; set; }
    #endregion

    #region Public Methods
    public RhinoDisplayPipelineSingleton()
		{
			// A DisplayConduit draws only while enabled, so it is switched on as soon as it is
			// built.
			Enabled = true;
			InputBundles = new HashSet<ISdRenderableBundle>();
			OutputBundles = new HashSet<ISdRenderableBundle>();
		}

    public void AddGeometry(ISdRenderableBundle obj)
    {
      // A:: first kind of bundles - update and retrieve outputs, i.e. use updated parameters from UI and retrieve output geometry, which also still contains input geometries
      if (obj.IoType == IoType.Input)
				InputBundles.Add(obj);
      // B:: second kind of bundles - retrieve embedded outputs, because no input geometry is available
      else if (obj.IoType == IoType.Output)
				OutputBundles.Add(obj);
      // The box only grows here, and a bundle of any other IoType still widens it even though it
      // is not stored. RemoveGeometry and Clear build it again.
      Bbox = BoundingBox.Union(Bbox, obj.GetBoundingBox());
    }

    public void RemoveGeometry(System.Guid guid, IoType type)
    {
      if (type == IoType.Input)
      {
        // ToList copies the matches first, because removing from the set while enumerating the
        // query would throw.
        foreach (var bundle in InputBundles.Where(o => o.BundleGuid == guid).ToList())
        {
					bundle.Dispose();
          InputBundles.Remove(bundle);
        }
      }
      else if(type == IoType.Output)
			{
        foreach (var bundle in OutputBundles.Where(o => o.BundleGuid == guid).ToList())
        {
					bundle.Dispose();
          OutputBundles.Remove(bundle);
        }
			}

			// The box is rebuilt from the remaining bundles, since a union cannot be undone for
			// the removed ones.
			RecomputeBoundingBox();
			Redraw();
		}

		void Redraw()
		{
			// With no active document, nothing is redrawn and no exception is raised.
			foreach (var item in Rhino.RhinoDoc.ActiveDoc?.Views ?? Enumerable.Empty<RhinoView>())
			{
				item.Redraw();
			}
		}
		
		public void Clear()
		{
			foreach (var item in InputBundles)
			{
				item.Dispose();
			}
			foreach (var item in OutputBundles)
			{
				item.Dispose();
			}
			// The sets are cleared only after every bundle has been disposed, so none are dropped
			// while still undisposed.
			InputBundles.Clear();
			OutputBundles.Clear();
			Bbox = BoundingBox.Empty;
			Redraw();
		}

		private void RecomputeBoundingBox()
		{
			Bbox = BoundingBox.Empty;
			foreach (var bundle in InputBundles)
			{
				Bbox = BoundingBox.Union(Bbox, bundle.GetBoundingBox());
			}
			foreach (var bundle in OutputBundles)
			{
				Bbox = BoundingBox.Union(Bbox, bundle.GetBoundingBox());
			}
		}

		public void AddGeometry(IEnumerable<ISdRenderableBundle> objects)
    {
      foreach (var obj in objects)
        AddGeometry(obj);
      Redraw();
    }

    private void Render(object args)
    {
      if (args is DrawEventArgs)
      {
        var drawArgs = (DrawEventArgs)args;
        // Runs the base pre-draw step first, then draws input bundles and after them output
        // bundles, so outputs are drawn over inputs.
        base.PreDrawObjects(drawArgs);
        foreach (var bundle in InputBundles)
          bundle.Render(drawArgs);
        foreach (var bundle in OutputBundles)
          bundle.Render(drawArgs);
      }
    }

    #endregion

    #region Protected Methods

    protected override void PreDrawObjects(DrawEventArgs e)
    {
      Render(e);
    }

    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
    {
      // Adding the tracked box lets the viewport include the bundle geometry when it sets clipping
      // and zoom extents.
      base.CalculateBoundingBox(e);
      e.IncludeBoundingBox(Bbox);
    }

    /// <summary>
    /// Wraps each kind of geometry in its own bundle; values of other kinds get none. The bundles
    /// are not added.
    /// </summary>
    public IEnumerable<ISdRenderableBundle> CreateBundles(IEnumerable<object> geometry, IoType type, Guid guid)
    {
      var objects = geometry.ToList();
      var bundles = new List<ISdRenderableBundle>
      {
        new SdRenderableArcsBundle(type, guid, objects.OfType<Arc>()),
        new SdRenderableBoxesBundle(type, guid, objects.OfType<Box>()),
        new SdRenderableBrepsBundle(type, guid, objects.OfType<Brep>()),
        new SdRenderableSurfacesBundle(type, guid, objects.OfType<Surface>().Select(Brep.CreateFromSurface)),
        new SdRenderableCirclesBundle(type, guid, objects.OfType<Circle>()),
        new SdRenderableCurvesBundle(type, guid, objects.OfType<Curve>()),
        new SdRenderableLinesBundle(type, guid, objects.OfType<Line>()),
        new SdRenderablePolylinesBundle(type, guid, objects.OfType<Polyline>()),
        new SdRenderableMeshesBundle(type, guid, objects.OfType<Mesh>()),
        new SdRenderablePointsBundle(type, guid, objects.OfType<Point3d>().Concat(objects.OfType<Point>().Select(p => p.Location))) { Display = new CustomDisplay(true) },
        new SdRenderablePlaneBundle(type, guid, objects.OfType<Plane>()) { Display = new CustomDisplay(true) },
      };
      foreach (var empty in bundles.Where(b => b.Count == 0))
        empty.Dispose();
      return bundles.Where(b => b.Count > 0).ToList();
    }

		/// <summary>
		/// Computes the outputs for the parameter body in the open model's session and shows them.
		/// </summary>
		public async Task<bool> LoadGeometryAsync(IDictionary<string, string> paramBody)
    {
      var ctx = SessionContext;
      var result = await ctx.GeometryBackendClient.ComputeOutputs(ctx, paramBody, 100000);
      return await ShowOutputsAsync(ctx.GeometryBackendClient.GetAllOutputAssetsForFormat(ctx, result, "sdtf"));
    }
    #endregion
		/// <summary>
		/// Hook into SDK I/O pipeline to enable all input and outputs.
		/// </summary>
		/// <param name="sessionContext"></param>
		/// <returns></returns>
		public async Task<bool> OpenModelAsync(IGeometryBackendContext sessionContext)
		{
			SessionContext = sessionContext;
			return await ShowOutputsAsync(sessionContext.GeometryBackendClient.GetAllOutputAssetsForFormat(sessionContext, "sdtf"));
		}

		/// <summary>
		/// Replaces each output's bundles by the geometry of its sdTF asset, then redraws once.
		/// </summary>
		private async Task<bool> ShowOutputsAsync(IEnumerable<IGeometryBackendAsset> assets)
		{
			if (assets == null)
				return false;
			foreach (var asset in assets)
			{
				var outputGuid = new Guid(asset.OutputId);
				var values = new List<object>();
				using (var stream = await asset.GetStream())
				using (var sdtf = SdDtfReader.ReadFromStream(stream))
				{
					foreach (var chunk in sdtf.Chunks)
						CollectValues(chunk, values);
				}
				RemoveGeometry(outputGuid, IoType.Output);
				AddGeometry(CreateBundles(values.Select(RhCommon3dmConverter.ConvertObjectToRhinoCommon), IoType.Output, outputGuid));
			}
			Redraw();
			return true;
		}

		private static void CollectValues(ISdDtfNode node, List<object> values)
		{
			values.AddRange(node.Items.Select(item => item.Value));
			foreach (var child in node.Nodes)
				CollectValues(child, values);
		}
	}
}
