/*
 * Defines a three-value log event type enum, a generic interface exposing a struct-typed code, and
 * an IUnknown-based COM interface for paging stored log entries, with methods to run a query from
 * a filter record or an SQL where part, read the entry count, request a range of rows and clean up
 * a cache.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    using System;
    using System.Runtime.InteropServices.ComTypes;

    enum LogEventTypeEnum
    {
        Information,
        Warning,
        Error
    }

    interface ICodeProvider<TCode> where TCode : struct
    {
        TCode Code { get; }
    }

    [Guid("EBBDF6B7-0C10-4738-946D-AC5808FB5428")]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IStorePagingCustom
    {
        void ExecuteQuery([In] Int32 bRootLevelOnly, [In] _LOGFILTER_CUSTOM logFilter);
        void GetEntryCount([Out] out UInt32 lpdwEntries);
        void RequestRows([In] UInt32 dwStartRow, [In] UInt32 dwRequestRows, out UInt32 lpdwEntries, [In][Out] ref IntPtr pprgEntries);
        void CleanupCache([In] UInt32 dwReserved1);
        void ExecuteSqlQuery([In] Int32 bRootLevelOnly, [In][MarshalAs(UnmanagedType.BStr)] string queryWherePart);
    }
}
