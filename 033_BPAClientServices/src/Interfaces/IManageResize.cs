namespace BPAClientServices.Interfaces
{
	/// <summary>
	/// Lets a view model decide whether its window may be resized.
	/// </summary>
	public interface IManageResize
	{
		/// <summary>
		/// use this as a flag to disable maximizebox around run server/task grid windows.
		/// </summary>
		bool AllowResize { get; }
  }
}
