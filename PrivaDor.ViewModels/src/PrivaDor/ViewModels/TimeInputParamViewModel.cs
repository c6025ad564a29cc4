/*
 * Wraps a DateTime parameter value and adds nothing to its base class. Every argument is
 * forwarded, with rhDefval always passed as null.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface ITimeInputParamViewModel : IBaseParamViewModel
    {
    }

    public class TimeInputParamViewModel : BaseParamViewModel<DateTime>, ITimeInputParamViewModel
    {
        public TimeInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, DateTime value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value)
        {
        }
    }
}
