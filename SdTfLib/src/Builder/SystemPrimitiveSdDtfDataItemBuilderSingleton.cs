using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Builder
{
  /// <summary>
  /// A singleton that knows how to convert simple datatype objects to SdDtf data items of the corresponding type.
  /// </summary>
  public class SystemPrimitiveSdDtfDataItemBuilderSingleton : ISdDtfDataItemBuilder
  {
    #region Properties

    /// <summary>
    /// Used to create the actual SdDtf data items.
    /// </summary>
    public ISdDtfComponentFactory ComponentFactory { protected get; set; }

    #region ISdDtfDataItemFactory

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object)"/>
    public virtual ISdDtfDataItem CreateDataItem(object value) => CreateDataItem(value, null);

    /// <inheritdoc cref="ISdDtfDataItemFactory.CreateDataItem(object, ISdDtfAttributes)"/>
    public virtual ISdDtfDataItem CreateDataItem(object value, ISdDtfAttributes attributes)
    {
      // value.GetType() throws on null, so null must be rejected beforehand, as IsObjectSupported
      // does.
      string addlHintName = SystemPrimitiveSdDtfDataItem.GetTypeHintForDotNetType(value.GetType());

      ISdDtfTypeHint typeHint = ComponentFactory.CreateTypeHint(addlHintName);

      return ComponentFactory.CreateSystemPrimitiveDataItem(value, typeHint, attributes);
    }

    /// <inheritdoc cref="ISdDtfDataItemFactory.Priority"/>
    public virtual int Priority => 0;

    /// <inheritdoc cref="ISdDtfDataItemFactory.IsObjectSupported(object)"/>
    public bool IsObjectSupported(object value)
    {
      // Null has no runtime type to look up, so it is never supported.
      if (value == null)
        return false;

      // A type counts as supported exactly when a hint name exists for it, matching the lookup
      // CreateDataItem uses.
      return SystemPrimitiveSdDtfDataItem.GetTypeHintForDotNetType(value.GetType()) != null;
    }
    #endregion ISdDtfDataItemFactory
    #endregion Properties
  }
}
