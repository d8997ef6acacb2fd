/*
 * Contract for the variables container of a single task, which ContainerTaskVariablesFactory
 * builds from an ITask. Besides the common container state and presentation settings, it adds
 * create, edit, edit-from-selection and delete commands and manages child items. It also provides
 * object selector provider callbacks for icon, name, flags, child count and child providers. Of
 * the two window-mode flags it has ModalMode but not CanOpenAnother, and it has no
 * GetCustomItemText.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using IWTYPESLib;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BPAClientServices.Model.Containers
{
    public interface IContainerTaskVariables
    {
        bool HasChanged { get; set; }
        bool IsExpanded { get; set; }
        int IconIndex { get; }
        ICommand CmdCreateItem { get; }
        ICommand CmdEditItem { get; }
        ICommand CmdEditItemFromSelection { get; }
        ICommand CmdDeleteItems { get; }
        IList<ISystemItem> ChildItems { get; }
        object APIItem { get; set; }

        bool IsEditable { get; set; }
        string DisplayName { get; set; }

        EntryID APIID { get; }
        System.Exception Error { get; set; }
        bool HasErrors { get; set; }
        bool ModalMode { get; }

        ICommand CmdConfigure { get; }
        ICommand CmdDeleteItemGeneric { get; }
        string TitleDisplayName { get; }
        HorizontalAlignment TitleAlignment { get; }
        SizeToContent SizeToContent { get; }
        bool IsBusy { get; set; }
        WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }
        string BusyStage { get; set; }

        /// <summary>
        /// Takes an IAPIItem and returns an ISystemItem, the same element type that ChildItems and
        /// GetChildItems hold.
        /// </summary>
        ISystemItem AddChildItem(IAPIItem itemContainer);
        IList<ISystemItem> GetChildItems();
        void DeleteChildItem(ISystemItem item);
        void GetNodeIcon(out uint lpdwhIcon);
        void GetNodeName(out string pbStrNodeName);
        void GetChildCount(out uint lpdwCount);
        void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider);
        void GetFlags(out uint lpdwFlags);
        void SetObjSelPtr(IObjectSelector2_Client pObjSel);

        /// <summary>
        /// The tree view window handle and both extra parameters are passed as 32-bit uint values.
        /// </summary>
        void NotifyNodeEvent(
            OSNODEEVENT dwEventId,
            uint dwhWndTreeViewCtrl,
            _UISTATEMASK uiStateMask,
            uint dwParam1,
            uint dwParam2
            );

        void Reload();
        void Refresh();
        void DeleteChildItems(IList items);
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
