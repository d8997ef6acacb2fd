namespace BPAClientServices.Interfaces
{
	using System.Windows.Input;

	/// <summary>
	/// step whose changes can be committed or discarded.
	/// </summary>
	public interface IStepPreview
	{
		/// <summary>
		/// True while the step has unsaved edits.
		/// </summary>
		bool HasChanged { get; set; }
		ICommand CmdClose { get; }
		ICommand CmdConfigure { get; }
		ICommand CmdSave { get; }

		void Save();
		/// <summary>
		/// CommitChanges keeps the edits and DiscardChanges drops them.
		/// </summary>
		void CommitChanges();
		void Configure();
		void DiscardChanges();
		/// <summary>
		/// Returns whether the step is valid.
		/// </summary>
		bool Validate();
	}
}
