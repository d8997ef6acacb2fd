/*
 * Describes a step's configuration surface shared with a tool: parameters, outgoing links, display
 * names, design location, commands, and change, validation and commit operations, with property
 * change events declared directly.
 */
namespace BPAClientServices.Model
{
	using FennoRen.Bpa.BpaApi;
	using BPAClientServices.Interfaces;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Drawing;
	using System.ComponentModel;

	/// <summary>
	/// interface shared between step view model and step configuration tool which is used as an API
	/// </summary>
	public interface ILegacyToolStepConfig
	{
		IList<ParameterInfo>  Parameters { get; }
		ICommand CmdClose { get; }
    bool ShowStart { get; }
    bool ShowStop { get; }
    bool ShowStartStop { get; }
    bool NotShowStartOrStop { get; }
		string DisplayName { get; set; }
		bool IsExpanded { get; set; }

		string TrimmedDisplayName { get; }
		/// <summary>
		/// Nullable, so a step can have no stored design location.
		/// </summary>
		System.Drawing.Point? DesignLocation { get; set; }

		string Description { get; set; }

		IList<LinkOut> LinksOut { get; }
		ViewModelBase.Services.ShadowReflectViewModelCmd<IStepEditor> APIItemBinding { get; }
		IStepEditor Editor { get; }
		object APIItem { get; set; }
		EntryID APIID { get; }
		string ToolName { get; }
		ICommand CmdOpenStep { get; }
		ICommand CmdSetAsStart { get;  }
		ICommand CmdConfigure { get; }
		bool HasChanged { get; set; }
    bool DeleteOnCancel { get; }
    void Save();
    string TitleDisplayName { get; }
    HorizontalAlignment TitleAlignment { get; }
    SizeToContent SizeToContent { get; }
    void RefreshNodes();
    void Configure();
    /// <summary>
    /// Clone, Save, Configure, Copy, Validate and similar members repeat signatures from
    /// ISystemItem, IConfigurableItem, IStepPreview and ISupportsValidation without inheriting
    /// them, so one implementation can satisfy those interfaces too.
    /// </summary>
    ISystemItem Clone();
    void Commit();
    bool IsBusy { get; set; }
    WindowStyle WindowStyle { get; }
    ResizeMode ResizeMode { get; }
    string BusyStage { get; set; }
    bool Validate();
    void DiscardChanges();
    void RefreshStepView();
    void Copy(IConfigurableItem item);
    void CommitChanges();
    bool IsValid();

    /// <summary>
    /// These events match INotifyPropertyChanged and INotifyPropertyChanging but are declared here,
    /// so subscribers through this interface need no cast.
    /// </summary>
    event PropertyChangedEventHandler PropertyChanged;
    event PropertyChangingEventHandler PropertyChanging;
	}
}
