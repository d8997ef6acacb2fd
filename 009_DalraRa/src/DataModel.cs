/*
 * Indexes the data nodes of a runtime model by data source id and resolves them on request. The
 * constructor flattens the tree under the root's children, wraps each node through DataNode.Create
 * and keys it by its data source id. GetNode throws NodeNotFoundException for an unknown id.
 */
using MelvitoData;
using MinoFen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalraRa
{
    [Serializable]
    public class NodeNotFoundException : Exception
    {
        public NodeNotFoundException(string id) : base("Node not found: " + id)
        {}
    }

    public class DataModel
    {
        public readonly DataModelRoot Root;
        public readonly RuntimeModel Model;
        public IEnumerable<IDataRow> Document { get; internal set; }
        public IDataTable Input => Model.Generator?.Table;
        IDictionary<string,DataNode> Nodes;

        public DataModel(RuntimeModel model)
        {
            this.Model = model;
            this.Root = new DataModelRoot(this, model.Root);

            // ToDictionary throws ArgumentException if two nodes share a data source id.
            this.Nodes = model.Root.Children.Flatten(item => item.Children).Select(e => DataNode.Create(this, e)).ToDictionary<DataNode.DataSourceDataNode, string, DataNode>(e => e.Model.Model.Data.Id, e => e);
        }

        internal DataNode GetNode(string id)
        {
            if(!this.Nodes.TryGetValue(id, out var node))
                throw new NodeNotFoundException(id);
            return node;
        }
    }
}
