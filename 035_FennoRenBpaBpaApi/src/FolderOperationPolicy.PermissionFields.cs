/*
 * Sets or ORs every public bool field of FOLDER_PERMISSIONS_DOMAIN by reflection, so a bool field
 * added to the structure is covered by both helpers.
 */
using System.Linq;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi
{
    internal partial class FolderOperationPolicy
    {
        /// <summary>
        /// Fields of other types are left untouched by both helpers.
        /// </summary>
        private static readonly FieldInfo[] PermissionFields = typeof(FOLDER_PERMISSIONS_DOMAIN)
            .GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => f.FieldType == typeof(bool))
            .ToArray();

        /// <summary>
        /// Grants every permission.
        /// </summary>
        private static void SetAllPermissions(ref FOLDER_PERMISSIONS_DOMAIN permissions)
        {
            // The structure is boxed once, because SetValue on an unboxed struct would change only
            // a temporary copy. The changed box is then unboxed back into the ref parameter.
            object boxed = permissions;
            foreach (var field in PermissionFields)
            {
                field.SetValue(boxed, true);
            }
            permissions = (FOLDER_PERMISSIONS_DOMAIN)boxed;
        }

        /// <summary>
        /// A permission is granted when any of the given entries grants it.
        /// </summary>
        private static void CumulateAllPermissions(FOLDER_PERMISSIONS_DOMAIN[] allPermissions, ref FOLDER_PERMISSIONS_DOMAIN cumulative)
        {
            object boxed = cumulative;
            foreach (var field in PermissionFields)
            {
                // A permission already granted stays granted. With an empty array, the cumulative
                // values are kept as they are.
                var granted = (bool)field.GetValue(boxed) || allPermissions.Any(p => (bool)field.GetValue(p));
                field.SetValue(boxed, granted);
            }
            cumulative = (FOLDER_PERMISSIONS_DOMAIN)boxed;
        }
    }
}
