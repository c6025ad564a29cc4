/*
 * An integer parameter that stores a minimum and maximum beside its value for the view. The value
 * itself is not checked against them here.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IIntegerInputParamViewModel : IBaseParamViewModel
    {
    }

    public class IntegerInputParamViewModel : BaseParamViewModel<int>, IIntegerInputParamViewModel
    {
        /// <summary>
        /// When they are left out, min and max span the whole int range, so the parameter is
        /// unbounded.
        /// </summary>
        public IntegerInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int value,
            int min = int.MinValue, int max = int.MaxValue, string rhDefval = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval, value)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; }

        public int Max { get; }
    }
}
