/*
 * Exposes the session's OEM record and the server build through a service interface. Every
 * property reads the session again on each access, so nothing is cached here.
 */
using System;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.ViewModelBase.Services
{
    /// <summary>
    /// Product and vendor information of the connected server, read from the session's OEM data.
    /// The host sets <see cref="Instance"/> after login.
    /// </summary>
    public class OemService : IOEMService
    {
        private readonly IBpaSession _session;

        public OemService(IBpaSession session)
        {
            _session = session;
        }

        public static IOEMService Instance { get; set; }

        private IOemInformation Oem => _session.OemInformation;

        public string ClientName => Oem.ClientName;

        public string LongProductName => Oem.LongProductName;

        public string AboutDialogImagePath => Oem.AboutDialogImage;

        public int MinimumPasswordLength => Oem.MinimumPasswordLength;

        public string LicenseKey => Oem.LicenseKey;

        /// <summary>
        /// Comes from the server meta data, not from the OEM record.
        /// </summary>
        public string ServerBuildNo => _session.ServerMeta.BuildVersion;

        public string CompanyName => Oem.CompanyName;

        public string CopyrightMessage => Oem.CopyrightMessage;

        public void ExtractOEMAPData(byte licenseKeyType, ref IntPtr poemData, ref uint length)
        {
            // The inner call's out parameter overwrites whatever pointer came in, while length is
            // passed by ref in both directions.
            Oem.ExtractOEMAPData(licenseKeyType, out poemData, ref length);
        }
    }
}
