using System;
using ElviDex.Public.SdDtf.CustomTypes;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IDomain2DInputParamViewModel : IBaseParamViewModel
    {
    }

    public class Domain2DInputParamViewModel : BaseParamViewModel<ISdTfInterval2>, IDomain2DInputParamViewModel
    {
        public Domain2DInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double uMin, double uMax, double vMin, double vMax, double interval,
            ISdTfInterval2 value = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value)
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
