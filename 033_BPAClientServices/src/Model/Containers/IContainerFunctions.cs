/*
 * Contract for a functions container that is also a node in an object selector tree. Besides the
 * common container state, window settings and commands, it can add, list and delete child items.
 * It also supplies node text and icon, receives the selector client through SetObjSelPtr and is
 * told about node events.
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
    public interface IContainerFunctions
    {
        int IconIndex { get; }
        bool IsExpanded { get; set; }
        IList<ISystemItem> ChildItems { get; }
        object APIItem { get; set; }

        bool IsEditable { get; set; }
        string DisplayName { get; set; }

        EntryID APIID { get; }
        System.Exception Error { get; set; }
        bool HasErrors { get; set; }
        bool CanOpenAnother { get; }
        bool ModalMode { get; }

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
        /// <summary>
        /// The text is passed by ref, so an implementation can read the incoming label and replace
        /// it.
        /// </summary>
        void GetCustomItemText(ref string pbStrText);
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
