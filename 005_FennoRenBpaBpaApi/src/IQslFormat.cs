/*
 * Interface parsing raw byte content into a sequence of strings.
 */
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    internal interface IQslFormat
    {
        IEnumerable<string> ParseContent(byte[] content);
    }
}
