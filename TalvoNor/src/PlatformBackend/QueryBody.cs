using System;
using System.Collections.Generic;

namespace ElviDex.SDK.PlatformBackend
{
    /*
     * This class is a helper that contains all query parameters specified by the Platform API.
     * Query Parameters do behave according to how the Platform API describes them.
     * (Primarly, Composition)
     * 
     */
    public class QueryBody<TEmbeddable,TFilter> : IQueryBody<TEmbeddable, TFilter> 
        where TEmbeddable : struct, IConvertible
        where TFilter : new()
    {
        public List<TEmbeddable> EmbeddableFields { get; set; } = new List<TEmbeddable>();

        public List<IFilterQueryCollection<TFilter>> Filters { get; set; } = new List<IFilterQueryCollection<TFilter>>();
        public int Limit { get; set; } = 10;

        public string Offset { get; set; }

        public List<ISorter> Sorters { get; set; } = new List<ISorter>();
        public bool StrictLimit { get; set; } = true;

        public void AddSorter(SorterType column, SortOrder order)
        {
            // The lists can be set to null through their public setters, so they are created again
            // here before anything is added.
            if(Sorters == null) Sorters = new List<ISorter>();
            Sorters.Add(new Sorter(column, order));
        }
        public void AddSorter(string column, SortOrder order)
        {
            if (Sorters == null) Sorters = new List<ISorter>();
            Sorters.Add(new Sorter(column, order));
        }

        /// <summary>
        /// The expression receives a new Queriable to build one filter collection. Every call
        /// appends, so filters accumulate.
        /// </summary>
        public void AddFilter(Func<Queriable<TFilter>, IFilterQueryCollection<TFilter>> expression)
        {
            if (Filters == null) Filters = new List<IFilterQueryCollection<TFilter>>();
            Filters.Add(expression(new Queriable<TFilter>()));
        }
    }
}
