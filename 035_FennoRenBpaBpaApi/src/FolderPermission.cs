/*
 * Exposes one user's folder permission as ten boolean properties, each backed by a b-prefixed
 * field of a native permission structure and read through reflection. Setters write the field
 * through SetPermissionInternal and then let the dependency helper cascade related flags. Changes
 * stay in memory until Save hands the structure to the repository, which replaces the entry for
 * the same user.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using FennoRen.Bpa.BpaApi.NativeStructures;

namespace FennoRen.Bpa.BpaApi {
    internal partial class FolderPermission : IFolderPermission {

        /// <summary>
        /// Anchored at the start, so only a leading prefix is removed: CanEditOwn becomes EditOwn
        /// and IsVisible becomes Visible.
        /// </summary>
        private static readonly Regex _cleanName = new Regex(@"^(Can|Is)");

        readonly IEntryIdFactory _entryIdFactory;
        readonly IPermissionDataRepository _repository;
        private FOLDER_PERMISSIONS_DOMAIN _folderPermissions;
        private readonly Func<IFolderPermissionsMemberAccessPolicy> _getCurrentAccessPolicy;
        private readonly IFolderPermissionDependencies _dependencies;

        public FolderPermission(IUser forUser, IEntryIdFactory entryIdFactory, IPermissionDataRepository repository, FOLDER_PERMISSIONS_DOMAIN folderPermissions, FolderPermissionDependenciesFactory dependenciesFactory, Func<IFolderPermissionsMemberAccessPolicy> getCurrentAccessPolicy) {
            _getCurrentAccessPolicy = getCurrentAccessPolicy;
            User = forUser;
            _entryIdFactory = entryIdFactory;
            _folderPermissions = folderPermissions;
            _repository = repository;

            // The helper gets every public bool property name of the runtime type, plus a setter
            // that calls SetPermissionInternal directly. Because of that, cascaded changes never
            // trigger NotifyPermissionChanged again and cannot recurse.
            _dependencies = dependenciesFactory(() => GetType().GetProperties().Where(p => p.PropertyType == typeof(bool)).Select(p => p.Name), (name, value) => SetPermissionInternal(value, name));
        }

        public IUser User { get; }
        public IEntryId UserId => User.UserId;

        public bool IsFullControl {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool IsVisible {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanCreateFolder {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanCreate {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanRead {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanExecute {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanEditOwn {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanEditAll {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanDeleteOwn {
            get => GetPermission();
            set => SetPermission(value);
        }

        public bool CanDeleteAll {
            get => GetPermission();
            set => SetPermission(value);
        }


        public void Save() {
            _repository.Save(_folderPermissions);
        }

        /// <summary>
        /// Removes every stored entry whose user id matches this one's, not just the entry this
        /// object was read from.
        /// </summary>
        public void Delete() {
            _repository.Delete(_folderPermissions.eidUser);
        }


        void DoAction(Action raiseIfNotAllowed, Action action) {
            raiseIfNotAllowed();
            action();
        }


        /// <summary>
        /// CallerMemberName supplies the calling property's name. For example, setting CanEditAll
        /// passes "CanEditAll", and the helper then sets CanRead, CanEditOwn and IsVisible as well.
        /// </summary>
        private void SetPermission(bool value, [CallerMemberName] string propertyName = "") {
            SetPermissionInternal( value, propertyName);
            _dependencies.NotifyPermissionChanged( propertyName, value);
        }

        /// <summary>
        /// Maps the property name to a field name, so CanDeleteAll gives bDeleteAll; a bool
        /// property with no matching field throws.
        /// </summary>
        private bool GetPermission([CallerMemberName] string propertyName = "") {
            var cleanName = _cleanName.Replace(propertyName, "");
            var bPropertyName = "b" + cleanName;
            var bPropertyValue = (bool)(typeof(FOLDER_PERMISSIONS_DOMAIN).GetField(bPropertyName) ?? throw new Exception("field not found:" + bPropertyName)).GetValue(_folderPermissions);

            return bPropertyValue;
        }
    }
}
