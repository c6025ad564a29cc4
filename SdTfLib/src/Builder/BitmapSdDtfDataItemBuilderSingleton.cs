using System.Drawing;

using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Builder
{
  /// <summary>
  /// A singleton that knows how to convert Bitmap objects to SdDtf data items of the corresponding type.
  /// </summary>
  public class BitmapSdDtfDataItemBuilderSingleton : ISdDtfDataItemBuilder
  {
    #region Properties

    /// <summary>
    /// Used to create the actual SdDtf data items.
    /// </summary>
    public ISdDtfComponentFactory ComponentFactory { private get; set; }

    /// <summary>
    /// Builder priority.
    /// </summary>
    public int Priority => 0;

    #endregion Properties

    #region Methods

    #region ISdDtfDataItemFactory

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object)"/>
    public ISdDtfDataItem CreateDataItem(object obj) => CreateDataItem(obj, null);

    /// <inheritdoc cref="ISdDtfDataItemFactory.IsObjectSupported(object)"/>
    public bool IsObjectSupported(object obj) => obj is Bitmap;

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object, ISdDtfAttributes)"/>
    public ISdDtfDataItem CreateDataItem(object obj, ISdDtfAttributes attributes)
    {
      // The "as" cast yields null for any non-Bitmap, so callers are expected to check
      // IsObjectSupported first; what the factory does with a null bitmap is not shown here.
      Bitmap bitmap = obj as Bitmap;

      IBitmapSdDtfBufferView bufferView = ComponentFactory.CreateBitmapBufferView(bitmap);

      // The buffer view is cast to the base view type so the generic accessor can wrap it.
      ISdDtfAccessor accessor = ComponentFactory.CreateAccessor((ISdDtfBufferView)bufferView);

      // Every bitmap gets the fixed "image" type hint regardless of pixel format or size.
      ISdDtfTypeHint typeHint = ComponentFactory.CreateTypeHint("image");

      return ComponentFactory.CreateDataItem(accessor, typeHint, attributes);
    }

    #endregion ISdDtfDataItemFactory

    #endregion Methods
  }
}
