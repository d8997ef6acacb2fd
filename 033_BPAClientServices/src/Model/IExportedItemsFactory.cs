namespace BPAClientServices.Model
{
	/// <summary>
	/// provide exported items.
	/// </summary>
	public interface IExportedItemsFactory
	{
		ExportedItems Create();
	}
}
