namespace BPAClientControl.Services
{
	using System.Collections.Generic;

	/// <summary>
	/// Tracks the last copy or cut so a paste knows whether to keep or remove the source item.
	/// </summary>
	public enum ClipboardOperation
	{
		/// <summary>
		/// user has not attempted to copy-cut
		/// </summary>
		None,
		/// <summary>
		/// The name the client model uses for None.
		/// </summary>
		NotSet = None,
		/// <summary>
		/// Item has been copied.
		/// </summary>
		Copy,
		/// <summary>
		/// item has been cut, not copied.
		/// </summary>
		Cut
	}

	public interface IToolModulesDescriptors
	{
		/// <summary>
		/// Yields the tool module descriptors found under the given path.
		/// </summary>
		IEnumerable<BPAClientServices.Model.ToolModuleDescriptor> Get(string path);
	}
}
