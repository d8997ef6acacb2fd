/*
 * Presents a filtered query over a COM event log store as a counted, pageable collection of
 * entries. The constructor takes exactly one of a SQL condition provider or view settings and
 * turns it into a query delegate. It runs that query once on a custom paging object from the store
 * and reads the entry count. Later pages come from a stored handler that requests rows from the
 * same paging object and converts the returned unmanaged buffer into managed entries. One specific
 * COM HRESULT is treated as no records, and in that case the count is zero and every page is
 * empty.
 */
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection
{
    internal partial class EventEntriesCollection : IEventEntriesCollection
    {
        /// <summary>
        /// Assigned once in the constructor, either to a handler that returns nothing or to one
        /// bound to the executed paging object.
        /// </summary>
        private readonly EventEntriesCollection.GetPageHandler _getPage;
        private readonly UInt32 _count;

        private readonly EventLogEntryFactory _eventLogEntryFactory;
        private readonly EventEntriesPageFactory _eventEntriesPageFactory;

        public EventEntriesCollection(
            ISqlConditionProvider conditionSql,
            IEventLogViewSettings viewSettings,
            IInProcessComLogStoreProvider logStore,
            EventLogEntryFactory eventLogEntryFactory,
            EventEntriesPageFactory eventEntriesPageFactory)
        {
            {
                // Both sources or neither throws ArgumentException before the store is touched.
                if (conditionSql != null && viewSettings != null)
                {
                    throw new ArgumentException("conditionSql != null && viewSettings != null");
                }
                if (conditionSql == null && viewSettings == null)
                {
                    throw new ArgumentException("conditionSql == null && viewSettings == null");
                }
            }
            _eventEntriesPageFactory = eventEntriesPageFactory;
            _eventLogEntryFactory = eventLogEntryFactory;

            StorePagingExecute queryExecute = null;
            if (conditionSql != null)
            {
                queryExecute = BuildExecuteForConditionSql(conditionSql);
            }
            if (viewSettings != null)
            {
                queryExecute = BuildExecuteForFilterView(viewSettings);
            }

            // The cast throws if the store is not a StoreMainThreaded.
            var storePaging = ((StoreMainThreaded)logStore
                .Store)
                .GetStorePagingCustom();

            bool noRecords = false;
            try
            {
                // The query runs on the same paging object that the count and all later row
                // requests use.
                queryExecute(storePaging);
            }
            catch (System.Runtime.InteropServices.COMException exception) when (exception.HResult == -2147220987)
            {
                // Only this HRESULT switches the collection to empty; any other COM error escapes
                // the constructor.
                noRecords = true;
            }
            if (noRecords)
            {
                _count = 0;
                _getPage = (start, size) => Enumerable.Empty<IEventLogEntry>();
                return;
            }
            // The count is read once here and is never refreshed.
            storePaging.GetEntryCount(out _count);

            // The lambda captures storePaging, so each later page request reuses this executed
            // query.
            _getPage = (startRowIndex, requestRowsCount) =>
            {
                IEnumerable<IEventLogEntry> result = FetchItems(startRowIndex, requestRowsCount, storePaging);
                return result;
            };
        }

        private delegate void StorePagingExecute(IStorePagingCustom storePagingCustom);

        public UInt32 Count => _count;

        internal delegate IEnumerable<IEventLogEntry> GetPageHandler(UInt32 start, UInt32 size);

        /// <summary>
        /// start and size go straight to the handler, and the page factory receives the requested
        /// size, not the number of entries returned.
        /// </summary>
        public IEventEntriesPage GetPage(UInt32 start, UInt32 size)
        {
            IEnumerable<IEventLogEntry> eventEntries = _getPage(start, size);
            return _eventEntriesPageFactory(start, size, eventEntries);
        }

        public IEventEntriesPage GetAll()
        {
            // The generator receives the total count and the page handler, and the resulting page
            // is labelled start 0, size Count.
            IEnumerable<IEventLogEntry> allLogEvents =
                new AllItemsPageGenerator()
                .Generate(_count, _getPage);
            return _eventEntriesPageFactory(0, _count, allLogEvents);
        }

        private StorePagingExecute BuildExecuteForConditionSql(ISqlConditionProvider conditionSql)
        {
            StorePagingExecute StorePagingExecute = storePaging =>
            {
                var where = conditionSql.ToWhereClauseSqlCondition();
                var query = String.Empty;
                // A blank condition leaves the query empty; a condition such as "X=1" becomes "
                // AND (X=1)".
                if (!String.IsNullOrWhiteSpace(where))
                {
                    query = $" AND ({where})";
                }
                System.Diagnostics.Trace.TraceInformation($"finalQuery={query}");
                storePaging
                .ExecuteSqlQuery(0, query);
            };
            return StorePagingExecute;
        }

        private StorePagingExecute BuildExecuteForFilterView(IEventLogViewSettings viewSettings)
        {
            StorePagingExecute queryExecute = storePaging =>
            {
                _LOGFILTER_CUSTOM filterSettings = new _LOGFILTER_CUSTOM();
                // Each bool becomes 0 or 1 through ToFlag; IsStep feeds bAction.
                filterSettings.bError = ToFlag(viewSettings.IsError);
                filterSettings.bSystem = ToFlag(viewSettings.IsSystem);
                filterSettings.bWarning = ToFlag(viewSettings.IsWarning);
                filterSettings.bInformation = ToFlag(viewSettings.IsInformation);
                filterSettings.bAction = ToFlag(viewSettings.IsStep);
                filterSettings.bTask = ToFlag(viewSettings.IsTask);
                filterSettings.bSecurity = ToFlag(viewSettings.IsSecurity);
                filterSettings.bAudit = ToFlag(viewSettings.IsAudit);
                filterSettings.bEvent = ToFlag(viewSettings.IsEvent);
                filterSettings.bTimedMax = ToFlag(viewSettings.IsTimedMaxUsed);
                filterSettings.bTimedMin = ToFlag(viewSettings.IsTimedMinUsed);
                filterSettings.ftTimedMax = ToFileTime(viewSettings.TimedMax);
                filterSettings.ftTimedMin = ToFileTime(viewSettings.TimedMin);
                filterSettings.eidTaskGUID = viewSettings.TaskGUID;
                filterSettings.bFilterOnTask = ToFlag(viewSettings.IsFilterOnTask);
                storePaging
                .ExecuteQuery(
                    0, 
                    filterSettings);
            };
            return queryExecute;
        }

        private IWTYPESLib._FILETIME ToFileTime(DateTime date)
        {
            // MinValue counts as unset and gives a zero FILETIME, since DateTime.ToFileTime throws
            // for dates before 1601.
            if (date == DateTime.MinValue)
            {
                return new IWTYPESLib._FILETIME();
            }
            long lFiletime = date.ToFileTime();
            IWTYPESLib._FILETIME filetime = new IWTYPESLib._FILETIME();
            // Splits the 64-bit value into halves; for example, 0x01D0000080000000 gives low
            // 0x80000000 and high 0x01D00000.
            long lowDate = lFiletime & 0xFFFFFFFF;
            long hightDate = lFiletime >> 32;
            filetime.dwLowDateTime = (UInt32)lowDate;
            filetime.dwHighDateTime = (UInt32)hightDate;
            return filetime;
        }

        private IEnumerable<IEventLogEntry> FetchItems(
            uint startRowIndex,
            uint requestRowsCount,
            IStorePagingCustom storePaging
            )
        {

            var result = Enumerable.Empty<IEventLogEntry>();
            try
            {
                IntPtr pRequestedEvents = IntPtr.Zero;
                // actualRowsCount, not requestRowsCount, bounds the conversion of the returned
                // buffer.
                storePaging
                    .RequestRows(startRowIndex, requestRowsCount, out uint actualRowsCount, ref pRequestedEvents);
                try
                {
                    // The finally block frees the COM-allocated buffer whether or not the
                    // conversion throws.
                    result = ConvertToManagedEntries(pRequestedEvents, actualRowsCount);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(pRequestedEvents);

                }
            }
            catch (System.Runtime.InteropServices.COMException exception) when (exception.HResult == -2147220987)
            {
            }
            // When the same HRESULT occurs here, the result is an empty page rather than an error.
            return result;
        }

        internal static int ToFlag(bool value)
        {
            if (!value)
            {
                return 0;
            }
            return 1;
        }
    }
}
