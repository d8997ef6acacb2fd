/*
 * Contract for the functions container of a single task, which ContainerTaskFunctionsFactory
 * builds from an ITask. Alongside the common container state, window settings and commands, it
 * offers create, edit, edit-from-selection and delete commands and manages child items. It also
 * provides object selector provider callbacks for node name, icon, flags, child count and child
 * providers. It declares no GetCustomItemText, CanOpenAnother or ModalMode, so code that handles
 * the task containers generically cannot rely on them.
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
    public interface IContainerTaskFunctions
    {
        int IconIndex { get; }
        ICommand CmdCreateItem { get; }
        ICommand CmdEditItem { get; }
        ICommand CmdEditItemFromSelection { get; }
        ICommand CmdDeleteItems { get; }
        bool IsExpanded { get; set; }
        IList<ISystemItem> ChildItems { get; }
        object APIItem { get; set; }

        bool IsEditable { get; set; }
        string DisplayName { get; set; }

        EntryID APIID { get; }
        System.Exception Error { get; set; }
        bool HasErrors { get; set; }

        ICommand CmdConfigure { get; }
        ICommand CmdDeleteItemGeneric { get; }
        string TitleDisplayName { get; }
        HorizontalAlignment TitleAlignment { get; }
        SizeToContent SizeToContent { get; }
        bool IsBusy { get; set; }
        WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }
        bool HasChanged { get; set; }
        string BusyStage { get; set; }

        /// <summary>
        /// Each provider query returns through an out parameter, and GetChildProvider addresses a
        /// child by uint index.
        /// </summary>
        void GetNodeName(out string pbStrNodeName);
        void GetChildCount(out uint lpdwCount);
        void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider);
        void GetFlags(out uint lpdwFlags);
        ISystemItem AddChildItem(IAPIItem itemContainer);
        IList<ISystemItem> GetChildItems();
        void DeleteChildItem(ISystemItem item);
        void GetNodeIcon(out uint lpdwhIcon);
        void SetObjSelPtr(IObjectSelector2_Client pObjSel);

        void NotifyNodeEvent(
            OSNODEEVENT dwEventID,
            uint dwhWndTreeViewCtrl,
            _UISTATEMASK uiStateMask,
            uint dwParam1,
            uint dwParam2
            );

        void Reload();
        void Refresh();
        /// <summary>
        /// Takes an untyped IList, so the element types are not checked at compile time.
        /// </summary>
        void DeleteChildItems(IList items);
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
