/*
 * Wraps a double parameter value with a minimum, a maximum and a step, all fixed at construction.
 * Unlike the number input, the structure is always SdStructure.Item and rhDefval is always null,
 * so a slider carries a single item value.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface ISliderParamViewModel : IBaseParamViewModel
    {
    }

    public class SliderParamViewModel : BaseParamViewModel<double>, ISliderParamViewModel
    {
        public SliderParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, ParamTypeFamily typeFamily, double min, double max, double step, double value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, SdStructure.Item, typeFamily, null, value)
        {
            Min = min;
            Max = max;
            Step = step;
        }

        public double Min { get; }

        public double Max { get; }

        public double Step { get; }
    }
}
