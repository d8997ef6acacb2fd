/*
 * Key exception built from a key, whose only addition to the base exception is a message saying
 * that key is terminated.
 */
namespace FennoRen.Bpa.BpaApi
{
    internal class LicensingKeyAlreadyTerminatedImpl : LicensingKeyAlreadyTerminatedException
    {
        public LicensingKeyAlreadyTerminatedImpl(string key)
            : base(key)
        {
        }

        public override string Message
        {
            get { 
                return "'" + Key + "' is terminated";
            }
        }
    }
}
