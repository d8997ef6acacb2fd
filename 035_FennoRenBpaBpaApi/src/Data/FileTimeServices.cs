using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Data
{
    /// <summary>
    /// A zero file time means "not set" and gives null; any other is turned into local time.
    /// </summary>
    internal class FileTimeServices : IFileTimeServices
    {
        public DateTime? ToDateTime(FILETIME fileTime)
        {
            var ticks = ((long)(uint)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
            if (ticks == 0)
            {
                return null;
            }
            return DateTime.FromFileTime(ticks);
        }
    }
}
