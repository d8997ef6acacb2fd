/*
 * Holds a server license key and derives its edition code by passing the key to DecodeLK in
 * iwinstall.dll. The decode runs lazily on the first read of EditionCode and its result is reused;
 * the other decoded outputs and the return code are discarded.
 */
using System;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Domain
{
    internal class ServerLicenseMeta : IServerLicenseMeta
    {
        public string LicenseKey { get; }
        public int EditionCode => editionCode.Value;

        private readonly Lazy<int> editionCode;

        public ServerLicenseMeta(string licenseKey)
        {
            this.LicenseKey = licenseKey;
            this.editionCode = new Lazy<int>(() =>
            {
                NativeMethods.DecodeLK(licenseKey, out _, out _, out int editionCode, out _);
                return editionCode;
            });
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Strings are marshalled as ANSI with best-fit mapping off, so characters without an
            /// ANSI equivalent are not silently replaced by lookalikes.
            /// </summary>
            [DllImport("iwinstall.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, BestFitMapping = false)]
            [return: MarshalAs(UnmanagedType.I4)]
            public static extern int DecodeLK(string lpszKey, out int lpdwKeyType, out int lpdwOEMCode, out int lpdwEditionCode, out int lpdwEvalCode);
        }
    }
}
