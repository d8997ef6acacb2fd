/*
 * Lets templates walk a data model row by row. Enumerating a TemplateDataNode yields the same
 * instance once per row, and its indexer reads fields from whichever row is current. Child nodes
 * are fetched by id through Nodes and queried with the parent's current row, so they should be
 * requested during the parent's enumeration.
 */
using System;
using System.Collections.Generic;

namespace DalraRa {
    public class TemplateDataNode : IEnumerable<TemplateDataNode> {
        private readonly DataNode node;
        private readonly IEnumerator<MelvitoData.IDataRow> rows;
        private readonly Fields fields;

        public object this[string field] => fields.GetValue(field);

        public TemplateDataNodeCollection Nodes { get; }

        /// <summary>
        /// Every iteration yields this same object, so read fields before advancing; a later
        /// enumeration resumes the shared rows enumerator instead of restarting it.
        /// </summary>
        public IEnumerator<TemplateDataNode> GetEnumerator() {
            if (rows == null) {
                yield break;
            }

            while (rows.MoveNext()) {
                yield return this;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.
            GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Local fields read the named column of the current row; External fields go through the
        /// model owner's resolver by name.
        /// </summary>
        private object ResolveValue(MelvitoData.FieldData data) {
            switch (data.Kind) {
                case MelvitoData.FieldKind.Local:
                    return rows.Current[data.Value];
                case MelvitoData.FieldKind.External:
                    return node.Model.Owner.ResolveDelegate(data.Value);
                default:
                    throw new ArgumentOutOfRangeException("Kind");
            }
        }

        internal TemplateDataNode(DataNode node, IEnumerator<MelvitoData.IDataRow> rows) {
            this.node = node;
            this.rows = rows;
            this.fields = new Fields(
                node.Model.Fields,
                ResolveValue,
                node.Model.Owner.LoggerDelegate
            );
            this.Nodes = new TemplateDataNodeCollection(this);
        }

        public class TemplateDataNodeCollection {
            private readonly TemplateDataNode owner;

            internal TemplateDataNodeCollection(TemplateDataNode owner) {
                this.owner = owner;
            }

            public TemplateDataNode this[string id] {
                get {
                    var newNode = owner.node.Owner.GetNode(id);
                    // For the root, rows is null, so the child query gets a null parent row.
                    var newRows = newNode.Query(owner.rows?.Current);
                    return new TemplateDataNode(newNode, newRows);
                }
            }
        }
    }

    public class TemplateDataModel {
        public TemplateDataNode Document { get; }

        public TemplateDataModel(DataModel model) {
            this.Document = new TemplateDataNode(model.Root, null);
        }
    }
}
