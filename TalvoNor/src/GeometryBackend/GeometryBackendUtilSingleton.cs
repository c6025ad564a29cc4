/*
 * Picks a parameter data builder for a parameter type and value, and tells whether a type name
 * calls for sdtf. ResolveLateDependencies fills the builder list from the container, sorted by
 * descending Priority. It must therefore run before TryGetSupportedBuilder or CreateParameterData,
 * which enumerate that list. The first builder whose IsSupported accepts the data is the one used.
 */
using ElviDex.Common.Container;
using ElviDex.SDK.GeometryBackend.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// See <see cref="IGeometryBackendUtil"/>.
    /// </summary>
    public class GeometryBackendUtilSingleton : IGeometryBackendUtil, INeedsLateDependencyResolving
    {
        public bool ParameterTypeRequiresSdtf( ParameterTypeEnum type )
        {
            // The enum member's name is passed on as text, so the result depends only on how that
            // name is spelled.
            return ParameterTypeRequiresSdtf( type.ToString() );
        }
        private bool ParameterTypeRequiresSdtf( string type )
        {
            // A name needs sdtf only when it is a lowercase 's' followed by an uppercase letter.
            // "sPoint" gives true, while "string", "s", an empty name or null give false.
            if( type == null || type.Length < 2 )
                return false;

            char first_char = type[0];
            char second_char = type[1];
            if( first_char == 's' && char.IsUpper( second_char ) )
                return true;

            return false;
        }

        private IEnumerable<IParameterDataBuilder> ParameterDataBuilders { get; set; }
        public bool TryGetSupportedBuilder( GeometryBackendParameterDto parameter, object data, out IParameterDataBuilder foundBuilder )
        {
            // The list is ordered by priority, so FirstOrDefault returns the highest-priority
            // builder that accepts the data, or null if none does.
            foundBuilder = ParameterDataBuilders
                .Where( db => db.IsSupported( data, parameter.Type ) )
                .FirstOrDefault();
        
            return foundBuilder != null;
        }
        public bool TryGetSupportedBuilder( ParameterTypeEnum parameterType, object data, out IParameterDataBuilder foundBuilder )
        {
            foundBuilder = ParameterDataBuilders
                .Where( db => db.IsSupported( data, parameterType ) )
                .FirstOrDefault();

            return foundBuilder != null;
        }
        public void ResolveLateDependencies( IIocContainer container )
        {
            // OrderByDescending is stable, so builders with equal Priority keep the order
            // ResolveAll gave them. The sorting is deferred and is redone each time the sequence
            // is enumerated.
            ParameterDataBuilders = container.ResolveAll<IParameterDataBuilder>()
                .OrderByDescending( b => b.Priority );
        }

        public IParameterData CreateParameterData( string parameterId, ParameterTypeEnum parameterType, object data, IDictionary<string, object> attributes )
        {
            // Returns null rather than throwing when no builder supports this type and data.
            if( TryGetSupportedBuilder( parameterType, data, out IParameterDataBuilder builder ) )
                return builder.Create( parameterId, data, attributes );

            return null;
        }
        public IParameterData CreateParameterData( GeometryBackendParameterDto parameter, object data )
        {
            if( TryGetSupportedBuilder( parameter, data, out IParameterDataBuilder builder ) )
                return builder.Create( parameter, data );

            return null;
        }
    }
}
