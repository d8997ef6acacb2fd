/*
 * View model for an export window with two trees: exportable objects (folders and tasks,
 * repositories, variables, formulas, functions) and connection types. Each tree has select-all and
 * clear-all commands. Both trees are built lazily from the injected extractor on first read,
 * sharing one ExportContext whose callback runs work on the task processor while IsBusy is set.
 * Each export command asks for a file name on the UI dispatcher and hands the tree to TaskExporter
 * or ConnectionExporter. It shows a message when the set is empty and a modal completion dialog
 * when a file is written. Connection types get icons and names from the configured tools.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using BPAClientServices;
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using BPAClientControl.BPAViewModel.Components;
using BPAClientControl.Services.Converters;
using Syncfusion.Windows.Shared;
using System.Windows.Interop;
using System.Windows;
using FennoRen.Bpa.BpaApi;
using BPAClientServices.BpaMessageBoxControl;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    public class ExportObjectsModel : SystemItem, IConfigurationItem, IManageResize, IHasDisplayInfo, IHandleLoaded
    {
        private const string WindowTitle = "Export";

        private IEnumerable<EntryID> _items;
        private readonly IBpaSession _session;
        private readonly ExportedItems _extractor;
        private readonly ISystemConfiguration _systemConfiguration;
        private readonly ExportContext _context;

        private ObservableCollection<ExportedItem> _exportedItems;
        private ObservableCollection<ConnectionTypeItem> _connections;
        private bool _connectionsEnabled;
        private ListWithWarningInfo<ToolModule> _tools;
        /// <summary>
        /// Connection types with this global id get the fixed name below instead of a tool's
        /// display name.
        /// </summary>
        private readonly Guid CALL_STORED_PROCEDURE_GLOBAL_GUID = new Guid("{6441D52B-AA26-5689-A21F-A5ED9B62FAA0}");

        private readonly string CALL_STORED_PROCEDURE_CONNECTIONS_NAME = "Database Query (OLEDB) / Call Stored Procedure (OLEDB) ";

        public ExportObjectsModel(IBpaSession session, ISystemConfiguration systemConfiguration, ExportedItems extractor, IEnumerable<EntryID> items, ITaskProcessor taskProcessor)
            : base("Export")
        {
            _session = session;
            _items = items;
            _extractor = extractor;
            _systemConfiguration = systemConfiguration;
            // Work started through the context goes through CallOnBusyThread, so IsBusy stays true
            // while it runs.
            _context = new ExportContext((cb) => CallOnBusyThread(cb, taskProcessor));
            // Starts enabled and turns false only when reading Connections hits a
            // SecurityException.
            ConnectionsEnabled = true;

            // The save dialog runs inside Dispatcher.Invoke so it is created on the UI thread. Its
            // result and file name come back as an anonymous object.
            CmdExport = RelayCmdFactory.CreateCommand(() =>
            {
                if (Application.Current.Dispatcher != null)
                {
                    var selectSaveInfo = Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Owner is the first open window titled "Export", or null if there is
                        // none.
                        var parent = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => (w.Title == WindowTitle));
                        var diag = new SaveFileDialog { Filter = "Export Files (*.tks, *.tkss)|*.tks;*.tkss" };

                        return new { SaveFileResult = diag.ShowDialog(parent), FileName = diag.FileName };
                    });

                    // ShowDialog returns bool?, so both cancel (false) and null end the command
                    // without exporting.
                    if (selectSaveInfo.SaveFileResult == true)
                    {
                        // The owner is resolved from the native handle stored in DisplayID. The
                        // null-conditional leaves Owner null when that handle has no WPF source.
                        var exporter = new TaskExporter(ExportedItems.ToList()) { Owner = HwndSource.FromHwnd(new IntPtr(DisplayID))?.RootVisual as Window };

                        exporter.OnEmptySet += (o, e) =>
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                BpaMessageBox.ShowInformation(Application.Current.MainWindow?.Title, "Export file will not be created because no objects have been added to the export set");
                            }));
                        };

                        // Returns false when OnEmptySet fired, so the completion dialog is shown
                        // only for a written file.
                        bool wasExported = exporter.Export(_session, selectSaveInfo.FileName);

                        if (wasExported)
                        {
                            // BeginInvoke queues the modal completion dialog instead of blocking
                            // inside the command.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ShowExportCompleted(ExportType.Task);
                            }));
                        }
                    }

                }
                else
                {
                    // Reached only when the application has no dispatcher; no dialog can be shown
                    // then.
                    throw new InvalidOperationException("Export Save As dialog cannot be called without a parent/dispatcher window.");
                }
            }, () => true, this);

            CmdExportConnections = RelayCmdFactory.CreateCommand(() =>
            {
                if (Application.Current.Dispatcher != null)
                {
                    var selectSaveInfo = Application.Current.Dispatcher.Invoke(() =>
                    {
                        var parent = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => (w.Title == WindowTitle));
                        var diag = new SaveFileDialog { Filter = "Exported BPA Connection Files (*.connection)|*.connection" };

                        return new { SaveFileResult = diag.ShowDialog(parent), FileName = diag.FileName };
                    });

                    if (selectSaveInfo.SaveFileResult == true)
                    {
                        // The exporter uses only the first item of Connections, the "Connections"
                        // root, and stamps the file with this assembly's file version.
                        var connectionExporter = new ConnectionExporter(Connections, GetCurrentVersion());

                        connectionExporter.OnEmptySet += (o, e) =>
                        {
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                BpaMessageBox.ShowInformation(Application.Current.MainWindow?.Title, "Export file will not be created because no objects have been added to the export set");
                            }));
                        };

                        var wasExported = connectionExporter.Export(selectSaveInfo.FileName);
                        if (wasExported)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                ShowExportCompleted(ExportType.Connection);
                            }));
                        }
                    }

                }
                else
                {
                    throw new InvalidOperationException("Export Connections Save As dialog cannot be called without a parent/dispatcher window.");
                }
            }, () => true, this);


            // Only the top-level items are touched here; each item's SetSelected handles anything
            // below it.
            CmdSelectAll = RelayCmdFactory.CreateCommand(() =>
            {
                foreach (var item in ExportedItems)
                    item.SetSelected(true);
            }, () => true, this);

            CmdClearAll = RelayCmdFactory.CreateCommand(() =>
            {
                foreach (var item in ExportedItems)
                    item.SetSelected(false);
            }, () => true, this);

            CmdSelectAllConnections = RelayCmdFactory.CreateCommand(() =>
            {
                foreach (var item in Connections)
                    item.SetSelected(true);
            }, () => true, this);

            CmdClearAllConnections = RelayCmdFactory.CreateCommand(() =>
            {
                foreach (var item in Connections)
                    item.SetSelected(false);
            }, () => true, this);
        }

        public ICommand CmdExport { get; }
        public ICommand CmdSelectAll { get; }
        public ICommand CmdClearAll { get; }
        public ICommand CmdSelectAllConnections { get; }
        public ICommand CmdClearAllConnections { get; }
        public ICommand CmdExportConnections { get; }
        public ICommand CmdClose => ChromelessWindow.CloseWindow;

        /// <summary>
        /// Reads FileVersion from the version resource of the executing assembly file.
        /// </summary>
        private string GetCurrentVersion()
        {
            var assemblyLocation = Assembly.GetExecutingAssembly().Location;
            var fileVersion = FileVersionInfo.GetVersionInfo(assemblyLocation).FileVersion;
            return fileVersion;
        }

        /// <summary>
        /// Because this is async void, callers continue at once. The finally resets IsBusy even if
        /// Execute throws.
        /// </summary>
        async void CallOnBusyThread(Action cb, ITaskProcessor taskProcessor)
        {
            IsBusy = true;

            try
            {
                await taskProcessor.Execute(cb);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Ids are matched against every node of the object tree, folders included. Ids with no
        /// matching node are ignored, and a null list selects nothing.
        /// </summary>
        private void SelectItems(IEnumerable<EntryID> items)
        {
                if (items != null)
                {
                    // Flatten is a lazy iterator, so the tree is walked again for each id looked
                    // up.
                    var itemsToSelect = Flatten(ExportedItems);

                    foreach (var item in items)
                    {
                        var itemToSelect = itemsToSelect.FirstOrDefault(f => f.Id == item);
                        if (itemToSelect != null)
                        {
                            itemToSelect.SetSelected(true);
                        }
                    }
                }
        }

        /// <summary>
        /// Depth-first walk that yields a folder's contents before the folder itself. For example,
        /// folder F holding task A and subfolder G with task B yields A, B, G, F.
        /// </summary>
        private IEnumerable<ExportedItem> Flatten(IEnumerable<ExportedItem> items)
        {
            foreach (var item in items)
            {
                var folder = item as ExportedFolderItem;

                if (folder != null)
                {
                    foreach (var subItem in Flatten(folder.Children))
                    {
                        yield return subItem;
                    }

                    yield return item;
                }
                else
                {
                    yield return item;
                }
            }
        }


        /// <summary>
        /// Shows the completion dialog modally, owned by the window behind DisplayID, and returns
        /// its dialog result.
        /// </summary>
        private bool? ShowExportCompleted(ExportType exportType)
        {
            var confirmation = new BPAView.Templates.DialogDataTemplates.ExportCompleted();
            confirmation.DataContext = new ExportCompletedModel {ExportType = exportType };
 
            confirmation.Owner = HwndSource.FromHwnd(new IntPtr(DisplayID)).RootVisual as Window;            

            return confirmation.ShowDialog();
        }

        public void Configure()
        {
            // This wait cursor stays until Loaded sets the arrow cursor back.
            Mouse.OverrideCursor = Cursors.Wait;

            SelectItems(_items);
            throw new NotSupportedException();
        }

        public ObservableCollection<ExportedItem> ExportedItems
        {
            get
            {
                // Built once, on first read. FirstOrDefault gives null when the extractor returns
                // no folder-and-task root, and the Where drops that null. The four group nodes are
                // always added, even with no children.
                if (_exportedItems == null)
                {
                    _exportedItems = new ObservableCollection<ExportedItem>(new ExportedItem[]
                    {
                        _extractor.GetFoldersAndTasks(_context).FirstOrDefault(),
                        new MainExportedRepositoryItem(_context)
                        {
                            Name = "Repositories",
                            Children = new ObservableCollection<ExportedItem>(_extractor.GetRepositories(_context))
                        },
                        new MainExportedVariableItem(_context)
                        {
                            Name = "Variables",
                            Children = new ObservableCollection<ExportedItem>(_extractor.GetVariables(_context))
                        },
                        new MainExportedFormulaItem(_context)
                        {
                            Name = "Formulas",
                            Children = new ObservableCollection<ExportedItem>(_extractor.GetFormulas(_context))
                        },
                        new MainExportedFunctionItem(_context)
                        {
                            Name = "Functions",
                            Children = new ObservableCollection<ExportedItem>(_extractor.GetFunctions(_context))
                        }
                    }.Where(e => e != null));
                    // Notifies bindings that the collection now exists.
                    OnPropertyChanged(nameof(ExportedItems));
                }
                return _exportedItems;
            }
        }
        public ObservableCollection<ConnectionTypeItem> Connections
        {
            get
            {
                // Building is tried again on each read while _connections is null. After a
                // SecurityException the getter returns null.
                if (_connections == null)
                {
                    try
                    {
                        _connections = new ObservableCollection<ConnectionTypeItem>
                        {
                            new ConnectionTypeItem(_context)
                            {
                                // A single root node whose children are the connection types after
                                // naming and filtering, sorted by display name.
                                DisplayName = "Connections",
                                Expanded = true,
                                Children = new ObservableCollection<ExportedItem>(SetAdditionalData(_extractor.GetConnections(_context)).OrderBy(i => i.DisplayName))
                            }
                        };
                    }
                    catch (SecurityException)
                    {
                        ConnectionsEnabled = false;
                    }
                }
                return _connections;
            }
        }
        public bool ConnectionsEnabled
        {
            get { return _connectionsEnabled; }
            set
            {
                _connectionsEnabled = value;
                OnPropertyChanged(nameof(ConnectionsEnabled));
            }
        }

        /// <summary>
        /// Converted from the system configuration once and cached. Only entries that are
        /// ToolModule instances are kept.
        /// </summary>
        private ListWithWarningInfo<ToolModule> Tools
        {
            get 
            {
                if (_tools == null)
                {
                    var tools = ConvertTools();
                    _tools = new ListWithWarningInfo<ToolModule>();

                    foreach (var tool in tools)
                    {
                        if (tool is ToolModule module)
                        {
                            _tools.Add(module);
                        }
                    }
                }
                return _tools; 
            }
        }

        /// <summary>
        /// Lazy sequence: icons and names are assigned only as it is enumerated, which the OrderBy
        /// in Connections forces.
        /// </summary>
        private IEnumerable<ExportedItem> SetAdditionalData(IEnumerable<ConnectionTypeItem> items)
        {
            foreach (var item in items)
            {
                // The icon stays null when no tool has a matching ToolGuid.
                item.Icon = Tools.FirstOrDefault(t => t.ToolGuid == item.GlobalCLSID)?.ToolIcon;

                // Special case for some unknown connections stored in the repo as Database Query (OLEDB) but should Call Stored Procedures (OLEDB)
                if (item.GlobalCLSID == CALL_STORED_PROCEDURE_GLOBAL_GUID)
                {
                    yield return SetOLEDBName(item);
                }
                else
                {
                    // Types whose GlobalCLSID matches no tool, or a tool with an empty name, get a
                    // null or empty name and are left out.
                    item.DisplayName = Tools.FirstOrDefault(t => t.ToolGuid == item.GlobalCLSID)?.DisplayName;

                    if (!string.IsNullOrEmpty(item.DisplayName))
                    {
                        yield return item;
                    }
                }                    
            }
        }

        private ConnectionTypeItem SetOLEDBName(ConnectionTypeItem item)
        {
            item.DisplayName = CALL_STORED_PROCEDURE_CONNECTIONS_NAME;
            return item;
        }

        private ListWithWarningInfo<ToolModuleBase> ConvertTools()
        {
            IValueConverter converter = new ToolModuleConv();
            // The converter's result is cast directly, so any other return type throws
            // InvalidCastException.
            return (ListWithWarningInfo<ToolModuleBase>)converter.Convert(_systemConfiguration.Tools, null, null, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Restores the normal cursor once the window has loaded, ending the wait cursor set in
        /// Configure.
        /// </summary>
        public void Loaded()
        {
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        public bool AllowResize => false;

        public int DisplayID { get; set; }
        public int ParentDisplayID { get; set; }
        public DrawingImage Icon => (DrawingImage)Application.Current.Resources["export_white_for_top_title_barDrawingImage"];
        public bool IsNullIcon => Icon == null;
        public bool IsModernDialog => true;
    }
}
