// Stand-in for the Syncfusion data types of the grid filters and the incremental (paged) item
// list: plain data holders and a list that asks its loader for more items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.Data
{
    public enum FilterType
    {
        Equals,
        NotEquals,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
        StartsWith,
        EndsWith,
        Contains,
    }

    public enum ColumnFilter
    {
        Value,
        DisplayText,
    }

    public enum PredicateType
    {
        And,
        Or,
    }

    public enum FilterBehavior
    {
        StronglyTyped,
        StringTyped,
    }

    /// <summary>
    /// One condition of a column filter.
    /// </summary>
    public class FilterPredicate
    {
        public FilterType FilterType { get; set; }
        public ColumnFilter FilterMode { get; set; }
        public object FilterValue { get; set; }
        public PredicateType PredicateType { get; set; }
        public FilterBehavior FilterBehavior { get; set; }
        public bool IsCaseSensitive { get; set; }
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>What the grid asks of a paged item source (see <see cref="IncrementalList{T}"/>).</summary>
    public interface IIncrementalSource
    {
        bool HasMoreItems { get; }

        void LoadMoreItems(uint count);
    }

    /// <summary>
    /// Items loaded page by page: the grid calls <see cref="LoadMoreItems"/> with how many items it
    /// wants and where they start, and the loader adds them with <see cref="LoadItems"/>.
    /// </summary>
    public class IncrementalList<T> : ObservableCollection<T>, IIncrementalSource
    {
        private readonly Action<uint, int> _loadMoreItems;

        public IncrementalList(Action<uint, int> loadMoreItems)
        {
            _loadMoreItems = loadMoreItems;
        }

        /// <summary>
        /// Total number of items the source holds; more can be loaded while Count is below it.
        /// </summary>
        public int MaxItemCount { get; set; }

        public bool HasMoreItems => Count < MaxItemCount;

        public void LoadMoreItems(uint count)
        {
            _loadMoreItems?.Invoke(count, Count);
        }

        public void LoadItems(IEnumerable<T> items)
        {
            foreach (var item in items)
                Add(item);
        }
    }
}
