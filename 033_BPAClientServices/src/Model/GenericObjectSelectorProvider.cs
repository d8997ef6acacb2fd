/*
 * Builds a tree of generic nodes for a COM object selector. Each node holds a name, flag bits, a
 * node type number, optional custom text and a list of children, which the selector reads by count
 * and index. The constructors set or clear the custom-text flag bit depending on whether custom
 * text was given. Members the class does not support throw NotSupportedException. The extension
 * class turns any selector provider into a BrowserNode and lists its method providers as
 * BrowserNodes.
 */
using System;
using System.Collections.Generic;
using BPAClientServices.Interfaces.CompatibilityLayer;
using IWTYPESLib;

namespace BPAClientServices.Model
{
    public class GenericBrowserNodeProvider : SystemItem, IObjectSelectorProvider_Client, IObjectSelectorExtendedProvider, ICustomItemTextSupport
    {
        /// <summary>
        /// Bit value 8 in the flags word. It is forced on when custom text is non-empty and off
        /// otherwise: flags 10 with no text become 2, and flags 2 with text become 10.
        /// </summary>
        private const uint CustomTextFlag = 8;
        /// <summary>
        /// Used when no type argument is given; GetNodeType returns it cast to the drag-source
        /// enum.
        /// </summary>
        private const uint GenericNodeType = 128;

        private uint _flags;
        private uint _type;
        private string _customText = string.Empty;
        /// <summary>
        /// This child list is exposed as mutable through Subnodes. Callers add children there, and
        /// GetChildCount and GetChildProvider read from it.
        /// </summary>
        private List<GenericBrowserNodeProvider> _browserNodes = new List<GenericBrowserNodeProvider>();

        public GenericBrowserNodeProvider(string name, uint flags)
            : base(name)
        {
            _flags = flags;
            // This constructor takes no customText, so _customText still holds its empty initial
            // value and this branch always clears the custom-text bit.
            if (!string.IsNullOrEmpty(_customText))
            {
                _flags = _flags | CustomTextFlag;
            }
            else
            {
                _flags = _flags & ~CustomTextFlag;
            }

            _type = GenericNodeType;
        }

        public GenericBrowserNodeProvider(string name, uint flags, string customText)
            : base(name)
        {
            // A null or empty customText clears the bit, and GetCustomItemText then returns
            // whatever was passed, including null.
            _customText = customText;
            _flags = flags;
            if (!string.IsNullOrEmpty(_customText))
            {
                _flags = _flags | CustomTextFlag;
            }
            else
            {
                _flags = _flags & ~CustomTextFlag;
            }

            _type = GenericNodeType;
        }

        public GenericBrowserNodeProvider(string name, uint flags, uint type)
            : base(name)
        {
            _flags = flags;
            // As in the name-and-flags constructor, _customText is still empty here, so the
            // custom-text bit is always cleared.
            if (!string.IsNullOrEmpty(_customText))
            {
                _flags = _flags | CustomTextFlag;
            }
            else
            {
                _flags = _flags & ~CustomTextFlag;
            }

            _type = type;
        }

        public GenericBrowserNodeProvider(string name, uint flags, uint type, string customText)
            : base(name)
        {
            _customText = customText;
            _flags = flags;
            if (!string.IsNullOrEmpty(_customText))
            {
                _flags = _flags | CustomTextFlag;
            }
            else
            {
                _flags = _flags & ~CustomTextFlag;
            }

            _type = type;
        }

        public List<GenericBrowserNodeProvider> Subnodes { get { return _browserNodes; } }

        public void GetNodeIcon(out uint lpdwhIcon)
        {
            throw new NotSupportedException();
        }

        public void GetNodeName(out string pbStrNodeName)
        {
            pbStrNodeName = DisplayName;
        }

        public void GetChildCount(out uint lpdwCount)
        {
            lpdwCount = (uint)_browserNodes.Count;
        }

        public void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider)
        {
            // The uint index is cast to int. An index at or past Count throws
            // ArgumentOutOfRangeException, and so does one above int.MaxValue, because the cast
            // makes it negative.
            ppProvider = _browserNodes[(int)dwIndex];
        }

        public void GetFlags(out uint lpdwFlags)
        {
            lpdwFlags = _flags;
        }

        public void SetObjSelPtr(IObjectSelector2_Client pObjSel)
        {
            throw new NotSupportedException();
        }

        public void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl, _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2)
        {
            throw new NotSupportedException();
        }

        public void GetNodeType(out _OBJECTSELECTORDRAGSOURCETYPE pType)
        {
            pType = (_OBJECTSELECTORDRAGSOURCETYPE)_type;
        }

        public void GetObjectNodeDragData(out uint pdwObjectData)
        {
            throw new NotSupportedException();
        }

        public void RequestInPlaceEdit(out int pAllowInPlaceEdit)
        {
            throw new NotSupportedException();
        }

        public void GetCustomItemText(ref string pbstrText)
        {
            pbstrText = _customText;
        }
    }

    /// <summary>
    /// Provides helper extension methods to make it easier to interact with COM HTI methods from C#
    /// </summary>
    public static class IObjectSelectorProvider_ClientExtensions
    {
        /// <summary>
        /// Reads the name through the out parameter and keeps the provider inside the node.
        /// </summary>
        public static BrowserNode ToBrowserNode(this IObjectSelectorProvider_Client provider)
        {
            string name;
            provider.GetNodeName(out name);
            return new BrowserNode(name, provider);
        }

        /// <summary>
        /// Nothing is read until the sequence is enumerated. A provider without
        /// INodeMethodsSupport_Client yields no nodes; otherwise there is one node per index from
        /// zero up to the reported count.
        /// </summary>
        public static IEnumerable<BrowserNode> GetMethodNodes(this IObjectSelectorProvider_Client provider)
        {
            var methods = provider as INodeMethodsSupport_Client;
            if (methods == null) yield break;

            uint count;
            methods.GetMethodCount(out count);
            for (uint i = 0; i < count; ++i)
            {
                IObjectSelectorProvider_Client currProvider;
                methods.GetMethodProvider(i, out currProvider);
                yield return currProvider.ToBrowserNode();
            }
        }
    }
}
