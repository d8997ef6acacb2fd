/*
 * Adapts runtime node models into queryable data nodes. Create returns a GeneratorDataNode for the
 * node that is its owner's generator and a DataSourceDataNode for every other node. The generator
 * answers from the owning DataModel's Document, while the others pass the parent row to the node
 * model's own Query.
 */
using System;
using System.Collections.Generic;

using MelvitoData;

namespace DalraRa
{
    public abstract class DataNode
    {
        public readonly DataModel Owner;
        public readonly RuntimeNodeModel Model;

        public abstract IEnumerator<IDataRow> Query(IDataRow parent);

        public DataNode(DataModel owner, RuntimeNodeModel model)
        {
            this.Owner = owner;
            this.Model = model;
        }

        public static DataSourceDataNode Create(DataModel owner, RuntimeNodeModel model)
        {
            // Reference comparison: only the exact generator instance becomes a generator node.
            if(model == model.Owner.Generator)
                return new GeneratorDataNode(owner, model);
            else
                return new DataSourceDataNode(owner, model);
        }

        class GeneratorDataNode : DataSourceDataNode, IDataNode
        {
            public GeneratorDataNode(DataModel owner, RuntimeNodeModel model)
                : base(owner, model)
            {
            }

            public override IEnumerator<IDataRow> Query(IDataRow parent)
            {
                if(parent != null)
                    throw new ArgumentException("non-null parent mode is not supported for generator node");

                // Document must be assigned on the owner before this runs; a null Document throws
                // NullReferenceException here.
                return Owner.Document.GetEnumerator();
            }
        }

        public class DataSourceDataNode : DataNode
        {
            public DataSourceDataNode(DataModel owner, RuntimeNodeModel node) : base(owner, node)
            {
            }

            public override IEnumerator<IDataRow> Query(IDataRow parent)
            {
                return Model.Query(parent);
            }
        }
    }
}
