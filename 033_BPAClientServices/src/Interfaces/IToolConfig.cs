namespace BPAClientServices.Interfaces
{
	using System.Windows;

	/// <summary>
	/// view model of a tool configuration and the resources holding its view.
	/// </summary>
	public interface IToolConfig
	{
		/// <summary>
		/// View model of the tool configuration and the resources holding its view.
		/// </summary>
		IConfigurableItem ViewModel { get; }
		ResourceDictionary View { get; }
	}
}
