/*
 * Decodes the bytes as UTF-8 and returns each nonblank line separated by CR or LF as a key, so A,
 * a blank line, then B yields A and B.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
	internal class QslFormat : IQslFormat
	{
		public IEnumerable<string> ParseContent(byte[] content)
		{
			var keys = 
				System.Text.Encoding.UTF8.GetString(content).Split(new[]{'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
			return keys;
		}
	}
}
