/*
 * Declares small service contracts shared across the library: process and machine statistics,
 * culture lookup, email checking, MD5 hashing, array-to-byte conversion, JSON serialization and
 * timestamps. The largest group is the property model. IPropertyFactory creates typed key/value
 * IProperty objects and IPropertyList collections, and each list exposes settable PropertyFactory
 * and CultureInfoProvider references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace ElviDex.Public.Misc
{
    public interface IJsonSerializable
    {
        JObject ToJObject();
    }

    public interface IProcessInfo
    {
        int ProcessorCount { get; }
        int ProcessId { get; }
        long PrivateMemorySize64 { get; }
        long VirtualMemorySize64 { get; }
        long WorkingSet64 { get; }
        TimeSpan TotalProcessorTime { get; }
    }

    public interface IComputerInfo
    {
        int ProcessorCount { get; }
        ulong AvailPhysMemSize { get; }
        ulong TotalPhysicalMemory { get; }
    }

    public interface ICultureInfoProvider
    {
        CultureInfo Default { get; }
    }

    public interface IEmailUtilities
    {
        bool EmailIsValid(string emailAddress);
    }

    public interface IHashingUtilities
    {
        string CalculateMD5Hash(string input);
        string CalculateMD5Hash(byte[] inputBytes);
    }

    public interface IByteArray
    {
        byte[] Bytes { get; }
        int Length { get; }
    }

    public interface IArrayConverter
    {
        /// <summary>
        /// bytesPerElement gives the element size for the generic overload, while the float
        /// overload needs none; srcOffset and dstOffset both default to 0.
        /// </summary>
        IByteArray ConvertToByteArray<T>(T[] array, int bytesPerElement, int srcOffset = 0, int dstOffset = 0);
        IByteArray ConvertToByteArray(float[] array, int srcOffset = 0, int dstOffset = 0);
    }

    public interface ISerializationUtilities
    {
        object Deserialize(JToken token);
        JToken Serialize(object elem);
    }

    /// <summary>
    /// The From methods return an ITimestamp, so a parse can be followed directly by a To call; the
    /// numeric ISO 8601 form exists both as a string and as a long.
    /// </summary>
    public interface ITimestamp
    {
        DateTime DateTime { get; set; }
        bool IsInitialized { get; }
        ITimestamp FromNumericISO8601(string iso8601str);
        ITimestamp FromUnixTime(long milliSecondsSinceEpoch);
        string ToStringISO8601();
        string ToStringNumericISO8601();
        long ToLongNumericISO8601();
        long ToUnixTime();
    }

    /// <summary>
    /// The type of value a property holds.
    /// </summary>
    public enum PropertyType
    {
        Object,
        Null,
        Boolean,
        Integer,
        Long,
        Double,
        String
    }

    public interface IProperty
    {
        string Key { get; }
        object Value { get; }
        PropertyType ValueType { get; }
        bool IsNumeric { get; }
        string ValueToString(CultureInfo cultureInfo = null);
        /// <summary>
        /// CastTo reports success by its bool result and hands the value back through the out
        /// parameter; cultureInfo defaults to null here and in ValueToString.
        /// </summary>
        bool CastTo<T>(out T target, CultureInfo cultureInfo = null);
    }

    public interface IPropertyFactory
    {
        IProperty Create(string key, object value);
        IProperty Boolean(string key, bool value);
        IProperty Double(string key, double value);
        IProperty Integer(string key, int value);
        IProperty Long(string key, long value);
        IProperty String(string key, string value);
        IProperty Object(string key, object value);
        IProperty Null(string key);
        /// <summary>
        /// FromJToken takes the PropertyType as an argument beside the token.
        /// </summary>
        IProperty FromJToken(string key, JToken token, PropertyType type);
        /// <summary>
        /// The PropertyList overloads build lists from no arguments, a single property, a sequence,
        /// a JSON string or a parsed JObject.
        /// </summary>
        IPropertyList PropertyList();
        IPropertyList PropertyList(IProperty property);
        IPropertyList PropertyList(IEnumerable<IProperty> properties);
        IPropertyList PropertyList(string json);
        IPropertyList PropertyList(JObject jobj);
    }

    public interface IPropertyList : IJsonSerializable
    {
        IEnumerable<IProperty> Properties { get; }
        IPropertyFactory PropertyFactory { get; set; }
        ICultureInfoProvider CultureInfoProvider { get; set; }
        int Count { get; }
        void AddProperty(IProperty property);
        void AddProperties(IPropertyList propertyList);
        IProperty GetProperty(string key);
        bool HasProperty(string key);
        string GetPropertyValueAsString(string key);
        void Clear();
    }
}
