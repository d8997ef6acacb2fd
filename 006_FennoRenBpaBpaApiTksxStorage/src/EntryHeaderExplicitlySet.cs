/*
 * Implements the entry header with an id, file id and parent supplied directly to the constructor
 * rather than read from XML, so both Has methods are true exactly when a non-null value was passed
 * in.
 */
namespace FennoRen.Bpa.BpaApi.TksxStorage {
	internal class EntryHeaderExplicitlySet : IEntryHeader {
		private readonly string _fileId;
		private readonly string _id;


		public EntryHeaderExplicitlySet(IEntryHeader parent, string id, string fileId) {
			Parent = parent;

			_id = id;
			_fileId = fileId;
		}

		public IEntryHeader Parent { get; }

		public string FileId() {
			return _fileId;
		}

		public bool HasFileId() {
			return _fileId != null;
		}

		public bool HasId() {
			return _id != null;
		}

		public string Id() {
			return _id;
		}

		/// <summary>
		/// Headers built this way never carry lookup values, so both lookups return null rather
		/// than a wrapped string.
		/// </summary>
		public IBase64EncodedString Lookup1() {
			return null;
		}

		public IBase64EncodedString Lookup2() {
			return null;
		}
	}
}
