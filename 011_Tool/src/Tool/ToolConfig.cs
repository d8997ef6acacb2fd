/*
 * Implements the host-facing configuration for a tool step that produces HTML document output.
 * SetStoreEntries must run first: it keeps the step entry, builds the storage wrapper and loads
 * the stored tool data into taskScopeModel, which serves as the baseline for the column schema and
 * for template comparison. ShowStepEditor builds a separate config from defaults or stored data,
 * matches saved property mappings against the objects the host offers now, and opens the form
 * without blocking. When a close goes ahead with a write, the config, the object map and, if the
 * template changed, a compiled assembly are stored, and the baseline is reloaded.
 */
using MelvitoData;
using MinoFen;
using DrasaFen;
using DalraRa;
using MelneLin;
using ElvoRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using RALVANO.StrongTypes;
using System.Runtime.InteropServices;
using System.IO;

namespace Tool
{
    // ToolConfig handling the flow from system integration, through configuring details,
    // all the way to setting up the tool to be ready for execution.
    [Guid("611EBD9A-B0EB-4C07-88F9-E34CE5941ABF")]
    public class ToolConfig : IToolConfig, IDocumentInformation, IRecordsetInformation, IRecordsetInformationAccessor, IBPAToolConfig
    {
        // The entry to store the config within.
        private IStoreEntry stepEntry;

        // Delegate to be execute when another tool is requesting the current selection to be serialized
        // into the provided selectedSources.
        private Action<IObjectMap> GetSelectedSourcesDelegate;

        /// <summary>
        /// Baseline model loaded from the stored entry; it is null until SetStoreEntries runs and
        /// is replaced after each editor close, so the next save compares against what was last
        /// stored.
        /// </summary>
        private ConfigModel taskScopeModel;

        /// <summary>
        /// Built from both the step entry and the global settings, then handed to the form so it
        /// can persist changes.
        /// </summary>
        private ISimpleStorage storage;

        /// <summary>
        /// The only object types requested from the host when ShowStepEditor builds the list of
        /// selectable data sources.
        /// </summary>
        private static readonly ObjectType[] SupportedObjectTypes = new ObjectType[]
        {
            ObjectType.DocumentOutput,
        };

        public string Format { get { return "HTML"; } }
        public string ContentType { get { return "text/html"; } }

        public IList<ColumnDescriptor> ColumnSchema
        {
            get
            {
                // ColumnSchema needs SetStoreEntries to have run; before that it throws. A
                // baseline with no generator or data table yields an empty list, not null.
                if (taskScopeModel == null)
                {
                    throw new InvalidOperationException();
                }
                return taskScopeModel.Generator?.DataTable?.Columns.Select(e =>
                    new ColumnDescriptor(e.Name, e.ColumnDataType, e.Size)
                )?.ToList() ?? new List<ColumnDescriptor>();
            }
        }

        /// <summary>
        /// The Outlook size takes the ToolIcon24 resource, and any value without its own case falls
        /// back to ToolIcon.
        /// </summary>
        public void GetIcon(IconType iconType, ref Icon toolIcon)
        {
            switch (iconType)
            {
                case IconType.Icon16:
                    toolIcon = Resources.ToolIcon16;
                    break;

                case IconType.Outlook:
                    toolIcon = Resources.ToolIcon24;
                    break;

                case IconType.Icon32:
                    toolIcon = Resources.ToolIcon32;
                    break;

                case IconType.Icon48:
                    toolIcon = Resources.ToolIcon48;
                    break;

                default:
                    toolIcon = Resources.ToolIcon;
                    break;
            }
        }

        /// <summary>
        /// Declares a single Document output and leaves the properties list untouched.
        /// </summary>
        public void GetOutputs(IExposedObjectsList objectsList, IExposedPropertiesList propertiesList)
        {
            objectsList.AddObject(ObjectType.Document, "DocumentOutput", "Documents");
        }

        public void GetSelectedSources(IObjectMap selectedSources)
        {
            // The delegate is null until the editor has been opened, so the map is left as it is;
            // afterwards it fills the map from the editor's current mappings.
            GetSelectedSourcesDelegate?.Invoke(selectedSources);
        }

        public void InitMemory(IToolMemoryConfig toolMemoryConfig)
        {
            // Not implemented.
            toolMemoryConfig.MemorySupport = false;
        }

        public void NotifyEntrySaved(IStoreEntry stepEntry)
        {
            // Not implemented.
        }

