/*
 * Parses a bracketed text format into SystemNationalHoliday records, yielding them lazily from a
 * StreamReader. Each public Read call builds a fresh HolidaysReaderImpl, whose iterator walks the
 * lines through a four-state machine. The file must open with a [Holidays] header, whose body is
 * skipped. Then come groups: each [Title] line becomes the Name of every dated entry under it, and
 * a blank line closes the header or the current group. A malformed header, title or entry throws
 * InvalidDataException during enumeration, not when Read is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BPAClientServices.Model;

namespace BPAClientServices.Helpers
{
    public class HolidaysReader
    {
        private class HolidaysReaderImpl
        {
            private readonly StreamReader sr;
            private State state = State.None;
            private string title = string.Empty;

            public HolidaysReaderImpl(StreamReader sr)
            {
                this.sr = sr;
                this.resetTitle();
            }

            public IEnumerable<SystemNationalHoliday> Read()
            {
                while (true)
                {
                    // Lines are trimmed, so whitespace-only lines count as blank; null means end
                    // of stream and ends the sequence.
                    string line = sr.ReadLine()?.Trim();
                    if (line == null)
                        yield break;

                    if (line == string.Empty)
                    {
                        switch (this.state)
                        {
                            case State.None:
                                break;
                            case State.Header:
                                this.switchState(State.Document);
                                break;
                            case State.Document:
                                break;
                            case State.Group:
                                this.switchState(State.Document);
                                break;
                        }

                        continue;
                    }

                    switch (this.state)
                    {
                        case State.None:
                            this.readHeader(line);
                            break;
                        // Any non-empty line after the header and before the first blank line is
                        // ignored.
                        case State.Header:
                            break;
                        case State.Document:
                            this.readGroup(line);
                            break;
                        case State.Group:
                            // Entries are yielded one at a time, so a malformed line throws only
                            // after earlier holidays were already handed out.
                            yield return this.readEntry(line);
                            break;
                    }
                }
            }

            private SystemNationalHoliday readEntry(string line)
            {
                // Splitting on the first space only keeps spaces in the description: "25-12-2024
                // Christmas Day" gives "25-12-2024" and "Christmas Day"; a line with no space is
                // rejected.
                string[] da = line.Split(new char[] { ' ' }, 2);
                if (da.Length != 2)
                    throw new InvalidDataException();

                string[] dmy = da[0].Split(new char[] { '-' });
                if (dmy.Length != 3)
                    throw new InvalidDataException();

                if (!Int32.TryParse(dmy[0], out int day))
                    throw new InvalidDataException();

                if (!Int32.TryParse(dmy[1], out int month))
                    throw new InvalidDataException();

                if (!Int32.TryParse(dmy[2], out int year))
                    throw new InvalidDataException();

                // Fields are day-month-year, so the example above becomes midnight UTC on 25
                // December 2024; out-of-range values such as 31-02-2024 make this constructor
                // throw ArgumentOutOfRangeException rather than InvalidDataException.
                DateTime date = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);

                return new SystemNationalHoliday()
                {
                    Date = date,
                    Name = this.title,
                    Description = da[1]
                };
            }

            private void switchState(State next)
            {
                // Leaving a section clears the title; the next group header sets it again before
                // any entry is read.
                resetTitle();
                state = next;
            }

            private void readGroup(string line)
            {
                this.readTitle(line);
                state = State.Group;
            }

            private void readHeader(string line)
            {
                this.readTitle(line);

                if (this.title != "Holidays")
                    throw new InvalidDataException();

                state = State.Header;
            }

            private void resetTitle()
            {
                this.title = string.Empty;
            }

            private void readTitle(string line)
            {
                if (!line.StartsWith("[") || (!line.EndsWith("]")))
                {
                    resetTitle();
                    throw new InvalidDataException();
                }

                // Strips the brackets: "[Holidays]" gives "Holidays", and "[]" gives an empty
                // title.
                this.title = line.Substring(1, line.Length - 2);
            }
        }

        /// <summary>
        /// Nothing is read until the result is enumerated; enumerating the same result again shares
        /// this one state machine and continues from the stream's current position.
        /// </summary>
        public IEnumerable<SystemNationalHoliday> Read(StreamReader sr)
        {
            var reader = new HolidaysReaderImpl(sr);
            return reader.Read();
        }

        private enum State
        {
            None,
            Header,
            Document,
            Group
        }
    }

}
