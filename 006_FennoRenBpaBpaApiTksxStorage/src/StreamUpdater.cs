using System;
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
	/// <summary>
	/// One copy buffer is shared by all moves, so a single instance must not run two updates at the
	/// same time.
	/// </summary>
	internal class StreamUpdater : IStreamUpdater {
		// is used as a buffer on the stage of overwriting
		private readonly byte[] _copyBuffer;

		/// <summary>
		/// Sets the chunk size of the move loops; it must be positive, or those loops never
		/// advance.
		/// </summary>
		public StreamUpdater(int bufferSize = 1024) {
			_copyBuffer = new byte[bufferSize];
		}

		// will destroy/shift ahead data till the end of the stream in case of insertion
		// on insertion offsets meaning is bytes between cursor position and left edge of insertion
		public long Insert(Stream targetStream, Stream newContent, long offset, SeekOrigin seekOrigin) {
			return Replace(targetStream, newContent, offset, seekOrigin, 0);
		}

		// return new cursor pos
		// in contrast to previous version the method will not destroy data after replaced content in the steam
		// works in the same way as Insert in case of overwriteLength = 0
		public long Replace(Stream targetStream, Stream newContent, long offset, SeekOrigin seekOrigin, long overwritenLength) {
			// With SeekOrigin.End the offset counts back from the last byte. In a 100-byte stream
			// an offset of 0 gives position 99, so content goes in before the final byte.
			var initialStreamLength = targetStream.Length;
			var resultingStreamLength = targetStream.Length + newContent.Length - overwritenLength;
			var offsetFromStreamStart =
				seekOrigin == SeekOrigin.End ?
					// -1 is to get offset from last element index
					initialStreamLength - 1 - offset :
				seekOrigin == SeekOrigin.Current ?
					targetStream.Position + offset :
					offset;

			// Shrinking pulls the tail left and then truncates. Growing first extends the stream
			// and then pushes the tail right.
			if (overwritenLength > newContent.Length) {
				// this scenario happens when we need to remove content in between block
				// so we need to move block that follows substituted block
				MoveBlockBackward(
					targetStream,
					offsetFromStreamStart + overwritenLength,
					initialStreamLength - offsetFromStreamStart - overwritenLength,
					overwritenLength - newContent.Length
				);
			} else {
				// move block following overwritten block forward 
				// on moveLength(the reminder of new content after overwritenLength which is going to overwrite new content length)
				MoveBlockForward(targetStream, offsetFromStreamStart + overwritenLength,
					initialStreamLength - (offsetFromStreamStart + overwritenLength),
					// strictly spoken equal to newContent.Length - overwritenLength,
					resultingStreamLength - initialStreamLength
				);
			}

			// Written only after the move, so the new bytes fill the gap the move left. The return
			// value is the position where they start.
			WriteContent(targetStream, newContent, offsetFromStreamStart);

			return offsetFromStreamStart;
		}


		private static void WriteContent(Stream targetStream, Stream toInsert, long offsetFromBeginning) {
			// after move operations, targetStream might have different length
			targetStream.Position = offsetFromBeginning;
			toInsert.CopyTo(targetStream);

			toInsert.Flush();
			targetStream.Flush();
		}

		/// <summary>
		/// moves section of the targetStream
		/// that begins at offsetFromBeginning and lasts till the end of the strea
		/// on moveLength to the right
		/// </summary>
		private void MoveBlockForward(
			Stream targetStream, long blockFirstByteOffset,
			long blockLength,
			long moveLength) {

			// increase file size by moveLength 
			targetStream.SetLength(blockFirstByteOffset + blockLength + moveLength);

			// Whatever is at the end of the stream is going to be overwritten
			// on moveLength to the right
			long writeCurrentCursorPos = targetStream.Length - 1; //We calculate over the end offset of the target stream

			// cursor pointing to the end of block
			long readCurrentCursorPos = blockFirstByteOffset + blockLength - 1;

			// Move a block of blockLength bytes 
			long bytesOverwritten = 0;
			// Chunks are copied from the right end leftwards, so overlapping source bytes are read
			// before they are overwritten. Example: a block at 10 of length 2500, moved by 100
			// with a 1024-byte buffer, is copied as 1486..2509, then 462..1485, then 10..461.
			while (bytesOverwritten < blockLength) {
				// copy by step (chunk)
				// either step is copyBufferSize or endOfCopyBufferPos - sectionFirstByte
				// (for case when sectionLength is less, than copyBuffer)
				var copyBufferSize = Math.Min(_copyBuffer.Length, readCurrentCursorPos - blockFirstByteOffset + 1);
				// and thus 
				var copyBufferFirstByteOffset = readCurrentCursorPos - copyBufferSize + 1;

				targetStream.Position = copyBufferFirstByteOffset;
				// read next chunk to the buffer
				targetStream.Read(_copyBuffer, 0, (int) copyBufferSize);

				// shift write cursor
				targetStream.Position = writeCurrentCursorPos - copyBufferSize + 1; // '-{copyBufferSize} + 1' is to position write cursor in a way so next byte is going to be written to the end of the stream (end of what is written so far)
				targetStream.Write(_copyBuffer, 0, (int) copyBufferSize);


				// shift read cursor to the left bound of the copied chunk
				// -1 to go outside the right bound of what is is going to copy next
				readCurrentCursorPos = copyBufferFirstByteOffset - 1;
				// shift write cursor to the next portion to the left
				writeCurrentCursorPos = writeCurrentCursorPos - copyBufferSize;


				// record how many bytes have been copied
				bytesOverwritten = bytesOverwritten + copyBufferSize;
			}
		}

		/// <summary>
		/// Copies left to right, so each read runs ahead of the write that overlaps it. The stream
		/// is truncated only after the tail has been moved, because truncating first would cut off
		/// bytes still to copy.
		/// </summary>
		private void MoveBlockBackward(
			Stream targetStream, long blockFirstByteOffset,
			long blockLength,
			long moveLength) {

			//after move new cursor will have that value
			var resultingTargetStreamLength = blockFirstByteOffset + // by definition 
				blockLength -
				moveLength; // by definition

			// as part of preparation scenario
			var writeCurrentCursorPos = blockFirstByteOffset - moveLength;

			var readCurrentCursorPos = blockFirstByteOffset;

			var bytesRead = 0L;
			while (bytesRead < blockLength) {
				var stepSize = Math.Min(_copyBuffer.Length, blockLength - bytesRead);

				targetStream.Position = readCurrentCursorPos;
				targetStream.Read(_copyBuffer, 0, (int) stepSize);

				targetStream.Position = writeCurrentCursorPos;
				targetStream.Write(_copyBuffer, 0, (int) stepSize);

				readCurrentCursorPos = readCurrentCursorPos + stepSize;

				writeCurrentCursorPos = writeCurrentCursorPos + stepSize;

				bytesRead = bytesRead + stepSize;
			}

			targetStream.SetLength(resultingTargetStreamLength);
		}
	}
}
