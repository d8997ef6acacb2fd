namespace BPAClientServices.Interfaces
{
	/// <summary>
	/// Item has a delete operation, best used in the model layer.
	/// </summary>
	public interface IItemDeleted
	{
		/// <summary>
		/// Set once the item is deleted, so later operations can skip it.
		/// </summary>
		bool IsDeleted { get; set; }
	}
}
