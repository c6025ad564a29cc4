/*
 * A true/false parameter. All of its storage, change notification, export and absorb come from the
 * generic base over bool, and its default asset id is always null.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IBooleanParamViewModel : IBaseParamViewModel
    {
    }

    public class BooleanParamViewModel : BaseParamViewModel<bool>, IBooleanParamViewModel
    {
        public BooleanParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, bool value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value)
        {
        }
    }
}
