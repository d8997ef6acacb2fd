/*
 * Represents a node in an object-selector tree, backed by a provider object. Flags, node type,
 * drag data and value type are read from the provider on each access. BrowserNodes builds a fresh
 * child list every time: one node per child provider, named from that provider, followed by the
 * provider's method nodes. Type and ObjectData fall back to default values when the provider lacks
 * the extended interface.
 */
using IWTYPESLib;
using System;
using System.Collections.Generic;
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;

namespace BPAClientServices.Model
{
    public class BrowserNode : SystemItem
    {
        bool _isExpanded;

        public IObjectSelectorProvider_Client Provider { get; }

        public bool IsEnumObject
        {
            get
            {
                // True only when every bit of SOF_ENUM is set. A node without a provider has flags
                // of 0, so this is false for it.
                return (Flags & (uint)SDKConstants.SOF_ENUM) == (uint)SDKConstants.SOF_ENUM;
            }
        }

        public bool SupportsFlags
        {
            get
            {
                // GetFlags is called only to see whether it throws NotImplementedException. A null
                // provider counts as supporting flags.
                try
                {
                    if (Provider != null)
                    {
                        uint flags;
                        Provider.GetFlags(out flags);
                    }
                }
                catch (NotImplementedException)
                {
                    return false;
                }

                return true;
            }
        }

        public uint Flags
        {
            get
            {
                if (Provider != null)
                {
                    uint flags;
                    Provider.GetFlags(out flags);
                    return flags;
                }

                return 0;
            }
        }

        /// <summary>
        /// Only nodes with no drag-source type consult GetNodeIcon: a result of 3 gives int and 7
        /// gives DateTime. Any other result, and every other node type, gives string.
        /// </summary>
        public Type ValueType
        {
            get
            {
                uint NT = 0;

                if (Type == _OBJECTSELECTORDRAGSOURCETYPE.ODST_NONE)
                {
                    Provider.GetNodeIcon(out NT);

                    switch (NT)
                    {
                        case 3: return typeof(int);
                        case 7: return typeof(DateTime);
                        default: break;
                    }
                }

                return typeof(string);
            }
        }

        public _OBJECTSELECTORDRAGSOURCETYPE Type
        {
            get
            {
                // ODST_NONE is kept when the provider does not implement the extended interface.
                _OBJECTSELECTORDRAGSOURCETYPE t = _OBJECTSELECTORDRAGSOURCETYPE.ODST_NONE;
                IObjectSelectorExtendedProvider prov = Provider as IObjectSelectorExtendedProvider;
                prov?.GetNodeType(out t);
                return t;
            }
        }

        public uint ObjectData
        {
            get
            {
                uint rdata = 0;
                // Left at 0 when the provider does not implement the extended interface.
                IObjectSelectorExtendedProvider prov = Provider as IObjectSelectorExtendedProvider;
                prov?.GetObjectNodeDragData(out rdata);
                return rdata;
            }
        }

        public IReadOnlyCollection<BrowserNode> BrowserNodes
        {
            get
            {
                List<BrowserNode> childNodes = new List<BrowserNode>();

                uint cntOfNodes;

                // Child nodes come first, in provider index order, and method nodes are appended
                // after them; for example, 2 children and 1 method node give 3 entries.
                Provider.GetChildCount(out cntOfNodes);

                for (uint i = 0; i < cntOfNodes; i++)
                {
                    IObjectSelectorProvider_Client child;
                    Provider.GetChildProvider(i, out child);

                    string childName;

                    child.GetNodeName(out childName);

                    childNodes.Add(new BrowserNode(childName, child));
                }

                childNodes.AddRange(Provider.GetMethodNodes());

                return childNodes;
            }
        }

        public BrowserNode(string name, IObjectSelectorProvider_Client prov) : base(name)
        {
            Provider = prov;
            _isExpanded = DisplayName != "RecordSet";
        }

        public bool IsExpanded
        {
            get
            {
                // Starts expanded for every node except one named "RecordSet". The setter raises
                // a change notification only when the stored value changes.
                return _isExpanded;
            }
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        public override string ToString()
        {
            // The node's text comes from the base class's SystemItemDisplayName.
            return SystemItemDisplayName;
        }
    }
}
