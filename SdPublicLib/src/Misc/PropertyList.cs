using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    /// <summary>
    /// This class contains convenience methods used for accessing SdExport- and SdInput-type
    /// objects directly.
    /// </summary>
    public class PropertyList : IPropertyList, IJsonSerializable, ISupportInitialize
    {
        #region Constructors

        /// <summary>
        /// Constructs a new empty <see cref="PropertyList"/>.
        /// </summary>
        public PropertyList()
        {
            // clear dictionaries
            Clear();
        }

        /// <summary>
        /// Constructs a new <see cref="PropertyList"/> from a list of <see cref="IProperty"/> objects.
        /// </summary>
        /// <param name="props">List of <see cref="IProperty"/> objects</param>
        public PropertyList(IEnumerable<IProperty> props)
        {
            // If null provided, clear lists
            if (props == null)
            {
                // Clear must run even for a null input, because it is the only thing that creates
                // the dictionary; skipping it would leave later calls failing on a null
                // dictionary.
                Clear();
                return;
            }

            // otherwise, clear and store properties
            Clear();
            // A later property with the same key replaces an earlier one, so with duplicate keys
            // the last one in the sequence wins and Count falls below the input length.
            foreach (var prop in props)
            {
                // This sets only once and overwrites the value types
                DictionaryOfProperties[prop.Key] = prop;
            }
        }
        /// <summary>
        /// Constructs a new empty <see cref="PropertyList"/> using the given factory and culture info provider.
        /// </summary>
        /// <param name="propertyFactory">The properties factory</param>
        /// <param name="cultureInfoProvider">The culture info provider</param>
        public PropertyList(IPropertyFactory propertyFactory, ICultureInfoProvider cultureInfoProvider)
        {
            // store property factory for use
            PropertyFactory = propertyFactory;
            CultureInfoProvider = cultureInfoProvider;

            // clear dictionaries
            Clear();
        }

        /// <summary>
        /// Constructs a new <see cref="PropertyList"/> from a list of <see cref="IProperty"/> objects.
        /// </summary>
        /// <param name="props">List of <see cref="IProperty"/> objects</param>
        /// <param name="propertyFactory">The properties factory</param>
        public PropertyList(IEnumerable<IProperty> props, IPropertyFactory propertyFactory)
        {
            // store property factory for use
            PropertyFactory = propertyFactory;

            // If null provided, clear lists
            if (props == null)
            {
                // The factory has already been stored, so a null sequence still gives an empty
                // list that keeps the given factory.
                Clear();
                return;
            }

            // otherwise, clear and store properties
            Clear();
            // A later property with the same key replaces an earlier one, so with duplicate keys
            // the last one in the sequence wins.
            foreach (var prop in props)
            {
                // This sets only once and overwrites the value types
                DictionaryOfProperties[prop.Key] = prop;
            }
        }

        /// <summary>
        /// Constructs a new <see cref="PropertyList"/> from the content of another <see cref="IPropertyList"/>
        /// </summary>
        /// <param name="propertyList">The property list to copy</param>
        public PropertyList(IPropertyList propertyList)
        {
            // If null provided, clear lists
            if (propertyList == null)
            {
                // On null the factory and culture provider stay unset, because the early return
                // skips the copy below.
                Clear();
                return;
            }
                // otherwise, clear and store properties
            else
            {
                Clear();
                // The entries are shared rather than cloned, so the copy and the source refer to
                // the same IProperty objects.
                foreach (var prop in propertyList.Properties)
                {
                    // This sets only once and overwrites the value types
                    DictionaryOfProperties[prop.Key] = prop;
                }
            }

            // The factory and culture provider are copied only after the properties, and only when
            // the source list is not null.
            PropertyFactory = propertyList.PropertyFactory;
            CultureInfoProvider = propertyList.CultureInfoProvider;
        }

        #endregion Constructors

        #region IJsonSerializable implementation

        /// <summary>
        /// Returns the inputs definition as a JObject instance
        /// </summary>
        /// <returns>The Json definition</returns>
        public virtual JObject ToJObject()
        {
            // Every key is written, and a property with a null value becomes an explicit JSON null
            // instead of being left out.
            var res = new JObject();
            foreach (var prop in Properties)
            {
                if (prop.Value != null)
                {
                    // JToken.FromObject converts the value with Newtonsoft's default serializer,
                    // not with SerializationUtilities.
                    res[prop.Key] = JToken.FromObject(prop.Value);
                }
                else
                {
                    res[prop.Key] = null;
                }
            }
            return res;
        }

        #endregion IJsonSerializable implementation

        /// <summary>
        /// Returns the property value of an <see cref="IProperty"/> in string format. 
        /// If the requested property does not exist null is returned.
        /// </summary>
        /// <param name="key">the key associated with the property you are looking for.</param>
        /// <returns>The value of the property as string.</returns>
        public string GetPropertyValueAsString(string key)
        {
            var property = GetProperty(key);
            // With no culture provider, null is passed as the culture, and the property decides
            // what that means.
            return property == null ? null : property.ValueToString(CultureInfoProvider == null ? null : CultureInfoProvider.Default);
        }

        /// <summary>
        /// Remove all elements from this instance
        /// </summary>
        public void Clear()
        {
            // Clear swaps in a new dictionary instead of emptying the old one, so an enumeration
            // of Properties that is already running keeps reading the old contents.
            DictionaryOfProperties = new ConcurrentDictionary<string, IProperty>();
        }

        /// <summary>
        /// Returns the number of properties stored by this instance
        /// </summary>
        public int Count
        {
            get
            {
                return DictionaryOfProperties.Count;
            }
        }

        /// <summary>
        /// Classes that inherit from this base class may initialize their
        /// <see cref="IProperty"/> instances.
        /// </summary>
        protected virtual void InitializeProperties()
        {
        }

        /// <summary>
        /// Causes the <see cref="PropertyList"/> to initialize itself after creation.
        /// </summary>
        public void BeginInit()
        {
            // BeginInit is the only caller of InitializeProperties, so a subclass that adds its
            // properties there gets them only when BeginInit is called.
            InitializeProperties();
        }

        /// <summary>
        /// Not used
        /// </summary>
        public void EndInit()
        {
        }

        /// <summary>
        /// Returns whether the <see cref="PropertyList"/> contains the given key.
        /// </summary>
        /// <param name="key">The <see cref="IProperty"/>'s key.</param>
        /// <returns>Whether the <see cref="PropertyList"/> contains the given key.</returns>
        public bool HasProperty(string key)
        {
            return GetProperty(key) != null;
        }

        /// <summary>
        /// Adds the given properties to the properties of this instance. If some of the given
        /// properties have the same key as already existing ones, the latter we be overwritten.
        /// </summary>
        /// <param name="propertyList">The properties to be added</param>
        public void AddProperties(IPropertyList propertyList)
        {
            // This goes through AddProperty, so keys that already exist here are overwritten by
            // the incoming properties.
            foreach (var property in propertyList.Properties)
            {
                AddProperty(property);
            }
        }

        #region IPropertyList implementation

        /// <summary>
        /// List of <see cref="IProperty"/> objects that are represented by this PropertyList.
        /// </summary>
        public virtual IEnumerable<IProperty> Properties
        {
            get
            {
                // Return the stored values
                return DictionaryOfProperties.Select(o => o.Value);
            }
        }

        ///<inheritdoc />
        public IPropertyFactory PropertyFactory { get; set; }
        ///<inheritdoc />
        public ICultureInfoProvider CultureInfoProvider { get; set; }


        // Methods

        /// <summary>
        /// Adds an <see cref="IProperty"/> to this PropertyList. If a property with the same
        /// key already exists in this property list, it will be replaced.
        /// </summary>
        /// <param name="property">The <see cref="IProperty"/> that should be added.</param>
        public void AddProperty(IProperty property)
        {
            // This is an indexer write, so a property whose key already exists replaces the old
            // one without an error.
            DictionaryOfProperties[property.Key] = property;
        }

        /// <summary>
        /// Returns an <see cref="IProperty"/> from this PropertyList.
        /// </summary>
        /// <param name="key">The key associated with the <see cref="IProperty"/> you
        /// are searching.</param>
        /// <returns>The requested <see cref="IProperty"/>. If the key does not exist, null
        /// is returned.</returns>
        public IProperty GetProperty(string key)
        {
            // ContainsKey followed by the indexer is two separate lookups; a concurrent removal
            // between them can make the indexer throw.
            if (DictionaryOfProperties.ContainsKey(key))
            {
                return DictionaryOfProperties[key];
            }
            return null;
        }

        /// <summary>
        /// A <see cref="ConcurrentDictionary{TKey,TValue}"/> of <see cref="IProperty"/> objects.
        /// </summary>
        private ConcurrentDictionary<string, IProperty> DictionaryOfProperties { get; set; }

        #endregion IPropertyList implementation
    }
}
