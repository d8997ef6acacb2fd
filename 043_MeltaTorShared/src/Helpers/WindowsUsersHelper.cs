/*
 * Lets the user pick one Windows user account in a directory picker dialog and splits the choice
 * into account name and domain. BrowseWindowsUser passes ShowUserPickerDialog's result straight to
 * ExtractUserInformation, so a cancelled dialog ends as a null UserData.
 */
using System;
using System.Security;
using System.Security.Principal;
using Tool.GlobalConfig.Forms.ConnectionProperties.UserPicker;

namespace MeltaTor.Shared.Helpers
{
    public static class WindowsUsersHelper
    {
        public class UserData
        {
            public string Name { get; set; }
            public string Domain { get; set; }
        }

        public static UserData BrowseWindowsUser()
        {
            return ExtractUserInformation(ShowUserPickerDialog());
        }

        /// <summary>
        /// Without a UPN, the local machine name becomes the domain. With a UPN, the domain is read
        /// from the account name Windows resolves for it. If that raises SecurityException, the UPN
        /// is split at @ instead: parts svc and corp.local give user svc and domain CORP. Other
        /// exceptions from WindowsIdentity propagate.
        /// </summary>
        public static UserData ExtractUserInformation(DirectoryObject selectedObject)
        {
            string domain = string.Empty;
            string user = string.Empty;
            if (selectedObject != null)
            {
                user = selectedObject.Name;
                if (String.IsNullOrEmpty(selectedObject.Upn))
                {
                    // computer added
                    domain = System.Environment.MachineName;
                }
                else
                {
                    try
                    {
                        WindowsIdentity userId = new WindowsIdentity(selectedObject.Upn);
                        string[] parts = userId.Name.Split('\\');
                        // A resolved name without a backslash leaves the domain empty; the user
                        // stays as the picker's Name.
                        domain = (parts.Length > 1) ? parts[0] : "";
                    }
                    catch (SecurityException)
                    {
                        string[] parts = selectedObject.Upn.Split('@');
                        if (parts.Length > 1)
                        {
                            domain = (parts[1].Split('.')[0]).ToUpper();
                            user = (parts[0]);
                        }
                        else if (parts.Length == 1)
                        {
                            user = (parts[0]);
                            domain = ("");
                        }
                        else
                        {
                            user = ("");
                            domain = ("");
                        }
                    }
                }
                return new UserData { Name = user, Domain = domain };
            }
            else
                return null;
        }

        /// <summary>
        /// Limits the picker to a single user object, either from the enterprise domain or typed in
        /// by hand. Any dialog result other than OK returns null.
        /// </summary>
        public static DirectoryObject ShowUserPickerDialog()
        {
            DirectoryObjectPickerDialog browseForUser =
            new DirectoryObjectPickerDialog();

            browseForUser.AllowedObjectTypes = ObjectTypes.Users;
            browseForUser.DefaultObjectTypes = ObjectTypes.Users;
            browseForUser.DefaultLocations = Locations.EnterpriseDomain | Locations.UserEntered;
            browseForUser.AllowedLocations = Locations.EnterpriseDomain | Locations.UserEntered;
            browseForUser.MultiSelect = false;
            if (System.Windows.Forms.DialogResult.OK == browseForUser.ShowDialog())
            {
                return browseForUser.SelectedObject;
            }
            return null;
        }
    }
}
