namespace FennoRen.Bpa.BpaApi
{
    internal partial class FolderPermission
    {
        /// <summary>
        /// Writes the field named "b" plus the cleaned property name (IsVisible writes bVisible)
        /// without applying the linked rules.
        /// </summary>
        private void SetPermissionInternal(bool value, string propertyName)
        {
            var cleanName = _cleanName.Replace(propertyName, "");
            var field = typeof(FOLDER_PERMISSIONS_DOMAIN).GetField("b" + cleanName) ?? throw new System.Exception("field not found:b" + cleanName);
            object boxed = _folderPermissions;
            field.SetValue(boxed, value);
            _folderPermissions = (FOLDER_PERMISSIONS_DOMAIN)boxed;
        }
    }
}
