/*
 * Wraps a double parameter value with a lower bound, an upper bound and a decimal count, all fixed
 * at construction and read-only afterwards. The defaults are negative and positive infinity with 4
 * decimals, so a number input is unbounded unless the caller passes limits.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface INumberInputParamViewModel : IBaseParamViewModel
    {
    }

    public class NumberInputParamViewModel : BaseParamViewModel<double>, INumberInputParamViewModel
    {
        /// <summary>
        /// Every argument except the three extra settings is passed on to the base class, which
        /// takes rhDefval before value, the reverse of their order in this signature.
        /// </summary>
        public NumberInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double value,
            double min = double.NegativeInfinity, double max = double.PositiveInfinity, int decimalPlaces = 4, string rhDefval = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval, value)
        {
            Min = min;
            Max = max;
            DecimalPlaces = decimalPlaces;
        }

        public double Min { get; }

        public double Max { get; }

        public int DecimalPlaces { get; }
    }
}
