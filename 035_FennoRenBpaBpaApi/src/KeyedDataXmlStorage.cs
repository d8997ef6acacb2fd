/*
 * Stores string values by key as child elements of one XML element. Each child is named value and
 * holds its key in an id attribute. Lookups take the first child whose id equals the key exactly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi {

	internal class KeyedDataXmlStorage : IKeyedDataXmlStorage {

		/// <summary>
		/// Passed by ref so that when the caller has no element yet, the new empty KeyedData
		/// element is written back to the caller's variable and shared with it.
		/// </summary>
		public KeyedDataXmlStorage(ref XElement xElement) {
			if (xElement == null) {
				xElement = new XElement(XName.Get("KeyedData"));
			}

			_xElement = xElement;
		}

		public string Get(string key, string defaultValue) {
			return GetByKeyOrDefault(key)?.Value ?? defaultValue;
		}

		public void Delete(string key) {
			GetByKeyOrDefault(key)?.Remove();
		}

		public void Set(string key, string value) {
			var element = GetByKeyOrDefault(key);

			if (element == null) {
				element = new XElement(XName.Get("value"), new XAttribute(XName.Get("id"), key));
				_xElement.Add(element);
			}

			element.Value = value;
		}

		public IEnumerable<string> GetKeys() {
			return _xElement.Elements().Select(e => e.Attribute(XName.Get("id")).Value);
		}

		private XElement GetByKeyOrDefault(string key) {
			return _xElement.Elements().FirstOrDefault(e => e.Attribute(XName.Get("id"))?.Value == key);
		}

		private readonly XElement _xElement;

	}

}
