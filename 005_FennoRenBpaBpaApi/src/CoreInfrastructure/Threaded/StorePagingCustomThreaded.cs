/*
 * Wraps an IStorePagingCustom so that each query, count and row request goes through RunVoid on
 * the shared ComThreadScheduler, the same way StoreMainThreaded handles the main store.
 */
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.FromDomain.EventLog.EventEntriesCollection;

namespace FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded
{
	class StorePagingCustomThreaded : ThreadedBase<IStorePagingCustom>, IStorePagingCustom
	{
		public StorePagingCustomThreaded(IStorePagingCustom inner, ComThreadScheduler scheduler) : base(inner, scheduler)
		{
		}

		public void CleanupCache(uint dwReserved1)
		{
			this.RunVoid(() => this.Inner.CleanupCache(dwReserved1));
		}

		public void ExecuteQuery(int bRootLevelOnly, _LOGFILTER_CUSTOM LogFilter)
		{
			this.RunVoid(() => this.Inner.ExecuteQuery(bRootLevelOnly, LogFilter));
		}

		public void ExecuteSqlQuery(int bRootLevelOnly, string queryWherePart)
		{
			this.RunVoid(() => this.Inner.ExecuteSqlQuery(bRootLevelOnly, queryWherePart));
		}

		public void GetEntryCount(out uint lpdwEntries)
		{
			var lpdwEntriesOut = 0u;
			this.RunVoid(() => this.Inner.GetEntryCount(out lpdwEntriesOut));
			lpdwEntries = lpdwEntriesOut;
		}

		/// <summary>
		/// pprgEntries is both input and output: its current value is copied into a local and
		/// passed by ref in the scheduled call, then the possibly replaced pointer is copied back
		/// along with the returned entry count.
		/// </summary>
		public void RequestRows(uint dwStartRow, uint dwRequestRows, out uint lpdwEntries, [In] [Out] ref System.IntPtr pprgEntries)
		{
			var lpdwEntriesOut = 0u;
			var pprgEntriesRef = pprgEntries;
			this.RunVoid(() => this.Inner.RequestRows(dwStartRow, dwRequestRows, out lpdwEntriesOut, ref pprgEntriesRef));
			lpdwEntries = lpdwEntriesOut;
			pprgEntries = pprgEntriesRef;
		}
	}
}
