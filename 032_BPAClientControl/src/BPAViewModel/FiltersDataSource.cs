/*
 * Stores filter settings text in two per-user registry keys, one for task filters and one for
 * global filters, with Save and Load choosing the key from a bool. Each key also holds an
 * IsPersisted flag, which the Set methods flip by reading the current value and writing its
 * opposite. Clear removes the stored settings from each key whose flag is false, so only persisted
 * filters outlast it. The Reset methods delete a whole key, flag included. The reads open keys
 * with CreateSubKey, so a missing key is created instead of failing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace BPAClientControl.BPAViewModel
{
    public class FiltersDataSource
    {
        /// <summary>
        /// Value name, under either key, that holds the saved settings string.
        /// </summary>
        const string filterSettings = "FilterSettings";
        const string TaskColumnSortSettingsKey = @"SOFTWARE\FennoRen\BPAPlatform\ClientEventLogFilterSettings\Task";
        const string GlobalColumnSortSettingsKey = @"SOFTWARE\FennoRen\BPAPlatform\ClientEventLogFilterSettings\Global";

        /// <summary>
        /// Toggles the flag: true becomes false, and false or absent becomes true.
        /// </summary>
        public void SetTaskLogPersisted()
        {
            using (var subKey = Registry.CurrentUser.CreateSubKey(TaskColumnSortSettingsKey, true))
            {
                var value = IsTaskPersisted();
                subKey.SetValue("IsPersisted", !value);
            }
        }
        public void SetGlobalLogPersisted()
        {
            using (var subKey = Registry.CurrentUser.CreateSubKey(GlobalColumnSortSettingsKey, true))
            {
                var value = IsGlobalPersisted();
                subKey.SetValue("IsPersisted", !value);
            }
        }

        public bool IsTaskPersisted()
        {
            using (var subKey = Registry.CurrentUser.CreateSubKey(TaskColumnSortSettingsKey, true))
            {
                // An absent value defaults to false; a stored value is turned into text and
                // parsed, so it must read as True or False.
                return bool.Parse(subKey.GetValue("IsPersisted", false).ToString());
            }
        }
        public bool IsGlobalPersisted()
        {
            using (var subKey = Registry.CurrentUser.CreateSubKey(GlobalColumnSortSettingsKey, true))
            {
                return bool.Parse(subKey.GetValue("IsPersisted", false).ToString());
            }
        }


        /// <summary>
        /// Overwrites any earlier settings stored under the chosen key.
        /// </summary>
        public void Save(string settings, bool isTaskSetting)
        {
            var subKey = GlobalColumnSortSettingsKey;
            if (isTaskSetting) subKey = TaskColumnSortSettingsKey;

            using (var key = Registry.CurrentUser.CreateSubKey(subKey, true))
            {
                key.SetValue(filterSettings, settings);
            }
        }

        public string Load(bool isTaskSetting)
        {
            var subKey = GlobalColumnSortSettingsKey;
            if (isTaskSetting) subKey = TaskColumnSortSettingsKey;

            // Both a missing value and any exception while opening or reading yield an empty
            // string, so callers cannot tell them apart.
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(subKey, true))
                {
                    return (string)key.GetValue(filterSettings, string.Empty);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void ResetTask()
        {
            // Removing the key also drops its IsPersisted flag, so it reads as false afterwards;
            // the true argument makes DeleteSubKey throw when the key is absent.
            Registry.CurrentUser.DeleteSubKey(TaskColumnSortSettingsKey, true);
        }

        public void ResetClient()
        {
            Registry.CurrentUser.DeleteSubKey(GlobalColumnSortSettingsKey, true);
        }

        public void Clear()
        {
            //Check if task filter is persisted, if not delete
            if (!this.IsTaskPersisted())
            {
                using (RegistryKey colSortKey = Registry.CurrentUser.OpenSubKey(TaskColumnSortSettingsKey, true))
                {
                    // Passing false means no exception when no settings value is stored.
                    colSortKey.DeleteValue(filterSettings, false);
                }
            }

            //Check if client filter is persisted, if not delete
            if (!this.IsGlobalPersisted())
            {
                using (RegistryKey colSortKey = Registry.CurrentUser.OpenSubKey(GlobalColumnSortSettingsKey, true))
                {
                    colSortKey.DeleteValue(filterSettings, false);
                }
            }
        }
    }
}
