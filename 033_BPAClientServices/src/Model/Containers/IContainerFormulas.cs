/*
 * Contract for a formulas container view-model. It lists child ISystemItems and wraps an untyped
 * API item with its EntryID. It tracks error, busy and changed state, describes how its window is
 * presented, and raises PropertyChanging and PropertyChanged. It declares the same members as
 * IContainerVariables.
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
    public interface IContainerFormulas
    {
        int IconIndex { get; }
        IList<ISystemItem> ChildItems { get; }
        object APIItem { get; set; }

        bool IsEditable { get; set; }
        string DisplayName { get; set; }

        EntryID APIID { get; }
        /// <summary>
        /// Error and HasErrors are set independently, so this contract does not keep them in step.
        /// </summary>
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
