/*
 * COM VARIANT type codes for a 32-bit integer, a date and a BSTR string.
 */
namespace BPAClientServices
{
    static class VT
    {
        public const int I4 = 3;
        public const int DATE = 7;
        public const int BSTR = 8;
    }
}
