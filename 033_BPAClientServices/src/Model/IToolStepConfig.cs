/*
 * Contract for one configured step in a task, combining global-config matching, ISystemItem and
 * busy state. It carries display data, parameters, outgoing links, an editor and a preview model.
 * It also handles object selector node updates and the step lifecycle of configure, validate,
 * commit, save and post-save notice. Notices for start changes and step deletion are part of the
 * contract too.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Interfaces.CompatibilityLayer;
using FennoRen.Bpa.BpaApi;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BPAClientServices.Model
{
    public interface IToolStepConfig : IToolStepGlobalConfig, ISystemItem, ISystemIsBusy
    {
        IStepPreview StepPreviewModel { get; }
        string DisplayName { get; set; }
        IList<ParameterInfo> Parameters { get; }
        /// <summary>
        /// DesignLocation is nullable, so a step can exist without a position on the design
        /// surface.
        /// </summary>
        System.Drawing.Point? DesignLocation { get; set; }
        string Description { get; set; }
        IList<LinkOut> LinksOut { get; }
        IStepEditor Editor { get; }
        object APIItem { get; set; }
        EntryID APIID { get; }
        ICommand CmdOpenStep { get; }
        ICommand CmdSetAsStart { get; }
        ICommand CmdClose { get; }
        bool DeleteOnCancel { get; }
        string TitleDisplayName { get; }
        HorizontalAlignment TitleAlignment { get; }
        SizeToContent SizeToContent { get; }
        WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }

        void RefreshNodes();
        void UpdateNode(IObjectSelectorProvider_Client pProvider, bool bRebuildChildren);
        void Configure();
        /// <summary>
        /// Returns ISystemItem, so callers must cast to reach the step members.
        /// </summary>
        ISystemItem Clone();
        void Commit();
        void Save();
        void Copy(IConfigurableItem item);
        bool IsValid();
        bool Validate();
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
        void NotifyPostSave();
        void OnStartChanged();
        void OnStepDeleted();
    }
}
