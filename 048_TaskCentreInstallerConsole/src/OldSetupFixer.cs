/*
 * Overwrites setup1.exe in a Package Cache subfolder named by the given code, under the common
 * application data folder, with the copy that sits next to this assembly. The constructor only
 * builds and logs the target path. Fix overwrites any existing file and rethrows copy failures
 * after logging them.
 */
using TaskCentre_Installer_Console.Helpers;
using System;
using System.IO;
using System.Reflection;

namespace TaskCentre_Installer_Console
{
  class OldSetupFixer
  {
     private string _path;
     
     public OldSetupFixer(string code)
     {
      Logger.LogInfo("OldSetupFixer::ctor started");
      Logger.LogInfo("OldSetupFixer::ctor code:" + code);

      _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Package Cache");
      _path = Path.Combine(_path, code);
      _path = Path.Combine(_path, "setup1.exe");
      
      Logger.LogInfo("OldSetupFixer::ctor _path =" + _path);
     }

    public void Fix()
    {
      Logger.LogInfo("OldSetupFixer::Fix() started");
      string from = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "setup1.exe");

      Logger.LogInfo("OldSetupFixer::Fix() copying setup1.exe");

      try
      {
        File.Copy(from, _path, true);

        Logger.LogInfo("OldSetupFixer::Fix() copied");
      }
      catch(Exception ex)
      {
        Logger.LogError(ex);        
        throw;
      }
    }
  }
}
