/*
 * Contract for a variables container view-model. It lists child ISystemItems and wraps an untyped
 * API item with its EntryID. It tracks error, busy and changed state, describes its window
 * presentation, and raises PropertyChanging and PropertyChanged. It has the same members as
 * IContainerFormulas and none of the object selector callbacks that the task-level containers
 * declare.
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
    public interface IContainerVariables
    {
        int IconIndex { get; }
        IList<ISystemItem> ChildItems { get; }
        /// <summary>
        /// APIItem is typed object, so callers must cast it to the concrete API type.
        /// </summary>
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

        void Reload();
        void Refresh();
        void DeleteChildItems(IList items);
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
