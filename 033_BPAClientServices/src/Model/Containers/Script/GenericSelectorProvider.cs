/*
 * Serves as a leaf node for the object selector tree, reporting the name, flags and drag-source
 * type given at construction. It reports no icon, no children, no drag data and refuses in-place
 * editing. GetChildProvider and GetCustomItemText throw NotSupportedException, so callers are
 * expected to rely on the zero child count. SetObjSelPtr and NotifyNodeEvent ignore their input,
 * so the provider keeps no reference to the selector and reacts to no node events.
 */
using System;
using BPAClientServices.Interfaces.CompatibilityLayer;
using IWTYPESLib;

#nullable enable

#pragma warning disable 108

namespace BPAClientServices.Model.Containers.Script
{
    internal class GenericSelectorProvider : IObjectSelectorProvider_Client, IObjectSelectorExtendedProvider,
        ICustomItemTextSupport
    {
        #region Fields

        private readonly string _name;
        private readonly uint _flags;
        /// <summary>
        /// Assigned only in the constructor, like the two readonly fields above.
        /// </summary>
        private _OBJECTSELECTORDRAGSOURCETYPE _type;

        #endregion

        #region Constructors

        /// <summary>
        ///     Create a new provider
        /// </summary>
        /// <param name="name"> The name of the node or leaf in the selector tree.</param>
        /// <param name="flags">
        ///     A combination of <see cref="_OBJECTSELECTORFLAGS" /> flags.
        /// </param>
        /// <param name="type"> The drag source type.</param>
        internal GenericSelectorProvider(string name, uint flags, _OBJECTSELECTORDRAGSOURCETYPE type)
        {
            _name = name;
            _flags = flags;
            _type = type;
        }

        #endregion

        #region IObjectSelectorProvider Members

        public void GetNodeIcon(out uint lpdwhIcon)
        {
            // A zero handle reports no icon for the node.
            lpdwhIcon = 0;
        }

        public void GetNodeName(out string pbStrNodeName)
        {
            pbStrNodeName = _name;
        }

        public void GetChildCount(out uint lpdwCount)
        {
            // A count of zero makes the node a leaf, so the selector has no index to request from
            // GetChildProvider.
            lpdwCount = 0;
        }

        public void GetChildProvider(uint dwIndex,
            out IObjectSelectorProvider_Client ppProvider)
        {
            throw new NotSupportedException();
        }

        public void GetFlags(out uint lpdwFlags)
        {
            lpdwFlags = _flags;
        }

        public void SetObjSelPtr(IObjectSelector2_Client pObjSel)
        {
            // Unused
        }

        public void NotifyNodeEvent(OSNODEEVENT dwEventID, uint dwhWndTreeViewCtrl,
            _UISTATEMASK uiStateMask, uint dwParam1, uint dwParam2)
        {
            // Unused
        }

        public void GetNodeType(out _OBJECTSELECTORDRAGSOURCETYPE pType)
        {
            pType = _type;
        }

        public void GetObjectNodeDragData(out uint pdwObjectData)
        {
            // Unused
            pdwObjectData = 0;
        }

        /// <summary>
        /// Zero refuses in-place editing of the node name.
        /// </summary>
        public void RequestInPlaceEdit(out int pAllowInPlaceEdit)
        {
            // Unused
            pAllowInPlaceEdit = 0;
        }

        #endregion

        #region ICustomItemTextSupport Members

        /// <inheritdoc />
        public void GetCustomItemText(ref string pbstrText)
        {
            // Throws for any call, so the node's text comes only from GetNodeName.
            throw new NotSupportedException();
        }

        #endregion
    }
}
