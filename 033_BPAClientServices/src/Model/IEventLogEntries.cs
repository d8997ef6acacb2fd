namespace BPAClientServices.Model
{
	using System;

	using Syncfusion.Data;
	using Syncfusion.UI.Xaml.Grid;
  using System.Collections.Generic;

	public interface IEventLogEntries
	{
		bool IsBusy { get; set; }
		/// <summary>
		/// Source the grid pages from as rows are needed.
		/// </summary>
		IncrementalList<EventLogEntry> IncrementalItemsSource { get; set; }
    /// <summary>
    /// caller can set this to the task's log to control enumeration by model only.
    /// </summary>
    Guid? TaskLoggingGuid { get; set; }

    /// <summary>
    /// save windows CSV of header and visible rows.
    /// </summary>
    /// <param name="fileName">path</param>
		void SaveCsv(string fileName);

    /// <param name="filters">a dict of list of filter predicates</param>
    void SetFilter(Dictionary<string, List<FilterPredicate>> filters);

		/// <summary>
		/// Must be called before the entries are read.
		/// </summary>
		void Init();

		/// <summary>
		/// Builds a guid from a 32-bit id.
		/// </summary>
		Guid GuidConverter(UInt32 id);
	}
}
