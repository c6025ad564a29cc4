/*
 * An image parameter whose value comes from a delegate the caller supplies. The file filter and
 * maximum size are only stored for the view; nothing in this class applies them.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using ElviDexMVVM;
using TalviRix;

namespace PrivaDor.ViewModels
{
    public interface IImageInputParamViewModel : IBaseParamViewModel
    {
    }

    /// <summary>
    /// An image; <see cref="LoadImageCommand"/> takes it from the source the caller hands over
    /// (the platform pipeline).
    /// </summary>
    public class ImageInputParamViewModel : BaseParamViewModel<Bitmap>, IImageInputParamViewModel
    {
        private readonly Func<Bitmap> _getBitmap;

        public ImageInputParamViewModel(Guid idPerm, Guid idTemp, string name, string tooltip, SdParamDisplayMode displayMode, Func<Bitmap> getBitmap, int uiOrder, SdStructure structure, ParamTypeFamily typeFamily, string fileFilter, int maxSize,
            Bitmap value = null, string rhDefval = null)
            : base(idPerm, idTemp, name, tooltip, displayMode, uiOrder, structure, typeFamily, rhDefval, value)
        {
            _getBitmap = getBitmap;
            FileFilter = fileFilter;
            MaxSize = maxSize;
            // Each run replaces Value with whatever the delegate returns, null included. The
            // setter raises a change only when the new bitmap differs by Equals.
            LoadImageCommand = new RelayCommand(() => Value = _getBitmap());
        }

        public string FileFilter { get; }

        public int MaxSize { get; }

        public ICommand LoadImageCommand { get; }
    }
}
