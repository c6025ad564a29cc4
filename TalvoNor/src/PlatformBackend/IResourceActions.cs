/*
 * Declares the generic actions that the platform resource APIs are built from: get, create, patch
 * and delete in one namespace, and query in another. Each action pairs a plain method with a
 * generic overload whose type arguments must derive from the resource or parameter types, so a
 * reply can be read as a more specific DTO. Replies come wrapped in the response DTO of the
 * action: GetResponseDto, CreateResponseDto, PatchResponseDto, DeleteResponseDto or
 * QueryResponseDto.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElviDex.SDK.PlatformBackend.DTO;

namespace ElviDex.SDK.PlatformBackend.Client.Resources.Interfaces.Generic
{
    /// <summary>
    /// Get a resource by its id, embedding the given fields.
    /// </summary>
    public interface IGetAction<TResource, TGetEmbeddable> where TGetEmbeddable : struct, IConvertible
    {
        /// <summary>
        /// embeddable_fields is a params array, so Get(id) passes an empty array. The struct,
        /// IConvertible constraint admits the enums of EmbeddableFields.
        /// </summary>
        Task<GetResponseDto<TResource>> Get(string id, params TGetEmbeddable[] embeddable_fields);

        Task<GetResponseDto<TResultLike>> Get<TResultLike>(string id, params TGetEmbeddable[] embeddable_fields) where TResultLike : TResource;
    }

    /// <summary>
    /// Create a resource.
    /// </summary>
    public interface ICreateAction<TResource, TCreateResourceParam>
    {
        Task<CreateResponseDto<TResource>> Create(TCreateResourceParam data);

        /// <summary>
        /// Both the request type and the result type may be narrowed, each constrained to derive
        /// from the base parameter type or resource type.
        /// </summary>
        Task<CreateResponseDto<TResourceLike>> Create<TResourceLike, TCreateResourceParamLike>(TCreateResourceParamLike data)
            where TResourceLike : TResource where TCreateResourceParamLike : TCreateResourceParam;
    }

    /// <summary>
    /// Patch a resource by its id.
    /// </summary>
    public interface IPatchAction<TResource, TPatchResourceParam>
    {
        Task<PatchResponseDto<TResource>> Patch(string id, TPatchResourceParam data);

        Task<PatchResponseDto<TResultLike>> Patch<TResultLike, TPatchResourceParamLike>(string id, TPatchResourceParamLike data)
            where TResultLike : TResource where TPatchResourceParamLike : TPatchResourceParam;
    }

    /// <summary>
    /// Delete a resource by its id.
    /// </summary>
    public interface IDeleteAction
    {
        /// <summary>
        /// Takes only the id and, unlike the other actions, has no generic overload.
        /// </summary>
        Task<DeleteResponseDto> Delete(string id);
    }
}

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Query resources with filters, sorters, paging and embedded fields.
    /// </summary>
    public interface IQueryAction<TResource, TQueryEmbeddable, TQueryFilterable>
        where TQueryEmbeddable : struct, IConvertible where TQueryFilterable : new()
    {
        /// <summary>
        /// By default the limit is 10, strict_limit is true, and there is no offset, filter, sorter
        /// or embedded field. Each filter is an IQueryCollection that compiles to one key and its
        /// value.
        /// </summary>
        Task<QueryResponseDto<TResource>> Query(int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IQueryCollection> filters = null, IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null);

        Task<QueryResponseDto<TResource>> Query(IQueryBody<TQueryEmbeddable, TQueryFilterable> query);

        Task<QueryResponseDto<TResourceLike>> Query<TResourceLike>(int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IQueryCollection> filters = null, IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null) where TResourceLike : TResource;

        Task<QueryResponseDto<TResourceLike>> Query<TResourceLike>(IQueryBody<TQueryEmbeddable, TQueryFilterable> query) where TResourceLike : TResource;

        /// <summary>
        /// Builds the IQueryBody taken by the overloads above. Its filters are
        /// IFilterQueryCollection&lt;TQueryFilterable&gt;, which is narrower than the
        /// IQueryCollection of the flat overloads.
        /// </summary>
        IQueryBody<TQueryEmbeddable, TQueryFilterable> CreateQueryBody(int limit = 10, bool strict_limit = true, string offset = null,
            IEnumerable<IFilterQueryCollection<TQueryFilterable>> filters = null, IEnumerable<ISorter> sorters = null,
            IEnumerable<TQueryEmbeddable> embeddable_fields = null);

        /// <summary>
        /// Returns the Queriable&lt;TQueryFilterable&gt; from which filter chains start.
        /// TQueryFilterable must have a parameterless constructor, the same constraint that
        /// IQueryBody places on TFilter.
        /// </summary>
        Queriable<TQueryFilterable> CreateQueryFilter();
    }
}
