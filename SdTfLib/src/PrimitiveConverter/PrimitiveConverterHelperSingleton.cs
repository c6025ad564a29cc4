/*
 * Picks the converter for a value or a type hint name from all IPrimitiveConverter registrations.
 * These are fetched from the container in ResolveLateDependencies, which must run before any
 * lookup. Both lookups keep the candidates that accept the input and take the one with the highest
 * Priority.
 */
using Newtonsoft.Json.Linq;
using ElviDex.Common.Container;
using ElviDex.Public.SdDtf.Factory;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.Public.SdDtf.PrimitiveConverter
{
    public class PrimitiveConverterHelperSingleton : IPrimitiveConverterHelper, INeedsLateDependencyResolving
    {
        public IEnumerable<IPrimitiveConverter> PrimitiveConverters { get; private set; }

        public void ResolveLateDependencies(IIocContainer container)
        {
            PrimitiveConverters = container.ResolveAll<IPrimitiveConverter>();
        }

        public IPrimitiveConverter FindConverterFromObject(object o)
        {
            // OrderByDescending is stable, so converters with equal Priority keep the container's
            // order; the result is null when none matches.
            var converter = PrimitiveConverters
                .Where(c => c.IsSupportedObject(o))
                .OrderByDescending(b => b.Priority)
                .FirstOrDefault();
            return converter;
        }

        public IPrimitiveConverter FindConverterFromTypeHint(ISdDtfTypeHint typeHint)
        {
            var converter = PrimitiveConverters
                .Where(c => c.IsSupportedTypeHintName(typeHint.Name))
                .OrderByDescending(b => b.Priority)
                .FirstOrDefault();
            return converter;
        }

        public bool IsSupported(ISdDtfTypeHint typeHint)
        {
            var converter = FindConverterFromTypeHint(typeHint);
            return converter != null;
        }

        public bool IsSupportedObject(object o)
        {
            var converter = FindConverterFromObject(o);
            return converter != null;
        }

        public JToken CreateJTokenFromObject(object o)
        {
            // For an unsupported object converter is null here, so callers check IsSupportedObject
            // first.
            var converter = FindConverterFromObject(o);
            return converter.ToJson(o);
		}
    }
}
