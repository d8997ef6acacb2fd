/*
 * Cuts OEMExePath's value at its last slash or backslash, so C:\A\b.exe yields C:\A; null passes
 * through.
 */
namespace MeltaTor.AddIns.Crystal
{
    internal static class ProductPath
    {
        public static string Get()
        {
            var oemexePath = OEMExePath.Get();
            if (oemexePath == null) return null;
            return oemexePath.Substring(0, oemexePath.LastIndexOfAny(new[] { '\\', '/' }));
        }
    }
}
