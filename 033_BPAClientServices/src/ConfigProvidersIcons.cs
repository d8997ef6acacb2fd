/*
 * A separate ProvidersIcons store exposed through IConfigProvidersIcons, with no behavior of its
 * own.
 */
using BPAClientServices.Interfaces;

namespace BPAClientServices
{
    public class ConfigProvidersIcons : ProvidersIcons, IConfigProvidersIcons
    {
    }
}
