using System.Linq;

using ElviDex.Public.SdDtf.Factory;
using ElviDex.Public.SdDtf.PrimitiveConverter;

namespace ElviDex.Public.SdDtf.Builder
{
  /// <summary>
  /// A singleton that knows how to convert extended datatype objects to SdDtf data items of the corresponding type.
  /// </summary>
  public class ExtendedPrimitiveSdDtfDataItemBuilderSingleton : ISdDtfDataItemBuilder
  {
    #region Properties

    /// <summary>
    /// The actual converter.
    /// </summary>
    public IPrimitiveConverterHelper PrimitiveConverter { private get; set; }

    /// <summary>
    /// Builder priority.
    /// </summary>
    public int Priority => 10;

    /// <summary>
    /// Used to create the actual SdDtf data items.
    /// </summary>
    public ISdDtfComponentFactory ComponentFactory { private get; set; }
    #endregion Properties

    #region Methods

    #region ISdDtfDataItemFactory

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object)"/>
    public ISdDtfDataItem CreateDataItem(object value) => CreateDataItem(value, null);

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object, ISdDtfAttributes)"/>
    public ISdDtfDataItem CreateDataItem(object value, ISdDtfAttributes attributes)
    {
      // Assumes a converter is found for the value, so call IsObjectSupported first;
      // FirstOrDefault yields null when the converter lists no hint names, and that null is passed
      // on as the hint name.
      string addlHintName = PrimitiveConverter
        .FindConverterFromObject(value)
        .SupportedTypeHintNames.FirstOrDefault();

      // The hint name comes from the converter rather than the runtime type, so values sharing a
      // converter share the hint.
      ISdDtfTypeHint typeHint = ComponentFactory.CreateTypeHint(addlHintName);

      return ComponentFactory.CreateExtendedPrimitiveDataItem(value, typeHint, attributes);
    }

    /// <inheritdoc cref="ISdDtfDataItemFactory.IsObjectSupported(object)"/>
    public bool IsObjectSupported(object obj)
    {
      // Priority 10 ranks this builder apart from the bitmap and system builders, which both
      // report 0.
      return PrimitiveConverter.IsSupportedObject(obj);
    }
    #endregion ISdDtfDataItemFactory

    #endregion Methods
  }
}
