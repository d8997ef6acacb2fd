/*
 * Follows the InnerException links to the innermost exception in the chain.
 */
using System;

namespace BPAClientControl.Services
{
	static class ExceptionHelper
	{
		public static Exception Last(this Exception ex)
		{
			var e = ex;

			while (e.InnerException != null)
			{
				e = e.InnerException;
			}

			return e;
		}
	}
}
