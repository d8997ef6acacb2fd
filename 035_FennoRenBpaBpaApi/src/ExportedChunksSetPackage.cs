/*
 * Builds and parses a binary package that holds one data blob tagged with a scope and a type Guid.
 * The layout is a 4-byte magic value, then a 32-byte SHA-256 of the body, then the body itself: a
 * 4-byte scope, a 16-byte Guid, a 4-byte data length and the data. One constructor assembles the
 * body and hash from fields so ToPackageBinary can write them. The other verifies the magic and
 * the hash, then reads the fields back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace FennoRen.Bpa.BpaApi {

	internal class ExportedChunksSetPackage : IExportedChunksSetPackage {

		public ExportedChunksSetPackage(EntryScopeEnum dataScope, Guid dataType, byte[] data) {
			Scope = dataScope;
			Type = dataType;
			Data = data;

			// Body must be built after Data is set, and the hash after Body, since each step reads
			// the one before it.
			Body = ToBody();

			BodySha256 = CalculateHash(Body);
		}

		public ExportedChunksSetPackage(byte[] packageBinary) {
			if (packageBinary == null) {
				throw new ArgumentNullException(nameof(packageBinary));
			}

			// The minimum size is 4+32+4+16+4 = 60 bytes, which is a package with empty data.
			if (packageBinary.Length < MAGIC_LENGTH + HASH_LENGTH + SCOPE_LENGTH + TYPE_LENGTH + DATA_LENGTH) {
				throw new ArgumentException("package is too small");
			}

			// BitConverter uses the machine's byte order, the same order GetBytes uses when the
			// magic is written.
			var magic = BitConverter.ToInt32(packageBinary, 0);
			if (magic != MAGIC_NUMBER) {
				throw new ArgumentException("it's not a chunksset package");
			}

			var bodySha256 = packageBinary.Skip(MAGIC_LENGTH).Take(HASH_LENGTH);

			var body = packageBinary.Skip(MAGIC_LENGTH + HASH_LENGTH).ToArray();

			// The hash covers everything after the magic and the hash, so any change to the scope,
			// type, length or data fails this comparison.
			var bodyCalculatedSha256 = CalculateHash(body);
			if (!bodySha256.SequenceEqual(bodyCalculatedSha256)) {
				throw new ArgumentException("data corrupted");
			}

			EntryScopeEnum scope = (EntryScopeEnum)BitConverter.ToInt32(packageBinary, MAGIC_LENGTH + HASH_LENGTH);
			Guid type = new Guid(packageBinary.Skip(MAGIC_LENGTH + HASH_LENGTH + SCOPE_LENGTH).Take(TYPE_LENGTH).ToArray());

			Scope = scope;
			Type = type;
			Body = body;
			BodySha256 = bodyCalculatedSha256;

			// Data is taken as all bytes after the length field.
			Data = packageBinary.Skip(MAGIC_LENGTH + HASH_LENGTH + SCOPE_LENGTH + TYPE_LENGTH + DATA_LENGTH).ToArray();
		}

		public byte[] ToRawData() {
			// Returns a new array, so callers cannot alter the package's data.
			return Data.ToArray();
		}

		public void RaiseIsNotValidForTool(EntryScopeEnum scope, Guid type) {
			if (scope == Scope && type == Type) {
				return;
			}

			throw new ApplicationException(string.Format("validation for:[{0}:{1}] but expected:[{2}:{3}]", scope, type, Scope, Type));
		}

		public byte[] ToPackageBinary() {
			var result = new List<byte>();
			result.AddRange(BitConverter.GetBytes(MAGIC_NUMBER));
			result.AddRange(BodySha256);
			result.AddRange(Body);

			return result.ToArray();
		}

		private byte[] ToBody() {
			var result = new List<byte>();
			result.AddRange(BitConverter.GetBytes((int)Scope));
			result.AddRange(Type.ToByteArray());
			result.AddRange(BitConverter.GetBytes(Data.Length));
			result.AddRange(Data);

			return result.ToArray();
		}

		private byte[] CalculateHash(byte[] data) {
			using (var sha256 = new SHA256Managed()) {
				var hashedBodyOriginal = sha256.ComputeHash(data);
				return hashedBodyOriginal;
			}
		}

		private EntryScopeEnum Scope {
			get;
		}

		private Guid Type {
			get;
		}

		private byte[] BodySha256 {
			get;
		}

		private byte[] Data {
			get;
		}

		private byte[] Body {
			get;
		}

		private const int MAGIC_LENGTH = 4;
		private const int HASH_LENGTH = 32;
		private const int SCOPE_LENGTH = 4;
		private const int TYPE_LENGTH = 16;
		private const int DATA_LENGTH = 4;

		private const int MAGIC_NUMBER = int.MaxValue;
	}

}
