using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DrasaFen;
using MelvitoData;

namespace ElvoRia
{
    public class RenameNodeModel
    {
        public string Name;
    }

    public static class NodeModelExtensions
    {
        /// <summary>A new node, not yet added, reading the given table.</summary>
        public static NodeModel CreateChild(this NodeModel parent, DataTableModel table)
        {
            return parent.CreateChild(table.Source.Data, table.Data, table.Name);
        }
    }

    /// <summary>
    /// What the structure tree shows of a node, kept in step with the node: its children as a
    /// binding list, its name (marked when it is the document generator) and the commands on it.
    /// </summary>
    public class NodeViewModel : INotifyPropertyChanged
    {
        private readonly NodeViewModel root;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler FocusRequested;
        public event EventHandler SelectRequested;

        /// <summary>Raised on the root when a node of the tree is selected.</summary>
        public event EventHandler<NodeViewModel> NodeSelected;

        public NodeViewModel(ConfigModel config)
            : this(null, config.Root)
        {
            config.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ConfigModel.Generator))
                {
                    foreach (var node in Flatten()) node.OnPropertyChanged(nameof(DisplayName));
                }
            };
        }

        private NodeViewModel(NodeViewModel root, NodeModel model)
        {
            this.root = root ?? this;
            Model = model;
            Children = new BindingList<NodeViewModel>(model.Children.Select(e => new NodeViewModel(this.root, e)).ToList());
            model.ChildAdded += (s, child) => Children.Add(new NodeViewModel(this.root, child));
            model.ChildRemoved += (s, child) =>
            {
                var view = Children.FirstOrDefault(e => e.Model == child);
                if (view != null) Children.Remove(view);
            };
            model.Changed += (s, e) =>
            {
                OnPropertyChanged(nameof(DisplayName));
                OnPropertyChanged(nameof(ColumnNames));
            };
        }

        public NodeModel Model { get; }

        public BindingList<NodeViewModel> Children { get; }

        public string Id => Model.Id;

        private bool IsGenerator => Model.Config?.Generator == Model;

        public string DisplayName => (Model.Name ?? Model.Id) + (IsGenerator ? " (Document Generator)" : "");

        public bool HasDataSource => Model.Data.DataSourceId != null;

        public bool CanEdit => Model.Parent != null;

        public bool CanRemove => Model.Parent != null;

        /// <summary>Only a node reading a recordset can split the input into documents.</summary>
        public bool IsSetAsGeneratorEnabled => Model.Parent != null && !IsGenerator && Model.DataSource?.Kind == DataSourceKind.Recordset;

        public IReadOnlyCollection<string> DataSourceColumns => Model.DataSourceColumns;

        public IEnumerable<string> DataSourceColumnNames => Model.DataSourceColumns;

        public IEnumerable<string> ColumnNames => Model.Columns.Select(e => e.Name).ToArray();

        public void Remove() => Model.Remove();

        public void Select() => root.NodeSelected?.Invoke(root, this);

        public void RequestFocus() => FocusRequested?.Invoke(this, EventArgs.Empty);

        public void RequestSelect() => SelectRequested?.Invoke(this, EventArgs.Empty);

        public void SetAsGenerator()
        {
            if (!IsSetAsGeneratorEnabled) return;
            Model.Config.Generator = Model;
        }

        public void RequestRename(RenameNodeModel rename)
        {
            Model.Name = rename.Name;
        }

        /// <summary>
        /// Null when the keys can group the node, else the reason: at least one key, each one of
        /// the node's columns.
        /// </summary>
        public string ValidateSubtotalsKey(IEnumerable<string> keys)
        {
            var list = (keys ?? Enumerable.Empty<string>()).ToArray();
            if (list.Length == 0) return "Choose at least one key column.";
            var missing = list.Where(e => !ColumnNames.Contains(e)).ToArray();
            if (missing.Any()) return "Not a column of the node: " + string.Join(", ", missing);
            return null;
        }

        public IEnumerable<NodeViewModel> Flatten() => new[] { this }.Concat(Children.SelectMany(e => e.Flatten()));

        private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
