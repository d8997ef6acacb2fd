/*
 * Immutable pair of name and value strings, set only through the constructor.
 */
namespace BPAClientServices.Model
{
    public class ServerInterfaceItem
	{
		public string Name { get; }
		public string Value { get; }

		public ServerInterfaceItem(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}
}
