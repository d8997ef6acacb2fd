/*
 * Tells whether a provider is an action (0) or an event (1).
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum ProviderTypeEnum
    {
        Action = 0,

        Event = 1
    }
}
