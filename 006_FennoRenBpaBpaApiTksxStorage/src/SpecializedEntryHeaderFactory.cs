/*
 * Adapts the entry header delegate to the factory interface, turning a null element into a null
 * header instead of calling the delegate.
 */
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class SpecializedEntryHeaderFactory : ISpecializedEntryHeaderFactory {
        private readonly EntryHeaderFactory _entryHeaderFactory;

        public SpecializedEntryHeaderFactory(EntryHeaderFactory entryHeaderFactory) {
            _entryHeaderFactory = entryHeaderFactory;
        }
        public IEntryHeader NewEntryHeader(XElement entryHeaderElement) {
            // This null check is what makes the Parent of a top-level header come back as null.
            if (entryHeaderElement == null) {
                return null;
            }
            return _entryHeaderFactory(entryHeaderElement);
        }
    }
}
