/*
 * Passes the object class straight to the base exception and adds nothing else.
 */
namespace FennoRen.Bpa.BpaApi
{
    class ServerOutOfLicensesExceptionImpl : ServerOutOfLicensesException
    {
        public ServerOutOfLicensesExceptionImpl(ServerOutOfLicensesExceptionObjectClass objectClass) : base(objectClass)
        {
        }
    }
}
