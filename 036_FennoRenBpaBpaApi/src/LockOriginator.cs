/*
 * Marks whether a lock came from the server (0) or the client (1).
 */
namespace FennoRen.Bpa.BpaApi
{
    public enum LockOriginator
    {
        Server = 0,

        Client = 1
    }
}
