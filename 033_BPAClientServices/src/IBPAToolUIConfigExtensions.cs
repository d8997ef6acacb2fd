/*
 * Reads the huge-size vector icon from a tool UI config object. It wraps the returned XAML string
 * in an IconXaml without parsing it; parsing is deferred until Read is called.
 */
using IWTYPESLib;

namespace BPAClientServices
{
    public static class IBPAToolUIConfigExtensions
    {
        public static IconXaml GetIconXaml(this IBPAToolUIConfig bpaToolUIConfig)
        {
            bpaToolUIConfig.GetBPAVectorIcon(_ICONTYPE.ICONTYPE_HUGE, out var vectorIconXaml);
            return new IconXaml(vectorIconXaml);
        }
    }
}
