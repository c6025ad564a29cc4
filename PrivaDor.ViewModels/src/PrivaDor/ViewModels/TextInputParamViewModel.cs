/*
 * Wraps a string parameter value with a maximum length fixed at construction. Both value and
 * rhDefval default to null and are passed to the base class in the order rhDefval, then value.
 */
using System;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface ITextInputParamViewModel : IBaseParamViewModel
    {
    }

    public class TextInputParamViewModel : BaseParamViewModel<string>, ITextInputParamViewModel
    {
        public TextInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, int maxLength,
            string value = null, string rhDefval = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval, value)
        {
            MaxLength = maxLength;
        }

        public int MaxLength { get; }
    }
}
