/*
 * Sets the progress range, from nMin to nMax.
 */
using System.Diagnostics.CodeAnalysis;

namespace FennoRen.Bpa.BpaApi
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public delegate void SetRangeHandler(int nMin, int nMax);
}
