/*
 * Converts an entry chunks set to and from a portable byte package. Export wraps the set's chunk
 * data with the source tool's scope and type. Import rebuilds a set only from a package whose
 * header matches the target tool.
 */
using System;

namespace FennoRen.Bpa.BpaApi {

	internal class ChunksSetExporter : IChunksSetExporter {

		public ChunksSetExporter(EntryChunksSetFactory chunksSetFactory, ExportedChunksSetPackageFromBasicData packageFromBasicData, ExportedChunksSetPackageFromBinary packageFromBinary) {
			_chunksSetFactory = chunksSetFactory;
			_packageFromBasicData = packageFromBasicData;
			_packageFromBinary = packageFromBinary;
		}

		public byte[] Export(IEntryChunksSet chunksSet, EntryScopeEnum sourceToolScope, Guid sourceToolType) {
			var package = _packageFromBasicData(sourceToolScope, sourceToolType, chunksSet.GetChunkData());
			return package.ToPackageBinary();
		}

		public IEntryChunksSet Import(byte[] packageBinary, EntryScopeEnum targetToolScope, Guid targetToolType) {
			// Parsing checks the magic number and the SHA-256 hash and throws ArgumentException on
			// a bad package. The scope and type check that follows throws ApplicationException on
			// a mismatch, before any set is built.
			var package = _packageFromBinary(packageBinary);
			package.RaiseIsNotValidForTool(targetToolScope, targetToolType);

			var chunks = package.ToRawData();
			return _chunksSetFactory(chunks);
		}

		private readonly ExportedChunksSetPackageFromBasicData _packageFromBasicData;
		private readonly ExportedChunksSetPackageFromBinary _packageFromBinary;
		private readonly EntryChunksSetFactory _chunksSetFactory;

	}

}
