/*
 * Contract for the formulas container of a single task, which ContainerTaskFormulasFactory builds
 * from an ITask. On top of the common container members it adds create, edit, edit-from-selection
 * and delete commands, and it manages child items. It also provides the object selector provider
 * callbacks for node name, icon, custom text, flags, child count and child providers. Unlike
 * IContainerFormulas it has no CanOpenAnother or ModalMode.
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
    public interface IContainerTaskFormulas
    {
        bool IsExpanded { get; set; }
        int IconIndex { get; }
        ICommand CmdCreateItem { get; }
        ICommand CmdEditItem { get; }
        ICommand CmdEditItemFromSelection { get; }
        /// <summary>
        /// CmdDeleteItems sits beside CmdDeleteItemGeneric; the contract treats them as two
        /// separate commands.
        /// </summary>
        ICommand CmdDeleteItems { get; }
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

        ISystemItem AddChildItem(IAPIItem itemContainer);
        IList<ISystemItem> GetChildItems();
        void DeleteChildItem(ISystemItem item);
        void GetCustomItemText(ref string pbstrText);
        void GetNodeIcon(out uint lpdwhIcon);
        void GetNodeName(out string pbStrNodeName);
        void GetChildCount(out uint lpdwCount);
        /// <summary>
        /// Like the other Get* callbacks, this returns its result through an out parameter; the
        /// child is chosen by a uint index.
        /// </summary>
        void GetChildProvider(uint dwIndex, out IObjectSelectorProvider_Client ppProvider);
        void GetFlags(out uint lpdwFlags);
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
        void DeleteChildItems(IList items);
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
