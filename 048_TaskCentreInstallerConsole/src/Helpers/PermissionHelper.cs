/*
 * Tests write access to the installation and temp folders by writing and deleting a small file in
 * each. A missing folder is created first, with a record of which ancestor folders already
 * existed, so that only the folders made for the test are removed afterwards. On failure the error
 * is logged, a no-permission dialog is shown, and the console is re-enabled with installation
 * switched off.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Dialogs;

namespace TaskCentre_Installer_Console.Helpers
{
    class PermissionHelper
    {
        internal static bool CheckWritePermission()
        {
            // The && stops at the first failing folder, so the temp path is then not tested and
            // the dialog appears once.
            return InternalCheckWritePermission(InstallationHelper.InstallationPath) && InternalCheckWritePermission(InstallationHelper.TempPath);
        }

        static bool InternalCheckWritePermission(string path)
        {
            bool noPreviousRootDirectory = false;
            Dictionary<string, bool> initialDirStructure = new Dictionary<string, bool>();
            string fileTest = Path.Combine(path, "permission_test.txt");
            try
            {
                if (!Directory.Exists(path))
                {
                    initialDirStructure = CreateDir(path);
                    // Set only after CreateDir returns, so if CreateDir throws, the flag stays
                    // false and no cleanup is tried.
                    noPreviousRootDirectory = true;
                }
                File.WriteAllText(fileTest, "persmission test");
                File.Delete(fileTest);

                if (noPreviousRootDirectory)
                {
                    RemoveDir(initialDirStructure);
                }
                return true;
            }
            catch (System.Exception e)
            {
                Logger.LogError(e);
                // A cleanup failure is logged to both logs but not rethrown, so the method still
                // ends with the dialog and false.
                try
                {
                    if (noPreviousRootDirectory)
                    {
                        RemoveDir(initialDirStructure);
                    }
                }
                catch (System.Exception ex)
                {
                    Logger.LogError(ex);
                    Bootstrapper.Current.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Error, ex.ToString());
                }
                MessageDialog.Show(Resources1.ErrorNoPermission, MessageBoxButtons.OK);
                Bootstrapper.Current.Controller.Console.EnableConsole();
                Bootstrapper.Current.Controller.Console.SwitchInstallation(false);
                return false;
            }
        }

        /// <summary>
        /// Keys are the growing prefixes of the path, each recorded before anything is created. For
        /// "C:\A\B" with only "C:\" present, the map holds "C:\"=true, "C:\A\"=false and
        /// "C:\A\B\"=false.
        /// </summary>
        static Dictionary<string, bool> CreateDir(string path)
        {
            StringBuilder curDir = new StringBuilder();
            Dictionary<string, bool> dirMapper = new Dictionary<string, bool>();
            string[] pathes = path.Split(Path.DirectorySeparatorChar);
            foreach (string elem in pathes)
            {
                curDir.Append(elem);
                curDir.Append(Path.DirectorySeparatorChar);
                dirMapper.Add(curDir.ToString(), Directory.Exists(curDir.ToString()));
            }
            Directory.CreateDirectory(path);
            return dirMapper;
        }

        static void RemoveDir(Dictionary<string, bool> dirMapper)
        {
            foreach (KeyValuePair<string, bool> pair in dirMapper)
            {
                if (!pair.Value)
                {
                    // A recursive delete of a newly made parent also removes its new children, so
                    // later entries may already be gone, and this check skips them.
                    if (Directory.Exists(pair.Key))
                    {
                        Directory.Delete(pair.Key, true);
                    }
                }
            }
        }

    }
}
