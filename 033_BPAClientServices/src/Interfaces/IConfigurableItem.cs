namespace BPAClientServices.Interfaces
{
  public interface IConfigurableItem : IConfigurationItem
  {
		/// <summary>
		/// item has been changed since last save or copy
		/// </summary>
		string DisplayName { get; }
		bool HasChanged { get; set; }
		/// <summary>
		/// Copy a configurable item.
		/// </summary>
		/// <param name="item"></param>
		void Copy(IConfigurableItem item);

		/// <summary>
		/// Returns the copy as an ISystemItem so it can join the item tree.
		/// </summary>
		ISystemItem Clone();

		/// <summary>
		/// save as current state of the object including validation
		/// </summary>
		void Save();
	}
}
