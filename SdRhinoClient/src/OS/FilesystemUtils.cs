using System.Drawing;

namespace ElviDex.OS
{
  /// <summary>
  /// Access to the user's files.
  /// </summary>
  public interface IFilesystemUtils
  {
    /// <summary>
    /// Lets the user pick an image file; null when the pick is cancelled.
    /// </summary>
    Bitmap GetBitmapFromFile();
  }

  public class FilesystemUtils : IFilesystemUtils
  {
    public Bitmap GetBitmapFromFile()
    {
      var dialog = new Microsoft.Win32.OpenFileDialog
      {
        Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff"
      };
      if (dialog.ShowDialog() == true)
        return new Bitmap(dialog.FileName);
      return null;
    }
  }
}
