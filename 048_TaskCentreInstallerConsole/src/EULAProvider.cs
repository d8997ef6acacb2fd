/*
 * Downloads the licence agreement text from a licensing server whose base URL a registry value can
 * override. GetEULA fills the EulaURL template with product, vendor and language and issues a GET.
 * It passes the response body through EulaDecorator, and a non-OK status raises
 * FailedWebServiceCallException. The private helpers build a licensing query string and read the
 * MAC address and installation ID.
 */
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using Microsoft.Win32;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console
{
    public class EULAProvider
    {
        const string TASKCENTRE_KEY = @"HKEY_LOCAL_MACHINE\Software\Allador Software\TaskCentre";

        /// <summary>
        /// Gets the URL to the Licensing server.
        /// </summary>
        public static string LicensingURL
        {
            get
            {
                // Check if there is an override of licensig server URL in the registry
                string registry_licensingURL = (string)Registry.GetValue(TASKCENTRE_KEY, "LicensingURL", null);
                
                // Use the URL from the registry, otherwise use the default licensing server
                return registry_licensingURL ?? "https://licensing.example";
            }
        }

        /// <summary>
        /// Gets the URL for the GetEULA API method.
        /// </summary>
        public static string EulaURL => LicensingURL + "/Licensing/GetEula?product={0}&vendor={1}&lang={2}";

        public static string GetEULA(int product, int vendor, string lang)
        {
            // Placeholders {0}, {1} and {2} take product, vendor and lang in that order, inserted
            // without URL encoding. For example, product 1, vendor 1 and lang "eng" end the URL
            // with GetEula?product=1&vendor=1&lang=eng.
            var req = (HttpWebRequest)WebRequest.Create(string.Format(EulaURL, product, vendor, lang));
            using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
            {
                // For 4xx and 5xx statuses GetResponse throws a WebException before this check, so
                // this branch only handles other non-OK statuses it returns.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader strm = new StreamReader(response.GetResponseStream()))
                    {
                        return new EulaDecorator(strm.ReadToEnd()).ToString();                     
                    }
                }
                else
                {
                    throw new FailedWebServiceCallException();
                }
            }
        }

        static string CreateQueryString(string iid, string mac, string lang, string tcKey)
        {
            var queryString = new StringBuilder();
            // Parameters are appended unencoded in a fixed order, and id is added only when iid is
            // non-empty.
            queryString.AppendFormat("lang={0}", lang);
            queryString.AppendFormat("&mac={0}", mac);
            queryString.AppendFormat("&key={0}", tcKey);
            queryString.AppendFormat("&code={0}", OemData.Instance.OEMCode);

            if (!string.IsNullOrEmpty(iid))
                queryString.AppendFormat("&id={0}", iid);

            return queryString.ToString();
        }

        private static string GetMacAddress()
        {
            string strMacAddress = string.Empty;
            // Only the first interface that is up contributes, as hex digits with no separators.
            // When no interface is up the result is empty.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ni.OperationalStatus == OperationalStatus.Up)
                {
                    strMacAddress += ni.GetPhysicalAddress().ToString();
                    break;
                }
            }
            return strMacAddress;
        }

        private static string GetInstsallationId()
        {
            // Returns null when the registry key itself is missing and an empty string when only
            // the value is missing.
            return (string)Registry.GetValue(TASKCENTRE_KEY, "InstallationId", "");
        }
    }
}
