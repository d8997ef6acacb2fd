/*
 * Splits a total number of event log entries into pages that run backwards from the newest end.
 * GetPage maps an entry offset i, counted from the end, and a page size chunk to a start index and
 * a count.
 */
using System;

namespace BPAClientServices
{
    public struct EventLogPage
    {
        public EventLogPage(uint start, uint count)
        {
            Start = start;
            Count = count;
        }

        public uint Start { get; }
        public uint Count { get; }
    }

    public struct EventLogPages
    {
        public EventLogPages(uint total)
        {
            Total = total;
        }

        public uint Total { get; }

        public EventLogPage GetPage(uint i, uint chunk)
        {
            if (i >= Total)
            {
                throw new ArgumentOutOfRangeException(nameof(i));
            }

            uint start, count;
            // Example with Total 100 and chunk 30: i 0 gives start 70, count 30. i 90 gives start
            // 0, count 10, because a full page would run past index 0.
            if (i + chunk < Total)
            {
                start = Total - i - chunk;
                count = chunk;
            }
            else
            {
                start = 0;
                count = Total - i;
            }

            return new EventLogPage(start, count);
        }
    }
}
