/*
 * System item that owns a list of child items and can refresh.
 */
namespace BPAClientServices.Interfaces
{
	using System.Collections.Generic;

	public interface ISystemContainerItem : ISystemItem, ISystemContainerItemBase
	{
		IList<ISystemItem> ChildItems { get; }

		void Refresh();
	}

}
