/*
 * Wraps a COM encryption component behind IDataEncryption. The constructor creates the component
 * from a fixed class ID, the three methods pass strings and keys to it and return its output, and
 * disposal or finalization releases the COM reference once.
 */
using BPAClientServices.Interfaces;
using BPAClientServices.Model;
using System;
using System.Runtime.InteropServices;
using ORBCRUTLLib;

namespace BPAClientServices.Communications.Encryptions
{
    public class DataEncryption : IDisposable, IDataEncryption
    {
        private static readonly Guid EncryptionGuid = new Guid("C0E5BCA4-FE20-45D3-96A8-D7A3DFBA4147");
        private readonly IDataCrypt3 crypt;

        public DataEncryption()
        {
            // If no component is registered under that class ID, CreateInstance throws, so
            // construction fails.
            crypt = (IDataCrypt3)Activator.CreateInstance(Type.GetTypeFromCLSID(EncryptionGuid));
        }

        public string Encrypt3DES(string input, string key)
        {
            crypt.EncryptString3DES(input, key, out string output);
            return output;
        }

        public string EncryptHex(string input, string key)
        {
            // Hex encryption lives on the IDataCrypt interface, so the same COM object is cast to
            // it; the cast throws if the object does not implement that interface.
            return ((IDataCrypt)crypt).EncryptStringHex(input, key);
        }

        public string Decrypt3DES(string input, string key)
        {
            crypt.DecryptString3DES(input, key, out string output);
            return output;
        }

        #region Dispose Region
        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                Marshal.ReleaseComObject(crypt);
                disposed = true;
            }
        }

        ~DataEncryption()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
