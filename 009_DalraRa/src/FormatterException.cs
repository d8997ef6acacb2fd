/*
 * Wraps any formatting failure, prefixing the inner message, and sets its HResult to one fixed
 * error code.
 */
namespace DalraRa {

	using System;

	public sealed class FormatterException : Exception {
		private const int APC_E_FORMATPROV_ERROR = unchecked((int)0x800403F1);

		private int HResult { get; }

		public FormatterException(Exception inner) : base($"Failed to format document - {inner.Message}", inner) {
			base.HResult = HResult = APC_E_FORMATPROV_ERROR;
		}
	}
}
