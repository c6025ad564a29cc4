using System;
using ElviDex.Public.SdDtf.CustomTypes;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IDomain2DInputParamViewModel : IBaseParamViewModel
    {
    }

    /// <remarks>
    /// The constructor takes the value as object: the container can make an ISdTfInterval2 of its
    /// own (unit intervals) and would pass that in place of a value given as null.
    /// </remarks>
    public class Domain2DInputParamViewModel : BaseParamViewModel<ISdTfInterval2>, IDomain2DInputParamViewModel
    {
        public Domain2DInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double uMin, double uMax, double vMin, double vMax, double interval,
            object value = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value as ISdTfInterval2)
        {
            UMin = uMin;
            UMax = uMax;
            VMin = vMin;
            VMax = vMax;
            Interval = interval;
        }

        public double UMin { get; }

        public double UMax { get; }

        public double VMin { get; }

        public double VMax { get; }

        public double Interval { get; }
    }
}
