/*
 * Builds the selectable tree behind the export dialog. A selection change goes down through a
 * node's enabled descendants first. It then walks up the parent chain, and each parent recomputes
 * its Selected flag from its children. PropertyChanged is raised for bindings at every node whose
 * flag changes. Task nodes also raise RepositoriesCheckRequested with the repositories used by
 * their stored design. Every node needs an ExportContext, which can send work to the dialog's busy
 * thread; the subclasses shown add nothing but their type, except that the root starts expanded.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BPAClientServices.Model
{
    /// <summary>
    /// What the export tree items share: the action that runs work on the busy thread of the
    /// export dialog.
    /// </summary>
    public class ExportContext
    {
        private readonly Action<Action> _runOnBusyThread;

        public ExportContext(Action<Action> runOnBusyThread)
        {
            _runOnBusyThread = runOnBusyThread;
        }

        public void Run(Action action)
        {
            // With no delegate, the action runs at once on the calling thread, so Run never
            // depends on a busy thread being set up.
            if (_runOnBusyThread != null)
                _runOnBusyThread(action);
            else
                action();
        }
    }

    /// <summary>
    /// One node of the export tree (folder, task, repository, variable, formula, function,
    /// connection). Selecting a node selects its children; a parent shows as selected when all of
    /// its children are.
    /// </summary>
    public class ExportedItem : INotifyPropertyChanged
    {
        private bool _selected;
        private bool _expanded;
        private string _displayName;

        public ExportedItem(ExportContext context)
        {
            Context = context;
            Enabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when a task is selected or cleared, so the repositories it uses follow it.
        /// </summary>
        public event CheckRepositoriesEventHandler RepositoriesCheckRequested;

        protected ExportContext Context { get; }

        public object BpaItem { get; set; }

        public EntryID Id { get; set; }

        public string Name { get; set; }

        public string DisplayName
        {
            // Falls back to Name while no display name is set; assigning null brings the fallback
            // back.
            get => _displayName ?? Name;
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public bool IsFolder { get; set; }

        public bool IsTask { get; set; }

        public bool Enabled { get; set; }

        public ExportedItem Parent { get; set; }

        public ObservableCollection<ExportedItem> Children { get; set; }

        public bool Expanded
        {
            get => _expanded;
            set
            {
                _expanded = value;
                OnPropertyChanged(nameof(Expanded));
            }
        }

        public bool Selected
        {
            get => _selected;
            set => SetSelected(value);
        }

        /// <summary>
        /// Selects or clears this item and all its enabled children, then updates the parents.
        /// </summary>
        public void SetSelected(bool selected)
        {
            // Children are updated before the parent chain, so UpdateFromChildren reads the new
            // child flags.
            SetSelectedDown(selected);
            Parent?.UpdateFromChildren();
        }

        private void SetSelectedDown(bool selected)
        {
            // A disabled item keeps its flag, and its whole subtree is skipped, even enabled
            // descendants.
            if (!Enabled)
                return;
            _selected = selected;
            OnPropertyChanged(nameof(Selected));
            // Every task in the subtree reloads its design from the store and reports the
            // repositories of all its steps. BpaItem must be an ITask here, or the cast throws.
            if (IsTask)
                RepositoriesCheckRequested?.Invoke(this, new CheckRepositoriesArgs { Repositories = ((FennoRen.Bpa.BpaApi.ITask)BpaItem).LoadTaskDesignFromStore().Steps.SelectMany(s => s.Repositories).ToList(), Selected = selected });
            if (Children == null)
                return;
            foreach (var child in Children)
                child.SetSelectedDown(selected);
        }

        private void UpdateFromChildren()
        {
            // A parent counts as selected only when it has at least one child and every enabled
            // child is selected. Example: child A (enabled, selected) and child B (disabled, not
            // selected) give true. No children gives false. Only disabled children gives true,
            // because All over an empty set is true.
            var all = Children != null && Children.Count > 0 && Children.Where(c => c.Enabled).All(c => c.Selected);
            // The flag is set directly rather than through SetSelectedDown, so a parent's change
            // never flows back down to its children and never raises the repository event.
            if (_selected != all)
            {
                _selected = all;
                OnPropertyChanged(nameof(Selected));
            }
            // The recursion climbs to the root, so every ancestor reflects the change.
            Parent?.UpdateFromChildren();
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public override string ToString() => DisplayName;
    }

    public class ExportedFolderItem : ExportedTaskItem
    {
        public ExportedFolderItem(ExportContext context) : base(context)
        {
        }
    }

    /// <summary>
    /// Root folder of the export tree.
    /// </summary>
    public class MainExportedTaskItem : ExportedFolderItem
    {
        public MainExportedTaskItem(ExportContext context) : base(context)
        {
            // The root starts expanded, so its first level shows as soon as the tree appears.
            Expanded = true;
        }
    }

    public class ExportedFormulaItem : ExportedItem
    {
        public ExportedFormulaItem(ExportContext context) : base(context)
        {
        }
    }

    public class ExportedFunctionItem : ExportedItem
    {
        public ExportedFunctionItem(ExportContext context) : base(context)
        {
        }
    }

    public class MainExportedRepositoryItem : ExportedItem
    {
        public MainExportedRepositoryItem(ExportContext context) : base(context)
        {
        }
    }

    public class MainExportedVariableItem : ExportedItem
    {
        public MainExportedVariableItem(ExportContext context) : base(context)
        {
        }
    }

    public class MainExportedFormulaItem : ExportedItem
    {
        public MainExportedFormulaItem(ExportContext context) : base(context)
        {
        }
    }

    public class MainExportedFunctionItem : ExportedItem
    {
        public MainExportedFunctionItem(ExportContext context) : base(context)
        {
        }
    }
}
