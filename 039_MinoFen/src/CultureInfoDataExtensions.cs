/*
 * Picks the culture for a CultureInfoData: for field formatting a missing object means the current
 * thread's culture and a missing name the invariant culture, while data conversion falls back to
 * the invariant culture in both cases.
 */
using MelvitoData;
using System.Globalization;
using System.Threading;

namespace MinoFen
{
    public static class CultureInfoDataExtensions
    {
        public static CultureInfo ReadFieldFormattingCultureInfo(this CultureInfoData data)
        {
            if (data == null) return Thread.CurrentThread.CurrentCulture;
            if (data.Name == null) return CultureInfo.InvariantCulture;
            return CultureInfo.GetCultureInfo(data.Name);
        }

        public static CultureInfo ReadDataConversionInfo(this CultureInfoData data)
        {
            if (data?.Name == null) return CultureInfo.InvariantCulture;
            return CultureInfo.GetCultureInfo(data.Name);
        }
    }
}
