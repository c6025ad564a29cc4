/*
 * Keeps an object's attributes as a string-keyed dictionary of arbitrary values and pairs an
 * object with such attributes. Two small configuration types sit beside them: flags choosing which
 * Rhino attributes are taken over, and the fixed keys that carry a special meaning. The attributes
 * class stores the dictionary it is given as a reference, so it shares that dictionary with the
 * caller, while ShallowClone is the way to get an independent key set.
 */
using System.Collections.Generic;

namespace ElviDex.Common.Attributes
{
    public interface ISdObjectAttributes
    {
        IDictionary<string, object> UserDictionary { get; }
        bool TryGetValue(string key, out object value);
        bool TryGetValue<T>(string key, ref T value);
        ISdObjectAttributes ShallowClone();
    }

    /// <summary>Attributes of an object, backed by a user dictionary.</summary>
    public class SdObjectAttributes : ISdObjectAttributes
    {
        public SdObjectAttributes(IDictionary<string, object> userDictionary = null)
        {
            // A null argument gets a new empty dictionary, so UserDictionary is never null after
            // construction.
            UserDictionary = userDictionary ?? new Dictionary<string, object>();
        }

        public IDictionary<string, object> UserDictionary { get; }

        public bool TryGetValue(string key, out object value) => UserDictionary.TryGetValue(key, out value);

        /// <summary>True when the key exists and its value is a T; value is left as it was otherwise.</summary>
        public bool TryGetValue<T>(string key, ref T value)
        {
            // A stored null fails the is-check even for a reference type T, so the method returns
            // false. A boxed double read with T = int also fails, because is performs no numeric
            // conversion.
            if (!UserDictionary.TryGetValue(key, out var found) || !(found is T typed))
                return false;
            value = typed;
            return true;
        }

        /// <summary>
        /// The key/value pairs are copied into a new dictionary, so adding or removing keys on the
        /// clone leaves the original alone, but mutable values are still shared by both.
        /// </summary>
        public ISdObjectAttributes ShallowClone() => new SdObjectAttributes(new Dictionary<string, object>(UserDictionary));
    }

    public interface IHyperObject
    {
        object Object { get; }
        ISdObjectAttributes Attributes { get; }
    }

    /// <summary>An object together with its attributes.</summary>
    public class HyperObject : IHyperObject
    {
        public HyperObject(object obj, ISdObjectAttributes attributes)
        {
            Object = obj;
            Attributes = attributes;
        }

        public object Object { get; }
        public ISdObjectAttributes Attributes { get; }
    }

    public interface IAttributeInclusionSettings
    {
        bool Layer { get; set; }
        bool Material { get; set; }
        bool Name { get; set; }
        bool ObjectColor { get; set; }
        bool PlotColor { get; set; }
        bool PlotWeight { get; set; }
        bool UserText { get; set; }
        bool UserTextPriority { get; set; }
    }

    /// <summary>Which Rhino object attributes are taken over; all off until the caller sets them.</summary>
    public class AttributeInclusionSettings : IAttributeInclusionSettings
    {
        public bool Layer { get; set; }
        public bool Material { get; set; }
        public bool Name { get; set; }
        public bool ObjectColor { get; set; }
        public bool PlotColor { get; set; }
        public bool PlotWeight { get; set; }
        public bool UserText { get; set; }
        /// <summary>
        /// UserTextPriority only has an effect together with UserText; the converter uses it to
        /// decide whether user text is written before or after the named entries.
        /// </summary>
        public bool UserTextPriority { get; set; }
    }

    public interface IReservedAttributeKeys
    {
        string Material { get; }
        string Color { get; }
        string Transform { get; }
        string NestedBlockDefinitionName { get; }
        string NestedBlockInstanceName { get; }
        string NestedLayerName { get; }
    }

    /// <summary>The attribute keys the components and exporters give a meaning.</summary>
    public class ReservedAttributeKeysSingleton : IReservedAttributeKeys
    {
        /// <summary>
        /// The keys are lowercase literals. In a dictionary the attributes class created from null,
        /// lookups are case-sensitive, so writers must use these exact strings.
        /// </summary>
        public string Material => "material";
        public string Color => "color";
        public string Transform => "transform";
        public string NestedBlockDefinitionName => "nestedblockdefinitionname";
        public string NestedBlockInstanceName => "nestedblockinstancename";
        public string NestedLayerName => "nestedlayername";
    }
}
