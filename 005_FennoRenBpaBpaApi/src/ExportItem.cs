/*
 * Represents one node of an export table of contents. It pairs an entry id, name and type with a
 * numeric Id and ParentId, and those two numbers link the nodes into a tree in which a ParentId of
 * uint.MaxValue marks a top-level node. Scope predicates on the entry id classify the node as
 * folder, task, variable, formula, function or repository.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExportItem : IExportItem
    {
        /// <summary>
        /// Rebuilds the entry id from the header's type, GUID and sequence id, and casts the
        /// header's integer Type to ExportItemType.
        /// </summary>
        public ExportItem(TableOfContentExportEntryHeader exportItem, IEntryIdFactory entryIdFactory)
            : this(entryIdFactory.CreateEntryId(exportItem.OrignalEntryId.EntryType, exportItem.OrignalEntryId.EntryTypeGuid, exportItem.OrignalEntryId.EntrySeqId), 
                  exportItem.Name, 
                  exportItem.Id, 
                  exportItem.ParentId, 
                  (ExportItemType)exportItem.Type) 
        { }

        public ExportItem(IEntryId itemId, string name, uint id, uint parentId, ExportItemType type)
        {
            OriginalEntryId = itemId;
            Name = name;
            Id = id;
            ParentId = parentId;
            Type = type;
        }

        public ExportItemType Type { get; }

        public bool IsTopLevel { get => ParentId == uint.MaxValue; }

        /// <summary>
        /// Id and ParentId are settable so that the add, merge and remove services can renumber
        /// items in place.
        /// </summary>
        public uint Id { get; set; }
        public uint ParentId { get; set; }
        public IEntryId OriginalEntryId { get; }
        public string Name { get; }

        public bool IsTaskOrFolder => IsFolder || IsTask;
        public bool IsFolder => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_GROUP;
        public bool IsTask => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_STEP;

        public bool IsVariable => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_VAR;

        public bool IsFormula => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_FORMULA;

        public bool IsFunction => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_FUNCTION;

        public bool IsRepository => OriginalEntryId.Scope == EntryScopeEnum.BP_SCOPE_REPOS;

        /// <summary>
        /// A top-level item with Id 3 prints as "#3 &lt;entry id&gt;: Name ", and a child 3 of item
        /// 0 prints as "#0 -&gt; #3 &lt;entry id&gt;: Name ", with a trailing space in both.
        /// </summary>
        public override string ToString()
        {
            string prefix = "";
            if (IsTopLevel)
            {
                prefix = $"#{Id}";
            }
            else
            {
                prefix = $"#{ParentId} -> #{Id}";
            }
            return $"{prefix} {OriginalEntryId}: {Name} ";
        }
    }
}
