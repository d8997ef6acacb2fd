using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BPAClientControl.BPAViewModel;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Scopes.EventLog;
using Syncfusion.Data;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.UI.Xaml.ScrollAxis;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BPAClientControl.BPAView.Templates
{
    /// <summary>
    /// Interaction logic for EventLogList.xaml
    /// </summary>
    public partial class EventLogList
    {
        /// <summary>
        /// The well-known category and type sets are the fixed choices offered by the checkbox
        /// filters of the Category and Type columns.
        /// </summary>
        private readonly IWellKnownEventLogCategories _wellKnownEventLogCategories;
        private readonly IWellKnownEventLogTypes _wellKnownEventLogTypes;
        /// <summary>
        /// Built lazily from the well-known sets; reset to null when a column's filter is cleared
        /// so the next popup starts from a fresh list with everything selected.
        /// </summary>
        private ObservableCollection<FilterElement> _categoryFilters;
        private ObservableCollection<FilterElement> _eventLogTypeFilters;

        /// <summary>
        /// Gets the category filters.
        /// </summary>
        /// <value>
        /// The category filters.
        /// </value>
        private ObservableCollection<FilterElement> CategoryFilters
        {
            get
            {
                // The same instance is handed to the grid on every popup, so selection changes
                // made in the popup persist here until the field is reset.
                if (_categoryFilters == null)
                {
                    _categoryFilters = new ObservableCollection<FilterElement>();
                    foreach (var category in _wellKnownEventLogCategories.All())
                    {
                        // Every choice starts selected, so an unfiltered column shows all
                        // categories ticked.
                        _categoryFilters.Add(new FilterElement { ActualValue = category.ToString(), DisplayText = category.ToString(), IsSelected = true });
                    }
                }

                return _categoryFilters;
            }
        }

        /// <summary>
        /// Gets the event log type filters.
        /// </summary>
        /// <value>
        /// The event log type filters.
        /// </value>
        private ObservableCollection<FilterElement> EventLogTypeFilters
        {
            get
            {
                // Same lazy build and reset rules as the category list.
                if (_eventLogTypeFilters == null)
                {
                    _eventLogTypeFilters = new ObservableCollection<FilterElement>();
                    foreach (var eventLogType in _wellKnownEventLogTypes.All())
                    {
                        _eventLogTypeFilters.Add(new FilterElement { ActualValue = eventLogType.ToString(), DisplayText = eventLogType.ToString(), IsSelected = true });
                    }
                }

                return _eventLogTypeFilters;
            }
        }

        /// <summary>
        /// The filters data source.
        /// </summary>
        private readonly FiltersDataSource _filtersDataSource = new FiltersDataSource();

        /// <summary>
        /// The filters
        /// </summary>
        private readonly Dictionary<string, List<FilterPredicate>> _filters = new Dictionary<string, List<FilterPredicate>>();

        /// <summary>
        /// The date filter mapper
        /// </summary>
        private readonly Dictionary<FilterType, string> _dateFilterMapper = new Dictionary<FilterType, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EventLogList"/> class.
        /// </summary>
        public EventLogList()
        {
            // Must run once per instance; Dictionary.Add throws on a duplicate key, so a second
            // call would fail.
            InitFilterMappers();
            _wellKnownEventLogCategories = new WellKnownEventLogCategories();
            _wellKnownEventLogTypes = new WellKnownEventLogTypes();
        }

        /// <summary>
        /// Grid_s the double click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Grid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var rowIndexColumnIndex = GetClickedRowColumnIndex(sender as SfDataGrid, e);
            // Row 0 is the header row; swallowing the preview stops a header double-click from
            // reaching Grid_MouseDoubleClick and opening an entry.
            if (rowIndexColumnIndex != null && rowIndexColumnIndex.Value.RowIndex == 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Grid_s the double click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var sfGridEvents = sender as SfDataGrid;
            var rowIndexColumnIndex = GetClickedRowColumnIndex(sfGridEvents, e);
            if (rowIndexColumnIndex != null)
            {
                // A click on empty space or the header opens nothing. A null index, when the
                // container cannot be read, still falls through to the selected-item check.
                if (rowIndexColumnIndex.Value.IsEmpty || rowIndexColumnIndex.Value.RowIndex == 0)
                {
                    return;
                }
            }

            var eventLogModel = sfGridEvents?.DataContext as EventLogModel;
            // Opens whatever is currently selected, which the TwoWay SelectedItem binding keeps in
            // step with the grid.
            if (eventLogModel?.SelectedItem != null)
            {
                eventLogModel.CmdOpenEventLog.Execute(null);
            }
        }

        /// <summary>
        /// Gets the clicked row column index.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="args">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        /// <returns>
        /// Row column index that is clicked
        /// </returns>
        private RowColumnIndex? GetClickedRowColumnIndex(SfDataGrid grid, MouseButtonEventArgs args)
        {
            // VisualContainer is not public on SfDataGrid, so it is read by reflection; if the
            // property is not found, GetProperty returns null and GetValue throws.
            if (grid.GetType().GetProperty("VisualContainer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(grid) is VisualContainer container)
            {
                // The point is taken relative to the container so the index matches its cell
                // layout; false leaves the point unadjusted for frozen or scrolled areas.
                return container.PointToCellRowColumnIndex(args.GetPosition(container), false);
            }

            return null;
        }

        /// <summary>
        /// Grid_FilterChanged => event which is fired when filter value is changed. Performs the filtration based on selected filter op, value.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="GridFilterEventArgs"/> instance containing the event data.</param>
        private void Grid_FilterChanged(object sender, GridFilterEventArgs e)
        {
            if (sender is SfDataGrid grid)
            {
                EventLogModel eventLogModel = grid.DataContext as EventLogModel;
                // The dictionary is keyed by header text while the category and type resets go by
                // mapping name, so both must stay consistent with the column definitions.
                if (_filters.ContainsKey(e.Column.HeaderText))
                {
                    _filters.Remove(e.Column.HeaderText);
                    // Null predicates mean the column filter was cleared; dropping the cached
                    // choice list makes it rebuild with all items selected.
                    if (e.FilterPredicates == null)
                    {
                        if (e.Column.MappingName == "Category")
                        {
                            _categoryFilters = null;
                        }
                        else if (e.Column.MappingName == "Type")
                        {
                            _eventLogTypeFilters = null;
                        }
                    }
                }

                if (e.FilterPredicates != null)
                {
                    // A copy is stored so later edits to the grid's collection do not change the
                    // saved state.
                    _filters.Add(e.Column.HeaderText, new List<FilterPredicate>(e.FilterPredicates));
                }

                // Runs before saving, so the forced Task category is included in what gets
                // persisted and sent to the model. When the Category column has no filter, nothing
                // is added.
                if (_filters.ContainsKey("Task ID") || eventLogModel.IsOpenedFromTask)
                {
                    SetTaskCategory(grid);
                }

                SaveFilterOptions(grid);
                // The model receives the whole dictionary, not just the changed column.
                eventLogModel?.SetFilter(_filters);
            }
        }

        /// <summary>
        /// Sets category filter to task.
        /// </summary>
        /// <param name="grid">The sfGridEvents.</param>
        private void SetTaskCategory(SfDataGrid grid)
        {
            string category = "Category";
            if (_filters.ContainsKey(category))
            {
                List<FilterPredicate> filterPredicates = _filters[category];

                // The cast assumes every Category predicate value is a string; a non-string value
                // throws InvalidCastException.
                if (filterPredicates.FirstOrDefault(f => (string)f.FilterValue == "Task") == null)
                {
                    // The predicate is added in three places, the stored list, the popup choice
                    // and the grid column, so all three agree that Task stays visible.
                    filterPredicates.Add(new FilterPredicate { FilterType = FilterType.Equals, FilterMode = ColumnFilter.Value, FilterValue = "Task" });

                    var fTask = CategoryFilters.FirstOrDefault(f => f.DisplayText == "Task");
                    if (fTask != null)
                    {
                        fTask.IsSelected = true;
                    }

                    var taskFilter = grid.Columns[category].FilterPredicates.FirstOrDefault(f => (string)f.FilterValue == "Task");
                    if (taskFilter == null)
                    {
                        // Or is used so Task widens the existing category selection instead of
                        // narrowing it.
                        grid.Columns[category].FilterPredicates.Add(new FilterPredicate { FilterType = FilterType.Equals, FilterMode = ColumnFilter.Value, FilterValue = "Task", PredicateType = PredicateType.Or });
                    }
                }
            }
        }

        private void SaveFilterOptions(SfDataGrid grid)
        {
            EventLogModel eventLogModel = grid.DataContext as EventLogModel;

            // With no filters left, the stored state for the current context is reset instead of
            // saving an empty layout. Task-opened and normal views keep separate stores.
            if (_filters.Count == 0)
            {
                if (eventLogModel.IsOpenedFromTask)
                {
                    _filtersDataSource.ResetTask();
                }
                else
                {
                    _filtersDataSource.ResetClient();
                }
                return;
            }

            try
            {

                using (var memStream = new MemoryStream())
                {
                    // Only filtering is serialized, so columns, sorting and grouping are never
                    // overwritten by a restore.
                    grid.Serialize(memStream, new SerializationOptions
                    {
                        SerializeFiltering = true,
                        SerializeCaptionSummary = false,
                        SerializeColumns = false,
                        SerializeDetailsViewDefinition =
                            false,
                        SerializeGrouping =
                            false,
                        SerializeGroupSummaries =
                            false,
                        SerializeSorting =
                            false,
                        SerializeStackedHeaders
                            = false,
                        SerializeTableSummaries =
                            false,
                        SerializeUnBoundRows =
                            false
                    });

                    // Stored as Base64 so the binary stream fits in a string store.
                    _filtersDataSource.Save(Convert.ToBase64String(memStream.ToArray()), eventLogModel.IsOpenedFromTask);
                }
            }
            catch (Exception) {} // No need to throw anything. If it fails, just continue...
        }

        /// <summary>
        /// Grid_s the loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void sfGridEvents_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is SfDataGrid grid)
            {
                // Rebuilt from the grid's own predicates, which Initialized may already have
                // restored, so the dictionary mirrors what the grid shows.
                _filters.Clear();
                foreach (var col in grid.Columns)
                {
                    if (_filters.ContainsKey(col.HeaderText))
                    {
                        _filters.Remove(col.HeaderText);
                    }

                    if (col.FilterPredicates != null && col.FilterPredicates.Count > 0)
                    {
                        _filters.Add(col.HeaderText, new List<FilterPredicate>(col.FilterPredicates));
                    }
                }

                var eventLogModel = grid.DataContext as EventLogModel;
                eventLogModel?.SetFilter(_filters);
            }
        }

        /// <summary>
        /// initializes the grid
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event arguments</param>
        private void sfGridEvents_Initialized(object sender, EventArgs e)
        {
            if (sender is SfDataGrid grid)
            {
                EventLogModel eventLogModel = grid.DataContext as EventLogModel;

                // Runs at Initialized, before Loaded, so the restored predicates are in place when
                // Loaded rebuilds _filters. Corrupt or non-Base64 data is ignored and the grid
                // opens unfiltered.
                string serializedFilter = _filtersDataSource.Load(eventLogModel.IsOpenedFromTask);
                if (!string.IsNullOrEmpty(serializedFilter))
                {
                    try
                    {
                        var inBytes = Convert.FromBase64String(serializedFilter);
                        using (var memStream = new MemoryStream(inBytes))
                        {
                            var options = new DeserializationOptions
                            {
                                DeserializeFiltering = true,
                                DeserializeCaptionSummary = false,
                                DeserializeColumns = false,
                                DeserializeDetailsViewDefinition = false,
                                DeserializeGrouping = false,
                                DeserializeGroupSummaries = false,
                                DeserializeSorting = false,
                                DeserializeStackedHeaders = false,
                                DeserializeTableSummaries = false,
                                DeserializeUnBoundRows = false
                            };
                            grid.Deserialize(memStream, options);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// creates own source for category filter and sets it.
        /// </summary>
        /// <param name="sender">The <see cref="object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="GridFilterItemsPopulatingEventArgs"/> instance containing the event data.</param>
        private void Grid_FilterItemsPopulating(object sender, GridFilterItemsPopulatingEventArgs e)
        {
            if (e.Column.MappingName == "Category")
            {
                // A fixed list replaces the values the grid would gather from its rows, so choices
                // absent from the loaded rows can still be picked.
                e.ItemsSource = CategoryFilters;
            }
            else if (e.Column.MappingName == "Type")
            {
                e.ItemsSource = EventLogTypeFilters;
            }
        }

        /// <summary>
        /// Sets max length for the field.
        /// </summary>
        /// <param name="sender">The <see cref="TextBox"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            GridColumn column = textBox.DataContext as GridColumn;
            if (column.FilterRowEditorType == "Numeric")
            {
                // Numeric filters accept at most 5 characters, for example 99999.
                textBox.MaxLength = 5;
            }
        }

        /// <summary>
        /// Preview Text Input. Block user from inserting invalid char.
        /// </summary>
        /// <param name="sender">The <see cref="TextBox"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="TextCompositionEventArgs"/> instance containing the event data.</param>
        private void PART_TextBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            GridColumn column = textBox.DataContext as GridColumn;
            if (column.FilterRowEditorType == "Numeric")
            {
                // Only the first character is tested; control characters are allowed through.
                // Pasted text does not go through this event.
                if (!Char.IsDigit(e.Text, 0) && !Char.IsControl(e.Text, 0))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Fills the dictionary with the signs and their display values.
        /// </summary>
        private void InitFilterMappers()
        {
            _dateFilterMapper.Add(FilterType.Equals, @"Equals");
            _dateFilterMapper.Add(FilterType.LessThan, @"Before");
            _dateFilterMapper.Add(FilterType.LessThanOrEqual, @"Before Or Equal");
            _dateFilterMapper.Add(FilterType.GreaterThan, @"After");
            _dateFilterMapper.Add(FilterType.GreaterThanOrEqual, @"After Or Equal");
        }

        /// <summary>
        /// Determines whether [should be populated] [the specified context].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="filterMode">The filter mode.</param>
        /// <returns>
        ///   <c>true</c> if [should be populated] [the specified context]; otherwise, <c>false</c>.
        /// </returns>
        private bool ShouldBePopulated(GridColumn context, FilterMode filterMode)
        {
            foreach (SetterBase setter in context.FilterPopupStyle.Setters)
            {
                // This is a test for equality with "FilterMode". A setter that is not a Setter
                // makes the cast null and throws.
                if (!((setter as Setter).Property.Name != "FilterMode"))
                {
                    // Returns on the first FilterMode setter found; a column style without one is
                    // never treated as a checkbox filter.
                    return (FilterMode)(setter as Setter).Value == filterMode;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts FilterType to string.
        /// </summary>
        /// <param name="filterType">Type of the filter.</param>
        /// <returns></returns>
        private string FilterTypeToString(FilterType filterType)
        {
            switch(filterType)
            {
                case FilterType.Equals:
                    return @"Equals";
                case FilterType.NotEquals:
                    return @"Does Not Equal";
                case FilterType.LessThan:
                    return @"Before";
                case FilterType.LessThanOrEqual:
                    return @"Before Or Equal";
                case FilterType.GreaterThan:
                    return @"After";
                case FilterType.GreaterThanOrEqual:
                    return @"After Or Equal";
                default:
                    // Types without a date wording fall back to the enum name.
                    return filterType.ToString();
            }
        }

        /// <summary>
        /// Initializes advancedfilter options - value and operator textbox at the bottom.
        /// </summary>
        /// <param name="sender">The <see cref="AdvancedFilterControl"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AdvancedFilterControl_Loaded(object sender, RoutedEventArgs e)
        {
            AdvancedFilterControl advancedFilterControl = sender as AdvancedFilterControl;
            GridColumn gridColumn = advancedFilterControl.DataContext as GridColumn;
            if (gridColumn.FilterRowEditorType == "DateTime" && !_filters.ContainsKey(gridColumn.HeaderText))
            {
                // An unfiltered date column starts at the current local time, formatted by the
                // current culture.
                advancedFilterControl.FilterValue1 = DateTime.Now.ToString();
            }

            if (gridColumn.FilterRowEditorType == "DateTime" && _filters.ContainsKey(gridColumn.HeaderText) && _filters[gridColumn.HeaderText].Count > 0)
            {
                // Date operators are shown with their date wording, such as Before and After, so
                // the popup matches its own operator list.
                advancedFilterControl.FilterType1 = FilterTypeToString(_filters[gridColumn.HeaderText][0].FilterType);
                advancedFilterControl.FilterValue1 = _filters[gridColumn.HeaderText][0].FilterValue;
                if (_filters[gridColumn.HeaderText].Count > 1)
                {
                    // The second condition is restored with the same And/Or join it was saved
                    // with.
                    advancedFilterControl.IsORChecked = _filters[gridColumn.HeaderText][1].PredicateType == PredicateType.Or;
                    advancedFilterControl.FilterType2 = FilterTypeToString(_filters[gridColumn.HeaderText][1].FilterType);
                    advancedFilterControl.FilterValue2 = _filters[gridColumn.HeaderText][1].FilterValue;
                }
            }

            if (gridColumn.FilterRowEditorType == "Numeric" && _filters.ContainsKey(gridColumn.HeaderText) && _filters[gridColumn.HeaderText].Count > 0)
            {
                // Numeric columns show the enum name directly and restore only the first
                // condition.
                advancedFilterControl.FilterType1 = _filters[gridColumn.HeaderText][0].FilterType.ToString();
                advancedFilterControl.FilterValue1 = _filters[gridColumn.HeaderText][0].FilterValue;
            }
        }

        /// <summary>
        /// Initializes checkbox filter for the category column. 
        /// </summary>
        /// <param name="sender">The <see cref="CheckboxFilterControl"/> instance containing the event data.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckboxFilterControl_Loaded(object sender, RoutedEventArgs e)
        {
            CheckboxFilterControl checkBoxFilterControl = sender as CheckboxFilterControl;
            GridColumn column = checkBoxFilterControl.DataContext as GridColumn;
            if (!ShouldBePopulated(column, FilterMode.CheckboxFilter))
            {
                return;
            }

            var filterElements = checkBoxFilterControl.ItemsSource as List<FilterElement>;
            if (_filters.ContainsKey(column.HeaderText))
            {
                if (_filters[column.HeaderText].Count > 0)
                {
                    var predicate = _filters[column.HeaderText][0];
                    var selected = predicate.FilterType == FilterType.Equals;
                    // The first predicate sets the baseline: an Equals list starts with everything
                    // cleared, a NotEquals list starts with everything ticked.
                    filterElements.ForEach(filter => filter.IsSelected = !selected);
                }

                foreach (var filter in filterElements)
                {
                    // Items are matched by display text, so ActualValue and DisplayText must stay
                    // equal, as they are in the lists above.
                    var predicate = _filters[column.HeaderText].FirstOrDefault(p => p.FilterValue.ToString() == filter.DisplayText);
                    if (predicate != null)
                    {
                        filter.IsSelected = predicate.FilterType == FilterType.Equals;
                    }
                }
            }
            else
            {
                // With no saved filter for the column, every choice is ticked.
                filterElements.ForEach(filter => filter.IsSelected = true);
            }
        }

        /// <summary>
        /// Overriding the filter changing since default behavior breaks down in case of using only equals or not equals op for date filter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="GridFilterEventArgs"/> instance containing the event data.</param>
        private void sfGridEvents_FilterChanging(object sender, GridFilterEventArgs e)
        {
            if (e.Column.FilterRowEditorType == "DateTime")
            {
                if (e.FilterPredicates == null)
                {
                    return;
                }

                foreach(var filterPredicate in e.FilterPredicates)
                {
                    // Date predicates are compared as typed strings; without this, filters made of
                    // only Equals or NotEquals conditions are not applied correctly.
                    filterPredicate.FilterBehavior = FilterBehavior.StringTyped;
                }
            }
        }

        /// <summary>
        /// Reloads the event log when F5 is pressed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void sfGridEvents_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                if (sender is SfDataGrid grid)
                {
                    EventLogModel eventLogModel = grid.DataContext as EventLogModel;
                    // F5 reloads through the model's load command; the saved filters stay in
                    // place.
                    eventLogModel?.CmdLoad.Execute(null);
                }
            }
        }
    }
}
