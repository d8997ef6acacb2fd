namespace BPAClientServices.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// this interface is required for methods acting on the selected item in the
	/// move to folder dialog to provide the list of all folders in the tool manager and to
	/// signal interest in the selected item.
	/// </summary>
	public interface IMoveToFolderItem
	{
		string Name { get; }
		IEnumerable<IMoveToFolderItem> Folders { get; }

		/// <summary>
		/// select an item for acting on the item in the move to dialog
		/// </summary>
		/// <returns>whether the folder is valid (e.g. access)</returns>
		bool Select();
	}
}
