// Stand-in for the Syncfusion WPF controls the admin client's views (032) use: code editor and
// data grid with its filter popups (the diagram is in Diagram.cs). Compile stand-in only: each member does the plainest thing (a property keeps its value, an event can be raised,
// a control is a plain WPF control with no template of its own).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Diagram.Controls")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Diagram.Stencil")]

namespace Syncfusion.Windows.Edit
{
    public enum Languages
    {
        Text,
        CSharp,
        VisualBasic,
        VBScript,
        XML,
        SQL,
        Custom,
    }

    public enum EditTokenType
    {
        None,
        Keyword,
        KeywordToken,
        FunctionToken,
        Operator,
        Comment,
        Number,
        String,
        MultilineToken,
        RegexToken,
    }

    /// <summary>One highlighting rule of a language.</summary>
    public class Lexem
    {
        public string StartText { get; set; }
        public string EndText { get; set; }
        public bool ContainsEndText { get; set; }
        public EditTokenType LexemType { get; set; }
        public bool IsMultiline { get; set; }
        public bool IsRegex { get; set; }
        public string FormatName { get; set; }
    }

    /// <summary>A named text format of a language.</summary>
    public class EditFormats
    {
        public string FormatName { get; set; }
        public Brush Foreground { get; set; }
    }

    public class FormatsCollection : ObservableCollection<EditFormats>
    {
    }

    public class LexemCollection : ObservableCollection<Lexem>
    {
    }

    /// <summary>A language definition: its formats and lexems.</summary>
    public class ProgrammingLanguage
    {
        public ProgrammingLanguage(EditControl control)
        {
            Control = control;
        }

        public EditControl Control { get; }
        public string Name { get; set; }
        public string FileExtension { get; set; }
        public bool ApplyColoring { get; set; }
        public bool SupportsIntellisense { get; set; }
        public bool SupportsOutlining { get; set; }
        public Brush TextForeground { get; set; }
        public bool CaseSensitive { get; set; }
        public FormatsCollection Formats { get; set; } = new FormatsCollection();
        public LexemCollection Lexem { get; set; } = new LexemCollection();
    }

    public class VBScriptLanguage : ProgrammingLanguage
    {
        public VBScriptLanguage(EditControl control) : base(control)
        {
            Name = "VBScript";
        }
    }

    /// <summary>The code editor as a plain text box: the text is split into lines, the caret
    /// gives LineNumber (1-based) and CursorIndex (column).</summary>
    public class EditControl : TextBox
    {
        public Languages DocumentLanguage { get; set; }
        public ProgrammingLanguage CustomLanguage { get; set; }
        public double LineNumberAreaWidth { get; set; }
        public double OutliningAreaWidth { get; set; }
        public bool ShowLineNumber { get; set; }
        public bool EnableOutlining { get; set; }
        public bool EnableIntellisense { get; set; }

        public IList<string> Lines => Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

        public int LineNumber => GetLineIndexFromCharacterIndex(CaretIndex) + 1;

        public int CursorIndex => CaretIndex - Math.Max(0, GetCharacterIndexFromLineIndex(LineNumber - 1));

        public void InsertText(string text, int lineNumber, int column)
        {
            var lines = new List<string>(Lines);
            lines[lineNumber - 1] = lines[lineNumber - 1].Insert(column, text);
            Text = string.Join(Environment.NewLine, lines);
        }

        public void SelectLines(int startLine, int endLine, int startColumn, int endColumn)
        {
            int start = GetCharacterIndexFromLineIndex(Math.Max(0, startLine - 1)) + startColumn;
            int end = GetCharacterIndexFromLineIndex(Math.Max(0, endLine - 1)) + endColumn;
            if (start < 0 || end < start)
                return;
            Select(Math.Min(start, Text.Length), Math.Min(end - start, Text.Length - Math.Min(start, Text.Length)));
        }
    }
}

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    /// <summary>A cell position in a grid.</summary>
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            IsEmpty = false;
        }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public bool IsEmpty { get; private set; }

        public static RowColumnIndex Empty => new RowColumnIndex { RowIndex = -1, ColumnIndex = -1, IsEmpty = true };
    }
}

namespace Syncfusion.UI.Xaml.Grid
{
    using Syncfusion.Data;
    using Syncfusion.UI.Xaml.ScrollAxis;

    public enum FilterMode
    {
        Both,
        CheckboxFilter,
        AdvancedFilter,
    }

    /// <summary>One value of a check-box filter list.</summary>
    public class FilterElement : INotifyPropertyChanged
    {
        private bool _isSelected;

        public object ActualValue { get; set; }
        public string DisplayText { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class GridColumn : DependencyObject
    {
        public string HeaderText { get; set; }
        public string MappingName { get; set; }
        public string FilterRowEditorType { get; set; }
        public Style FilterPopupStyle { get; set; } = new Style();
        public ObservableCollection<FilterPredicate> FilterPredicates { get; } = new ObservableCollection<FilterPredicate>();
    }

    public class Columns : ObservableCollection<GridColumn>
    {
        public GridColumn this[string mappingName]
        {
            get
            {
                foreach (var column in this)
                    if (column.MappingName == mappingName)
                        return column;
                return null;
            }
        }
    }

    public class GridFilterEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public IList<FilterPredicate> FilterPredicates { get; set; }
    }

    public class GridFilterItemsPopulatingEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public IEnumerable<FilterElement> ItemsSource { get; set; }
    }

