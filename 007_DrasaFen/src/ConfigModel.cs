using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MelvitoData;
using MinoFen;
using RALVANO.StrongTypes;

namespace DrasaFen
{
    /// <summary>
    /// A configuration problem found before saving; Callback brings the offending part into view.
    /// </summary>
    public class ConfigValidationError
    {
        public string Message;
        public IEnumerable<string> Errors;
        public Action Callback;
    }

    /// <summary>
    /// What the designer edits: the step's name, description and tool configuration, with the
    /// mapping of step input properties to data sources.
    /// </summary>
    public class ConfigModel : INotifyPropertyChanged
    {
        public const string RootId = "root";

        public readonly ConfigData Data;

        public event PropertyChangedEventHandler PropertyChanged;
        public event DataSourceMappedHandler DataSourceMapped;
        public event DataSourceUnMappedHandler DataSourceUnMapped;

        public ConfigModel(ConfigData data)
        {
            Data = data;
            if (Tool.Root == null) Tool.Root = new NodeData { Id = RootId, Name = "Document" };
            if (Tool.Map == null) Tool.Map = new MapData();
            if (Tool.DataSources == null) Tool.DataSources = new List<DataSourceData>();
            Root = new NodeModel(Tool, null, Tool.Root) { Config = this };
        }

        public ToolData Tool => Data.Tool;

        public NodeModel Root { get; private set; }

        public string Html
        {
            get => Tool.Html;
            set
            {
                if (Tool.Html == value) return;
                Tool.Html = value;
                OnPropertyChanged(nameof(Html));
            }
        }

        /// <summary>The node whose rows split the input into documents, or null.</summary>
        public NodeModel Generator
        {
            get => Tool.Generator == null ? null : Nodes.FirstOrDefault(e => e.Id == Tool.Generator);
            set
            {
                var id = value?.Id;
                if (Tool.Generator == id) return;
                Tool.Generator = id;
                OnPropertyChanged(nameof(Generator));
            }
        }

        public IEnumerable<NodeModel> Nodes => Algorithm.Flatten(Root, e => e.Children);

        /// <summary>The step input properties and the data source each one feeds.</summary>
        public IEnumerable<MapItemData> ObjectsMap => Tool.Map.Items;

        public static ToolData CreateDefaultToolConfig()
        {
            return new ToolData
            {
                Html = "<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"><title></title></head><body></body></html>",
                Root = new NodeData { Id = RootId, Name = "Document" },
                TaskFail = FailOptions.Fail,
            };
        }

        /// <summary>
        /// Adds a node under the parent that reads the given table of a data source offered by the
        /// task.
        /// </summary>
        public NodeModel AddNode(NodeModel parent, string name, DataSourceData dataSource, DataTableData table)
        {
            var node = parent.CreateChild(dataSource, table, name);
            parent.AddChild(node);
            return node;
        }

        public void RemoveNode(NodeModel node)
        {
            node.Remove();
        }

        /// <summary>
        /// A node's data source is stored in the step and mapped to an input property of the same
        /// id.
        /// </summary>
        internal void OnNodeAdded(NodeModel node)
        {
            if (node.Data.DataSourceId != null) MapDataSource(node.Data.DataSourceId);
            OnPropertyChanged(nameof(Nodes));
        }

        internal void OnNodeRemoved(NodeModel node)
        {
            if (Generator == null && Tool.Generator != null)
            {
                Tool.Generator = null;
                OnPropertyChanged(nameof(Generator));
            }
            // A data source no node reads any more is dropped with its mapping.
            foreach (var ds in Tool.DataSources.Where(d => Nodes.All(n => n.Data.DataSourceId != d.Id)).ToArray())
            {
                Tool.DataSources.Remove(ds);
                if (Tool.Map.Items.RemoveAll(e => e.DataSource == ds.Id) > 0)
                {
                    DataSourceUnMapped?.Invoke(this, new DataSourceUnMappedEventArgs());
                }
            }
            OnPropertyChanged(nameof(Nodes));
        }

        private void MapDataSource(string dataSource)
        {
            if (Tool.Map.Items.Any(e => e.DataSource == dataSource)) return;
            Tool.Map.Items.Add(new MapItemData { Property = dataSource, DataSource = dataSource });
            DataSourceMapped?.Invoke(this, new DataSourceMappedEventArgs(dataSource, dataSource));
        }

        /// <summary>
        /// Converts the template and checks every field it shows against the nodes: a loop must name
        /// a node of the structure and a field must be one of its node's fields.
        /// </summary>
        public IEnumerable<ConfigValidationError> ValidateConfig()
        {
            var errors = new List<string>();
            var nodes = Nodes.ToDictionary(e => e.Id);
            try
            {
                new FahTemplateCompiler(new FahTemplateCompilerOptions
                {
                    OnField = (path, field) =>
                    {
                        var ids = path.ToArray();
                        var missing = ids.FirstOrDefault(e => !nodes.ContainsKey(e));
                        if (missing != null)
                        {
                            errors.Add($"Unknown node '{missing}' for field '{field}'");
                            return;
                        }
                        var node = ids.Length == 0 ? Root : nodes[ids.Last()];
                        if (node.Data.Fields.All(e => e.Name != field))
                        {
                            errors.Add($"Unknown field '{field}' in node '{node.Name ?? node.Id}'");
                        }
                    }
                }).Compile(Html ?? string.Empty);
            }
            catch (Exception ex)
            {
                errors.Add(ex.Message);
            }
            if (errors.Any())
            {
                yield return new ConfigValidationError { Message = "The template refers to data the structure does not have.", Errors = errors };
            }
        }

        /// <summary>True when the other model is missing or holds another template.</summary>
        public bool UsesDifferentTemplate(ConfigModel other)
        {
            return other == null || other.Html != Html;
        }

        /// <summary>
        /// Stores the name, description and configuration in the step entry.
        /// </summary>
        public bool Write(IStoreEntry entry)
        {
            entry.Name = Data.Name;
            entry.Description = Data.Description;
            ConfigSerializer<ToolData>.Serialize(entry, Tool);
            return true;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
