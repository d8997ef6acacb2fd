namespace BPAClientServices.Model
{
	using System.Collections.Generic;
  using System.Threading.Tasks;

	/// <summary>
	/// this interface is required for methods acting on the selected item in the
	/// copy to folder dialog to provide the list of all folders in the tool manager and to
	/// signal interest in the selected item.
	/// </summary>
	public interface ICopyToFolderItem
	{
		string Name { get; }
		IEnumerable<ICopyToFolderItem> Folders { get; }

		/// <summary>
		/// select an item for acting on the item in the copy to dialog
		/// </summary>
    /// <returns>async to see if the folder is valid (e.g. access)</returns>
  	Task Select();
	}
}
