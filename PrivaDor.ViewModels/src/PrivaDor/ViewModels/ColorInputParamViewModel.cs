/*
 * A colour parameter holding one System.Drawing.Color. It passes null as the default asset id, so
 * DefaultAssetUrl is null, and export and absorb come unchanged from the generic base.
 */
using System;
using System.Drawing;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IColorInputParamViewModel : IBaseParamViewModel
    {
    }

    public class ColorInputParamViewModel : BaseParamViewModel<Color>, IColorInputParamViewModel
    {
        public ColorInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, Color value)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, null, value)
        {
        }
    }
}
