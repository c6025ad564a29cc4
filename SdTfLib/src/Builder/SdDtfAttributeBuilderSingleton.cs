/*
 * Converts a string-keyed dictionary into an attributes object, with one data item per entry. Each
 * value goes to the first item builder in the given order that accepts it; if none does, it gets a
 * generic null data item. IsObjectSupported accepts only IDictionary<string, object>, which is the
 * input CreateAttributes expects.
 */
using System.Collections.Generic;
using System.Linq;
using ElviDex.Public.SdDtf.Factory;

namespace ElviDex.Public.SdDtf.Builder
{
  public class SdDtfAttributeBuilderSingleton : ISdDtfAttributeBuilder
  {
    public ISdDtfComponentFactory ComponentFactory { private get; set; }

    public int Priority => 0;

    public ISdDtfAttributes CreateAttributes(object props, IEnumerable<ISdDtfDataItemBuilder> itemBuilders)
    {
      var attributes = props as IDictionary<string, object>;
      IDictionary<string, object> builtAttribs = new Dictionary<string, object>();
      var ret = new SdDtfAttributes();

      foreach (var pair in attributes)
      {
        string name = pair.Key;
        object unwrapped = pair.Value;
        // The caller's ordering decides which builder wins;
        // ObjectCollectionSdDtfChunkBuilderSingleton passes builders sorted by descending
        // priority.
        ISdDtfDataItemBuilder builder = itemBuilders
          .Where(b => b.IsObjectSupported(unwrapped))
          .FirstOrDefault();

        if (builder != null)
        {
          // Values are built without nested attributes, and hyper objects are not unwrapped here.
          ISdDtfDataItem dataItem = builder.CreateDataItem(unwrapped);
          builtAttribs.Add(name, dataItem);
        }
        else
        {
          // fall back to generic null data item instead
          ISdDtfDataItem dataItem = ComponentFactory.CreateNullDataItem();
          builtAttribs.Add(name, dataItem);
        }
      }
      return ComponentFactory.CreateAttributes(builtAttribs);
    }

    public bool IsObjectSupported(object obj)
    {
      if (obj is IDictionary<string, object>)
      {
        return true;
      }

      return false;
    }
  }
}
