/*
 * A separate ProvidersIcons store exposed through IGlobalProvidersIcons, with no behavior of its
 * own.
 */
using BPAClientServices.Interfaces;

namespace BPAClientServices
{
    public class GlobalProvidersIcons : ProvidersIcons, IGlobalProvidersIcons
    {
    }
}
