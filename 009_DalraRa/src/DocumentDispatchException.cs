/*
 * Wraps a dispatch failure and carries the inner exception's HResult onto this exception.
 */
namespace DalraRa {

	using System;

	public sealed class DocumentDispatchException : Exception {
		private int HResult { get; }

		public DocumentDispatchException(Exception inner) : base("Failed to dispatch document", inner) {
			HResult = base.HResult = inner.HResult;
		}
	}
}
