/*
 * Holds one holiday's description, category and date and packs them into the 272-byte record that
 * HolidaysSettings reads back: 128 description bytes, 128 category bytes and 16 date bytes.
 */
using System;
using System.Text;

namespace FennoRen.Bpa.BpaApi
{
    internal class NationalHoliday : INationalHoliday
    {

        public NationalHoliday(string description, string category, DateTime date)
        {
            Description = description;
            Category = category;
            Date = date;
        }
        #region National holiday interface impl
        public string Description { get; set; }

        public string Category { get; set; }

        public DateTime Date { get; set; }
        /// <summary>
        /// Writes eight 16-bit fields in the order year, month, day of week, day, hour, minute,
        /// second and millisecond. The day of week is stored as DayOfWeek's number, with Sunday as
        /// 0.
        /// </summary>
        private byte[] DateTimeToBytes(DateTime date)
        {
            var bytes = new byte[16];
            Array.Copy(BitConverter.GetBytes((short)date.Year), 0, bytes, 0, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Month), 0, bytes, 2, 2);
            Array.Copy(BitConverter.GetBytes((short)date.DayOfWeek), 0, bytes, 4, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Day), 0, bytes, 6, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Hour), 0, bytes, 8, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Minute), 0, bytes, 10, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Second), 0, bytes, 12, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Millisecond), 0, bytes, 14, 2);
            return bytes;
        }
        public byte[] ToByteArray()
        {
            var arr = new byte[272];
            // Padding happens before encoding, so the encoded text is always at least 128 bytes
            // and only the first 128 are kept; multi-byte characters or text over 128 characters
            // get cut. A null Description throws here.
            Array.Copy(Encoding.UTF8.GetBytes(Description.PadRight(128, '\0')) , 0, arr, 0, 128);
            Array.Copy(Encoding.UTF8.GetBytes(Category.PadRight(128, '\0')), 0, arr, 128, 128);
            Array.Copy(DateTimeToBytes(Date), 0, arr, 256, 16);
            return arr;
        }

        #endregion

        public override string ToString()
        {
            return $"\nDate: {Date} \nCategory: {Category.TrimEnd((char)0)} \nDescription: {Description.TrimEnd((char)0)}";
        }
    }
}