    public delegate void GridFilterEventHandler(object sender, GridFilterEventArgs e);

    public delegate void GridFilterItemsPopulatingEventHandler(object sender, GridFilterItemsPopulatingEventArgs e);

    public class SerializationOptions
    {
        public bool SerializeFiltering { get; set; }
        public bool SerializeCaptionSummary { get; set; }
        public bool SerializeColumns { get; set; }
        public bool SerializeDetailsViewDefinition { get; set; }
        public bool SerializeGrouping { get; set; }
        public bool SerializeGroupSummaries { get; set; }
        public bool SerializeSorting { get; set; }
        public bool SerializeStackedHeaders { get; set; }
        public bool SerializeTableSummaries { get; set; }
        public bool SerializeUnBoundRows { get; set; }
    }

    public class DeserializationOptions
    {
        public bool DeserializeFiltering { get; set; }
        public bool DeserializeCaptionSummary { get; set; }
        public bool DeserializeColumns { get; set; }
        public bool DeserializeDetailsViewDefinition { get; set; }
        public bool DeserializeGrouping { get; set; }
        public bool DeserializeGroupSummaries { get; set; }
        public bool DeserializeSorting { get; set; }
        public bool DeserializeStackedHeaders { get; set; }
        public bool DeserializeTableSummaries { get; set; }
        public bool DeserializeUnBoundRows { get; set; }
    }

    /// <summary>The grid's cell panel; a point maps to no cell.</summary>
    public class VisualContainer : Panel
    {
        /// <summary>
        /// This stub returns RowColumnIndex.Empty for every point and ignores both arguments,
        /// unlike Syncfusion's grid, which gives the row and column index of the cell under the
        /// point.
        /// </summary>
        public RowColumnIndex PointToCellRowColumnIndex(Point point, bool allowOutsideLines)
        {
            return RowColumnIndex.Empty;
        }
    }

    /// <summary>The data grid as a plain list box (its rows are the items, one selected at a
    /// time; it has no cell panel of its own). The column filters are kept on the columns;
    /// Serialize writes each column's filter predicates and Deserialize reads them back.</summary>
    public class SfDataGrid : ListBox
    {
        public bool AllowFiltering { get; set; }
        public Columns Columns { get; } = new Columns();
        /// <summary>The grid's cell panel: none in the stand-in, so no clicked cell is known.</summary>
        internal VisualContainer VisualContainer => null;

        /// <summary>
        /// The grid never raises these three events itself, unlike Syncfusion's grid, which raises
        /// them as a user filters a column; here they fire only through the Raise methods below.
        /// </summary>
        public event GridFilterEventHandler FilterChanged;
        public event GridFilterEventHandler FilterChanging;
        public event GridFilterItemsPopulatingEventHandler FilterItemsPopulating;

        private const uint PageSize = 100;

        public SfDataGrid()
        {
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
        }

        /// <summary>A paged source gets its first page when it is set.</summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (newValue is IIncrementalSource source && source.HasMoreItems)
                source.LoadMoreItems(PageSize);
        }

        /// <summary>Scrolling to the end asks a paged source for its next page.</summary>
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (ItemsSource is IIncrementalSource source && source.HasMoreItems &&
                e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight)
                source.LoadMoreItems(PageSize);
        }

        public void RaiseFilterChanging(GridFilterEventArgs e) => FilterChanging?.Invoke(this, e);
        public void RaiseFilterChanged(GridFilterEventArgs e) => FilterChanged?.Invoke(this, e);
        public void RaiseFilterItemsPopulating(GridFilterItemsPopulatingEventArgs e) => FilterItemsPopulating?.Invoke(this, e);

        /// <summary>
        /// The options are ignored, and only each column's mapping name and filter predicates are
        /// written, in a binary layout, unlike Syncfusion's grid, where the options choose which
        /// grid settings are serialized.
        /// </summary>
        public void Serialize(Stream stream, SerializationOptions options)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Columns.Count);
            foreach (var column in Columns)
            {
                writer.Write(column.MappingName ?? "");
                writer.Write(column.FilterPredicates.Count);
                foreach (var p in column.FilterPredicates)
                {
                    writer.Write((int)p.FilterType);
                    writer.Write((int)p.PredicateType);
                    writer.Write(Convert.ToString(p.FilterValue) ?? "");
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// The options are ignored, and the stream must hold the layout that Serialize writes.
        /// Predicates under a mapping name that no column has are read and dropped, and the ones
        /// that are read are added to those a column already holds.
        /// </summary>
        public void Deserialize(Stream stream, DeserializationOptions options)
        {
            var reader = new BinaryReader(stream);
            int columns = reader.ReadInt32();
            for (int i = 0; i < columns; i++)
            {
                var column = Columns[reader.ReadString()];
                int count = reader.ReadInt32();
                for (int j = 0; j < count; j++)
                {
                    var p = new FilterPredicate { FilterType = (FilterType)reader.ReadInt32(), PredicateType = (PredicateType)reader.ReadInt32(), FilterValue = reader.ReadString() };
                    column?.FilterPredicates.Add(p);
                }
            }
        }
    }

    public class CheckboxFilterControl : Control
    {
        public IEnumerable ItemsSource { get; set; }
    }

    public class AdvancedFilterControl : Control
    {
        public string FilterType1 { get; set; }
        public string FilterType2 { get; set; }
        public object FilterValue1 { get; set; }
        public object FilterValue2 { get; set; }
        public bool IsORChecked { get; set; }
    }
}
