/*
 * Pairs a stored exception with a separately settable error flag.
 */
using System;

namespace BPAClientServices.Interfaces
{
	public interface IWarningInformation
	{
		Exception Error { get; set; }
		bool HasErrors { get; set; }
	}
}
