using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    /// Describes a container with holidays (e.g. list of public holidays)
    /// </summary>
    public interface IExcludedNationalHolidays : IEnumerable<string>
    {
        /// <summary>
        /// Adds a given holiday. The name of the holiday (category) must be unique.
        /// </summary>
        /// <returns>True on success.</returns>
        bool Add(string category);

        /// <summary>
        /// Removes a holiday of the list
        /// </summary>
        /// <param name="category">Holiday name</param>
        /// <returns>True on Success</returns>
        bool Remove(string category);
    }
}
