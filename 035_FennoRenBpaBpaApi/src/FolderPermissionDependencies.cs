/*
 * Applies the rules that tie folder permission flags together after one flag changes, using a name
 * list and a setter supplied by the owner.
 */
using System;
using System.Collections.Generic;

namespace FennoRen.Bpa.BpaApi {
    internal class FolderPermissionDependencies : IFolderPermissionDependencies {
        readonly Func<IEnumerable<string>> _allPropertyNames;
        readonly Action<string, bool> _setProperty;

        public FolderPermissionDependencies(Func<IEnumerable<string>> allPropertyNames, Action<string, bool> setProperty) {
            _allPropertyNames = allPropertyNames;
            _setProperty = setProperty;
        }


        /// <summary>
        /// Clearing IsVisible clears every other flag, while clearing any other flag changes
        /// nothing else. Setting IsFullControl sets every other flag. Setting any other flag sets
        /// IsVisible; in addition, CanEditOwn adds CanRead, CanEditAll adds CanRead and CanEditOwn,
        /// and CanDeleteAll adds CanDeleteOwn.
        /// </summary>
        public void NotifyPermissionChanged(string propertyName, bool value) {
            if (false == value) {
                if ("IsVisible" == propertyName)
                    ForAllPropertiesExceptSetValue(propertyName, false);
                return;
            }

            if ("IsFullControl" == propertyName) {
                ForAllPropertiesExceptSetValue(propertyName, true);
                return;
            }

            _setProperty("IsVisible", true);
            switch (propertyName) {
                case "CanEditOwn": {
                    _setProperty("CanRead", true);
                    break;
                }
                case "CanEditAll": {
                    _setProperty("CanRead", true);
                    _setProperty("CanEditOwn", true);
                    break;
                }
                case "CanDeleteAll": {
                    _setProperty("CanDeleteOwn", true);
                    break;
                }
            }
        }


        /// <summary>
        /// The name list is fetched anew on each call, and only the named flag is skipped.
        /// </summary>
        void ForAllPropertiesExceptSetValue(string exceptName, bool value) {
            foreach (var name in _allPropertyNames()) {
                if (name == exceptName)
                    continue;

                _setProperty(name, value);
            }
        }


    }
}
