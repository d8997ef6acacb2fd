/*
 * Keeps a task's excluded national holiday categories as a list of strings, stored in the task
 * chunk set as NATIONAL_HOLIDAY_SEL_CATEGORY_DOMAIN structures plus a separate count. Each
 * enumeration deserializes the current bytes again through RestoreCategories. Add and Remove load
 * the whole list, change it in memory and write the whole list back through SaveCategories. The
 * chunk set is fetched through the delegate at each access rather than held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi
{
    internal class ExcludedNationalHolidays : IExcludedNationalHolidays
    {
        private readonly Func<ITaskChunksSet> _getTaskChunksSet;
        private readonly IByteConvertionService _byteConvertionService;

        public ExcludedNationalHolidays(Func<ITaskChunksSet> getTaskChunksSet, IByteConvertionService byteConvertionService)
        {
            _getTaskChunksSet = getTaskChunksSet;
            _byteConvertionService = byteConvertionService;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return RestoreCategories().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Comparison is exact and case-sensitive. If the string is already present, nothing is
        /// written and false is returned; otherwise it is appended at the end and the full list is
        /// saved.
        /// </summary>
        public bool Add(string category)
        {
            var categories = this.ToList();
            if (!categories.Any(c => c == category))
            {
                categories.Add(category);
                SaveCategories(categories);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every equal entry is dropped, so stored duplicates go together. A change in count shows
        /// whether anything matched, and only then is the list saved.
        /// </summary>
        public bool Remove(string category)
        {
            var categories = this.ToList();
            var newCategories = categories.Where(c => c != category).ToList();
            if (categories.Count != newCategories.Count)
            {
                SaveCategories(newCategories);
                return true;
            }
            return false;
        }

        private void SaveCategories(IEnumerable<string> categories)
        {
            var structures = categories.Select(categoryName => new NATIONAL_HOLIDAY_SEL_CATEGORY_DOMAIN {szCategory = categoryName});
            // Count and bytes are written separately from the same lazy query, which is enumerated
            // once for each.
            _getTaskChunksSet().ExcludedNationalHolidaysNumber = structures.Count();
            _getTaskChunksSet().ExcludedNationalHolidays = _byteConvertionService.StructuresToByteArray(structures);
        }

        private IEnumerable<string> RestoreCategories()
        {
            var byteData = _getTaskChunksSet().ExcludedNationalHolidays;
            var categories = _byteConvertionService.ByteArrayToStructures<NATIONAL_HOLIDAY_SEL_CATEGORY_DOMAIN>(byteData)
			                                       .Select(s => s.szCategory)
			                                       .ToList();
            return categories;
        }
    }
}
