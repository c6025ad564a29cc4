using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Castle.Core;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Builder;
using ElviDex.Public.SdDtf.Util;
using ElviDex.Public.SdDtf.Writer;
using ElviDex.SDK.GeometryBackend;
using ElviDexMVVM;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IBaseParamViewModel : INotifyPropertyChanged
    {
        /// <summary>The parameter (or output chunk) id.</summary>
        Guid Guid { get; }

        string Name { get; }

        /// <summary>The position in the list of inputs or outputs.</summary>
        int ParamUiIndex { get; set; }

        ParamTypeFamily TypeFamily { get; }

        /// <summary>For sdTF parameters: the id of the sdTF asset holding the default value.</summary>
        string DefaultAssetUrl { get; }

        /// <summary>The value as the geometry back end takes it; null leaves the model's default.</summary>
        IParameterData Export(IGeometryBackendUtil geometryBackendUtil, IGeometryBackendContext context);

        /// <summary>Takes the value from an sdTF chunk; without a value the current one stays.</summary>
        void Absorb(IChunkWrapper chunk);
    }

    /// <summary>
    /// What every parameter view model holds, and the export of its value: plain parameters through
    /// the geometry back end's parameter data builders, sdTF parameters as an sdTF asset whose one
    /// chunk is named by the parameter id.
    /// </summary>
    public abstract class BaseParamViewModel : BaseViewModel, IBaseParamViewModel
    {
        private int _paramUiIndex;

        protected BaseParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode,
            int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, string rhDefval)
        {
            Guid = idPerm;
            TempGuid = idTemp;
            Name = name;
            Tooltip = tooltip;
            DisplayMode = displayMode;
            _paramUiIndex = uiOrder;
            Structure = structure;
            TypeFamily = typeFamily;
            DefaultAssetUrl = rhDefval;
        }

        public IIocContainer Container { private get; set; }

        public ISdDtfWriter SdDtfWriter { private get; set; }

        public Guid Guid { get; }

        public Guid TempGuid { get; }

        public string Name { get; }

        public string Tooltip { get; }

        public SdParamDisplayMode DisplayMode { get; }

        public int ParamUiIndex
        {
            get { return _paramUiIndex; }
            set
            {
                if (_paramUiIndex == value)
                    return;
                _paramUiIndex = value;
                RaisePropertyChanged(nameof(ParamUiIndex));
            }
        }

        public SdStructure Structure { get; }

        public ParamTypeFamily TypeFamily { get; }

        public string DefaultAssetUrl { get; }

        /// <summary>The value to export, null when there is none.</summary>
        protected abstract object ExportValue { get; }

        public IParameterData Export(IGeometryBackendUtil geometryBackendUtil, IGeometryBackendContext context)
        {
            var value = ExportValue;
            if (value == null)
                return null;

            var id = Guid.ToString();
            if (TypeFamily == ParamTypeFamily.SdtfParam)
            {
                using (var builder = Container.Resolve<ISdDtfAssetBuilder>())
                {
                    builder.AddChunk(value, id);
                    var stream = SdDtfWriter.CreateStream(builder.CreateAsset());
                    stream.Seek(0, SeekOrigin.Begin);
                    return new SdtfParameterData(id, stream, "pub");
                }
            }

            var parameter = context.ModelData.Parameters?.Values
                .FirstOrDefault(p => Guid.TryParse(p.Id, out var parameterId) && parameterId == Guid);
            if (parameter == null)
                return null;
            return geometryBackendUtil.CreateParameterData(parameter, value);
        }

        public abstract void Absorb(IChunkWrapper chunk);
    }

    /// <summary>
    /// A parameter view model holding one value of type T.
    /// </summary>
    public abstract class BaseParamViewModel<T> : BaseParamViewModel
    {
        private T _value;

        protected BaseParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode,
            int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, string rhDefval, T value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval)
        {
            _value = value;
        }

        /// <summary>
        /// Not wired by the container: it can make some value types itself (an ISdTfInterval2 of
        /// unit intervals) and would put them in place of the value given.
        /// </summary>
        [DoNotWire]
        public T Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                    return;
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        protected override object ExportValue => Value;

        public override void Absorb(IChunkWrapper chunk)
        {
            if (chunk.TryGetFirstValue<T>(out var value))
                Value = value;
        }
    }
}
