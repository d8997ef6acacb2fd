/*
 * Indexes a tool's data source descriptors by id, pairing each with the settings entry of the same
 * id, or null when none exists. The root node model is built only when the tool data has a root,
 * and GetDataSource throws for an unknown id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MelvitoData;

namespace DalraRa
{
    public class ToolModel
    {
        public readonly ToolData Tool;
        public readonly NodeModel Root;

        public readonly IEnumerable<NodeModel> Nodes;
        readonly Dictionary<string,DataSourceModel> models;

        public ToolModel(ToolData data)
        {
            Tool = data;
            if (data.Root != null)
                Root = new NodeModel(null, data.Root);
            var settings = (Tool.DataSourcesSettings?.ToDictionary(e => e.Id, e => e)) ?? new Dictionary<string, DataSourceSettingsData>();
            // Duplicate data source ids, or duplicate settings ids, make ToDictionary throw
            // ArgumentException.
            this.models = data.DataSources.ToDictionary(e => e.Id, e => {
                if(!settings.TryGetValue(e.Id, out var cfg))
                    cfg = null;
                return new DataSourceModel() {
                    Data = e,
                    Settings = cfg
                };
            });
        }

        public DataSourceModel GetDataSource(string id)
        {
            if(!this.models.TryGetValue(id, out var ds))
                throw new Exception("Could not find data source descriptor: " + id);

            return ds;
        }
    }
}
