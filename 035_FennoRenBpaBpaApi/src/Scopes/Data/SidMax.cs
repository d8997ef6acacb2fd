/*
 * Holds the revision, sub-authorities, sub-authority count and identifier authority bytes of a
 * native SID structure, with a ToString that prints them as hex.
 */
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi.Scopes.Data
{
    internal class SidMax : ISidMax
    {
        public SidMax(SIDMAX_DOMAIN sidmax)
        {
            Revision = sidmax.Revision;
            SubAuthority = sidmax.SubAuthority;
            SubAuthorityCount = sidmax.SubAuthorityCount;
            IdentifierAuthorityValue = sidmax.IdentifierAuthority.Value;
        }
        public byte Revision { get; set; }

        public uint[] SubAuthority { get; set; }

        public byte SubAuthorityCount { get; set; }

        public byte[] IdentifierAuthorityValue { get; set; }

        public override string ToString()
        {
            return $"Revision={Revision};SubAuthority={pi(SubAuthority)};SubAuthorityCount={SubAuthorityCount};IdentifierAuthorityValue={pi(IdentifierAuthorityValue)}";
        }

        /// <summary>
        /// Formats each value as zero-padded lowercase hex, two digits per byte of T, joined with
        /// no separator after 0x. For uint the format is {0:x8}, so [1, 32] gives
        /// 0x0000000100000020; for byte it is {0:x2}.
        /// </summary>
        internal static string pi<T>(System.Collections.Generic.IEnumerable<T> items) where T : struct
        {
            var padding = Marshal.SizeOf<T>() * 2;
            var format = $"{{0:x{padding}}}";
            var result = $"0x{string.Join("", items.Select(i => string.Format(format, i)).ToArray())}";
            return result;
        }
    }
}