        /// <summary>
        /// ShowStepEditor and ColumnSchema both depend on stepEntry and taskScopeModel, which are
        /// set here.
        /// </summary>
        public void SetStoreEntries(IStoreEntry stepEntry, IStoreEntry globalSettings)
        {
            this.stepEntry = stepEntry;

            storage = StoreStepStorage.Create(stepEntry, globalSettings);

            InitTaskScopeModel(DeserializeToolData());
        }

        private void InitTaskScopeModel(ToolData data)
        {
            taskScopeModel = new ConfigModel(
                new ConfigData { Name = stepEntry.Name, Description = stepEntry.Description, Tool = data }
            );
        }

        /// <summary>
        /// Any deserialization failure is traced and replaced by the default config, so an entry
        /// that cannot be read still yields a usable model.
        /// </summary>
        private ToolData DeserializeToolData()
        {
            try
            {
                return ConfigSerializer<ToolData>.Deserialize(stepEntry);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to deserialize step config - exception: {0}", ex);
                return ConfigModel.CreateDefaultToolConfig();
            }
        }


        // Here the actual user interface will be shown
        // newStep is the only parameter from this scope that is of vital interest.
        public void ShowStepEditor(IWin32Window parentWindowHandle, bool newStep, IToolUtilities toolUtilities,
            IMappableObjects mappableObjects, IToolMemoryConfig toolMemoryConfig, ref IntPtr newWindowHandle)
        {
            // The same map instance is cleared and refilled when the form closes with a write.
            var objectMap = stepEntry.GetObjectMapField();

            // A new step ignores anything stored and starts from defaults.
            var tool = newStep ?
                ConfigModel.CreateDefaultToolConfig() :
                DeserializeToolData();

            // Pairs each saved mapping with the host object for its property; a failed lookup
            // leaves Source null instead of aborting the editor.
            var mappedObjects = tool.Map.Items.Select(
                e =>
                {
                    IMappableObject obj;
                    try
                    {
                        obj = objectMap.Item(e.Property);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Failed to find mapped object - property: {0}, ex: {1}", e, ex);
                        obj = null;
                    }
                    return new { DataSource = e.DataSource, Source = obj, Property = e.Property };
                }
            ).ToArray();

            // SetObjectMap reads this when saving; if a property appears twice, the later entry
            // wins.
            var propertyToObject = new Dictionary<string, IMappableObject>();
            foreach (var item in mappedObjects)
            {
                propertyToObject[item.Property] = item.Source;
            }

            // An object equal to a saved Source keeps that mapping's data source id and rebinds
            // its property. Otherwise a saved mapping with the same id rebinds its property to the
            // new object. For example, property P saved with id D whose object is found again gets
            // id D and points at that object. Objects that fail conversion are traced and dropped
            // by the null filter.
            var dataSources = SupportedObjectTypes.SelectMany(
                o => mappableObjects.GetObjects(o)
            ).Select(
                o =>
                {
                    DataSourceData data;
                    try
                    {
                        data = o.ToDataSourceData();
                        var prev = mappedObjects.FirstOrDefault(e => o.Equals(e.Source));
                        if (prev != null)
                        {
                            data.Id = prev.DataSource;
                            propertyToObject[prev.Property] = o;
                        }
                        else
                        {
                            var alt = mappedObjects.FirstOrDefault(e => e.DataSource == data.Id);
                            if (alt != null)
                            {
                                // If a generator has been removed and then
                                // re-added the same id will be preserved
                                // but the platform id as changed.
                                propertyToObject[alt.Property] = o;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(string.Format(
                            "Unable to infer data source data - object: {0}, exception: {1}",
                            o.ParameterSourceDisplayName,
                            ex
                        ));
                        return null;
                    }
                    return new { Object = o, Data = data };
                }
            ).Where(e => e != null).ToArray();

            // These become the form's mapping choices; dataSourceToObject resolves a chosen id
            // back to its host object, and a repeated id keeps the last object.
            tool.CurrentDataSources = dataSources.Select(e => e.Data).ToList();
            var dataSourceToObject = new Dictionary<string, IMappableObject>();
            foreach (var item in dataSources)
            {
                dataSourceToObject[item.Data.Id] = item.Object;
            }

            // A separate model from taskScopeModel, so the two can be compared when saving.
            var config = new ConfigModel(new ConfigData
            {
                Name = stepEntry.Name,
                Description = stepEntry.Description,
                Tool = tool
            });

            // Generates the form where the result is present.
            var form = new ConfigForm(config)
            {
                // Needed to make sure internal steps are working as expected to persist changes when the screen is closed.
                Storage = storage,
                IsNew = newStep
            };

            form.FormClosing += (sender, e) =>
            {
                // Handle receives the closing args and may set e.Cancel; the cleanup below runs
                // only when the close goes ahead.
                var logic = new FormClosingLogic
                {
                    OnWrite = () =>
                    {
                        // Only the first validation group is reported: ignoring it breaks out and
                        // saving continues, while answering No returns false before anything is
                        // written.
                        foreach (var error in form.ValidateConfig())
                        {
                            error.Callback?.Invoke();
                            var result = MessageDialogs.ReportErrorsWithIgnore("Validation Error", error.Message, error.Errors);
                            if (result == DialogResult.No)
                            {
                                return false;
                            }
                            break;
                        }

                        // The object map is changed only after the config write succeeds.
                        if (!config.Write(stepEntry)) return false;

                        // Clearing first leaves only the properties in config.ObjectsMap in the
                        // stored map.
                        objectMap.Clear();
                        SetObjectMap(objectMap);
                        stepEntry.SetObjectMapField(objectMap);

                        try
                        {
                            // Compilation runs only when the template differs from the baseline.
                            // On failure the Assembly field is deleted; a failed delete is only
                            // traced, and the save still returns true.
                            if (config.UsesDifferentTemplate(taskScopeModel))
                            {
                                var assembly = TemplateCompilerUI.Compile(config);
                                stepEntry.SetField("Assembly", assembly);
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.TraceError(string.Format("Failed to generate template assembly: {0}", ex));
                            try
                            {
                                stepEntry.DeleteField("Assembly");
                            }
                            catch (Exception ex1)
                            {
                                Trace.TraceError(string.Format("Failed to delete Assembly field: {0}", ex1));
                            }
                        }

                        return true;
                    },
                    OnCancel = () => MessageDialogs.ConfirmCancel()
                };

                form.DialogResult = logic.Handle(form.DialogResult, e);
                if (!e.Cancel)
                {
                    // Refreshes the baseline from the stored config after closing, so the next save
                    // compares against what was saved. It runs on cancel as well.
                    InitTaskScopeModel(DeserializeToolData());
                    // Detaching stops later mapping changes on this config from notifying the
                    // host.
                    config.DataSourceMapped -= Config_DataSourceMapped;
                    config.DataSourceUnMapped -= Config_DataSourceUnMapped;
                }
            };

            config.PropertyChanged += Config_PropertyChanged;
            config.DataSourceMapped += Config_DataSourceMapped;
            config.DataSourceUnMapped += Config_DataSourceUnMapped;

            // For step save, when used on a route - so returning the selection of items
            // from the step the tool is located in.
            GetSelectedSourcesDelegate = SetObjectMap;

            // form_FormClosed reports the final dialog result to the host and then unhooks itself.
            form.FormClosed += form_FormClosed;

            // This returns the window handle of the screen to the host.
            newWindowHandle = form.Handle;

            // This will show the interface on-screen.
            form.Show(parentWindowHandle);

            // Every property in config.ObjectsMap must already be a key of propertyToObject, which
            // the initial matching and Config_DataSourceMapped fill; a null Source from a failed
            // lookup is added as is.
            void SetObjectMap(IObjectMap sources)
            {
                foreach (var item in config.ObjectsMap)
                {
                    var obj = propertyToObject[item.Property];
                    sources.Add(item.Property, obj);
                }
            }

            // The chosen id must be one of the data sources built above, since it indexes
            // dataSourceToObject directly.
            void Config_DataSourceMapped(object sender, DataSourceMappedEventArgs args)
            {
                propertyToObject[args.Property] = dataSourceToObject[args.DataSource];
                toolUtilities.NotifySourceChange();
            }

            void Config_DataSourceUnMapped(object sender, DataSourceUnMappedEventArgs args)
            {
                // Only the host is notified; propertyToObject keeps its old entry, but
                // SetObjectMap reads only properties still in config.ObjectsMap.
                toolUtilities.NotifySourceChange();
            }

            void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
            {
                // Among property changes, only a generator change notifies the host.
                if (args.PropertyName == "Generator")
                {
                    toolUtilities.NotifySourceChange();
                }
            }

            void form_FormClosed(object sender, FormClosedEventArgs e)
            {
                toolUtilities.NotifyStepEditorClosed(form.DialogResult);
                form.FormClosed -= form_FormClosed;
            }
        }

        public IRecordsetInformation GetRecordsetInformation()
        {
            // The instance serves as its own recordset information, exposing ColumnSchema, Format
            // and ContentType.
            return this;
        }

        public string GetBPAVectorIcon(IconType Type)
        {
            return Resources.VIconTool;
        }
    }
}
