/*
 * Holds a list of hyper objects for one geometry type code and maps that code to a host geometry
 * type at run time. The two commands name a private generic method, which reflection closes over
 * the mapped type and then calls. Select reads geometry from the platform pipeline into Value and
 * refreshes the preview, while bake sends Value back out through the pipeline. The three pipeline
 * properties are set only through their setters and must be in place before either command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using ElviDex.Common.Attributes;
using ElviDex.Public.Model;
using ElviDex.Public.SdDtf.Util;
using ElviDexMVVM;
using Rhino.Geometry;
using TalviRix;
using TalviRix.Pipeline;

namespace PrivaDor.ViewModels
{
    public interface IGeometryInputParamViewModel : IBaseParamViewModel
    {
    }

    /// <summary>
    /// Geometry of one type: inputs pick it in the host (<see cref="SelectCommand"/>) and show it,
    /// outputs bake it into the host's document (<see cref="BakeCommand"/>).
    /// </summary>
    public class GeometryInputParamViewModel : BaseParamViewModel<IList<IHyperObject>>, IGeometryInputParamViewModel
    {
        /// <summary>The host types the platform pipeline gets and bakes, per type code.</summary>
        private static readonly Dictionary<ParamTypeCodes, Type> PipelineTypes = new Dictionary<ParamTypeCodes, Type>
        {
            { ParamTypeCodes.Point, typeof(Point3d) },
            { ParamTypeCodes.Vector, typeof(Vector3d) },
            { ParamTypeCodes.Line, typeof(Line) },
            { ParamTypeCodes.Curve, typeof(Curve) },
            { ParamTypeCodes.Circle, typeof(Circle) },
            { ParamTypeCodes.Plane, typeof(Plane) },
            { ParamTypeCodes.Rectangle, typeof(Rectangle3d) },
            { ParamTypeCodes.Box, typeof(Box) },
            { ParamTypeCodes.Surface, typeof(Surface) },
            { ParamTypeCodes.Brep, typeof(Brep) },
            { ParamTypeCodes.Mesh, typeof(Mesh) },
            { ParamTypeCodes.Subdiv, typeof(SubD) },
        };

        public GeometryInputParamViewModel(ParamTypeCodes typeCode, Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily,
            string hint = null, IEnumerable<IHyperObject> value = null, string rhDefval = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval, value?.ToList())
        {
            TypeCode = typeCode;
            Hint = hint;
            // nameof keeps the names passed to reflection in step with the private generic methods
            // below.
            SelectCommand = new RelayCommand(() => RunForPipelineType(nameof(Select)));
            BakeCommand = new RelayCommand(() => RunForPipelineType(nameof(Bake)));
        }

        public IPlatformPipeline PlatformPipeline { private get; set; }

        public IDisplayPipeline DisplayPipeline { private get; set; }

        public IPlatformPipelineDataFactory PipelineDataFactory { private get; set; }

        public ParamTypeCodes TypeCode { get; }

        public string Hint { get; }

        public ICommand SelectCommand { get; }

        public ICommand BakeCommand { get; }

        public override void Absorb(IChunkWrapper chunk)
        {
            // Every value in the chunk, read as object, replaces the list. When the chunk has no
            // values the old list stays.
            if (chunk.TryGetValues<object>(out var hyperObjects))
                Value = hyperObjects.ToList();
        }

        /// <summary>Type codes without a host type (geometry in general, reports, instances) do nothing.</summary>
        private void RunForPipelineType(string methodName)
        {
            if (!PipelineTypes.TryGetValue(TypeCode, out var type))
                return;
            // GetMethod finds the open generic definition by name, and MakeGenericMethod closes it
            // over the mapped type. For example, TypeCode Curve gives Bake<Curve>, which Invoke
            // then runs with no arguments.
            typeof(GeometryInputParamViewModel).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic)
                .MakeGenericMethod(type)
                .Invoke(this, null);
        }

        private void Select<T>()
        {
            var context = new PlatformPipelineDataContext(Structure, null, Name, Guid.ToString(), TypeCode.ToString());
            // The picked geometry replaces Value as a whole, and each item is cast to
            // IHyperObject.
            Value = PlatformPipeline.Get<T>(context).Cast<IHyperObject>().ToList();
            // The old input preview for this id is removed first, so a new pick is not drawn
            // beside the previous one.
            DisplayPipeline.RemoveGeometry(Guid, IoType.Input);
            DisplayPipeline.AddGeometry(DisplayPipeline.CreateBundles(Value.Select(h => h.Object), IoType.Input, Guid));
        }

        private void Bake<T>()
        {
            if (Value == null)
                return;
            var collection = PipelineDataFactory.CreatePlatformPipelineDataCollectionGeneric<T>();
            // Each held Object must be a T, or the cast throws. The attributes go into the
            // collection with each object.
            foreach (var hyperObject in Value)
                collection.Add((T)hyperObject.Object, hyperObject.Attributes);
            PlatformPipeline.Bake(collection);
        }
    }
}
