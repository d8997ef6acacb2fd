/*
 * Wraps one config-store "entry" XML element so callers can read its attributes, append a child
 * "entry" with id and fileId attributes, or detach the element from its parent. Every change acts
 * on the live element in the tree it belongs to.
 */
using System.Xml.Linq;
using FennoRen.Bpa.BpaApi.Interfaces;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
	internal class ConfigStoreEntryHeader: IConfigStoreEntryHeader
	{
		private readonly XElement _entry;

		public ConfigStoreEntryHeader(XElement entry)
		{
			_entry = entry;
		}

		public XElement Element => _entry;

		public XElement AddChild(string id, string fileId)
		{
			var ell = new XElement("entry",
				new XAttribute("id", id), new XAttribute("fileId", fileId));
			_entry.Add(ell);
			return ell;
		}

		public XAttribute Attribute(string name)
		{
			return _entry.Attribute(name);
		}

		public void Remove()
		{
			_entry.Remove();
		}
	}
}
