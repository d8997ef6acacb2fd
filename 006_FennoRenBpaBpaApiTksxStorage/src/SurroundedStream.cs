/*
 * Presents a read-only, forward-only stream that yields a fixed head byte array, then the whole
 * inner stream, then a fixed tail array. An internal stage moves from head to inner to tail as
 * each part runs out. Two counters track how much of each array has been consumed, and a running
 * position sums all bytes returned. Seeking, writing and length changes are refused; the only way
 * back to the start is setting Position to zero.
 */
using System;
using System.IO;

namespace FennoRen.Bpa.BpaApi.TksxStorage {
    internal class SurroundedStream : Stream {
        private readonly Stream _inner;
        private readonly byte[] _head;
        private readonly byte[] _tail;
        private long _position;

        // 0 - reading head, 1 - reading inner, 2 - reading tail
        private int _stage;
        /// <summary>
        /// Counts of head and tail bytes already handed out, used as source indexes for Array.Copy.
        /// </summary>
        private int _readFromHead = 0;
        private int _readFromTail = 0;

        public SurroundedStream(Stream inner, byte[] head = null, byte[] tail = null) {
            if (!inner.CanRead) {
                throw new ArgumentException("Inner stream does not support reading");
            }

            _inner = inner;
            _head = head ?? new byte[0];
            _tail = tail ?? new byte[0];
            _position = 0;
        }


        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;

        /// <summary>
        /// Length asks the inner stream for its length, so an inner stream without Length throws
        /// here.
        /// </summary>
        public override long Length => _head.Length + _inner.Length + _tail.Length;

        public override long Position {
            get => _position;
            set {
                // Rewinding resets the inner stream's own Position, so this works only when the
                // inner stream can seek.
                if (value == 0) {
                    _inner.Position = 0;
                    _readFromTail = 0;
                    _readFromHead = 0;
                    _stage = 0;
                } else {
                    throw new NotSupportedException("Only setting position to 0 is supported");
                }
            }
        }

        public override void Flush() {}

        public override int Read(byte[] buffer, int offset, int count) {
            var readCount = 0;

            try {
                // Each call returns bytes from only one segment. With a 3-byte head and count 10,
                // the first call returns 3, and the next call starts on the inner stream.
                if (_stage == 0) {
                    // reading head
                    var toReadHead = Math.Min(_head.Length - _readFromHead, count);

                    if (toReadHead > 0) {
                        Array.Copy(_head, _readFromHead, buffer, offset, toReadHead);
                        _readFromHead += toReadHead;
                        readCount = toReadHead;
                        return readCount;
                    }

                    // head exhausted
                    _stage = 1;
                }

                if (_stage == 1) {
                    // reading inner
                    var readFromInner = _inner.Read(buffer, offset, count);
                    // A zero from the inner stream means it is exhausted; the stage advances and
                    // the same call falls through to the tail.
                    if (readFromInner > 0) {
                        readCount = readFromInner;
                        return readCount;
                    }

                    // inner exhausted
                    _stage = 2;
                }

                if (_stage == 2) {
                    // reading tail
                    var toReadTail = Math.Min(_tail.Length - _readFromTail, count);
                    // Once the tail is used up, toReadTail is zero and every later call returns 0,
                    // which signals end of stream.
                    if (toReadTail > 0) {
                        Array.Copy(_tail, _readFromTail, buffer, offset, toReadTail);
                        _readFromTail += toReadTail;
                        readCount = toReadTail;
                    }

                    // everything data  is read (well, we don't know 
                    // for sure but logically it is)
                    return readCount;
                }

                // all data is read
                return 0;
            } finally {
                // The finally block adds the count from whichever branch returned, so Position
                // counts head, inner and tail bytes together.
                _position += readCount;
            }
        }

        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }

        public override void SetLength(long value) {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }
    }


}
