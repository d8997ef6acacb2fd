/*
 * Keeps an editable list of national holidays loaded from server option chunks and can write the
 * current list back in the same packed layout. The constructor reads a record count from the
 * "NHNM" DWORD chunk and a byte block from "NHDT", where each record takes 272 bytes: 128 for the
 * description, 128 for the category and 16 for date fields. Strings are decoded as UTF-8 with
 * trailing nulls trimmed, and each record is turned into a holiday by the injected factory, which
 * Add(string, string, DateTime) also uses. The list members change only the in-memory list;
 * ToChunkSet builds a new chunk set from that list using each holiday's ToByteArray.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FennoRen.Bpa.BpaApi.Internals.BpaServer.Interface.Common;
using FennoRen.Bpa.BpaApi.Scopes.ServerOptions;

namespace FennoRen.Bpa.BpaApi
{
    internal class HolidaysSettings : IHolidaysSettingsInternal
    {

        private readonly IEntryChunksSet _cdata;
        private readonly List<INationalHoliday> _holidays;
        /// <summary>
        /// Creates every holiday this class builds itself, both when loading chunks and in the
        /// three-argument Add.
        /// </summary>
        private readonly CreateNationalHolidayDelegate _nationalHolidayFactory;

        public HolidaysSettings(ServerOptionsDataProvider data, CreateNationalHolidayDelegate nationalHolidayFactory)
        {
            _cdata = data.ServerOptionsData;
            _nationalHolidayFactory = nationalHolidayFactory;
            _holidays = new List<INationalHoliday>();
            // A count of zero or below skips the loop, so "NHDT" is read only when at least one
            // record is declared.
            var count = _cdata.GetDWORDChunk("NHNM");
            if (count > 0)
            {
                var holidaysData = _cdata.GetChunk("NHDT");
                for (int i = 0; i < count; i++)
                {
                    var descArr = new byte[128];
                    var catArr = new byte[128];
                    var dateArr = new byte[16];
                    // Record i starts at i * 272 (i * 128 * 2 + i * 16); for i = 2 the description
                    // starts at 544, the category at 672 and the date at 800.
                    Array.Copy(holidaysData, i * 128 * 2 + i * 16, descArr, 0, 128);
                    Array.Copy(holidaysData, i * 128 * 2 + 128 + i * 16, catArr, 0, 128);
                    Array.Copy(holidaysData, i * 128 * 2 + 256 + i * 16, dateArr, 0, 16);
                    // Each field is decoded from all 128 bytes and only the trailing null padding
                    // is removed.
                    _holidays.Add(_nationalHolidayFactory(Encoding.UTF8.GetString(descArr).TrimEnd((char)0),
                        Encoding.UTF8.GetString(catArr).TrimEnd((char)0),
                        BytesToDateTime(dateArr)));
                }
            }
        }

        #region API properties and methods

        public int Count => _holidays.Count;
        public bool IsReadOnly => false;

        public INationalHoliday this[int index]
        {
            get => _holidays[index];
            // Replaces the list entry in place; an index outside the list throws from List<T>.
            set => _holidays[index] = value;
        }

        /// <summary>
        /// Reads eight 16-bit fields at even offsets from a 16-byte record, using BitConverter with
        /// the machine's byte order, and skips the field at offset 4. The DateTime constructor
        /// throws if a field is out of range, for example a month of 0.
        /// </summary>
        private DateTime BytesToDateTime(byte[] bytes)
        {
            var year = BitConverter.ToInt16(bytes, 0);
            var month = BitConverter.ToInt16(bytes, 2);
            //dayOfWeek is omitted - we read the correct value from the Date field.
            var day = BitConverter.ToInt16(bytes, 6);
            var hour = BitConverter.ToInt16(bytes, 8);
            var minute = BitConverter.ToInt16(bytes, 10);
            var second = BitConverter.ToInt16(bytes, 12);
            var millisecond = BitConverter.ToInt16(bytes, 14);
            return new DateTime(year, month, day, hour, minute, second, millisecond);
        }

        #endregion

        #region IHolidaysSettingsInternal imlementation

        IEntryChunksSet IHolidaysSettingsInternal.ToChunkSet()
        {
            // With an empty list the returned set holds neither "NHNM" nor "NHDT", so an empty
            // list is saved as no chunks at all.
            IEntryChunksSet settings = new ManagedCData();
            if (_holidays.Count > 0)
            {
                settings.AddDWORDChunk("NHNM", _holidays.Count);
                // The buffer holds 272 bytes per holiday; three holidays give 816 bytes.
                var data = new byte[_holidays.Count * 128 * 2 + _holidays.Count * 16];
                for (int i = 0; i < _holidays.Count; i++)
                {
                    // ToByteArray must return at least 272 bytes, since the copy below always
                    // takes 256 + 16 bytes from it.
                    var holiday = _holidays[i].ToByteArray();
                    // Each holiday is written to the slot at its list position, so a holiday added
                    // twice fills both slots.
                    Array.Copy(holiday, 0, data, i * 128 * 2 + i * 16, 128 * 2 + 16);
                }
                settings.AddChunk("NHDT", data);
            }
            return settings;
        }

        #endregion

        #region IEnumerable, IList, ICollection impl

        public IEnumerator<INationalHoliday> GetEnumerator()
        {
            return _holidays.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(INationalHoliday item)
        {
            return _holidays.IndexOf(item);
        }

        public void Insert(int index, INationalHoliday item)
        {
            _holidays.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _holidays.RemoveAt(index);
        }
        public bool Remove(INationalHoliday item)
        {
            return _holidays.Remove(item);
        }

        public void Add(INationalHoliday item)
        {
            _holidays.Add(item);
        }

        /// <summary>
        /// Builds the holiday through the same factory used when loading, then appends it.
        /// </summary>
        public void Add(string description, string category, DateTime date)
        {
            _holidays.Add(_nationalHolidayFactory(description, category, date));
        }

        public void Clear()
        {
            _holidays.Clear();
        }

        public bool Contains(INationalHoliday item)
        {
            return _holidays.Contains(item);
        }

        public void CopyTo(INationalHoliday[] array, int arrayIndex)
        {
            _holidays.CopyTo(array, arrayIndex);
        }

        #endregion

        /// <summary>
        /// Writes each holiday's own text followed by a newline; an empty list gives an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            string holidays = string.Empty;
            foreach (var holiday in _holidays)
            {
                holidays += $"{holiday}";
                holidays += "\n";
            }
            return holidays;
        }
    }
}
