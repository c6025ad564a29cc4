using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    /// <summary>
    /// Marks the source object that query builder chains start from.
    /// </summary>
    public interface IQueriable<T> { }

    /// <summary>
    /// Something that compiles into one filter key and its value(s).
    /// </summary>
    public interface IQueryCollection
    {
        KeyValuePair<string, object> Compile();
    }

    /// <summary>
    /// One condition of a filter: prefix (and/or), property, operator and value.
    /// </summary>
    public interface IFilterQuery
    {
        string Prefix { get; }
        string PropertyName { get; }
        string Operator { get; }
        object Value { get; }

        void SoftMerge(IFilterQuery q);
        void HardMerge(IFilterQuery q);
        bool IsComplete();
        KeyValuePair<string, object> ToKeyValuePair();
    }

    /// <summary>
    /// The property the next condition of a chain applies to.
    /// </summary>
    public interface IFilterProperty<T>
    {
        string PropertyName { get; }
        IFilterQueryCollection<T> Collection { get; }
        IQueriable<T> SourceObject { get; }
    }

    /// <summary>
    /// The conditions of one filter chain.
    /// </summary>
    public interface IFilterQueryCollection<T> : IQueryCollection
    {
        IFilterProperty<T> Property { get; }
        void UpdateProperty(IFilterProperty<T> property);
        void AddQuery(IFilterQuery query);
    }

    public interface ISorter
    {
        string Property { get; }
        string Order { get; }
    }

    public interface IQueryBody<TEmbeddable, TFilter> where TEmbeddable : struct, IConvertible where TFilter : new()
    {
        List<TEmbeddable> EmbeddableFields { get; set; }
        List<IFilterQueryCollection<TFilter>> Filters { get; set; }
        int Limit { get; set; }
        string Offset { get; set; }
        List<ISorter> Sorters { get; set; }
        bool StrictLimit { get; set; }

        void AddSorter(SorterType column, SortOrder order);
        void AddSorter(string column, SortOrder order);
        void AddFilter(Func<Queriable<TFilter>, IFilterQueryCollection<TFilter>> expression);
    }

    /// <summary>
    /// Sent as the lowercased name.
    /// </summary>
    public enum SortOrder
    {
        Asc,
        Desc
    }

    /// <summary>
    /// Columns to sort by, sent as the lowercased name.
    /// </summary>
    public enum SorterType
    {
        Created_At
    }
}
