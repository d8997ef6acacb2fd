/*
 * The E_FAIL code that WebViewControl catches from MSHTML calls; any other COM error code is
 * rethrown.
 */
using MinoFen;

namespace ElvoRia
{
    partial class WebViewControl
    {
        private static class HResults
        {
            #region Public Fields

            public const int E_FAIL = unchecked((int)0x80004005);

            #endregion Public Fields
        }
    }
}
