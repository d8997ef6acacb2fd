using System.Runtime.InteropServices;

namespace Tool
{
    /// <summary>
    /// The tool releases the task server API's objects with Marshal.ReleaseComObject. Declared in
    /// namespace Tool, this class is what those calls bind to: it releases COM objects as before
    /// and leaves objects that are not COM objects (the API stand-in's) alone.
    /// </summary>
    internal static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
                return System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
            return 0;
        }
    }
}
