using BPAClientServices.ViewModelBase;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.ViewModelBase.Services;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;


namespace BPAClientServices.Model
{
    /// <summary>
    /// Data for the About dialog. Product, company and licence text come from OemService, and build
    /// numbers come from the registry and this assembly's file version.
    /// </summary>
    public class AboutModel
    {
        public Action Close;
        ImageSource _aboutImage = null;

        public string Title 
        { 
            get 
            {
                return "About";
            } 
        }

        public string ProductName
        {
            get;
        }

        public string ClientBuildNo
        {
            get;
        }

        public string ServerBuildNo
        {
            get;
        }

        public string LicenseKey
        {
            get;
        }

        public string CompanyName
        {
            get 
            {
                return OemService.Instance.CompanyName;
            }
        }

        public string AllRightsReserved
        {
            get
            {
                return OemService.Instance.CopyrightMessage;
            }
        }

        public string AboutImagePath
        {
            get
            {
                return OemService.Instance.AboutDialogImagePath;
            }
        }
       
        /// <summary>
        /// The image is built on first access and cached. AboutImagePath must be an absolute URI,
        /// or the Uri constructor throws.
        /// </summary>
        public ImageSource AboutImage
        {
            get 
            { 
                if (_aboutImage == null)
                {
                    BitmapImage biLogo = new BitmapImage();
                    biLogo.BeginInit();
                    biLogo.UriSource = new Uri(AboutImagePath);
                    biLogo.EndInit();
                    _aboutImage = biLogo;                    
                }

                return _aboutImage;
            }
        }

        /// <summary>
        /// this is binding for textblock which value is BPA Client
        /// because in the xaml textblock has 
        /// 1) {0} = ProductName Value
        /// 2) AND because ProductName value is null, textblock displayed as {0} rather than entered text
        /// BINDING for AboutModel.ProductName problem is better fix in xaml, rather than fixing this as problem 
        /// is that in AboutBox.xaml.cs for some reason binded "DataContext" is null
        /// </summary>
        public string BPAMainText
        {
            get
            {
                return ProductName ?? string.Empty;
            }
        }

        /// <summary>
        /// this is binding for textblock which value is (Build n)
        /// because in the xaml textblock has 
        /// 1) {0} = ClientBuildNo Value
        /// 2) AND because ClientBuildNo value is null, textblock displayed as {0} rather than entered text
        /// BINDING for AboutModel.ClientBuildNo problem is better fix in xaml, rather than fixing this as problem 
        /// is that in AboutBox.xaml.cs for some reason binded "DataContext" is null
        /// </summary>
        public string BPAMainBuild
        {
            get
            {
                return "(Build " + GetClientVersion() + ")";
            }
        }

        /// <summary>
        /// this is binding for textblock which value is the copyright line
        /// because in the xaml textblock has 
        /// 1) {0} = CompanyName Value
        /// 2) AND because CompanyName value is null, textblock displayed as {0} rather than entered text
        /// BINDING for AboutModel.CompanyName problem is better fix in xaml, rather than fixing this as problem 
        /// is that in AboutBox.xaml.cs for some reason binded "DataContext" is null
        /// </summary>
        public string CompanyAllRightsReserved
        {
            get
            {
                return "Copyright © " + CompanyName;
            }
        }

        public int MajorVersion
        {
            get
            {
                return GetMajorVersion();
            }
        }

        public int MinorVersion
        {
            get
            {
                return GetMinorVersion();
            }
        }

        public int Revision
        {
            get
            {
                // Always 0, so both build strings end in ".0".
                return 0;
            }
        }

        public ICommand CmdClose { get; }

        public ICommand CmdShowSystemInfo { get; }

        
        public AboutModel()
        {
            LicenseKey = OemService.Instance.LicenseKey;
            ProductName = OemService.Instance.LongProductName;
            // Example: file version 5.2 with BuildNumber 1234 gives "5.2.1234.0". With no
            // BuildNumber the third part is empty, giving "5.2..0".
            ClientBuildNo = string.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, GetClientVersion(), Revision);
            // The server build reuses the client's major and minor parts, and only the third part
            // comes from the server.
            ServerBuildNo = string.Format("{0}.{1}.{2}.{3}", MajorVersion, MinorVersion, OemService.Instance.ServerBuildNo, Revision);
            // The view must assign Close before this command runs, or Invoke throws.
            CmdClose = new RelayCommand<object>((o) => Close.Invoke());
            // Starts whatever path the registry lookups return.
            CmdShowSystemInfo = new RelayCommand<object>((o) => Process.Start(GetSystemInfoPath()));
        }

        private string GetClientVersion()
        {
            string buildNo;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Allador Software\TaskCentre"))
            {
                // The default 0 stands in for a missing value or key. The cast needs a DWORD value.
                int build = key == null ? 0 : (int)key.GetValue("BuildNumber", 0); // This will return 0 if BuildNumber isn't found
                // A build of 0 is shown as an empty string rather than "0".
                buildNo = build == 0 ? string.Empty : build.ToString();
            }

            return buildNo;
        }

        private int GetMajorVersion()
        {
            // This reads the file version resource of this assembly, not its AssemblyVersion.
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return version.FileMajorPart;
        }

        private int GetMinorVersion()
        {
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return version.FileMinorPart;
        }

        /// <summary>
        /// Get the location of SystemInfo
        /// This will first look in HKLM\Software\Microsoft\Shared Tools\MSInfo, then look in HKLM\Software\Microsoft\Shared Tools Location
        /// for the "Path" or "MSInfo" keys
        /// </summary>
        /// <returns></returns>
        string GetSystemInfoPath()
        {
            string path = string.Empty;

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Shared Tools\\MSInfo"))
            {
                // A non-empty Path wins. Otherwise the MSInfo value under Shared Tools Location is
                // used, and that may be empty too.
                path = (string)key?.GetValue("Path", string.Empty);
                if (!string.IsNullOrEmpty(path))
                    return path;
            }

            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Shared Tools Location"))
            {
                path = (string)key.GetValue("MSInfo", string.Empty);
            }

            return path;
        }
    }
}
