/*
 * Base for tool modules whose settings live in one configuration-store entry keyed by the concrete
 * module type's GUID, plus a nested base for the steps such a tool places in a task. LoadData
 * fetches that entry's chunk set through APConfigCallback.GetAPDRootData and copies chunk 4 into
 * the in-memory GlobalData stream. The parameterless Save reverses this: it replaces chunk 4 with
 * GlobalData's bytes and writes the whole set back with SaveEntry. The overload taking a stream
 * name writes a caller's stream as a named child entry under the root entry instead. The view
 * resource dictionary is merged into the application resources during configuration so that icons
 * can be looked up by key.
 */
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Interfaces;
using BPAClientServices.Model.Containers;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;
using IWTYPESLib;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace BPAClientServices.Model
{
    public abstract class BPAToolModule : ToolModuleBase
    {
        /// <summary>
        /// Starts empty. If the parameterless Save runs before LoadData, chunk 4 of the stored
        /// entry is replaced with zero bytes.
        /// </summary>
        protected Stream GlobalData { get; } = new MemoryStream();

        /// <summary>
        /// Shared with the nested step config, which reaches it through _module. Subclasses set its
        /// Source; the Decision tool points it at a XAML file.
        /// </summary>
        public ResourceDictionary _viewDict = new ResourceDictionary();

        protected BPAToolModule(string name)
        {
            DisplayName = name;
        }

        /// <summary>
        /// Base for one step of this tool inside a task. It keeps the step's exported data in
        /// _stepData so RefreshStepView can import it again, and Save creates the step in the task
        /// editor the first time it runs. HasChanged and CmdClose go through ViewModel cast to
        /// SystemItem, so ViewModel must hold a SystemItem before either is used.
        /// </summary>
        public abstract class BPAToolStepConfig : ToolStepConfig
        {
            protected readonly ITaskEditor _taskEditor;
            protected IStepType _steptype;
            /// <summary>
            /// Snapshot of the step's exported data, taken on Save or on the first refresh.
            /// RefreshStepView imports it back to restore the step to that state.
            /// </summary>
            byte[] _stepData;

            public BPAToolStepConfig(IBpaSession session, ContainerTask task, IStepEditor step, ITaskEditor taskEditor, BpaToolModuleGlobal toolModule, string name)
                : base(session, task, step, toolModule, name)
            {
                DisplayName = name;
                _taskEditor = taskEditor;
            }

            public object StepIcon
            {
                get
                {
                    // _module must be a BPAToolModule for this cast to succeed. The icon comes
                    // from that module's view dictionary, not from the application resources.
                    var dic = ((BPAToolModule)_module)._viewDict;
                    var res = dic["vicoDesignerStep"];
                    return res;
                }
            }
            public virtual ISystemItem ViewModel
            {
                get;set;
            }

            /// <summary>
            /// This step type has no parameters and no browser nodes; each getter returns a new
            /// empty collection.
            /// </summary>
            public override IList<ParameterInfo> Parameters
            {
                get
                {
                    return new List<ParameterInfo>();
                }
            }

            public override IReadOnlyCollection<BrowserNode> BrowserNodes
            {
                get
                {
                    return new BrowserNode[] { };
                }
            }

            /// <summary>
            /// Delegates to the view model; the cast throws InvalidCastException if ViewModel is
            /// any ISystemItem other than a SystemItem.
            /// </summary>
            public override bool HasChanged
            {
                get
                {
                    return ((SystemItem)ViewModel).HasChanged;
                }
                set
                {
                    ((SystemItem)ViewModel).HasChanged = value;
                }
            }

            protected override void InnerConfigure()
            {
                // The Contains check keeps repeated configuration from merging the same dictionary
                // twice.
                if (!Application.Current.Resources.MergedDictionaries.Contains(((BPAToolModule)_module)._viewDict))
                    Application.Current.Resources.MergedDictionaries.Add(((BPAToolModule)_module)._viewDict);
            }

            /// <summary>
            /// Restores the step from its snapshot, then reloads the wrapper from the task editor.
            /// The entry ID is read first because _step is cleared before APIItem is reassigned,
            /// and the step is found again by matching that ID among the editor's steps. First
            /// throws if no step has that ID. A snapshot is taken here only when no Save has stored
            /// one.
            /// </summary>
            public override void RefreshStepView()
            {
                IEntryId stepEntryId = _step.EntryId;

                if (_stepData == null && _step != null)
                    _stepData = _step.ExportData();

                _step.ImportData(_stepData, null, false);
                _step = null;

                APIItem = _taskEditor.Steps.First(s => stepEntryId == s.EntryId);

                OnPropertyChanged("DisplayName");
            }

            /// <summary>
            /// Copies design location, name and description onto the step, then reads the name back
            /// from the step into DisplayName. It clears the change flag and tells the task the
            /// step was saved, in that order, only if every earlier step succeeded.
            /// </summary>
            public override void Save()
            {
                try
                {
                    // On the first save no step exists yet, so one is added under the display name
                    // and _steptype; later saves reuse it.
                    if (_step == null)
                        _step = _taskEditor.AddNewStep(DisplayName, _steptype);

                    _stepData = _step.ExportData();

                    _step.DesignLocation = DesignLocation;
                    _step.Name = DisplayName;
                    _step.Description = Description;
                    DisplayName = _step.Name;

                    ((SystemItem)ViewModel).HasChanged = false;
                    _task.OnStepConfigSaved(this);
                }
                catch (PublicOperationException ex) when (ex.InnerException is NameNotUniqueException)
                {
                    // On a duplicate name, the display name is reset to the step's current name,
                    // then the error is raised again as a validation error for the Step field.
                    if (_step != null)
                        DisplayName = _step.Name;
                    throw new BPAClientServices.Exceptions.UIValidationException("There is already another step with the same name", "Step");
                }
                catch (NameBlankException)
                {
                    // A blank name only shows a warning titled with the main window title and the
                    // tool name. The exception is not rethrown, so Save returns normally to its
                    // caller.
                    BpaMessageBoxControl.BpaMessageBox.ShowWarning(Application.Current.MainWindow?.Title + " - " + ToolName, "Step name must be provided.");
                }
            }

            public override void NotifyPostSave()
            {

            }

            internal override void OnDuplicated(IToolStepConfig duplicate)
            {
            }

            /// <summary>
            /// Each read builds a new command that calls Save and can always run.
            /// </summary>
            public override ICommand CmdSave
            {
                get
                {
                    return RelayCmdFactory.CreateCommand(() =>
                    {
                        Save();
                    },
                    () =>
                    {
                        return true;
                    }
                    , this);
                }
            }

            /// <summary>
            /// Closing only clears the change flag; it neither saves nor restores the step.
            /// </summary>
            public override ICommand CmdClose
            {
                get
                {
                    return new RelayCommand<object>((o) =>
                    {
                        ((SystemItem)ViewModel).HasChanged = false;
                    }, (o) =>
                    {
                        return true;
                    });
                }
            }
        }

        public override object GetCategoryIcon(string category)
        {
            return null;
        }

        /// <summary>
        /// SerializeConfig reads this property, so it works only for modules that override it.
        /// </summary>
        public virtual ISystemItem ViewModel
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        protected virtual void LoadViewModel()
        {
            throw new NotImplementedException();
        }

        public virtual ResourceDictionary View
        {
            get
            {
                return _viewDict;
            }
        }

        public override string DisplayName { get; set; }

        public override object ToolIcon
        {
            get
            {
                return View["vicoDesignerStep"];
            }
        }

        /// <summary>
        /// Reports the file version of the assembly that defines the concrete module type, so each
        /// derived tool reports its own DLL's version.
        /// </summary>
        public override string Version
        {
            get
            {
                Assembly assembly = this.GetType().Assembly;
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);

                string v = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
                return v;
            }
        }

        public override string ModuleName
        {
            get
            {
                // File name of the module that holds the concrete type. BpaToolModuleGlobal
                // overrides this with a fixed name.
                return GetType().Module.Name;
            }
        }

        protected Dictionary<string, Stream> ChildEntries
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the root entry for the concrete type's GUID through the current session.
        /// GetAPDRootData writes the byte count and a data pointer into the two locals through
        /// their addresses. The bytes are copied into a managed array and parsed as a chunk set,
        /// and chunk 4 then replaces GlobalData's contents. SetLength after the write trims older,
        /// longer contents; for example, a 10-byte stream loaded with 6 bytes ends up 6 bytes long.
        /// </summary>
        protected unsafe void LoadData()
        {
            IInternalBpaSession session = (IInternalBpaSession)AuthService.Instance.GetSession();

            // This call is only used to determine how much data (nodata) is in the entry
            IntPtr size = IntPtr.Zero;
            IntPtr ptr = IntPtr.Zero;
            Guid module = this.GetType().GUID;
            Containers.APConfigCallback.GetAPDRootData(session, module, out _, new IntPtr(&size), new IntPtr(&ptr));

            byte[] bytesData = new byte[size.ToInt32()];
            Marshal.Copy(ptr, bytesData, 0, bytesData.Length);

            IEntryChunksSet preData = session.InternalServices.CreateChunksSetFromBytes(bytesData);

            byte[] chunkData = preData.GetChunk(4);

            GlobalData.Seek(0, SeekOrigin.Begin);
            GlobalData.Write(chunkData, 0, chunkData.Length);
            GlobalData.SetLength(chunkData.Length);
        }

        public override ISystemItem Clone()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Merges the view dictionary into the application resources first, then builds a command
        /// that calls LoadViewModel and runs it at once.
        /// </summary>
        public override void Configure()
        {
            if (!Application.Current.Resources.MergedDictionaries.Contains(_viewDict))
            {
                Application.Current.Resources.MergedDictionaries.Add(_viewDict);
            }


            ICommand createCommand = RelayCmdFactory.CreateCommand(() =>
            {
                LoadViewModel();
            }, () => { return true; }, this);


            createCommand.Execute(null);

            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads GlobalData from position 0 into a byte array, fetches and parses the entry's
        /// current chunk set as LoadData does, and replaces chunk 4 with those bytes. The full
        /// chunk data is then copied into unmanaged memory for SaveEntry, which gets the entry ID
        /// returned by GetAPDRootData and a zeroed container ID. The unmanaged buffer is freed
        /// after SaveEntry returns.
        /// </summary>
        public override unsafe void Save()
        {
            IInternalBpaSession session = (IInternalBpaSession)AuthService.Instance.GetSession();

            // We need to fill this in because thats what the SDK expects to pass.
            IWENTRYID pContainer = new IWENTRYID()
            {
                dwSeqID = 0,
                guidEntryType = Guid.Empty,
                etEntryType = 0
            };

            var user = (session as IBpaSession).CurrentUser;
            var userId = user.NativeUser.EntryId;

            IWENTRYID parentID = new IWENTRYID()
            {
                dwSeqID = userId.Id,
                etEntryType = (ENTRYTYPE)userId.Scope,
                guidEntryType = userId.Type
            };

            IWENTRYID entryID;

            // These two parameters (ptrHeader and header) are to return how 
            // much data (nodata) there is in the entry AND a pointer to that data.
            IntPtr size = IntPtr.Zero;
            IntPtr ptrHeader = IntPtr.Zero;


            Guid module = this.GetType().GUID;
            // Cast to IStoreMain to reach SaveEntry on the session's configuration store.
            IStoreMain sm = (IStoreMain)session.InternalServices.ConfigStore;
            /////////////////////////////////////////////////////////////////////////
            // Get the current contents of the entry.
            // Then overwrite the data chunk with the contents of the global data.
            // Then call SaveEntry to commit the changes.           
            byte[] bytes = new byte[GlobalData.Length];
            GlobalData.Seek(0, SeekOrigin.Begin);
            GlobalData.Read(bytes, 0, (int)GlobalData.Length);

            // Retrive the pre-data that the SDK will expect to be part of the chunks.
            Containers.APConfigCallback.GetAPDRootData(session, module, out entryID, new IntPtr(&size), new IntPtr(&ptrHeader));
            byte[] bytesData = new byte[size.ToInt32()];
            Marshal.Copy(ptrHeader, bytesData, 0, bytesData.Length);

            IEntryChunksSet preData = session.InternalServices.CreateChunksSetFromBytes(bytesData);

            // Overwrite the 'nodata'
            preData.AddChunk(4, bytes, false);

            // Retrieve the overwritten chunks and update the chunk data.
            byte[] chunkData = preData.GetChunkData();

            IntPtr _ptr = Marshal.AllocHGlobal(chunkData.Length);
            Marshal.Copy(chunkData, 0, _ptr, chunkData.Length);

            sm.SaveEntry(entryID, pContainer, 0, (uint)chunkData.Length, _ptr);

            Marshal.FreeHGlobal(_ptr);
        }

        /// <summary>
        /// Stores a caller's stream as a named child entry under the module's root entry, leaving
        /// the root itself unchanged. The chunk set starts from the root entry's data, gains the
        /// stream name as an extra chunk and the stream bytes as chunk 4, and is saved under the
        /// child with the root as its parent. The freshly built unmanaged buffer is freed after
        /// SaveEntry returns.
        /// </summary>
        public virtual unsafe void Save(string streamName, Stream stmData)
        {
            IInternalBpaSession session = (IInternalBpaSession)AuthService.Instance.GetSession();

            // We need to fill this in because thats what the SDK expects to pass.
            IWENTRYID pContainer = new IWENTRYID()
            {
                dwSeqID = 0,
                guidEntryType = Guid.Empty,
                etEntryType = 0
            };

            var user = (session as IBpaSession).CurrentUser;
            var userId = user.NativeUser.EntryId;

            IWENTRYID parentID = new IWENTRYID()
            {
                dwSeqID = userId.Id,
                etEntryType = (ENTRYTYPE)userId.Scope,
                guidEntryType = userId.Type
            };

            IWENTRYID entryID, childId;

            // These two parameters (ptrHeader and header) are to return how 
            // much data (nodata) there is in the entry AND a pointer to that data.
            IntPtr size = IntPtr.Zero;
            IntPtr ptrHeader = IntPtr.Zero;


            Guid module = this.GetType().GUID;
            IStoreMain sm = (IStoreMain)session.InternalServices.ConfigStore;
            /////////////////////////////////////////////////////////////////////////
            // Get the current contents of the entry.
            // Then overwrite the data chunk with the contents of the stream.
            // Then call SaveEntry to commit the changes.           
            byte[] bytes = new byte[stmData.Length];
            stmData.Seek(0, SeekOrigin.Begin);
            stmData.Read(bytes, 0, (int)stmData.Length);

            // Retrive the pre-data that the SDK will expect to be part of the chunks.
            Containers.APConfigCallback.GetAPDRootData(session, module, out entryID, new IntPtr(&size), new IntPtr(&ptrHeader));
            byte[] bytesData = new byte[size.ToInt32()];
            Marshal.Copy(ptrHeader, bytesData, 0, bytesData.Length);

            IEntryChunksSet preData = session.InternalServices.CreateChunksSetFromBytes(bytesData);

            // Add the Transformer Name Chunk.
            byte[] name = System.Text.Encoding.ASCII.GetBytes(streamName);
            preData.AddChunk(1280004145, name, false);

            // Overwrite the 'nodata'
            preData.AddChunk(4, bytes, false);

            // Retrieve the overwritten chunks and update the chunk data.
            byte[] chunkData = preData.GetChunkData();
            IntPtr _ptr = Marshal.AllocHGlobal(chunkData.Length);
            Marshal.Copy(chunkData, 0, _ptr, chunkData.Length);

            // See if the child entry already exists.
            IntPtr entryPtr = IntPtr.Zero;
            try
            {
                // Looks up an existing child by parent, entry type, module GUID and name. If the
                // lookup throws, a new entry of that type is created, and any context handle the
                // lookup returned is closed in either case.
                sm.CtxLookupByParent(out entryPtr, entryID, ENTRYTYPE.ET_ACTIONPROVDATA, module, 1, streamName, out childId);
            }
            catch (Exception)
            {
                sm.CreateEntry(ENTRYTYPE.ET_ACTIONPROVDATA, module, out childId);
            }
            finally
            {
                if (entryPtr != IntPtr.Zero)
                    sm.CloseCtxHandle(entryPtr);
            }

            sm.SaveEntry(childId, entryID, 0, (uint)chunkData.Length, _ptr);

            Marshal.FreeHGlobal(_ptr);

        }
    }

    public static class BPAToolModuleExtensions
    {
        /// <summary>
        /// Writes the module's view model as XML with a serializer built for its runtime type. The
        /// stream is truncated to zero first, so no longer, older content is left after the new
        /// XML.
        /// </summary>
        public static void SerializeConfig(this BPAToolModule module, Stream data)
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(module.ViewModel.GetType());
            data.SetLength(0);
            ser.Serialize(data, module.ViewModel);
        }
    }
}
