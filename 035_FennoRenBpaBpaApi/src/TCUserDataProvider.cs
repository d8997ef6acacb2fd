/*
 * Wraps a raw user record byte array, exposed unchanged through UserData.
 */
namespace FennoRen.Bpa.BpaApi
{
    public class TCUserDataProvider
    {
        public TCUserDataProvider(byte[] user)
        {
            this.UserData = user;
        }
        public byte[] UserData { get;}    }
}
