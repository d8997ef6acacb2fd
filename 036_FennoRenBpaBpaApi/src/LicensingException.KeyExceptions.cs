/*
 * Abstract licensing exceptions, one for each kind of key problem, all derived from
 * LicensingKeyException. Each one passes the key up unchanged, and LicensingKeyException stores it
 * in the read-only Key property. Because the base chain calls LicensingException's parameterless
 * constructor, none of them sets a message of its own, so Message stays the default text from
 * ApplicationException.
 */
namespace FennoRen.Bpa.BpaApi
{
    public abstract class LicensingDeffFileCorruptException : LicensingKeyException
    {
        public LicensingDeffFileCorruptException(string key) : base(key)
        {

        }
    }

    public abstract class LicensingGenericErrorException : LicensingKeyException
    {
        public LicensingGenericErrorException(string key) : base(key)
        {

        }
        /// <summary>
        /// Getter-only auto-property with no setter, so it stays 0 unless a derived type overrides
        /// it.
        /// </summary>
        public virtual int ErrorCode { get; }
    }

    public abstract class LicensingInvalidKeyException : LicensingKeyException
    {
        public LicensingInvalidKeyException(string key) : base(key)
        {

        }
    }
    public abstract class LicensingKeyAlreadyTerminatedException : LicensingKeyException
    {
        public LicensingKeyAlreadyTerminatedException(string key) : base(key)
        {

        }

    }
    /// <summary>
    /// Base for every key exception in this file; it stores the key but passes no message on.
    /// </summary>
    public abstract class LicensingKeyException : LicensingException
    {
        public LicensingKeyException(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    public abstract class LicensingNewKeyExistsExeption : LicensingKeyException
    {
        public LicensingNewKeyExistsExeption(string key) : base(key)
        {

        }
    }
    public abstract class LicensingNoSuchEditionException : LicensingKeyException
    {
        public LicensingNoSuchEditionException(string key) : base(key)
        {

        }
    }
    public abstract class LicensingUpgradeNoAallowedException : LicensingKeyException
    {
        public LicensingUpgradeNoAallowedException(string key) : base(key)
        {

        }
    }

    public abstract class LicensingWrongInstallationException : LicensingKeyException
    {
        public LicensingWrongInstallationException(string key) : base(key)
        {

        }
    }


    public abstract class LicnesingNotProductKeyException : LicensingKeyException
    {
        public LicnesingNotProductKeyException(string key) : base(key)
        {

        }
    }
}
