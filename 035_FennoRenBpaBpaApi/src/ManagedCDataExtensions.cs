using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// This static class, through C# extentions, allows easier handling of IEntryChunksSet chunk based data.
    /// </summary>
    public static class ManagedCDataExtensions
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            [MarshalAs(UnmanagedType.U2)]
            public short Year;
            [MarshalAs(UnmanagedType.U2)]
            public short Month;
            [MarshalAs(UnmanagedType.U2)]
            public short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            public short Day;
            [MarshalAs(UnmanagedType.U2)]
            public short Hour;
            [MarshalAs(UnmanagedType.U2)]
            public short Minute;
            [MarshalAs(UnmanagedType.U2)]
            public short Second;
            [MarshalAs(UnmanagedType.U2)]
            public short Milliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FileTimeToSystemTime([In] ref System.Runtime.InteropServices.ComTypes.FILETIME lpFileTime,
            out SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Returns the local time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime GetLocalFileTimeChunk(this IEntryChunksSet managedCData,
            int chunkId)
        {
            return GetFileTimeChunk(managedCData, chunkId, DateTimeKind.Local);
        }

        /// <summary>
        /// Returns the utc time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime GetUtcFileTimeChunk(this IEntryChunksSet managedCData,
            int chunkId)
        {
            return GetFileTimeChunk(managedCData, chunkId, DateTimeKind.Utc);
        }

        /// <summary>
        /// Returns the time for a given chunk name, where the chunk should contain a FileTime struct.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="kind">The kind.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime GetFileTimeChunk(this IEntryChunksSet managedCData,
            int chunkId, DateTimeKind kind)
        {
            byte[] timeArray = managedCData.GetChunk(chunkId);

            IntPtr ptTime = Marshal.AllocHGlobal(timeArray.Length);
            try
            {
                Marshal.Copy(timeArray, 0, ptTime, timeArray.Length);

                System.Runtime.InteropServices.ComTypes.FILETIME ftime =
                (System.Runtime.InteropServices.ComTypes.FILETIME)Marshal.PtrToStructure(ptTime, typeof(System.Runtime.InteropServices.ComTypes.FILETIME));

                SYSTEMTIME systemTime;
                FileTimeToSystemTime(ref ftime, out systemTime);

                var time = new DateTime(systemTime.Year, systemTime.Month, systemTime.Day,
                    systemTime.Hour, systemTime.Minute, systemTime.Second, systemTime.Milliseconds,
                    kind == DateTimeKind.Local ? DateTimeKind.Utc : kind);
                if (kind == DateTimeKind.Local)
                    time = time.ToLocalTime();

                return time;
            }
            finally
            {
                Marshal.FreeHGlobal(ptTime);
            }
        }

        /// <summary>
        /// Adds a given FileTime chunk that contains time, determined by a given DateTime. Creates a new
        /// chunk or replaces an existing one.
        /// </summary>
        /// <typeparam name="T">A type the implements IEntryChunksSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="time">The DateTime that represents the time.</param>
        /// <returns>A T instance, usually used as a fluent interface.</returns>
        public static T AddFileTimeChunk<T>(this T managedCData,
            int chunkId, DateTime time) where T : IEntryChunksSet
        {
            long filetime = time.ToFileTime();
            byte[] timeArray = BitConverter.GetBytes(filetime);

            managedCData.AddChunk(chunkId, timeArray, false);
            return managedCData;
        }

        /// <summary>
        /// Returns a BOOL value from a given chunk name, where the chunk contains a DWORD value(0 == false).
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A bool (if the chunk doesn't exsist the default value if false).</returns>
        public static bool GetBOOLChunk(this IEntryChunksSet managedCData, int chunkId)
        {
            return Convert.ToBoolean(GetDWORDChunk(managedCData, chunkId));
        }

        /// <summary>
        /// Returns a string from a given chunk.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A string instance (empty if the chunk doesn't exsist).</returns>
        public static string GetTextChunk(this IEntryChunksSet managedCData, int chunkId)
        {
            byte[] byteText = managedCData.GetChunk(chunkId);

            if (byteText == null)
                return string.Empty;

            return Encoding.Default.GetString(byteText);
        }

        /// <summary>
        /// Returns a UTF8 encoded string from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A string instance (empty if the chunk doesn't exsist).</returns>
        public static string GetUtf8Chunk(this IEntryChunksSet managedCData, int chunkId)
        {
            byte[] byteText = managedCData.GetChunk(chunkId);

            if (byteText == null)
                return string.Empty;

            return Encoding.UTF8.GetString(byteText);
        }

        /// <summary>
        /// Returns a signed interger value from a given chunk name, asusming the value was stored as a DWORD.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>An int instance.</returns>
        public static int GetDWORDChunk(this IEntryChunksSet managedCData, int chunkId)
        {
            byte[] byteText = managedCData.GetChunk(chunkId);

            if (byteText != null)
                return BitConverter.ToInt32(byteText, 0);
            else
                return 0;
        }

        /// <summary>
        /// Returns a signed interger value from a given chunk name, asusming the value was stored as a DWORD.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="defaultValue">The default value for case when the chunk does not exist.</param>
        /// <returns>An int instance.</returns>
        public static int GetDWORDChunk(this IEntryChunksSet managedCData, int chunkId, int defaultValue)
        {
            if (!managedCData.IsChunkPresent(chunkId))
                return defaultValue;

            return managedCData.GetDWORDChunk(chunkId);
        }

        /// <summary>
        /// Returns a Guid instance from a given chunk name.
        /// </summary>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <returns>A Guid instance (Guid.Empty if the chunk doesn't exsist).</returns>
        public static Guid GetGuidChunk(this IEntryChunksSet managedCData, int chunkId)
        {
            byte[] byteText = managedCData.GetChunk(chunkId);

            if (byteText == null)
                return Guid.Empty;

            return new Guid(byteText);
        }

        /// <summary>
        /// Adds a UTF8 encoded string chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddUtf8Chunk<T>(this T managedCData, int chunkId, string value)
            where T : IEntryChunksSet
        {
            managedCData.AddChunk(chunkId, Encoding.UTF8.GetBytes(value), false);
            return managedCData;
        }

        /// <summary>
        /// Adds a text chunk to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddTextChunk<T>(this T managedCData, int chunkId, string value)
            where T : IEntryChunksSet
        {
            managedCData.AddChunk(chunkId, Encoding.Default.GetBytes(value), false);
            return managedCData;
        }

        /// <summary>
        /// Adds a DWORD chunk (a signed int) to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <param name="keepAlignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>A T instance.</returns>
        public static T AddDWORDChunk<T>(this T managedCData, int chunkId, int value, bool keepAlignment = false)
            where T : IEntryChunksSet
        {
            managedCData.AddChunk(chunkId, BitConverter.GetBytes(value), keepAlignment);
            return managedCData;
        }

        /// <summary>
        /// Adds a bool chunk (stored as 0 for false, 1 for true) to a given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddBOOLChunk<T>(this T managedCData, int chunkId, bool value)
            where T : IEntryChunksSet
        {
            managedCData.AddDWORDChunk(chunkId, Convert.ToInt32(value));
            return managedCData;
        }

        /// <summary>
        /// Adds a GUID chunk to the IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <returns>A T instance.</returns>
        public static T AddGuidChunk<T>(this T managedCData, int chunkId, Guid value)
            where T : IEntryChunksSet
        {
            managedCData.AddChunk(chunkId, value.ToByteArray(), false);
            return managedCData;
        }

        /// <summary>
        /// Appends a zero(0) to the end of the chunk and adds this to given IEntryChunkset.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="value">The value.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>A T instance.</returns>
        public static T AddStreamChunk<T>(this T managedCData, int chunkId,
            byte[] value, bool keepAllignment = false) where T : IEntryChunksSet
        {
            managedCData.AddChunk(chunkId, value.Concat(new byte[] { 0 }).ToArray(), keepAllignment);
            return managedCData;
        }

        /// <summary>
        /// Extracts a AddStreamChunk, removing the trailing zero(0) from the response.
        /// </summary>
        /// <typeparam name="T">A typeparam that implements IEntryChunkSet.</typeparam>
        /// <param name="managedCData">The managed c data.</param>
        /// <param name="chunkId">The chunk id.</param>
        /// <param name="keepAllignment">
        /// This parameter is not relevant for versions 2.18.107 and later; Indicates whether to store
        /// chunk in 8 byte aligment (default value is false).</param>
        /// <returns>An array of bytes.</returns>
        public static byte[] GetStreamChunk<T>(this T managedCData, int chunkId, bool keepAllignment = false)
            where T : IEntryChunksSet
        {
            byte[] dataWithTrailingZero = managedCData.GetChunk(chunkId);
            if (null == dataWithTrailingZero)
                return null;

            if (0 == dataWithTrailingZero.Length)
                return new byte[0];

            byte[] data = dataWithTrailingZero.Take((int)(dataWithTrailingZero.Length - 1)).ToArray();
            return data;
        }
    }
}
