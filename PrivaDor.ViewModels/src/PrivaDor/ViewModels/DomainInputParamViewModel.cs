/*
 * A one-dimensional domain parameter holding a Rhino Interval as its value. Its bounds and step
 * are stored separately for the view.
 */
using System;
using Rhino.Geometry;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IDomainInputParamViewModel : IBaseParamViewModel
    {
    }

    public class DomainInputParamViewModel : BaseParamViewModel<Interval>, IDomainInputParamViewModel
    {
        /// <summary>
        /// The Interval value is stored as given. Min, Max and Interval are not used to check or
        /// adjust it.
        /// </summary>
        public DomainInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, double min, double max, double interval, Interval value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value)
        {
            Min = min;
            Max = max;
            Interval = interval;
        }

        public double Min { get; }

        public double Max { get; }

        public double Interval { get; }
    }
}
