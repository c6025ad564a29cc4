/*
 * Holds a value of a built-in .NET primitive type named by its type hint. A static list of name
 * and type pairs, filled on first use, maps names such as "int32" to int and back. Both the JSON
 * constructor and the value constructor resolve the hint through it and throw ArgumentException
 * when the name is not listed. Type keeps the resolved .NET type, and GetValue casts Value to the
 * caller's type.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElviDex.Public.SdDtf.Reader;
using ElviDex.Public.SdDtf.Writer;

#endregion

namespace ElviDex.Public.SdDtf
{
    internal class SystemPrimitiveSdDtfDataItem : SdDtfDataItem, ISystemPrimitiveSdDtfDataItem
    {
        public SystemPrimitiveSdDtfDataItem()
        {
        }

        public SystemPrimitiveSdDtfDataItem(ISdDtfDataItem other) : base(other)
        {
        }

        public SystemPrimitiveSdDtfDataItem(JObject content, ISdDtfDeserializationContext context) : base(content,
            context)
        {
            // Resolves the TypeHint left by the base constructor, so a JSON item with an unknown
            // hint fails here.
            SetType(TypeHint);
        }

        public SystemPrimitiveSdDtfDataItem(object value, ISdDtfTypeHint typeHint, ISdDtfAttributes attributes)
        {
            Value = value;
            TypeHint = typeHint;
            Attributes = attributes;

            SetType(TypeHint);

            InitializePropertyId();
        }

        public override bool TryGetDotNetTypeForTypeHint(ISdDtfTypeHint typeHint, out Type type)
        {
            return TryGetPrimitiveType(typeHint, out type);
        }

        /// <summary>
        /// Pairs are kept in a set of tuples rather than a dictionary, so one type can carry two
        /// names. Tuple equality is by value, so registering the same pair twice is ignored.
        /// </summary>
        private static HashSet<Tuple<string, Type>> _DictTypeHintToDotNetType { get; set; } = null;

        private static void RegisterType(string typeHint, Type type)
        {
            if (_DictTypeHintToDotNetType == null)
                _DictTypeHintToDotNetType = new HashSet<Tuple<string, Type>>();

            _DictTypeHintToDotNetType.Add(new Tuple<string, Type>(typeHint, type));
        }

        private static HashSet<Tuple<string, Type>> DictTypeHintToDotNetType
        {
            get
            {
                // Null means the table has not been built; it is filled only on the first read
                // through this property.
                if (_DictTypeHintToDotNetType == null)
                {
                    RegisterType("boolean", typeof(bool));
                    RegisterType("char", typeof(char));
                    RegisterType("guid", typeof(Guid));
                    RegisterType("string", typeof(string));
                    RegisterType("decimal", typeof(decimal));
                    RegisterType("double", typeof(double));
                    RegisterType("single", typeof(Single));
                    RegisterType("int8", typeof(sbyte));
                    RegisterType("uint8", typeof(byte));
                    RegisterType("int16", typeof(short));
                    RegisterType("uint16", typeof(ushort));
                    RegisterType("int32", typeof(int));
                    RegisterType("uint32", typeof(uint));
                    RegisterType("int64", typeof(long));
                    RegisterType("uint64", typeof(ulong));
                    // "byte" and "uint8" both map to byte, as do "sbyte" and "int8" to sbyte, so a
                    // reverse lookup for either type returns whichever pair the set enumerates
                    // first.
                    RegisterType("byte", typeof(byte));
                    RegisterType("sbyte", typeof(sbyte));
                }

                return _DictTypeHintToDotNetType;
            }
        }

        public static Type GetDotNetTypeForTypeHint(string typeHint)
        {
            // This is a linear scan with case-sensitive comparison; an unknown name gives null.
            return DictTypeHintToDotNetType.Where(t => t.Item1 == typeHint).Select(t => t.Item2).FirstOrDefault();
        }

        public static string GetTypeHintForDotNetType(Type type)
        {
            // Gives null for any type not in the table, such as DateTime.
            return DictTypeHintToDotNetType.Where(t => t.Item2 == type).Select(t => t.Item1).FirstOrDefault();
        }

        public static bool TryGetPrimitiveType(ISdDtfTypeHint typeHint, out Type type)
        {
            if (typeHint == null)
            {
                type = null;
                return false;
            }

            var typeName = typeHint.Name;

            type = GetDotNetTypeForTypeHint(typeName);

            return type != null;
        }

        private void SetType(ISdDtfTypeHint typeHint)
        {
            if (TryGetDotNetTypeForTypeHint(typeHint, out var type))
            {
                Type = type;
                return;
            }

            throw new ArgumentException("No primitive type for type hint \"" + typeHint.Name + "\" could be found");
        }


        public Type Type { get; private set; }

        public T GetValue<T>()
        {
            return (T)Value;
        }
    }
}
