/*
 * Builds a fixed list of in-memory entries once, in the constructor, and exposes them only through
 * enumeration. The List* queries always return empty sequences. The list holds a Guid.Empty domain
 * entry that is its own parent, an administrator user definition, and folders with sequence
 * numbers 1 and 2, all three parented to the domain entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal class StaticEntries : IStaticEntries
    {
        private readonly InMemoryEntryFactory _inMemoryEntryFactory;
        private readonly List<ITksxEntryLazyDataNative> _staticEntries = new List<ITksxEntryLazyDataNative>();
        public StaticEntries(InMemoryEntryFactory inMemoryEntryFactory)
        {
            // Wraps a built entry in a lazy wrapper whose getter returns it directly and appends
            // it to the list, so enumeration follows construction order.
            TksxEntryLazyDataNative add(ITksxEntry gi) { var gn = new TksxEntryLazyDataNative(gi.Id, gi.ParentId, () => gi); _staticEntries.Add(gn); return gn; }
            _inMemoryEntryFactory = inMemoryEntryFactory;
            var byteConverter = new ByteConvertionService();
            // Pads a UTF-8 name with zeros to exactly 256 bytes, so "administrator" is 13 bytes
            // followed by 243 zeros. A name over 256 bytes gives Range a negative count, which
            // throws ArgumentOutOfRangeException.
            Func<string, byte[]> paddedByte256 = name =>
              {
                  var nameBytes = UTF8Encoding.UTF8.GetBytes(name);
                  var result = nameBytes.Concat(Enumerable.Range(0, 256 - nameBytes.Length).Select(_ => (byte)0x00)).ToArray();
                  return result;
              };

            // The ID and the parent ID are both sequence 0, ETDEFINITION and Guid.Empty, and the
            // data is empty.
            var emptyDomain = add(_inMemoryEntryFactory(new IWENTRYID_DOMAIN { dwSeqID = 0, etEntryType = ENTRYTYPE_DOMAIN.ETDEFINITION, guidEntryType = Guid.Empty }, new IWENTRYID_DOMAIN { dwSeqID = 0, etEntryType = ENTRYTYPE_DOMAIN.ETDEFINITION, guidEntryType = Guid.Empty }, new byte[0]));

            var myManagedCData = new ManagedCData();
            var administratorUserDef = new NativeStructures.TCUSER_DOMAIN
            {
                bDefaultAdministratorAccount = true,
                bSystemAdministrator = true,
                szName = paddedByte256("administrator"),
                eid = new IWENTRYID_DOMAIN { dwSeqID = 0 }
            };
            // The user structure is stored as raw bytes in a chunk named USER, and GetChunkData
            // then provides the entry's data.
            myManagedCData.AddChunk("USER", byteConverter.StructureToByteArray(administratorUserDef));
            var adminUserConfig = add(_inMemoryEntryFactory(new IWENTRYID_DOMAIN { dwSeqID = 0, etEntryType = ENTRYTYPE_DOMAIN.ETDEFINITION, guidEntryType = EntryType.ETGUID_USER }, emptyDomain.Id, myManagedCData.GetChunkData()));


            var rootFolder = add(_inMemoryEntryFactory(new IWENTRYID_DOMAIN { dwSeqID = 1, etEntryType = ENTRYTYPE_DOMAIN.ETFOLDER, guidEntryType = EntryType.ETGUID_FOLDER }, emptyDomain.Id, new byte[0]));
            var libraryFolder = add(_inMemoryEntryFactory(new IWENTRYID_DOMAIN { dwSeqID = 2, etEntryType = ENTRYTYPE_DOMAIN.ETFOLDER, guidEntryType = EntryType.ETGUID_FOLDER }, emptyDomain.Id, new byte[0]));
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListByAncestor(IEntryId rootId)
        {
            return Enumerable.Empty<ITksxEntryLazyDataNative>();
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListByParent(IEntryId parentId)
        {
            return Enumerable.Empty<ITksxEntryLazyDataNative>();
        }

        public IEnumerable<ITksxEntryLazyDataNative> ListFromEntry(IEntryId entryId)
        {
            return Enumerable.Empty<ITksxEntryLazyDataNative>();
        }

        public IEnumerator<ITksxEntryLazyDataNative> GetEnumerator()
        {
            return _staticEntries.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
