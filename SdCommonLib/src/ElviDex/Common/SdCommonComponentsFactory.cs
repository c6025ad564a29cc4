/*
 * Builds the attributes, object-with-attributes and inclusion settings types behind their
 * interfaces, so callers such as the attribute converter depend only on the interfaces. Each call
 * returns a new instance.
 */
using System.Collections.Generic;
using ElviDex.Common.Attributes;

namespace ElviDex.Common
{
    public interface ISdCommonComponentsFactory
    {
        ISdObjectAttributes CreateSdObjectAttributes(IDictionary<string, object> userDictionary = null);
        IHyperObject CreateHyperObject(object obj, ISdObjectAttributes attributes);
        IAttributeInclusionSettings CreateAttributeInclusionSettings();
    }

    public class SdCommonComponentsFactory : ISdCommonComponentsFactory
    {
        /// <summary>The given dictionary backs the new attributes; a new empty one is used when it is null.</summary>
        public ISdObjectAttributes CreateSdObjectAttributes(IDictionary<string, object> userDictionary = null) => new SdObjectAttributes(userDictionary);

        public IHyperObject CreateHyperObject(object obj, ISdObjectAttributes attributes) => new HyperObject(obj, attributes);

        /// <summary>
        /// The new settings have every flag false. A caller that hands them to the converter
        /// unchanged therefore gets no attributes until it sets some flags.
        /// </summary>
        public IAttributeInclusionSettings CreateAttributeInclusionSettings() => new AttributeInclusionSettings();
    }
}
