namespace BPAClientServices.Interfaces
{
	using System;
	using System.Windows.Media;

	/// <summary>
	/// Ids and icon data used to display an item and relate it to its parent.
	/// </summary>
	public interface IHasDisplayInfo
	{
		/// <summary>
		/// this is for the GetInfo display modes.
		/// </summary>
		 int DisplayID { get; set; }
		/// <summary>
		/// display id of the parent item.
		/// </summary>
		 Int32 ParentDisplayID { get; set; }

		/// <summary>
		/// object implements this so it can be definitive on icon & for icon gettors.
		/// </summary>
		DrawingImage Icon { get; }

		///<summary>
		/// null is the fallback, okay for misc. treenode items but selection features want to know!
		///</summary>
		bool IsNullIcon { get; }

	}
}
