// Part of the Burn engine stand-in: writes a setup folder as the bundle's media would hold it, in
// the file formats of the iwinstall stand-in (stubs/iwinstall): insdef.dat (install definition),
// TaskCentre.exe.oem (OEM and edition data), the banner pictures, a licence text, and the payload
// of the client/server package (the Configurator's files when a folder of them is given).
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BurnEngine
{
    public static class SetupFolder
    {
        public static void Write(string setup, string installDir, string configuratorDir)
        {
            Directory.CreateDirectory(setup);
            string P(string name) => Path.Combine(setup, name);
            Picture(P("banner.png"), 200, 80);
            Picture(P("left.png"), 160, 300);
            File.WriteAllText(P("licence.txt"), "End User Licence Agreement\r\n\r\n(licence text of the OEM edition)\r\n");
            File.WriteAllLines(P("insdef.dat"), new[]
            {
                "ProductName=TaskCentre",
                "LongProductName=TaskCentre",
                "BmpLeft=" + P("left.png"),
                "BmpBanner=" + P("banner.png"),
                "BmpSplash=" + P("banner.png"),
                "OemExe=" + P("TaskCentre.exe"),
                "OemResDir=" + setup,
                "SetupTextColor=#FFFFFF",
                "SetupBorderColor=#1F4E79",
                "SetupBackgroundColor=#F4F6F8",
                "SetupUnavailableColor=#B0B0B0",
                "SetupHelpColor=#FFFFFF",
                "SetupIconsBackColor=#2E75B6",
                "InstallDataModeller=0"
            });
            File.WriteAllLines(P("TaskCentre.exe.oem"), new[]
            {
                "[oem]",
                "OEMCode=0",
                "CompanyName=Allador Software",
                "[edition 0]",
                "ClientName=TaskCentre Client",
                "ServerName=TaskCentre Server",
                "WebPortalName=myTaskCentre",
                "ProgramGroup=TaskCentre",
                "ShortcutName=TaskCentre",
                "DefaultInstallPath=" + installDir,
                "LicenseFile=" + P("licence.txt"),
                "LicenseFile.ENG=" + P("licence.txt"),
                "MinPasswordLength=8"
            });
            string payload = Path.Combine(setup, "payload", "Client_and_Server_Installer.msi");
            Directory.CreateDirectory(payload);
            if (!string.IsNullOrEmpty(configuratorDir) && Directory.Exists(configuratorDir))
            {
                foreach (var file in Directory.GetFiles(configuratorDir))
                    File.Copy(file, Path.Combine(payload, Path.GetFileName(file)), true);
            }
        }

        private static void Picture(string path, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.FromArgb(0x2E, 0x75, 0xB6));
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }
}
